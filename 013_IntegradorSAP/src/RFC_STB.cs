/*
 * Reloads the STB tax rows of NF_PROD_STB from an SAP table by marking, inserting and then
 * deleting. When the RFC returns rows, the existing STB entries are flagged 'D'. Each SAP row is
 * then passed to InsertSTB, and afterwards DeleteImpostoFlagSAP removes the entries flagged 'D'.
 * An empty result skips these steps and leaves the stored taxes unchanged. Failures are recorded
 * in JobLog.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;

namespace Integrador_SAP
{
    public class RFC_STB
    {
        public static void Read_TableSTB(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //instanciar o servidor RFC
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDest.Repository;

                //carregar a função
                IRfcFunction ExecutaRFC = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                //executa comando
                ExecutaRFC.Invoke(rfcDest);

                //recebendo os valores
                IRfcTable tbl = ExecutaRFC.GetTable(PARAMETROADICIONAL);

                // Marking waits until the table is known to be non-empty, so an empty RFC result
                // cannot clear the current STB entries.
                if (tbl.RowCount > 0)
                {

                    //marca impostos STB com a flag D
                    BrireZa.Sistema.Impostos.AtualizaImpostoFlagSAP(ID_JOB, "NF_PROD_STB", "D");

                    using (CAD_MSSQL.Conexao dbconexao = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure row in tbl)
                        {
                            String itens = row.GetValue(0).ToString();
                            // Each row must split into twelve fields. Fields 0 to 5 go as raw
                            // strings, 6 and 7 through TrataCampoDataRFC, and 8 to 11 through
                            // TrataCampoDoubleRFC. A shorter row throws inside the try below, and
                            // only that row is logged.
                            string[] aux = itens.Split('|');
                            try
                            {
                                BrireZa.Sistema.Impostos.InsertSTB(ID_JOB, aux[0].ToString(),
                                                                            aux[1].ToString(),
                                                                            aux[2].ToString(),
                                                                            aux[3].ToString(),
                                                                            aux[4].ToString(),
                                                                            aux[5].ToString(),
                                                                            CSB.Validar.TrataCampoDataRFC(aux[6].ToString()),
                                                                            CSB.Validar.TrataCampoDataRFC(aux[7].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[8].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[9].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[10].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[11].ToString())
                                    );
                            }
                            catch (Exception ex)
                            {
                                // A failed insert is logged, and the loop and the later delete
                                // step still run.
                                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                JobLog.ID_JOB = ID_JOB;
                                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir STB : " + ex.Message.ToString();
                                JobLog.TEMPO_DURACAO = "0";
                                JobLog.ID_PDA = "0";
                                JobLog.TIPO = "E";
                                JobLog.Inserir();
                            }
                        }
                    }

                    // deleta os marcados
                    BrireZa.Sistema.Impostos.DeleteImpostoFlagSAP(ID_JOB, "NF_PROD_STB", "D");
                }
                else
                {
                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                    JobLog.ID_JOB = ID_JOB;
                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    JobLog.TEMPO_DURACAO = "0";
                    JobLog.ID_PDA = "0";
                    JobLog.TIPO = "A";
                    JobLog.Inserir();
                }
            }
            catch (Exception ex)
            {
                // An exception escaping after the marking, such as from opening the connection,
                // arrives here before the delete, so the 'D' flags remain set.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable stb sapnco () : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
