/*
 * Loads product and supplier relationships returned by an SAP RFC into the local database for one
 * job. The method resolves an RFC destination named after the job id, calls the function named in
 * COMANDOEXECUCAO and reads the table named by PARAMETROADICIONAL. When that table has rows, it
 * first deletes the job's stored relationships. It then splits each row's first value on '|', maps
 * field 3 to a local brand code and inserts one relationship per row. Empty results, unmapped
 * codes and failures are written as JobLog entries instead of being thrown.
 */
using System;
using SAP.Middleware.Connector;
using SAP.Middleware;
using System.Data;
using CAD_MSSQL;
using CSB;
using BrireZa.Sistema;
using BrireZa.Servico;
using Integrador_SAP;

namespace Integrador_SAP
{
    public class RFC_Produto_Fornecedor
    {
        /// <summary>
        /// Failures are not rethrown to the caller; each catch below ends in a JobLog insert, whose
        /// TIPO is "E" for errors and "A" for the empty-table alert.
        /// </summary>
        public static void Read_TablePRODUTO_FORNECEDOR(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is looked up by the job id as text; for example, job 12 looks
                // for a destination named "12".
                RfcDestination rfcDes = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcrep = rfcDes.Repository;

                IRfcFunction rfcFunction = rfcrep.CreateFunction(COMANDOEXECUCAO.Trim());
                // The function is invoked without setting any import parameters before the call.
                rfcFunction.Invoke(rfcDes);

                IRfcTable IT_FORNEC = rfcFunction.GetTable(PARAMETROADICIONAL);

                // On an empty table, only an "A" entry is logged. The delete is never called, so
                // the data already stored stays in place.
                if (IT_FORNEC.RowCount > 0)
                {
                    try
                    {
                        // The delete runs before any insert. If it throws, the catch below logs
                        // that the load was cancelled and no row is inserted. That same catch also
                        // receives failures from opening Conexao or iterating the table.
                        Produtos.DeleteProduto_Fornecedor(ID_JOB);

                        using (Conexao MYConexao = new Conexao())
                        {
                            foreach (IRfcStructure row in IT_FORNEC)
                            {
                                // For example, a line "10|X|Y|7|Z" gives CampoTab[0] to
                                // CampoTab[4]. A line with fewer than five parts throws inside the
                                // inner try; that row is logged and skipped.
                                string Linha = row.GetValue(0).ToString();
                                string[] CampoTab = Linha.Split('|');
                                try
                                {
                                    // Field 3 is looked up in CE_MARCAS through
                                    // COD_MARCAS_INTEGRACAO, and a result of 0 means no brand
                                    // matched. int.Parse throws if the returned text is not an
                                    // integer.
                                    int COD_MARCAS = int.Parse(ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", CampoTab[3].ToString()));

                                    if (COD_MARCAS != 0)
                                    {
                                        Produtos.InsertProduto_Fornecedor(ID_JOB,
                                                                          Validar.TrataCampoIntRFC(CampoTab[0].ToString()),
                                                                          Validar.TrataCampoStringRFC(CampoTab[1].ToString()),
                                                                          Validar.TrataCampoStringRFC(CampoTab[2].ToString()),
                                                                          COD_MARCAS,
                                                                          Validar.TrataCampoStringRFC(CampoTab[4].ToString()));
                                    }
                                    else
                                    {
                                        // An unmatched code skips the insert and logs the raw
                                        // field 3 value, so brands must be loaded before this job
                                        // runs.
                                        BrireZa.Servico.JobLog MYJobLog = new JobLog();
                                        MYJobLog.ID_JOB = ID_JOB;
                                        MYJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir: Fornecedor ainda não cadastrado pela carga da RFC_MARCAS  - Cód.Forn. " + CampoTab[3].ToString();
                                        MYJobLog.TEMPO_DURACAO = "0";
                                        MYJobLog.ID_PDA = "0";
                                        MYJobLog.TIPO = "E";
                                        MYJobLog.Inserir();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog MYJobLog = new JobLog();
                                    MYJobLog.ID_JOB = ID_JOB;
                                    // The Length check stops the log text itself from throwing
                                    // when a line contains no '|'. CampoTab[0] always exists after
                                    // Split.
                                    MYJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir InsertProduto_Fornecedor Cód.Prod. " + CampoTab[0].ToString() + " - Cód.Forn. " + (CampoTab.Length > 1 ? CampoTab[1].ToString() : "") + " : " + ex.Message.ToString();
                                    MYJobLog.TEMPO_DURACAO = "0";
                                    MYJobLog.ID_PDA = "0";
                                    MYJobLog.TIPO = "E";
                                    MYJobLog.Inserir();
                                }                             
                            }
                        }                    
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog MYJobLog = new JobLog();
                        MYJobLog.ID_JOB = ID_JOB;
                        MYJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Deleção total de Relacionamento Produtos x Fornecedores não foi realizada.' Carga Cancelada! Msg.Orig.:" + ex.Message;
                        MYJobLog.TEMPO_DURACAO = "0";
                        MYJobLog.ID_PDA = "0";
                        MYJobLog.TIPO = "E";
                        MYJobLog.Inserir();
                    }
                }
                else
                {
                    BrireZa.Servico.JobLog MYJobLog = new JobLog();
                    MYJobLog.ID_JOB = ID_JOB;
                    MYJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    MYJobLog.TEMPO_DURACAO = "0";
                    MYJobLog.ID_PDA = "0";
                    MYJobLog.TIPO = "A";
                    MYJobLog.Inserir();
                }
                
            }
            catch (Exception ex)
            {
                // This catch covers the destination lookup, function creation, Invoke and
                // GetTable. It also covers any exception raised by the JobLog inserts in the inner
                // handlers.
                BrireZa.Servico.JobLog MYJobLog = new JobLog();
                MYJobLog.ID_JOB = ID_JOB;
                MYJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable produtos_fornecedor sapnco () : " + ex.Message.ToString();
                MYJobLog.TEMPO_DURACAO = "0";
                MYJobLog.ID_PDA = "0";
                MYJobLog.TIPO = "E";
                MYJobLog.Inserir();
            }
        }
    }    
}
