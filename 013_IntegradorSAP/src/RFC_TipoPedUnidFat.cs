/*
 * Runs an SAP RFC function for a job, reads one of its result tables and replaces that job's
 * order-type/billing-unit records with the table's rows. The remote function name comes from
 * COMANDOEXECUCAO and the table name from PARAMETROADICIONAL. Existing records for the job are
 * deleted before any rows are inserted. Every failure and the empty-table case are written to
 * JobLog rather than thrown.
 */
using System;
using SAP.Middleware.Connector;
using BrireZa.Sistema;
using System.Data;
using BrireZa.Servico;
using CAD_MSSQL;

namespace Integrador_SAP
{
    public class RFC_TipoPedUnidFat
    {
        public static void Read_TableTIPOPEDUNIDFAT(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is looked up by the job id as text, so job 42 needs a
                // destination registered as "42". A lookup failure ends up in the outermost catch.
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDest.Repository;
                IRfcFunction rfcFunc = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());                

                // The result table is read only after this call returns. An RFC error here skips
                // both the delete and the inserts.
                rfcFunc.Invoke(rfcDest);

                IRfcTable tableConta = rfcFunc.GetTable(PARAMETROADICIONAL);

                // With zero rows nothing is deleted, so the job's previous records stay and only
                // an alert is logged.
                if (tableConta.RowCount > 0)
                {
                    using (Conexao SQLCONSB1 = new Conexao())
                    {
                        try
                        {
                            // The delete runs before the loop. If it fails, no rows are inserted
                            // and the failure is logged as a deletion error.
                            TipoMovimento.DeletaTipoPedUnidFat(ID_JOB);

                            foreach (IRfcStructure row in tableConta)
                            {                                
                                string row_esp = row.GetValue(0).ToString(); 
                                string[] sRecord;
                                // Each row carries one pipe-delimited text field. For "A|B|C", "A"
                                // and "B" are inserted and "C" is ignored.
                                sRecord = row_esp.Split('|');

                                try
                                {
                                    // A row without a pipe makes sRecord[1] throw. The per-row
                                    // catch logs this and the loop moves on to the next row.
                                    TipoMovimento.InsertTipoPedUnidFat(ID_JOB, 1, sRecord[0].ToString(), sRecord[1].ToString());
                                }
                                catch (Exception r)
                                {
                                    JobLog log = new JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Tipo Ped. Unid. Fat. : " + r.Message.ToString();
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = "0";
                                    log.TIPO = "E"; //E-Erro I-Informação
                                    log.Inserir();
                                }
                            }
                        }
                        catch (Exception q)
                        {
                            JobLog log = new JobLog();
                            log.ID_JOB = ID_JOB;
                            log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao excluir Tipo Ped. Unid. Fat. : " + q.Message.ToString();
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = "0";
                            log.TIPO = "E"; //E-Erro I-Informação
                            log.Inserir();
                        }
                    }
                }
                else
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A"; //E-Erro I-Informação A-Alerta
                    log.Inserir();
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Tipo Ped. Unid. Fat. sapnco () : " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E"; //E-Erro I-Informação
                log.Inserir();
            }
        }

    }
}
