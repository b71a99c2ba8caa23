/*
 * Reloads the IPI tax rows of NF_PROD_IPI from an SAP table in three steps: mark, insert, delete.
 * When the RFC returns rows, the existing IPI entries are flagged 'D'. Each SAP row is then passed
 * to InsertIPI, and afterwards DeleteImpostoFlagSAP removes the entries flagged 'D'. An empty
 * result skips all three steps, so the stored taxes stay as they were.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;

namespace Integrador_SAP
{
    public class RFC_IPI
    {
        public static void Read_TableIPI(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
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

                // Marking happens only once the table is known to hold rows, so an empty RFC
                // result never removes the current taxes.
                if (tbl.RowCount > 0)
                {

                    //marca impostos IPI com a flag D
                    BrireZa.Sistema.Impostos.AtualizaImpostoFlagSAP(ID_JOB, "NF_PROD_IPI", "D");

                    using (CAD_MSSQL.Conexao dbconexao = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure row in tbl)
                        {
                            String itens = row.GetValue(0).ToString();
                            // Each row is a pipe-separated text of ten fields. Fields 0 to 5 are
                            // passed as raw strings, 6 and 7 through TrataCampoDataRFC, and 8 and
                            // 9 through TrataCampoDoubleRFC. A shorter row throws inside the try,
                            // and only that row is logged.
                            string[] aux = itens.Split('|');
                            try
                            {
                                BrireZa.Sistema.Impostos.InsertIPI(ID_JOB, aux[0].ToString(),
                                                                            aux[1].ToString(),
                                                                            aux[2].ToString(),
                                                                            aux[3].ToString(),
                                                                            aux[4].ToString(),
                                                                            aux[5].ToString(),
                                                                            CSB.Validar.TrataCampoDataRFC(aux[6].ToString()),
                                                                            CSB.Validar.TrataCampoDataRFC(aux[7].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[8].ToString()),
                                                                            CSB.Validar.TrataCampoDoubleRFC(aux[9].ToString())
                                    );
                            }
                            catch (Exception ex)
                            {
                                // A failed insert stops neither the loop nor the delete step that
                                // follows it.
                                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                JobLog.ID_JOB = ID_JOB;
                                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir IPI : " + ex.Message.ToString();
                                JobLog.TEMPO_DURACAO = "0";
                                JobLog.ID_PDA = "0";
                                JobLog.TIPO = "E";
                                JobLog.Inserir();
                            }
                        }
                    }

                    // deleta os marcados
                    BrireZa.Sistema.Impostos.DeleteImpostoFlagSAP(ID_JOB, "NF_PROD_IPI", "D");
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
                // If an exception escapes after the marking, for example while opening the
                // connection, this catch skips the delete and the 'D' flags stay set.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable ipi sapnco () : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
