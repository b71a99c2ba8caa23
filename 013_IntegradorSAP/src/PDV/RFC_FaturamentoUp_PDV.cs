/*
 * Loads sales history for one branch from an SAP RFC function into the database. The function's
 * organisation, company and branch inputs come from the branch record, further inputs are added
 * through PrcCargaParams, and the table named by PARAMETROADICIONAL is read after the call. Each
 * returned row is passed by position, 32 fields, to Pedidos.InsertHistoricodeVendasPDV; a failing
 * row is logged unless its error mentions a primary key violation, and the loop continues. After
 * the loop the parameters used are logged and the auto-clean step runs, while an empty table or a
 * failure outside the loop only writes a job log entry.
 */
using System;
using System.Linq;
using System.Data;
using CAD_MSSQL;
using BrireZa.Sistema;
using CSB;
using BrireZa.Servico;
using CONNECTOR = SAP.Middleware.Connector;

namespace Integrador_SAP.PDV
{
    public class RFC_FaturamentoUp_PDV
    {
        public static void Read_TableFATURAMENTOUP(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {

                SAP.Middleware.Connector.RfcDestination oRfcDestination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());
                SAP.Middleware.Connector.RfcRepository oRfcRepository = oRfcDestination.Repository;

                SAP.Middleware.Connector.IRfcFunction oRfcFunctionExecute = oRfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                BrireZa.Sistema.Filiais prFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

                // The three fixed inputs are set from the branch record before PrcCargaParams adds
                // its own.
                oRfcFunctionExecute.SetValue("P_ORGVENDAS", prFil.COD_ORG_VENDAS);
                oRfcFunctionExecute.SetValue("P_EMPRESA", prFil.COD_EMP_INTEGRACAO);
                oRfcFunctionExecute.SetValue("P_CENTRO", prFil.COD_DIV_INTEGRACAO);

                // This instance is built before the call and reused after the load for the
                // parameter log and auto-clean, so those calls refer to the same job, dataset and
                // command.
                BrireZa.Servico.PrcCargaParametros.PrcCargaParams prcCarPar = new BrireZa.Servico.PrcCargaParametros.PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                prcCarPar.AdicionaParamsRFC(ID_JOB, oRfcFunctionExecute);

                oRfcFunctionExecute.Invoke(oRfcDestination);
                SAP.Middleware.Connector.IRfcTable oRfcTableDestination = oRfcFunctionExecute.GetTable(PARAMETROADICIONAL);


                if (oRfcTableDestination.RowCount > 0)
                {
                    // The using has no braces and covers only the foreach, so the two
                    // PrcCargaParams calls below run after the connection is disposed, still
                    // inside the non-empty branch.
                    using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                        foreach (SAP.Middleware.Connector.IRfcStructure reg in oRfcTableDestination)
                        {
                            try
                            {
                                // Field 4 is parsed with DateTime.Parse under the current culture;
                                // a value that does not parse throws into the row catch, so that
                                // row is logged and skipped like a failed insert.
                                BrireZa.Sistema.Pedidos.InsertHistoricodeVendasPDV(ID_JOB,
                                reg.GetValue(0).ToString(),
                                reg.GetValue(1).ToString(),
                                reg.GetValue(2).ToString(),
                                reg.GetValue(3).ToString(),
                                DateTime.Parse(reg.GetValue(4).ToString()),
                                reg.GetValue(5).ToString(),
                                reg.GetValue(6).ToString(),
                                reg.GetValue(7).ToString(),
                                reg.GetValue(8).ToString(),
                                reg.GetValue(9).ToString(),
                                reg.GetValue(10).ToString(),
                                reg.GetValue(11).ToString(),
                                reg.GetValue(12).ToString(),
                                reg.GetValue(13).ToString(),
                                reg.GetValue(14).ToString(),
                                reg.GetValue(15).ToString(),
                                reg.GetValue(16).ToString(),
                                reg.GetValue(17).ToString(),
                                reg.GetValue(18).ToString(),
                                reg.GetValue(19).ToString(),
                                reg.GetValue(20).ToString(),
                                reg.GetValue(21).ToString(),
                                reg.GetValue(22).ToString(),
                                reg.GetValue(23).ToString(),
                                reg.GetValue(24).ToString(),
                                reg.GetValue(25).ToString(),
                                reg.GetValue(26).ToString(),
                                reg.GetValue(27).ToString(),
                                reg.GetValue(28).ToString(),
                                reg.GetValue(29).ToString(),
                                reg.GetValue(30).ToString(),
                                reg.GetValue(31).ToString());
                            }
                            catch (Exception ex)
                            {
                                // Errors whose message contains this text are dropped without a
                                // log, so rows already stored by an earlier run do not fill the
                                // job log on a rerun.
                                if (!ex.Message.Contains("Violation of PRIMARY KEY"))
                                {
                                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                                    logInt.ID_JOB = ID_JOB;
                                    // The log reads the DOCFATITEM field by name, while the insert
                                    // reads fields by position.
                                    logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Título Financ. " + reg.GetValue("DOCFATITEM").ToString() + " : " + ex.Message.ToString();
                                    logInt.TEMPO_DURACAO = "0";
                                    logInt.ID_PDA = "0";
                                    logInt.TIPO = "E";
                                    logInt.Inserir();
                                }
                            }
                        }
                        // Gera log par parâmetros utilizados na execução da RFC
                        prcCarPar.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                        // Both calls run only when rows came back, after every row has been
                        // attempted.
                        prcCarPar.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else
                {
                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                    logInt.ID_JOB = ID_JOB;
                    logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    logInt.TEMPO_DURACAO = "0";
                    logInt.ID_PDA = "0";
                    logInt.TIPO = "A";
                    logInt.Inserir();
                }
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                logInt.ID_JOB = ID_JOB;
                // Reached when the destination, function, table lookup or the post-load calls
                // fail; the row loop handles insert errors itself.
                logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable titulo sapnco () : " + ex.Message.ToString();
                logInt.TEMPO_DURACAO = "0";
                logInt.ID_PDA = "0";
                logInt.TIPO = "E";
                logInt.Inserir();
            }
        }
    }
}
