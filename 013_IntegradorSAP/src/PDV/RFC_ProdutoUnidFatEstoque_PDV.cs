/*
 * Loads per-branch stock quantities from an SAP RFC into the CE_ESTOQUEFILIAL table of the
 * integration database. The RFC destination is looked up by job id. The function is filtered by
 * the branch's integration code and any stored load parameters, then invoked, and the table named
 * by PARAMETROADICIONAL drives the work. When that table has rows, the branch's stock is zeroed
 * first, then each row is updated if Produtos.GetProdUnidFatEst finds it or inserted otherwise.
 * Row failures, an empty table and outer failures are written to JobLog instead of being thrown.
 */
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;
using BrireZa.Servico.PrcCargaParametros;
using BrireZa.Sistema;
using SAP.Middleware.Connector;
using System;

namespace Integrador_SAP.PDV
{
    public class RFC_ProdutoUnidFatEstoque_PDV
    {
        /// <summary>
        /// RFC gerada pela transacao ZCS_PROD_UN_FAT_EST no SAP
        /// </summary>
        public static void Read_TablePRODUNIDFATESTOQUE(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV) {
            try {
                /*Tentativa de incluir parâmetros na chamado da RFC do SAP*/
                RfcDestination sapRFCDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository sapRepository = sapRFCDest.Repository;
                IRfcFunction sapRFCFunc = sapRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                Filiais arFiliais = new Filiais(pCOD_EMP, pCOD_DIV);
                // P_WERKS receives the integration code of the branch resolved from the company
                // and division passed in.
                sapRFCFunc.SetValue("P_WERKS", arFiliais.COD_DIV_INTEGRACAO);

                //Tratamento para considerar os parametros da base do PDV (se existirem) para a RFC
                PrcCargaParams PrcCargaParams = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                // Stored parameters are added before Invoke, so they are part of the call sent to
                // SAP.
                PrcCargaParams.AdicionaParamsRFC(ID_JOB, sapRFCFunc);

                sapRFCFunc.Invoke(sapRFCDest);
                // Each returned row is read by position: column 0 is the product code, column 1
                // the branch integration code, column 2 the quantity.
                IRfcTable sapRFCTabelaRetorno = sapRFCFunc.GetTable(PARAMETROADICIONAL);
                if (sapRFCTabelaRetorno.RowCount > 0) {
                    // Zeroing is skipped when the table is empty, so an empty RFC result does not
                    // touch stored stock.
                    Produtos.ZeraEstoqueProdFilial(ID_JOB, pCOD_EMP, pCOD_DIV);

                    // Conn is not used by the statements below; each insert or update opens its
                    // own ConnER.
                    using (Conexao Conn = new Conexao()) {
                        // Counts insert failures of this run only; update failures are not
                        // counted.
                        int iCntErro = 0;
                        foreach (IRfcStructure row in sapRFCTabelaRetorno) {
                            // The lookup receives the branch code from column 1 and the product
                            // code from column 0, with the literal 1 as second argument.
                            bool bRetorno = Produtos.GetProdUnidFatEst(ID_JOB, 1, Validar.TrataCampoStringRFC(((object)row[1].GetValue()).ToString()), Validar.TrataCampoStringRFC(((object)row[0].GetValue()).ToString()));
                            if (bRetorno) {
                                //ATUALIZA
                                try {
                                    using (Conexao ConnER = new Conexao()) {
                                        // Rows are matched on company, branch integration code and
                                        // product integration code, and the local codes are
                                        // rewritten. FLOOR drops the fraction, so 12.7 is stored
                                        // as 12 and -0.5 as -1.
                                        Comando Cmd = new Comando(ConnER, "UPDATE CE_ESTOQUEFILIAL SET COD_FIL = @PCOD_FIL, COD_PROD = @PCOD_PROD, UNID = @PUNID, COD_EMP_ESP = @PCOD_EMP_ESP, ESTOQUE = FLOOR(@PESTOQUE), DT_SALDOESTQ_INTEGRACAO = GETDATE() WHERE COD_EMP = @PCOD_EMP AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO");
                                        Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        Cmd.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        Cmd.AddParametro("@PCOD_DIV_INTEGRACAO", Validar.TrataCampoStringRFC(((object)row[1].GetValue()).ToString()), 10);
                                        // COD_PROD is the integer form of the same column 0 value
                                        // that is stored as text in COD_PROD_INTEGRACAO.
                                        Cmd.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(((object)row[0].GetValue()).ToString()));
                                        Cmd.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(((object)row[0].GetValue()).ToString()), 30);
                                        // The unit is always "UN" and COD_EMP_ESP is always empty,
                                        // for both update and insert.
                                        Cmd.AddParametro("@PUNID", "UN", 5);
                                        Cmd.AddParametro("@PCOD_EMP_ESP", "", 10);
                                        Cmd.AddParametro("@PESTOQUE", Validar.TrataCampoDoubleRFC(((object)row[2].GetValue()).ToString()));
                                        Cmd.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex) {
                                    // Update errors are logged with e-mail left as JobLog sets it,
                                    // without the throttling used for inserts.
                                    JobLog log = new JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Prod. Unid. Fat. Estoque " + row[0].GetString() + " - " + ((object)row[1].GetValue()).ToString() + " : " + ex.Message.ToString();
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "E";
                                    log.Inserir();
                                }
                            }
                            else {
                                //INCLUI
                                try {
                                    using (Conexao ConnER = new Conexao()) {
                                        // The insert writes the same values and FLOOR rounding as
                                        // the update branch.
                                        Comando Cmd = new Comando(ConnER, "INSERT INTO CE_ESTOQUEFILIAL(COD_EMP, COD_FIL, COD_DIV_INTEGRACAO, COD_PROD, COD_PROD_INTEGRACAO, UNID, COD_EMP_ESP, ESTOQUE, DT_SALDOESTQ_INTEGRACAO) VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_DIV_INTEGRACAO, @PCOD_PROD, @PCOD_PROD_INTEGRACAO, @PUNID, @PCOD_EMP_ESP, FLOOR(@PESTOQUE), GETDATE())");
                                        Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        Cmd.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        Cmd.AddParametro("@PCOD_DIV_INTEGRACAO", Validar.TrataCampoStringRFC(((object)row[1].GetValue()).ToString()), 10);
                                        Cmd.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(((object)row[0].GetValue()).ToString()));
                                        Cmd.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(((object)row[0].GetValue()).ToString()), 30);
                                        Cmd.AddParametro("@PUNID", "UN", 5);
                                        Cmd.AddParametro("@PCOD_EMP_ESP", "", 10);
                                        Cmd.AddParametro("@PESTOQUE", Validar.TrataCampoDoubleRFC(((object)row[2].GetValue()).ToString()));
                                        Cmd.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex) {
                                    iCntErro++;
                                    JobLog log = new JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Prod. Unid. Fat. Estoque " + row[0].GetString() + " - " + ((object)row[1].GetValue()).ToString() + " : " + ex.Message.ToString();

                                    // Only foreign key conflicts are throttled, but iCntErro
                                    // counts every insert error. So the closing notice is added
                                    // only if the 10th failure overall is such a conflict, and
                                    // conflicts from the 11th failure on are logged with
                                    // ENVIA_EMAIL false.
                                    if (ex.Message.ToUpper().Contains("INSERT STATEMENT CONFLICTED WITH THE FOREIGN KEY")) {
                                        if (iCntErro == 10) {
                                            log.TEXTO_LOG += ". Este será o último log, desta execução, a ser enviado por erro desta natureza!";
                                        }

                                        if (iCntErro > 10) {
                                            log.ENVIA_EMAIL = false;
                                        }
                                    }

                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "E";
                                    log.Inserir();
                                }
                            }
                        }
                    }

                    // Executed parameters are logged and auto-clean runs only after a non-empty
                    // table was processed.
                    PrcCargaParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    PrcCargaParams.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else {
                    // An empty return table is logged as an alert, type "A", with ID_PDA "0",
                    // while row errors use a null ID_PDA.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                }
            }
            catch (Exception ex) {
                // Reached when destination lookup, RFC setup or invoke, zeroing or parameter
                // handling fails; row errors are caught inside the loop and never get here.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Prod. Unid. Fat. Estoque sapnco () : " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
}
