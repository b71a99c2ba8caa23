/*
 * Calls an SAP RFC function over the destination registered for the job and reads one returned
 * table. For each row it runs the stored procedure PRC_AFVC_PROCESSA_RFC_UNIDFAT_PDVSAP, passing
 * eighteen columns by position. RetornaCodFilialUp looks up the row's first column, and the result
 * decides between insert and update. A row that fails is logged to JobLog and the loop moves on to
 * the next row. An empty table logs an alert, and any other exception logs an error and ends the
 * method.
 */
using System;

using SAP.Middleware.Connector;

using System.Data;
using BrireZa.Servico;
using CAD_MSSQL;

namespace Integrador_SAP.PDV
{
    public class RFC_UnidFat_PDV
    {
        /// <summary>
        /// ID_JOB picks the RFC destination and tags every log entry; COMANDOEXECUCAO is the
        /// function name, trimmed for the lookup but logged untrimmed; PARAMETROADICIONAL names the
        /// output table; results show only in SQL and JobLog.
        /// </summary>
        public static void Read_TableUNIDFAT(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL)
        {
            try
            {
                //****** Metodo realiza consumo da RFC.
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRepo = rfcDest.Repository;
                // The function is built from repository metadata and Invoke runs the call before
                // any table is read; a failed destination lookup, an unknown function name or a
                // failed call goes to the outer catch, and nothing is written to SQL.
                IRfcFunction rfcFunction = rfcRepo.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDest);


                // A table name the function does not return throws here and is logged by the outer
                // catch.
                IRfcTable RFC_PDV = rfcFunction.GetTable(PARAMETROADICIONAL);

                // Zero rows is not treated as an error: it is logged as type "A" (alert), not "E".
                if (RFC_PDV.RowCount > 0)
                {
                    // Declared outside the loop and reassigned for each row; the per-row catch
                    // reads it to choose "atualizar" or "incluir" in the log text.
                    int COD_DIV = 0;

                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                    {


                        foreach (IRfcStructure row in RFC_PDV)
                        {
                            // Column 0 is passed with ID_JOB and the same company code 1 that
                            // @PCOD_EMP receives below; the code treats a zero result as a row
                            // that is not yet present.
                            COD_DIV = BrireZa.Sistema.Filiais.RetornaCodFilialUp(ID_JOB, 1, CSB.Validar.TrataCampoStringRFC(row.GetValue(0).ToString()));
                            //***** Realiza a chamada de Método Inserir que grava no SQL a baixo
                            try
                            {
                               
                                // Each row opens its own connection, and the using block disposes
                                // it even when ExecutaStoredProc throws.
                                using (CAD_MSSQL.Conexao conexao1 = new CAD_MSSQL.Conexao())
                                {
                                    CAD_MSSQL.Comando command = new CAD_MSSQL.Comando(conexao1, "PRC_AFVC_PROCESSA_RFC_UNIDFAT_PDVSAP");
                                    command.AddParametro("@PCOD_EMP", 1);
                                    // A lookup result of 0 sends flag "I" and the code
                                    // MaxCodTabela gives for TDIVISAO.COD_DIV; any other result,
                                    // for example 12, sends flag "U" with 12.
                                    if (COD_DIV == 0)
                                    {
                                        command.AddParametro("@PFLAG", "I", 1);
                                        command.AddParametro("@PCOD_DIV", CAD_MSSQL.ConsultaDB.MaxCodTabela("TDIVISAO", "COD_DIV"));
                                    }
                                    else
                                    {
                                        command.AddParametro("@PFLAG", "U", 1);
                                        command.AddParametro("@PCOD_DIV", COD_DIV);
                                    }
                                        // RFC columns 0 through 17 map to parameters by position,
                                        // so a change in the table's field order would put values
                                        // into the wrong parameters; the third argument is the
                                        // length sent with each string, and column 16 goes through
                                        // TrataCampoDoubleRFC with no length.
                                        command.AddParametro("@PCOD_DIV_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(row.GetValue(0).ToString()), 10);
                                        command.AddParametro("@PRAZAO_SOCIAL", CSB.Validar.TrataCampoStringRFC(row.GetValue(1).ToString()), 100);
                                        command.AddParametro("@PCOD_ORG_VENDAS", CSB.Validar.TrataCampoStringRFC(row.GetValue(2).ToString()), 10);
                                        command.AddParametro("@PCANAL_PDV", CSB.Validar.TrataCampoStringRFC(row.GetValue(3).ToString()), 10);
                                        command.AddParametro("@PUF", CSB.Validar.TrataCampoStringRFC(row.GetValue(4).ToString()), 2);
                                        command.AddParametro("@PCOD_EMP_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(row.GetValue(5).ToString()), 10);
                                        command.AddParametro("@PCOD_CENTRO_DISTRIB_FORN", CSB.Validar.TrataCampoStringRFC(row.GetValue(6).ToString()), 10);
                                        command.AddParametro("@PCOD_TIPO_OP", CSB.Validar.TrataCampoStringRFC(row.GetValue(7).ToString()), 10);
                                        command.AddParametro("@PCOD_CANAL", CSB.Validar.TrataCampoStringRFC(row.GetValue(8).ToString()), 20);
                                        command.AddParametro("@PCOD_FORMA_PAGTO", CSB.Validar.TrataCampoStringRFC(row.GetValue(9).ToString()), 10);
                                        command.AddParametro("@PCOD_CLI_SAP", CSB.Validar.TrataCampoStringRFC(row.GetValue(10).ToString()), 10);
                                        command.AddParametro("@PCOD_END_SAP", CSB.Validar.TrataCampoStringRFC(row.GetValue(11).ToString()), 10);
                                        command.AddParametro("@PREG_APURACAO_SAP", CSB.Validar.TrataCampoStringRFC(row.GetValue(12).ToString()), 10);
                                        command.AddParametro("@PCOD_LSTPRC_REPOSICAO", CSB.Validar.TrataCampoStringRFC(row.GetValue(13).ToString()), 10);
                                        command.AddParametro("@PFRETE", CSB.Validar.TrataCampoStringRFC(row.GetValue(14).ToString()), 3);
                                        command.AddParametro("@PCOD_PAGTO", CSB.Validar.TrataCampoStringRFC(row.GetValue(15).ToString()), 10);
                                        command.AddParametro("@PINDICE_FIN_CPG_SAP", CSB.Validar.TrataCampoDoubleRFC(row.GetValue(16).ToString()));
                                        command.AddParametro("@PCOD_VEND_SAP", CSB.Validar.TrataCampoStringRFC(row.GetValue(17).ToString()), 20);
                                        command.ExecutaStoredProc();
                                }
                            }
                            catch (Exception ErroInclusao)
                            {
                                // The per-row catch logs the failure and lets the foreach go on,
                                // so one bad row does not stop the rest; the message names the
                                // row's column 0 value.
                                JobLog cls_JobLog = new JobLog();
                                cls_JobLog.ID_JOB = ID_JOB;
                                if (COD_DIV > 0)
                                    cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " + "ERRO ao " + "atualizar ";
                                else
                                    cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " + "ERRO ao " + "incluir ";
                                cls_JobLog.TEXTO_LOG += "Unidade de Faturamento " + CSB.Validar.TrataCampoStringRFC(row.GetValue(0).ToString()) + " : " + ErroInclusao.Message.ToString();
                                cls_JobLog.TEMPO_DURACAO = "0";
                                cls_JobLog.ID_PDA = "0";
                                cls_JobLog.TIPO = "E";
                                cls_JobLog.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    // Alert entry for an empty table; no stored procedure runs.
                    JobLog cls_JobLog = new JobLog();
                    cls_JobLog.ID_JOB = ID_JOB;
                    cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!";
                    cls_JobLog.TEMPO_DURACAO = "0";
                    cls_JobLog.ID_PDA = "0";
                    cls_JobLog.TIPO = "A";

                    cls_JobLog.Inserir();
                }
            }
            catch (Exception e)
            {
                //****** Se entrar em exceção escreve em JOB_LOG.
                JobLog cls_JobLog = new JobLog();
                // Catches failures outside the per-row try, such as the destination, the function
                // call, the table lookup or the RetornaCodFilialUp lookup, and ends the method
                // after logging.
                cls_JobLog.ID_JOB = ID_JOB;
                cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " + "ERRO - Método .readtable Unidades de Faturamento sapnco () : " + e.Message.ToString();
                cls_JobLog.TEMPO_DURACAO = "0";
                cls_JobLog.ID_PDA = "0";
                cls_JobLog.TIPO = "E";
                cls_JobLog.Inserir();
            }
        }
    }
}
