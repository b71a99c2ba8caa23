/*
 * Replaces the local client-status data with the rows returned by an SAP function. The RFC named
 * by the trimmed command is invoked with no import values set here. Each row of its output table
 * carries one pipe-delimited line in its first field. When rows come back, DeleteClienteStatus
 * clears the existing data and then each line is split and inserted. An empty result leaves
 * existing data in place and logs an alert.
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
    public class RFC_ClienteStatus
    {
        public static void Read_TableCLIENTESTATUS(int ID_JOB,
                                                   string COMANDOEXECUCAO,
                                                   string PARAMETROADICIONAL,
                                                   SAPConnect SAPCON)
        {
            try
            {
                // The destination is found by the job number as text, so it must already be
                // registered under that name.
                var dest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                var repo = dest.Repository;

                var funcao = repo.CreateFunction(COMANDOEXECUCAO.Trim());
                funcao.Invoke(dest);

                var tabela = funcao.GetTable(PARAMETROADICIONAL);
                // The emptiness check comes before the delete, so a run that returns no rows never
                // clears the table.
                if (tabela.RowCount > 0)
                {
                    using (Conexao db = new Conexao())
                    {
                        // All deletion happens before any insert, so a row whose insert fails is
                        // simply absent after the run.
                        Clientes.DeleteClienteStatus(ID_JOB);

                        foreach (IRfcStructure estrutura in tabela)
                        {
                            // Only field 0 is read, and the whole record is expected inside it.
                            string strLinha = estrutura.GetValue(0).ToString();

                            // For example, "A|B|1|2|3|C" gives A and B as text, 1, 2 and 3 through
                            // TrataCampoIntRFC, and C as text. A line with fewer than six parts
                            // throws inside the try below and is logged.
                            var valores = strLinha.Split('|');
                            try
                            {
                                // MaxCodTabela is called again for every row, just before that
                                // row's insert.
                                Clientes.InsertClienteStatus(ID_JOB, 1,
                                                             ConsultaDB.MaxCodTabela("TCLIENTES_STATUS", "COD_STATUS"),
                                                             valores[0].ToString(),
                                                             valores[1].ToString(),
                                                             Validar.TrataCampoIntRFC(valores[2].ToString()),
                                                             Validar.TrataCampoIntRFC(valores[3].ToString()),
                                                             Validar.TrataCampoIntRFC(valores[4].ToString()),
                                                             valores[5].ToString()                                   
                                                             );
                            }
                            catch (Exception ex)
                            {
                                // Split always returns at least one element, so valores[0] is
                                // available for the message even when the line was short.
                                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                    " ERRO ao incluir Cliente Status " +
                                                    valores[0].ToString() + " : " + ex.Message.ToString();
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
                    // Logged as an alert with TIPO "A", and the existing status data is not
                    // touched.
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
                // Catches destination, Invoke and GetTable failures, plus errors from the delete
                // itself.
                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                    " ERRO - Método .readtable statuscliente sapnco () : " + ex.Message.ToString();
                logErro.TEMPO_DURACAO = "0";
                logErro.ID_PDA = "0";
                logErro.TIPO = "E";
                logErro.Inserir();
            }
        }
    }
}
