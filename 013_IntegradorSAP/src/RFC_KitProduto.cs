/*
 * Reloads product kits from an SAP function. The RFC named by the trimmed command is invoked, and
 * when its output table has rows, the job's existing kits are removed and each pipe-delimited line
 * is inserted. Columns 0 and 1 are each passed twice, once converted to int and once as raw text,
 * and column 2 is passed as a double. Per-row errors are logged without stopping the loop; an
 * empty result deletes nothing.
 */
#region

using System;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;
using SAP.Middleware.Connector;
using CSB;

#endregion

namespace Integrador_SAP
{
    public class RFC_KitProduto
    {
        public static void Read_TableKITPRODUTO(int ID_JOB,
                                               string COMANDOEXECUCAO,
                                               string PARAMETROADICIONAL,
                                               SAPConnect SAPCON)
        {
            try
            {
                // The destination is looked up by the job number as text.
                var dest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                var repo = dest.Repository;

                var funcao = repo.CreateFunction(COMANDOEXECUCAO.Trim());
                funcao.Invoke(dest);

                var tabela = funcao.GetTable(PARAMETROADICIONAL);
                // The delete inside this branch is reached only when rows came back.
                if (tabela.RowCount > 0)
                {
                    using (Conexao db = new Conexao())
                    {
                        // The old kits are deleted first; a bad row is logged and skipped, so the
                        // rows after it still load.
                        Produtos.DeletaKitProdutos(ID_JOB);
                        foreach (IRfcStructure estrutura in tabela)
                        {
                            try
                            {
                                // Reading and splitting sit inside the try, so even a malformed
                                // line is caught and logged for that row alone.
                                string strLinha = estrutura.GetValue(0).ToString();

                                var valores = strLinha.Split('|');
                                // For the line "100|200|2.5", the call receives the int from
                                // "100", the text "100", the int from "200", the text "200", and
                                // TrataCampoDoubleRFC("2.5").
                                Produtos.InsertKitProdutos(ID_JOB,
                                    1,
                                    Validar.TrataCampoIntRFC(valores[0].ToString()),
                                    valores[0].ToString(),
                                    Validar.TrataCampoIntRFC(valores[1].ToString()),
                                    valores[1].ToString(),
                                    Validar.TrataCampoDoubleRFC(valores[2].ToString())
                                    );
                            }
                            catch (Exception ex)
                            {
                                // The message carries only the exception text, with no column
                                // values from the failing line.
                                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                    " ERRO ao incluir kit produto : " + ex.Message.ToString();
                                logErro.TEMPO_DURACAO = "0";
                                logErro.ID_PDA = "0";
                                logErro.TIPO = "E";
                                logErro.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                        " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "A";
                    logErro.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches destination, Invoke, GetTable and delete failures; any of these ends the
                // run.
                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                    " ERRO - Método .readtable kitproduto sapnco () : " + ex.Message.ToString();
                logErro.TEMPO_DURACAO = "0";
                logErro.ID_PDA = "0";
                logErro.TIPO = "E";
                logErro.Inserir();
            }
        }
    }
}
