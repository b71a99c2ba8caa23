/*
 * Fetches financial titles from SAP through an RFC call that is invoked without setting any import
 * parameters, and inserts them through Clientes.InsertTituloFinancSAP. When the returned table has
 * rows, UpdateFlagTitulosFinancSAP runs once first. Then the first field of each row is split on
 * '|' into twelve values, each converted as text, a date or a number. A failed insert is logged
 * and the loop continues. An empty table logs an alert, and any other failure logs one error
 * without being rethrown.
 */
using System;
using System.Web;
using SAP.Middleware.Connector;
using System.Data;
using CSB;
using BrireZa;
using BrireZa.Servico.PrcCargaParametros;


namespace Integrador_SAP
{
    public class RFC_TituloFinanc
    {
        #region Metodos

        /// <summary>
        /// PARAMETROADICIONAL names the result table to read after the call.
        /// </summary>
        public static void Read_TableTITULOFINANC(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                RfcDestination rfcDes = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDes.Repository;
                IRfcFunction rfcFunction = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDes);

                IRfcTable tab = rfcFunction.GetTable(PARAMETROADICIONAL);

                if (tab.RowCount > 0)
                {
                    // Called once before any insert, and only when the table has rows, so an empty
                    // result skips this call.
                    BrireZa.Sistema.Clientes.UpdateFlagTitulosFinancSAP(ID_JOB, 1);
                   
                    using (CAD_MSSQL.Conexao cnn = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure lin in tab)
                        {
                            // The split happens outside the per-row try, so an exception here
                            // leaves the loop and reaches the outer catch, ending the run for all
                            // remaining rows.
                            String _LINHA = lin.GetValue(0).ToString();
                            String[] _LINHAPARDS = _LINHA.Split('|');
                            try
                            {
                                // Needs at least twelve pipe-separated parts. A shorter line
                                // throws IndexOutOfRangeException, which is logged for that row
                                // only; for example "a|b|c|d" yields four parts and fails at index
                                // 4. Indices 4, 5 and 11 are converted as dates, 6, 7, 9 and 10 as
                                // doubles, and the rest as strings. Any parts beyond the twelfth
                                // are ignored.
                                BrireZa.Sistema.Clientes.InsertTituloFinancSAP(ID_JOB, 1,
                                    Validar.TrataCampoStringRFC(_LINHAPARDS[0].ToString()),
                                    Validar.TrataCampoStringRFC(_LINHAPARDS[1].ToString()),
                                    Validar.TrataCampoStringRFC(_LINHAPARDS[2].ToString()),
                                    Validar.TrataCampoStringRFC(_LINHAPARDS[3].ToString()),
                                    Validar.TrataCampoDataRFC(_LINHAPARDS[4].ToString()),
                                    Validar.TrataCampoDataRFC(_LINHAPARDS[5].ToString()),
                                    Validar.TrataCampoDoubleRFC(_LINHAPARDS[6].ToString()),
                                    Validar.TrataCampoDoubleRFC(_LINHAPARDS[7].ToString()),
                                    Validar.TrataCampoStringRFC(_LINHAPARDS[8].ToString()),
                                    Validar.TrataCampoDoubleRFC(_LINHAPARDS[9].ToString()),
                                    Validar.TrataCampoDoubleRFC(_LINHAPARDS[10].ToString()),
                                    Validar.TrataCampoDataRFC(_LINHAPARDS[11].ToString()));
                            }
                            catch (Exception ex)
                            {
                                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                                Lj.ID_JOB = ID_JOB;
                                Lj.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Título Financeiro : " + ex.Message.ToString();
                                Lj.TEMPO_DURACAO = "0";
                                Lj.ID_PDA = "0";
                                Lj.TIPO = "E";
                                Lj.Inserir();
                            }                            
                        }
                    }
                }
                else
                {
                    // Alert entry with TIPO "A" when the RFC returned no rows. Nothing is inserted
                    // and the flag update is skipped.
                    BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                    Lj.ID_JOB = ID_JOB;
                    Lj.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    Lj.TEMPO_DURACAO = "0";
                    Lj.ID_PDA = "0";
                    Lj.TIPO = "A";
                    Lj.Inserir();
                }
                
            }
            catch (Exception ex)
            {
                // Catches failures in destination lookup, the RFC call or the split, and logs them
                // with TIPO "E" without rethrowing.
                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                Lj.ID_JOB = ID_JOB;
                Lj.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable titulo sapnco () : " + ex.Message.ToString();
                Lj.TEMPO_DURACAO = "0";
                Lj.ID_PDA = "0";
                Lj.TIPO = "E";
                Lj.Inserir();
            }
        }

        #endregion
    }
}
