/*
 * Replaces the stored quotation rules with the rows of an SAP table. The RFC named by the job runs
 * with no inputs. If its result table holds rows, DeletaRegraCotacao empties the rules and
 * InsertRegrasCotacao adds one per pipe-separated row. The delete and the inserts share one try,
 * so a failed delete skips every insert. Failures and an empty result are all recorded in JobLog.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;

namespace Integrador_SAP
{
    public class RFC_RegraCotacao
    {
        /// <summary>
        /// SAPCON and the opened connection are not used directly here; the work goes through
        /// BrireZa.Sistema.Pedidos.
        /// </summary>
        public static void Read_TableREGRACOTACAO(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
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

                // The delete runs only when SAP returned rows, so an empty result keeps the stored
                // rules.
                if (tbl.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao dbconexao = new CAD_MSSQL.Conexao())
                    {
                        // limpa todos os registros antes de incluir
                        try
                        {
                            BrireZa.Sistema.Pedidos.DeletaRegraCotacao(ID_JOB);

                            foreach (IRfcStructure row in tbl)
                            {
                                String itens = row.GetValue(0).ToString();
                                // Field 0 goes in as text, field 1 through TrataCampoIntRFC and
                                // field 2 through TrataCampoDoubleRFC; for "A01|3|12.5" these
                                // start as "A01", "3" and "12.5". Rows with fewer than three
                                // fields throw inside the inner try and are logged one by one.
                                string[] aux = itens.Split('|');
                                try
                                {
                                    BrireZa.Sistema.Pedidos.InsertRegrasCotacao(ID_JOB, 1, aux[0].ToString(),
                                                                                           CSB.Validar.TrataCampoIntRFC(aux[1].ToString()),
                                                                                           CSB.Validar.TrataCampoDoubleRFC(aux[2].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Regra Cotação : " + ex.Message.ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "E";
                                    JobLog.Inserir();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Besides a failed delete, exceptions from row.GetValue or Split also
                            // land here and end the loop, while rules already inserted stay.
                            BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                            JobLog.ID_JOB = ID_JOB;
                            JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao excluir Regra Cotação : " + ex.Message.ToString();
                            JobLog.TEMPO_DURACAO = "0";
                            JobLog.ID_PDA = "0";
                            JobLog.TIPO = "E";
                            JobLog.Inserir();
                        }
                    }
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
                // Covers destination lookup, function creation, invocation and reading the result
                // table.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable RegraCotacao sapnco () : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
