/*
 * Pulls per-branch product stock from an SAP function and writes it into CE_ESTOQUEFILIAL, one row
 * per returned line. Read_TablePRODUNIDFATESTOQUE invokes the function with the branch's plant
 * code and the job's stored parameters. When rows come back it calls
 * Produtos.ZeraEstoqueProdFilial for the branch, then updates or inserts each line depending on
 * Produtos.GetProdUnidFatEstoque, and finally logs the parameters used and runs the auto-clean.
 * Every failure becomes a JobLog entry rather than an exception: per-row failures skip just that
 * row, and any other failure ends the run with one error log. ProcessaAgendaFRQ is private and not
 * called from this file.
 */
namespace Integrador_SAP.PDV.FRQ_PDV
{
    using CAD_MSSQL;
    using BrireZa.Sistema;
    using BrireZa.Servico;
    using BrireZa.Servico.PrcCargaParametros;
    using CSB;
    using SAP.Middleware.Connector;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RFC_ProdutoUnidFatEstoque_FRQ
    {
        /// <summary>
        /// Parameters: COMANDOEXECUCAO names the SAP function, with an "_FRQ" suffix.
        /// PARAMETROADICIONAL names the return table to read. ID_JOB selects the RFC destination
        /// and the job's parameters. pCOD_EMP and pCOD_DIV pick the company and branch.
        /// </summary>
        public static void Read_TablePRODUNIDFATESTOQUE(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                RfcDestination destination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repos = destination.Repository;
                // Every "_FRQ" in the command is removed before trimming, so a command such as
                // "Z_ESTQ_FRQ" calls the SAP function "Z_ESTQ".
                IRfcFunction function = repos.CreateFunction(COMANDOEXECUCAO.Replace("_FRQ","").Trim());
                Filiais fil = new Filiais(pCOD_EMP, pCOD_DIV);
                // P_WERKS receives the branch's integration division code, not pCOD_DIV itself, so
                // the Filiais lookup must succeed before the call.
                function.SetValue("P_WERKS", fil.COD_DIV_INTEGRACAO);

                #region PARAMS JOB
                PrcCargaParams JobParams = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                // The job's extra RFC parameters must be set on the function before Invoke,
                // because the call sends only what has already been set.
                JobParams.AdicionaParamsRFC(ID_JOB, function);
                #endregion

                function.Invoke(destination);
                IRfcTable table = function.GetTable(PARAMETROADICIONAL);
                // An empty return table skips both the stock reset and the parameter logging, so
                // the stock already stored stays as it was and only an alert is logged.
                if (table.RowCount > 0)
                {
                    // Called once, only when rows came back, and before any row is written. The
                    // per-row writes that follow therefore set the final values for the products
                    // SAP returned.
                    Produtos.ZeraEstoqueProdFilial(ID_JOB, pCOD_EMP, pCOD_DIV);
                    bool recVal;
                    using (Conexao conexao = new Conexao())
                    {
                        // Counts only failed inserts. Update failures do not touch it, and it
                        // drives the e-mail cut-off for foreign-key errors.
                        int countErro = 0;

                        foreach (IRfcStructure line in table)
                        {
                            // Column 0 holds the product code, column 1 the division code and
                            // column 2 the stock. The lookup receives them in the order division,
                            // then product. A true result routes the line to the UPDATE, anything
                            // else to the INSERT.
                            recVal = Produtos.GetProdUnidFatEst(ID_JOB, 1, Validar.TrataCampoStringRFC(line.GetValue(1).ToString()), Validar.TrataCampoStringRFC(line.GetValue(0).ToString()));

                            if (recVal)
                            {
                                try
                                {
                                    #region Update
                                    using (Conexao cUpd = new Conexao())
                                    {
                                        // Matches on the integration codes, not on
                                        // COD_FIL/COD_PROD, and rewrites those internal codes from
                                        // this job's branch and product. The stock is floored,
                                        // with null treated as 0, so 12.7 becomes 12 and -0.5
                                        // becomes -1.
                                        Comando excRegra = new Comando(cUpd, @"UPDATE CE_ESTOQUEFILIAL SET COD_FIL = @PCOD_FIL, COD_PROD = @PCOD_PROD, UNID = @PUNID, COD_EMP_ESP = @PCOD_EMP_ESP, ESTOQUE = FLOOR(ISNULL(@PESTOQUE,0.0)), DT_SALDOESTQ_INTEGRACAO = GETDATE() WHERE COD_EMP = @PCOD_EMP AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO");
                                        excRegra.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        excRegra.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        excRegra.AddParametro("@PCOD_DIV_INTEGRACAO", Validar.TrataCampoStringRFC(line.GetValue(1).ToString()), 10);
                                        // The same column 0 value is stored twice: as an integer
                                        // internal product code and as the integration code
                                        // string, capped at 30.
                                        excRegra.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line.GetValue(0).ToString()));
                                        excRegra.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(line.GetValue(0).ToString()), 30);
                                        // The unit is always "UN" and COD_EMP_ESP is always an
                                        // empty string, whatever the SAP line holds.
                                        excRegra.AddParametro("@PUNID", "UN", 5);
                                        excRegra.AddParametro("@PCOD_EMP_ESP", "", 10);
                                        excRegra.AddParametro("@PESTOQUE", Validar.TrataCampoDoubleRFC(line.GetValue(2).ToString()));
                                        excRegra.ExecutaNonQuery();
                                    }
                                    #endregion
                                }
                                catch (Exception excR)
                                {
                                    #region Log Erro Regra DB
                                    // A failed update is logged as an error and the loop moves on
                                    // to the next line. It does not count toward countErro, so it
                                    // never suppresses e-mail.
                                    JobLog LogRegErrorUpd = new JobLog();
                                    LogRegErrorUpd.ID_JOB = ID_JOB;
                                    LogRegErrorUpd.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Prod. Unid. Fat. Estoque " + line.GetString(0) + " - " + line.GetValue(1).ToString() + " : " + excR.Message.ToString();
                                    LogRegErrorUpd.TEMPO_DURACAO = "0";
                                    LogRegErrorUpd.ID_PDA = null;
                                    LogRegErrorUpd.TIPO = "E";
                                    LogRegErrorUpd.Inserir();
                                    #endregion
                                }
                            }
                            else
                            {
                                try
                                {
                                    #region Insert
                                    using (Conexao cUpd = new Conexao())
                                    {
                                        Comando excRegra = new Comando(cUpd, @"INSERT INTO CE_ESTOQUEFILIAL(COD_EMP, COD_FIL, COD_DIV_INTEGRACAO, COD_PROD, COD_PROD_INTEGRACAO, UNID, COD_EMP_ESP, ESTOQUE, DT_SALDOESTQ_INTEGRACAO) VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_DIV_INTEGRACAO, @PCOD_PROD, @PCOD_PROD_INTEGRACAO, @PUNID, @PCOD_EMP_ESP, FLOOR(ISNULL(@PESTOQUE,0.0)), GETDATE())");
                                        excRegra.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        excRegra.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        excRegra.AddParametro("@PCOD_DIV_INTEGRACAO", Validar.TrataCampoStringRFC(line.GetValue(1).ToString()), 10);
                                        excRegra.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line.GetValue(0).ToString()));
                                        excRegra.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(line.GetValue(0).ToString()), 30);
                                        excRegra.AddParametro("@PUNID", "UN", 5);
                                        excRegra.AddParametro("@PCOD_EMP_ESP", "", 10);
                                        excRegra.AddParametro("@PESTOQUE", Validar.TrataCampoDoubleRFC(line.GetValue(2).ToString()));
                                        excRegra.ExecutaNonQuery();
                                    }
                                    #endregion
                                }
                                catch (Exception excI)
                                {
                                    // The counter is raised before the check and counts every
                                    // insert failure, not just foreign-key ones. For example,
                                    // after 9 other failures, the first foreign-key failure is the
                                    // 10th and carries the last-log notice. From the 11th failure
                                    // on, any foreign-key error is logged with ENVIA_EMAIL set to
                                    // false.
                                    countErro++;
                                    #region Log Erro Regra DB
                                    JobLog LogRegErrorIns = new JobLog();
                                    LogRegErrorIns.ID_JOB = ID_JOB;
                                    LogRegErrorIns.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Prod. Unid. Fat. Estoque " + line.GetString(0) + " - " + line.GetValue(1).ToString() + " : " + excI.Message.ToString();

                                    // The match is case-insensitive because the message is
                                    // upper-cased first. Only this message text triggers the
                                    // notice and the e-mail suppression; other insert errors
                                    // always keep the default e-mail setting.
                                    if (excI.Message.ToUpper().Contains("INSERT STATEMENT CONFLICTED WITH THE FOREIGN KEY"))
                                    {
                                        if (countErro == 10)
                                            LogRegErrorIns.TEXTO_LOG += ". Este será o último log, desta execução, a ser enviado por erro desta natureza!";
                                        if (countErro > 10)
                                            LogRegErrorIns.ENVIA_EMAIL = false;
                                    }

                                    LogRegErrorIns.TEMPO_DURACAO = "0";
                                    LogRegErrorIns.ID_PDA = null;
                                    LogRegErrorIns.TIPO = "E";
                                    LogRegErrorIns.Inserir();
                                    #endregion
                                }
                            }
                        }
                    }
                    //GRAVAR LOG DOS PARAMETROS USADOS NO PROCESSO DE INTEGRAÇÃO
                    JobParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    // Both run only after a non-empty table has been processed: first the
                    // parameters actually used are logged, then the auto-clean step runs.
                    JobParams.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                }
            }
            catch (Exception exc1)
            {
                // Reached by failures outside the per-row handlers, such as the destination
                // lookup, Filiais, the RFC call, a missing return table or the stock reset. It
                // logs once and aborts the remaining rows.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Prod. Unid. Fat. Estoque sapnco () : " + exc1.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }

        private static void ProcessaAgendaFRQ(int ID_JOB, PrcCargaParams TabAgenda, string PARAM_NAME)
        {
            try
            {
                List<string> vlrAgenda = TabAgenda.PrcCargaParamAdcTabela(ID_JOB, PARAM_NAME);
                // Schedule ids are handed out in groups of six per minute, starting ten minutes
                // from now. The first six ids get now+10, the seventh resets the counter to 1 and
                // moves to now+11, the thirteenth moves to now+12, and so on.
                int contMin = 0;
                DateTime AddMin = System.DateTime.Now.AddMinutes(10);

                if (vlrAgenda != null)
                {
                    foreach (string idAgenda in vlrAgenda)
                    {
                        if (contMin <= 5)
                            contMin++;
                        else
                        {
                            contMin = 1;
                            AddMin = AddMin.AddMinutes(1);
                        }

                        try
                        {
                            using(Conexao _conexao = new Conexao())
                            {
                                Comando altAgenda = new Comando(_conexao, @"UPDATE AFVC_AGENDAMENTO_JOB SET NEXTRUN_JOB = @PNEXTRUN WHERE ID_AGENDAMENTO = @PID_AGENDA");
                                altAgenda.AddParametro("@PNEXTRUN", AddMin);
                                altAgenda.AddParametro("@PID_AGENDA", int.Parse(idAgenda));
                            }
                        }
                        catch(Exception excUpd) { }
                    }
                }
            }
            catch (Exception exc) { }
        }
    }
}
