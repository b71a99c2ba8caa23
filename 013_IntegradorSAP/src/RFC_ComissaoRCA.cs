/*
 * Pulls commission rows from SAP and writes each one as an insert or an update into the local
 * database. The RFC named by COMANDOEXECUCAO is invoked through the SAP .NET Connector, and the
 * table named by PARAMETROADICIONAL is read back. Each row's first field holds a pipe-separated
 * string whose parts feed Vendedores.GetComissaoDifRCA, whose returned code selects an update for
 * "U" or an insert for "I". Each write runs in its own transaction on one shared Conexao. A failed
 * write is rolled back, logged with type "E", and the loop moves on. An empty table is logged with
 * type "A", and other exceptions are caught at the outer level and logged with type "E" instead of
 * reaching the caller.
 */
using System;
using System.Data;


using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using SAP.Middleware.Connector;

namespace Integrador_SAP
{
   public class RFC_ComissaoRCA
    {   public static void Read_TableCOMISSAODIFRCA(int ID_JOB, string COMANDOEXECUCAO,
                                                string PARAMETROADICIONAL,SAPConnect SAPCON)
        {
             try
             {
                //Nova Rfc_Function 
                RfcDestination rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                // The destination is looked up by the job number as text, so one must be
                // registered under that exact name; for example, job 42 needs a destination called
                // "42". Its repository supplies the function metadata.
                RfcRepository rfcRep = rfcDestination.Repository;
                // COMANDOEXECUCAO is trimmed because it is used directly as the function name. No
                // import parameters are set before Invoke, so the function is called with none
                // supplied by this code.
                IRfcFunction rfcFunction = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDestination);
                // The table is read only after Invoke returns, because the call fills it;
                // PARAMETROADICIONAL must be the exact name of a table parameter of that function.
                IRfcTable ItTable = rfcFunction.GetTable(PARAMETROADICIONAL); // IT_TABLE

                // Reassigned for every row. A code other than "U" or "I" makes both branches below
                // skip the row without any log entry.
                string TA_TIPO_ATUALIZA;


                // With no rows, no connection is opened and nothing in the database changes; only
                // the alert below is written.
                if (ItTable.RowCount > 0)
                {
                    // One connection serves the whole loop and is disposed when the loop ends or
                    // when an exception escapes it to the outer catch.
                    using (Conexao conn = new Conexao())
                    {
                        //Percorre Registros da IT_TABLE no JCo 
                        foreach (IRfcStructure LitTable in ItTable)
                        {
                            // Only field 0 of each structure is used; the whole record arrives as
                            // one pipe-separated string.
                            string TA_TABELA = LitTable.GetValue(0).ToString();

                            //Atualiza Campos do Objeto ja com Tratameto Recebido do SAP
                            string[] ArrayValor = TA_TABELA.Split('|');

                            // Filled by the lookup through its out parameter and passed on only to
                            // the update.
                            Vendedores CompdifRCA;

                            // Needs at least nine parts after the split. For example, "V1|N1|C1"
                            // has three parts, so ArrayValor[3] throws. Because this call is
                            // outside the per-row try, that exception reaches the outer catch and
                            // the remaining rows are not processed, while rows already committed
                            // stay. The lookup uses parts 0 to 4 and 8, not the numeric parts 5 to
                            // 7, and runs outside any transaction.
                            TA_TIPO_ATUALIZA = Vendedores.GetComissaoDifRCA(ID_JOB, 1,CSB.Validar.TrataCampoStringRFC(ArrayValor[0].ToString()),
                                                                                        CSB.Validar.TrataCampoStringRFC(ArrayValor[1].ToString()),
                                                                                        CSB.Validar.TrataCampoStringRFC(ArrayValor[2].ToString()),
                                                                                        CSB.Validar.TrataCampoDataRFC(ArrayValor[3].ToString()),
                                                                                        CSB.Validar.TrataCampoDataRFC(ArrayValor[4].ToString()),
                                                                                        CSB.Validar.TrataCampoStringRFC(ArrayValor[8].ToString()),out CompdifRCA);
                            //Update
                            if (TA_TIPO_ATUALIZA == "U")
                            {
                                try
                                {
                                    // Each row gets its own transaction, so a failure rolls back
                                    // only this row's write and earlier rows stay committed.
                                    conn.BeginTransacao();
                                    // Parts 5 to 7 are parsed with TrataCampoDoubleRFC only here
                                    // and in the insert.
                                    Vendedores.UpdateComissaoDifRCA(ID_JOB, 1,
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[0].ToString()),  //CodigoVendedor
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[1].ToString()),  //NomeCliente
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[2].ToString()),  //CodigoCliente
                                                                                                  CSB.Validar.TrataCampoDataRFC(ArrayValor[3].ToString()),  //DataInicialVigencia
                                                                                                  CSB.Validar.TrataCampoDataRFC(ArrayValor[4].ToString()),  //DataFinalVigencia
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[5].ToString()),  //PercentualComisaoRCA
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[6].ToString()),  //PercentualDIFComisao
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[7].ToString()),  //ValorMetaCliente
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[8].ToString()),  //Agrupador
                                                                                                  CompdifRCA);
                                    conn.CommitTransacao();
                                }
                                catch (Exception fx_Excp)
                                {
                                    // After the rollback, the error is logged with type "E" and
                                    // the loop continues with the next row; the message names the
                                    // update so it can be told apart from insert failures.
                                    conn.RollbackTransacao();
                                    BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                                    ErroLog.ID_JOB = ID_JOB;
                                    ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Comissão RCA : " + fx_Excp.Message.ToString();
                                    ErroLog.TEMPO_DURACAO = "0";
                                    ErroLog.ID_PDA = "0";
                                    ErroLog.TIPO = "E";
                                    ErroLog.Inserir();
                                }

                            }

                            // Checked separately from "U"; since the code holds one value per row,
                            // at most one of the two branches runs.
                            if (TA_TIPO_ATUALIZA == "I")
                            {
                                try
                                {
                                    // The insert takes the same nine parts as the update but no
                                    // CompdifRCA object.
                                    conn.BeginTransacao();
                                    //Insere Comissao
                                    Vendedores.InsertComissaoDifRCA(ID_JOB, 1,
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[0].ToString()),   //CodigoVendedor
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[1].ToString()),  //NomeCliente
                                                                                                  CSB.Validar.TrataCampoStringRFC(ArrayValor[2].ToString()),  //CodigoCliente
                                                                                                  CSB.Validar.TrataCampoDataRFC(ArrayValor[3].ToString()),  //DataInicialVigencia
                                                                                                  CSB.Validar.TrataCampoDataRFC(ArrayValor[4].ToString()),  //DataFinalVigencia
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[5].ToString()),  //PercentualComisaoRCA
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[6].ToString()),  //PercentualDIFComisao
                                                                                                  CSB.Validar.TrataCampoDoubleRFC(ArrayValor[7].ToString()),  //ValorMetaCliente
                                                                                                 CSB.Validar.TrataCampoStringRFC(ArrayValor[8].ToString()));  //Agrupador
                                    conn.CommitTransacao();
                                }
                                catch (Exception fx_Excp)
                                {
                                    // Same rollback, log and continue handling as the update
                                    // branch, with text naming inclusion instead.
                                    conn.RollbackTransacao();
                                    BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                                    ErroLog.ID_JOB = ID_JOB;
                                    ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Comissão RCA : " + fx_Excp.Message.ToString();
                                    ErroLog.TEMPO_DURACAO = "0";
                                    ErroLog.ID_PDA = "0";
                                    ErroLog.TIPO = "E";
                                    ErroLog.Inserir();
                                }
                            }
                           
                        }

                    }
                }
                else
                {
                    // Type "A" marks this entry as an alert rather than an error, and the method
                    // returns normally after writing it.
                    BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                    ErroLog.ID_JOB = ID_JOB;
                    ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    ErroLog.TEMPO_DURACAO = "0";
                    ErroLog.ID_PDA = "0";
                    ErroLog.TIPO = "A";
                    ErroLog.Inserir();
                }
            }
            catch (Exception fx_Excp)
            {
                // Reached by failures of the destination lookup, the invoke or the table read, and
                // by any row whose split yields too few parts; logging here ends the method, so
                // later rows are skipped.
                BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                ErroLog.ID_JOB = ID_JOB;
                ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable ComissaoRCA sapnco () : " + fx_Excp.Message.ToString();
                ErroLog.TEMPO_DURACAO = "0";
                ErroLog.ID_PDA = "0";
                ErroLog.TIPO = "E";
                ErroLog.Inserir();
            }
        }

     }
}
