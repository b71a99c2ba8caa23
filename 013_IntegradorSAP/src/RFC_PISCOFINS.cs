/*
 * Calls an SAP RFC function and reads a table in which each row's first column holds a
 * pipe-separated string of fields. Each string is split, and its first ten fields go to
 * InsertPISCOFINS. The calls run in a fixed order: AtualizaImpostoFlagSAP marks rows "D" for
 * NF_PROD_PISCOFINS, then each row is inserted, then DeleteImpostoFlagSAP runs with the same
 * arguments. A failed row is logged and skipped. An exception outside the row loop goes to the
 * outer catch, and the delete call is not reached.
 */
using System;

using SAP.Middleware.Connector;
using BrireZa.Servico;
using System.Data;

namespace Integrador_SAP
{
    /// <summary>
    /// Reads the PIS/COFINS table returned by an RFC and writes each row to SQL Server through
    /// BrireZa.Sistema.Impostos.
    /// </summary>
    public class RFC_PISCOFINS
    {
        /// <summary>
        /// The destination comes from ID_JOB, the function name from COMANDOEXECUCAO (trimmed for
        /// lookup) and the table name from PARAMETROADICIONAL; outcomes are recorded only through
        /// Impostos calls and JobLog.
        /// </summary>
        public static void Read_TablePISCOFINS(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //****** Metodo realiza consumo da RFC.
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRepo = rfcDest.Repository;
                IRfcFunction rfcFunction = rfcRepo.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDest);


                //***** Cada linha retornada traz os campos separados por pipe
                IRfcTable RFC_PISCOFINS = rfcFunction.GetTable(PARAMETROADICIONAL);
                
                // Both flag calls sit inside this branch, so an empty table leaves the control
                // flags untouched and only logs an alert.
                if (RFC_PISCOFINS.RowCount > 0)
                {
                    //*** Marca os PISCOFINS já existentes em tabela de controle
                    BrireZa.Sistema.Impostos.AtualizaImpostoFlagSAP(ID_JOB, "NF_PROD_PISCOFINS", "D");

                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                    {                        
                        foreach (IRfcStructure row in RFC_PISCOFINS)
                        {
                            // Only column 0 is read. A string with ten fields fills campos[0]
                            // through campos[9]; extra fields are ignored, and fewer than ten
                            // makes the indexing below throw IndexOutOfRangeException, which the
                            // per-row catch logs.
                            String retornoRfc = row.GetValue(0).ToString();
                            String[] campos = retornoRfc.Split('|');

                            //***** Realiza a chamada de Método Inserir que grava no SQL a baixo.
                            try
                            {
                                // Fields 0 to 5 pass as text, fields 6 and 7 go through
                                // TrataCampoDataRFC, and fields 8 and 9 go through
                                // TrataCampoDoubleRFC.
                                BrireZa.Sistema.Impostos.InsertPISCOFINS(ID_JOB, campos[0].ToString(), campos[1].ToString(), campos[2].ToString(), campos[3].ToString(), campos[4].ToString(),
                                           campos[5].ToString(), CSB.Validar.TrataCampoDataRFC(campos[6].ToString()), CSB.Validar.TrataCampoDataRFC(campos[7].ToString()), CSB.Validar.TrataCampoDoubleRFC(campos[8].ToString()), CSB.Validar.TrataCampoDoubleRFC(campos[9].ToString()));
                            }
                            catch (Exception ErroInclusao)
                            {
                                // This message does not include the row's fields, so the log does
                                // not show which row failed.
                                JobLog cls_JobLog = new JobLog();
                                cls_JobLog.ID_JOB = ID_JOB;
                                cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " + "ERRO ao incluir PIS/COFINS : " + ErroInclusao.Message.ToString();
                                cls_JobLog.TEMPO_DURACAO = "0";
                                cls_JobLog.ID_PDA = "0";
                                cls_JobLog.TIPO = "E";
                                cls_JobLog.Inserir();
                            }
                        }
                    }
                    //*** Deleta controle de Processamento dos PISCOFINS
                    BrireZa.Sistema.Impostos.DeleteImpostoFlagSAP(ID_JOB, "NF_PROD_PISCOFINS", "D");
                }
                else
                {
                    // Type "A" marks an empty result as an alert rather than an error.
                    JobLog cls_JobLog = new JobLog();
                    cls_JobLog.ID_JOB = ID_JOB;
                    cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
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
                // Reached when the RFC call, a flag call or reading a row throws; if
                // AtualizaImpostoFlagSAP already ran, DeleteImpostoFlagSAP is skipped.
                cls_JobLog.ID_JOB = ID_JOB;
                cls_JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " + "ERRO - Método .readtable piscofins sapnco () : " + e.Message.ToString();
                cls_JobLog.TEMPO_DURACAO = "0";
                cls_JobLog.ID_PDA = "0";
                cls_JobLog.TIPO = "E";
                cls_JobLog.Inserir();
            }
        }
    }
}
