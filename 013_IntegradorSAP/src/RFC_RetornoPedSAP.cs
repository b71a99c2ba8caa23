/*
 * Reads order return records from an SAP RFC table and adds to the local store those not yet
 * recorded. The function named by COMANDOEXECUCAO is invoked on the destination registered under
 * the job id, and the table named by PARAMETROADICIONAL is read. Each row's first column is a
 * pipe-delimited string of seven fields in the order given in the comment below. For each row,
 * GetRetPedSap is asked with the converted fields, and only a false result leads to
 * InsertRetPedSap. Errors are logged at three levels: the insert, the whole row, and everything
 * outside the loop. An empty table logs only an "A" alert.
 */
using System;

using SAP.Middleware.Connector;
using CAD_MSSQL;

using BrireZa.Servico;

namespace Integrador_SAP
{
    public class RFC_RetornoPedSAP
    {


        /// <summary>
        /// PARAMETROADICIONAL names the table parameter read after Invoke.
        /// </summary>
        public static void Read_TableREPEDSAP(Int32 ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is found by the job id as text, the same way as in the other RFC
                // readers.
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                RfcRepository rfcRep = rfcDest.Repository;
                IRfcFunction rfcCommandoAExecutar = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());
                
                rfcCommandoAExecutar.Invoke(rfcDest);

         	    IRfcTable rfcTable = rfcCommandoAExecutar.GetTable(PARAMETROADICIONAL);

                if (rfcTable.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
                    {
            
                            // Each row has its own try, so one bad row is logged and the loop
                            // moves on to the next.
                            foreach (IRfcStructure row in rfcTable)
                            {
                                try
                                {
                                    string retorno = row.GetValue(0).ToString();

                                    // The split is inside the row's try, so a row with fewer than
                                    // seven fields fails when the lookup below indexes it, and the
                                    // row-level catch logs it. Fields 0 and 1 go through
                                    // TrataCampoIntRFC and the rest through TrataCampoStringRFC.
                                    // Field 2 is rebuilt from characters 0–3, 4–5 and 6–7 joined
                                    // by hyphens, so "AAAAMMDD" becomes "AAAA-MM-DD". A field
                                    // shorter than eight characters makes Substring throw, which
                                    // is also logged per row.
                                    string[] swretorno = retorno.Split(Convert.ToChar("|"));

                                    //cod_dvsa, cod_emp, dta_return_distr, num_ped_datacenter, num_ped_sap, status, erro

                                    if (BrireZa.Sistema.Pedidos.GetRetPedSap(ID_JOB, 1, CSB.Validar.TrataCampoIntRFC(swretorno[0].ToString()), CSB.Validar.TrataCampoIntRFC(swretorno[1].ToString()),
                                            swretorno[2].ToString().Substring(0, 4) + "-" + swretorno[2].ToString().Substring(4, 2) + "-" + swretorno[2].ToString().Substring(6, 2),
                                            CSB.Validar.TrataCampoStringRFC(swretorno[3].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[4].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[5].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[6].ToString())) == false)

                                        {

                                            // Reached only when GetRetPedSap returns false, so a
                                            // record that is already present is skipped rather
                                            // than inserted twice.
                                            try
                                            {

                                                // Takes the same values as the lookup, except that
                                                // the rebuilt date string also goes through
                                                // TrataCampoStringRFC.
                                                BrireZa.Sistema.Pedidos.InsertRetPedSap(ID_JOB, 1, CSB.Validar.TrataCampoIntRFC(swretorno[0].ToString()), CSB.Validar.TrataCampoIntRFC(swretorno[1].ToString()),
                                                CSB.Validar.TrataCampoStringRFC(swretorno[2].ToString().Substring(0, 4) + "-" + swretorno[2].ToString().Substring(4, 2) + "-" + swretorno[2].ToString().Substring(6, 2)),
                                                CSB.Validar.TrataCampoStringRFC(swretorno[3].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[4].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[5].ToString()), CSB.Validar.TrataCampoStringRFC(swretorno[6].ToString()));

                                            }
                                            catch (Exception e)
                                            {
                                                // Logs an insert failure for this row with field 0
                                                // as its identifier; the loop then goes on.
                                                JobLog jobLog = new JobLog();
                                                jobLog.ID_JOB = ID_JOB;
                                                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir " + swretorno[0].ToString() + " : " + e.Message.ToString();
                                                jobLog.TEMPO_DURACAO = "0";
                                                jobLog.ID_PDA = "0";
                                                jobLog.TIPO = "E";
                                                jobLog.Inserir();
                                            }
                                        }
                                }

                                catch (Exception e)
                                {
                                    // Covers split, conversion, date and lookup failures; the
                                    // message names no field because the split may not have
                                    // produced them.
                                    JobLog jobLog = new JobLog();
                                    jobLog.ID_JOB = ID_JOB;
                                    jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir : " + e.Message.ToString();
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
                    // An empty table inserts nothing and only records this alert.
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
                // Catches failures before the loop, such as destination lookup, Invoke, GetTable
                // or opening the connection, because exceptions inside the loop are handled per
                // row.
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable sapnco () : " + e.Message.ToString();

                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = "0";
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }

    }
}
