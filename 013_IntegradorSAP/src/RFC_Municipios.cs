/*
 * Pulls a city table from SAP through an RFC call and either updates or inserts each city in the
 * local TCIDADES table. The RFC destination is looked up by the job id, the function named in
 * COMANDOEXECUCAO is invoked, and the result table named in PARAMETROADICIONAL is read row by row.
 * Each row carries one pipe-delimited string whose first field decides between update and insert.
 * Per-row failures are written to the job log and the loop goes on, while any other failure ends
 * the run with a single error log entry.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;
using CSB;

using SAP.Middleware.Connector;

namespace Integrador_SAP
{
    public class RFC_Municipios
    {   
        public static void Read_TableMUNICIPIOS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {          
            try
            {
                RfcDestination rfcDestination;
                RfcRepository rfcRepository;
                IRfcFunction rfcFunction;

                // The destination is found by the job id as a string, so a destination must
                // already be registered under that name before this runs.
                rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                rfcRepository = rfcDestination.Repository;

                // Trim guards against padding in the stored command text, since the function name
                // must match exactly.
                rfcFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                // Invoke must run before GetTable, because the exporting tables are only filled by
                // the call.
                rfcFunction.Invoke(rfcDestination);

                IRfcTable tabelMUNICIPIOS = rfcFunction.GetTable(PARAMETROADICIONAL);

                // An empty result is logged as an alert (TIPO "A") rather than an error, and
                // nothing is written to the database.
                if (tabelMUNICIPIOS.RowCount > 0)
                {
                    using (Conexao conn = new Conexao())
                    {
                        foreach (IRfcStructure structure in tabelMUNICIPIOS)
                        {                    
                            // Only the value at index 0 of each row is read; it holds the whole
                            // record as fields split by '|', used as code, two text fields, and a
                            // numeric field at position 3.
                            string EXP = structure.GetValue(0).ToString();
                            string[] parDADOS = EXP.Split('|');
                           
                            // The SAP code in field 0 is checked against TCIDADES using the
                            // COD_CID and COD_CID_INTEGRACAO columns; a match leads to an update,
                            // and no match leads to an insert.
                            if(ConsultaDB.ConsRegExistente("1","TCIDADES","COD_CID","COD_CID_INTEGRACAO",parDADOS[0].ToString()))
                                {
                                    try
                                    {
                                        Cidades.UpdateCidades(ID_JOB,
                                           1,
                                            parDADOS[0].ToString(),
                                            parDADOS[1].ToString(),
                                            parDADOS[2].ToString(),
                                            Validar.TrataCampoDoubleRFC(parDADOS[3].ToString()));                                        
                                    }
                                    catch (Exception exc1)
                                    {
                                       //INSERE LOG DE ERRO NA TABELA DE SERVICE_LOG
                                        JobLog LOG = new JobLog();
                                        LOG.ID_JOB = ID_JOB;

                                        LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Município " + parDADOS[0].ToString() + " " + parDADOS[1].ToString()+ " : " + exc1.Message.ToString();
                                       
                                        LOG.TEMPO_DURACAO = "0";
                                        LOG.ID_PDA = "0";
                                        LOG.TIPO = "E";
                                        LOG.Inserir(); 
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                       // A new row takes its local key from MaxCodTabela over
                                       // TCIDADES.COD_CID, while the SAP code is stored as a
                                       // separate argument.
                                       Cidades.InsertCidades(ID_JOB,
                                            1,
                                            ConsultaDB.MaxCodTabela("TCIDADES","COD_CID"),
                                            parDADOS[0].ToString(),
                                            parDADOS[1].ToString(),
                                            parDADOS[2].ToString(),
                                            Validar.TrataCampoDoubleRFC(parDADOS[3].ToString()));
                                    }
                                    catch (Exception exc1)
                                    {
                                     
                                        //INSERE LOG DE ERRO NA TABELA DE SERVICE_LOG
                                        JobLog LOG = new JobLog();
                                        LOG.ID_JOB = ID_JOB;

                                        LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Município " + parDADOS[0].ToString() + " " + parDADOS[1].ToString() + " : " + exc1.Message.ToString();
                                       
                                        LOG.TEMPO_DURACAO = "0";
                                        LOG.ID_PDA = "0";
                                        LOG.TIPO = "E";
                                        LOG.Inserir(); 
                                    }
                                }
                        }//foreach structure
                    }


                }
                else
                {
                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "A";
                    LOG.Inserir(); 

                }


            }
            catch (Exception exc)
            {

                //INSERE LOG DE ERRO NA TABELA DE SERVICE_LOG
                JobLog LOG = new JobLog();
                // Failures outside the per-row handlers land here, such as destination lookup,
                // function creation, the call itself or the existence check, and they stop all
                // remaining rows.
                LOG.ID_JOB = ID_JOB;

                LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable municipio sapnco () : " + exc.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = "0";
                LOG.TIPO = "E";
                LOG.Inserir();
            }

        }
    }

}
