/*
 * Reloads local payment methods from an SAP RFC table. It calls the function named by
 * COMANDOEXECUCAO through the destination registered under the job id, then reads the table
 * parameter named by PARAMETROADICIONAL. When the table has rows, the job's existing payment
 * methods are deleted once and each row is inserted. An empty table deletes nothing and logs an
 * "A" alert instead. A row that fails to insert is logged and skipped, and any other failure ends
 * the method with one error entry.
 */
using System;


using SAP.Middleware.Connector;
using CAD_MSSQL;

using BrireZa.Servico;

namespace Integrador_SAP
{
    public class RFC_FormaPagto
    {


        public static void Read_TableFORMAPAGTO(Int32 ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is looked up by the job id as text; if none is registered, the
                // exception goes to the outer catch.
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                RfcRepository rfcRep = rfcDest.Repository;
                IRfcFunction rfcCommandoAExecutar = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                rfcCommandoAExecutar.Invoke(rfcDest);

                IRfcTable rfcTable = rfcCommandoAExecutar.GetTable(PARAMETROADICIONAL);

                // Checking RowCount first keeps an empty SAP response from wiping the current
                // payment methods.
                if (rfcTable.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
                    {
                        // The delete runs once before the loop, so a row that later fails to
                        // insert is missing from the reloaded set.
                        BrireZa.Sistema.FormasPagto.DeleteFormaPagto(ID_JOB);

                        foreach (IRfcStructure row in rfcTable)
                        {
                            // Only the first column is read; a value "12|Boleto" splits into code
                            // "12" at index 0 and description "Boleto" at index 1.
                            string retorno = row.GetValue(0).ToString();

                            //cod_forma_pagto | des_forma_pagto
                            string[] swretorno = retorno.Split(Convert.ToChar("|"));

                            try
                            {
                                // The key is the current MaxCodTabela result for
                                // TFORMAPAGTO.COD_FORMA_PAGTO, fetched again for each row, and the
                                // description is passed before the SAP code. A row without a pipe
                                // throws on swretorno[1] inside this try, so it is logged and
                                // skipped.
                                BrireZa.Sistema.FormasPagto.InsertFormaPagto(ID_JOB, 1, ConsultaDB.MaxCodTabela("TFORMAPAGTO", "COD_FORMA_PAGTO"), swretorno[1].ToString(), swretorno[0].ToString());
                            }
                            catch (Exception e)
                            {
                                // swretorno[0] always exists after Split, so this message can name
                                // the failing code.
                                JobLog jobLog = new JobLog();
                                jobLog.ID_JOB = ID_JOB;
                                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Forma de Pagamento " + swretorno[0].ToString() + " : " + e.Message.ToString();
                                jobLog.TEMPO_DURACAO = "0";
                                jobLog.ID_PDA = "0";
                                jobLog.TIPO = "E";
                                jobLog.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    JobLog jobLog = new JobLog();
                    jobLog.ID_JOB = ID_JOB;
                    jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    jobLog.TEMPO_DURACAO = "0";
                    jobLog.ID_PDA = "0";
                    jobLog.TIPO = "A";
                    jobLog.Inserir();
                }
            }
            catch (Exception e)
            {
                // Catches failures from the destination lookup, CreateFunction, Invoke or
                // GetTable, and a missing table name, all before any row is handled.
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable formapagto sapnco () : " + e.Message.ToString();

                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = "0";
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }

    }
}
