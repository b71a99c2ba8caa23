/*
 * Loads IPI tax rules for one branch from an SAP function and passes each returned row to the
 * stored procedure PRC_AFVC_PROCESSAREG_IPI_PDVSAP. The branch is validated first; if it is
 * invalid, only an error is logged. If IPI records are already pending, an alert is logged and the
 * run still goes ahead. Each row runs in its own transaction on one shared connection: its action
 * flag is looked up, the procedure runs, and the row is committed, or rolled back and logged on
 * failure. Failures outside the rows produce one error log, and nothing is thrown to the caller.
 */
namespace Integrador_SAP.PDV
{
    using CAD_MSSQL;
    using BrireZa.Sistema;
    using BrireZa.Servico;
    using CSB;
    using SAP.Middleware.Connector;
    using System;

    public class RFC_IPI_PDV
    {
        /// <summary>
        /// COMANDOEXECUCAO is the SAP function name, used only trimmed. PARAMETROADICIONAL names
        /// the table read from the result, and ID_JOB selects the RFC destination.
        /// </summary>
        public static void Read_TableIPI(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                Filiais _CliFil = new Filiais(pCOD_EMP, pCOD_DIV);
                string vlrRet = "";
                // When validation fails, vlrRet carries the reason into the error log at the
                // bottom of this method, and no SAP call is made.
                if (Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out vlrRet))
                {
                    #region Verificar Pendentes
                    // The pending check only writes an alert. The code continues into the SAP call
                    // either way.
                    if (Impostos.VerifImpostoPendentePDV(pCOD_DIV, "NF_PROD_IPI"))
                    {
                        JobLog logAlert = new JobLog();
                        logAlert.ID_JOB = ID_JOB;
                        logAlert.ID_PDA = "";
                        logAlert.TEMPO_DURACAO = "0";
                        logAlert.TEXTO_LOG = "Alerta: Existe ao menos um registro de imposto IPI pendente! O sistema irá iniciar este processamento automaticamente, e depois dará continuidade ao consumo da carga de IPI PDV.";
                        logAlert.TIPO = "A";
                        logAlert.Inserir();
                    }
                    #endregion

                    RfcDestination destination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    RfcRepository repos = destination.Repository;
                    IRfcFunction function = repos.CreateFunction(COMANDOEXECUCAO.Trim());//CFSL_6000_IPI
                    // The plant parameter is the branch's integration division code from Filiais,
                    // not the numeric pCOD_DIV.
                    function.SetValue("P_WERKS", _CliFil.COD_DIV_INTEGRACAO);//P_WERKS(NO BAPI É ASSIM)

                    function.Invoke(destination);
                    IRfcTable table = function.GetTable(PARAMETROADICIONAL);

                    if (table.RowCount > 0)
                    {
                        // One connection serves every row. Because each row is committed or rolled
                        // back before the next one starts, a failing row never undoes rows already
                        // committed.
                        using (Conexao cDBProc = new Conexao())
                        {
                            string ValidHostDB = System.DateTime.Now.ToString("yyyyMMdd");
                            foreach (IRfcStructure line in table)
                            {
                                // The action flag is worked out inside the row's transaction from
                                // the same key fields passed to the procedure, with UF taken from the
                                // branch; "M" marks a record bound for the archive and selects the
                                // error text.
                                string vTpAcao = "";
                                try
                                {
                                    // The transaction is opened before the flag lookup, so the
                                    // catch below can roll back whatever was started for this row,
                                    // whichever step fails.
                                    cDBProc.BeginTransacao();
                                    // Columns 0 to 5 are passed as strings and columns 6 and 7 as
                                    // dates, matching the key parameters sent to the procedure
                                    // below.
                                    vTpAcao = Impostos.GetFlagAcaoRegistroImposto(ID_JOB, pCOD_DIV, _CliFil.UF, @"NF_PROD_IPI"
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(0))
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(1))
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(2))
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(3))
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(4))
                                                                                                                , Validar.TrataCampoStringRFC(line.GetString(5))
                                                                                                                , Validar.TrataCampoDataRFC(line.GetString(6))
                                                                                                                , Validar.TrataCampoDataRFC(line.GetString(7))
                                                                                                                , "");

                                    // Row columns used: 0 to 3 are the sequence and keys, 4 and 5
                                    // the origin and destination states, 6 and 7 the validity
                                    // dates, 8 and 9 the rate and base percentage, 15 and 16 the
                                    // quantity factor and guideline value, and 17 the CST. Columns
                                    // 10 to 14 are not passed.
                                    Comando excPrcMng = new Comando(cDBProc, "PRC_AFVC_PROCESSAREG_IPI_PDVSAP");//Nome Igual ao da Procedure
                                    excPrcMng.AddParametro("@PSEQ_IMPOSTO", Validar.TrataCampoStringRFC(line.GetString(0)), 50);
                                    excPrcMng.AddParametro("@PCHAVE_1", Validar.TrataCampoStringRFC(line.GetString(1)), 50);
                                    excPrcMng.AddParametro("@PCHAVE_2", Validar.TrataCampoStringRFC(line.GetString(2)), 50);
                                    excPrcMng.AddParametro("@PCHAVE_3", Validar.TrataCampoStringRFC(line.GetString(3)), 50);
                                    excPrcMng.AddParametro("@PUF_ORIGEM", Validar.TrataCampoStringRFC(line.GetString(4)), 2);
                                    excPrcMng.AddParametro("@PUF_DESTINO", Validar.TrataCampoStringRFC(line.GetString(5)), 2);
                                    excPrcMng.AddParametro("@PDT_INI", Validar.TrataCampoDataRFC(line.GetString(6)), 10);
                                    excPrcMng.AddParametro("@PDT_FIM", Validar.TrataCampoDataRFC(line.GetString(7)), 10);
                                    excPrcMng.AddParametro("@PPERC_IPI", Validar.TrataCampoDecimalRFC(line.GetString(8)));
                                    excPrcMng.AddParametro("@PPERC_BASE_IPI", Validar.TrataCampoDecimalRFC(line.GetString(9)));
                                    excPrcMng.AddParametro("@PCST_IPI", Validar.TrataCampoStringRFC(line.GetString(17)), 3);
                                    excPrcMng.AddParametro("@PFATOR_QTD_IPI", Validar.TrataCampoDecimalRFC(line.GetString(15)));
                                    excPrcMng.AddParametro("@PVLR_PAUTA_IPI", Validar.TrataCampoDecimalRFC(line.GetString(16)));
                                    excPrcMng.AddParametro("@PCOD_DIV", pCOD_DIV);
                                    // The branch state comes from the Filiais record, not from the
                                    // row, so every row of the run shares it. It is passed to both
                                    // the flag lookup and the procedure.
                                    excPrcMng.AddParametro("@PCOD_DIV_UF", _CliFil.UF, 2);
                                    // Every row is sent with PATIVO_UP set to "N" and with the
                                    // flag worked out above. The procedure decides what that flag
                                    // means.
                                    excPrcMng.AddParametro("@PATIVO_UP", "N", 1);
                                    excPrcMng.AddParametro("@PFLAG_ACAO", vTpAcao, 1);
                                    excPrcMng.ExecutaStoredProc();

                                    cDBProc.CommitTransacao();
                                }
                                catch (Exception excIN)
                                {
                                    #region Log

                                    // Rolls back only the current row. The loop then carries on
                                    // with the next row on the same connection.
                                    cDBProc.RollbackTransacao();

                                    JobLog log = new JobLog();
                                    log.ID_JOB = ID_JOB;
                                    // vTpAcao stays "" if the failure came before the flag lookup
                                    // returned, so those failures get the generic IPI message.
                                    if (vTpAcao == "M")
                                        log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir IPI Arq. Morto. Msg. Orig.: " + excIN.Message.ToString();
                                    else
                                        log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir IPI : " + excIN.Message.ToString();
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = "0";
                                    log.TIPO = "E";
                                    log.Inserir();

                                    #endregion
                                }
                            }
                        }
                    }
                    else
                    {
                        #region Log

                        // An empty result table is logged as an alert, type "A", not an error, and
                        // nothing is written.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = "0";
                        log.TIPO = "A";
                        log.Inserir();

                        #endregion
                    }
                }
                else
                {
                    #region Erro na Validação de Filial
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.ID_PDA = "";
                    log.TEMPO_DURACAO = "0";
                    // The log identifies the branch by integration code and company name and
                    // appends the validation message returned in vlrRet.
                    log.TEXTO_LOG = "Erro: A Filial da Job " + _CliFil.COD_DIV_INTEGRACAO + " - " + _CliFil.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + vlrRet;
                    log.TIPO = "E";
                    log.Inserir();
                    #endregion
                }
            }
            catch (Exception exc1)
            {
                #region Log

                // Catches failures outside the row loop, such as creating Filiais, the pending
                // check, the destination lookup, the RFC call or a missing table, and logs them as
                // a single error.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable ipi sapnco () : " + exc1.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();

                #endregion
            }
        }
    }
}
