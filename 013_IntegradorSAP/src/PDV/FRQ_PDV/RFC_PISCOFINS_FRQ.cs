/*
 * Pulls PIS/COFINS tax rows from SAP for one branch and saves each row locally through a stored
 * procedure. The branch loaded from pCOD_EMP and pCOD_DIV gives three things. Its
 * COD_DIV_INTEGRACAO goes to the RFC as the KUNNR filter. Its UF is used both to choose the
 * per-row action flag and as a stored-procedure parameter. The whole object goes to the follow-up
 * call on pending taxes. Each failure is written to the job log as a JobLog row rather than
 * rethrown. A failing row is logged on its own and the loop carries on.
 */
using System;
using System.Linq;
using System.Text;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using BrireZa;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class RFC_PISCOFINS_FRQ
    {
        /// <summary>
        /// Runs the RFC named by COMANDOEXECUCAO, using the destination registered under ID_JOB's
        /// text. It reads the output table whose name arrives in PARAMETROADICIONAL. The method
        /// returns nothing, and its outcome is only visible in the job log and the database.
        /// </summary>
        public static void Read_TablePISCOFINS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {

            try
            {
                BrireZa.Sistema.Filiais DadosFilial = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);
                string msgRetorno = "";
                bool hasMultiDivision = false;
                bool hasError = false;

                // The validation result and its out message together decide whether the sync runs.
                // msgRetorno is filled here, before its Contains check on the next line.
                hasError = BrireZa.Sistema.Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out msgRetorno);

                hasMultiDivision = msgRetorno.Contains("Existem mais de uma filial");

                // Work goes ahead when the validation call returns true or the message contains
                // the multiple-branch text. Otherwise one error entry quoting msgRetorno is logged
                // and SAP is not called.
                if (hasMultiDivision || hasError)
                {

                    RfcDestination RFCConnect;
                    RfcRepository RFCRepos;
                    IRfcFunction InboFunction;
                    IRfcTable InboParameter;
                    IRfcTable TbSaida;

                    RFCConnect = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    RFCRepos = RFCConnect.Repository;
                    InboFunction = RFCRepos.CreateFunction(COMANDOEXECUCAO.Trim());

                    // The input table gets exactly one row, holding the branch's integration code
                    // in KUNNR. The Append call must come before SetValue, because SetValue writes
                    // to the row Append just made current.
                    InboParameter = InboFunction.GetTable("S_CLIENTE_P");
                    InboParameter.Append();
                    InboParameter.SetValue("KUNNR", DadosFilial.COD_DIV_INTEGRACAO);
                    InboFunction.Invoke(RFCConnect);
                    // The output table is fetched only after Invoke, so a bad table name surfaces
                    // here and falls to the outer catch.
                    TbSaida = InboFunction.GetTable(PARAMETROADICIONAL);

                    if (TbSaida.RowCount > 0)
                    {
                        // One Conexao is shared by every stored-procedure call in the loop. The
                        // using block disposes it before the pending-tax check below runs.
                        using (Conexao ObjTrans = new Conexao())
                        {

                            foreach (IRfcStructure oLinha in TbSaida)
                            {
                                // The flag is declared outside the try so the catch can read it.
                                // If GetFlagAcaoRegistroImposto itself throws, the flag stays ""
                                // and the generic error text is logged.
                                string ACAO_PROCESS_REG = "";
                                try
                                {
                                // Columns are read by position, not by name. Column 0 is the
                                // sequence, column 1 is key 1, columns 17 and 18 are keys 2 and 3,
                                // columns 4 and 5 are the origin and destination UF, and columns 6
                                // and 7 are dates. These are the same values the stored procedure
                                // receives below, so both lists must change together.
                                ACAO_PROCESS_REG = BrireZa.Sistema.Impostos.GetFlagAcaoRegistroImposto(ID_JOB, pCOD_DIV, DadosFilial.UF, "NF_PROD_PISCOFINS",
                                          CSB.Validar.TrataCampoStringRFC(oLinha[0].GetString()),
                                                                      CSB.Validar.TrataCampoStringRFC(oLinha[1].GetString()),
                                                                      CSB.Validar.TrataCampoStringRFC(oLinha[17].GetString()),
                                                                      CSB.Validar.TrataCampoStringRFC(oLinha[18].GetString()),
                                                                      CSB.Validar.TrataCampoStringRFC(oLinha[4].GetString()),
                                                                      CSB.Validar.TrataCampoStringRFC(oLinha[5].GetString()),
                                                                     CSB.Validar.TrataCampoDataRFC(oLinha[6].GetString()),
                                                                      CSB.Validar.TrataCampoDataRFC(oLinha[7].GetString()), "");
                                    Comando ObjComando = new Comando(ObjTrans, "PRC_AFVC_PROCESSAREG_PISCOFINS_PDVSAP");
                                    ObjComando.AddParametro("@PSEQ_IMPOSTO", CSB.Validar.TrataCampoStringRFC(oLinha[0].GetString()), 50);
                                    ObjComando.AddParametro("@PCHAVE_1", CSB.Validar.TrataCampoStringRFC(oLinha[1].GetString()), 50);
                                    // Columns 17 and 18 are sent twice: once as keys 2 and 3 here,
                                    // and again as the CST PIS and CST COFINS values with a size
                                    // of 2 instead of 50.
                                    ObjComando.AddParametro("@PCHAVE_2", CSB.Validar.TrataCampoStringRFC(oLinha[17].GetString()), 50);
                                    ObjComando.AddParametro("@PCHAVE_3", CSB.Validar.TrataCampoStringRFC(oLinha[18].GetString()), 50);
                                    ObjComando.AddParametro("@PUF_ORIGEM", CSB.Validar.TrataCampoStringRFC(oLinha[4].GetString()), 2);
                                    ObjComando.AddParametro("@PUF_DESTINO", CSB.Validar.TrataCampoStringRFC(oLinha[5].GetString()), 2);
                                    ObjComando.AddParametro("@PDT_INI", CSB.Validar.TrataCampoDataRFC(oLinha[6].GetString()), 10);
                                    ObjComando.AddParametro("@PDT_FIM", CSB.Validar.TrataCampoDataRFC(oLinha[7].GetString()), 10);
                                    // The PIS and COFINS rates come from columns 8 and 9. They are
                                    // parsed as decimals and passed without a size.
                                    ObjComando.AddParametro("@PPERC_PIS", CSB.Validar.TrataCampoDecimalRFC(oLinha[8].GetString()));
                                    ObjComando.AddParametro("@PPERC_COFINS", CSB.Validar.TrataCampoDecimalRFC(oLinha[9].GetString()));
                                    ObjComando.AddParametro("@PCST_PIS", CSB.Validar.TrataCampoStringRFC(oLinha[17].GetString()), 2);
                                    ObjComando.AddParametro("@PCST_COFINS", CSB.Validar.TrataCampoStringRFC(oLinha[18].GetString()), 2);
                                    ObjComando.AddParametro("@PCOD_DIV", pCOD_DIV);
                                    ObjComando.AddParametro("@PCOD_DIV_UF", DadosFilial.UF, 2);
                                    // @PATIVO_UP is always "N" for rows from this RFC. The flag
                                    // computed above goes in as a single character.
                                    ObjComando.AddParametro("@PATIVO_UP", "N", 1);
                                    ObjComando.AddParametro("@PFLAG_ACAO", ACAO_PROCESS_REG, 1);
                                    ObjComando.ExecutaStoredProc();
                                }
                                catch (Exception _Excpt)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;

                                    // The "M" flag only changes the wording of the log entry. Any
                                    // other value, including "", gets the plain insertion error
                                    // text.
                                    if (ACAO_PROCESS_REG == "M")
                                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir PIS/COFINS Arq. Morto. Msg. Orig.: " + _Excpt.Message.ToString();
                                    else 
                                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir PIS/COFINS : " + _Excpt.Message.ToString();

                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }

                            }

                        }

                        // This check runs only when the RFC returned rows. Its result decides
                        // whether ProcRFCRegPISCOF_PDV is called for the same branch, with false
                        // as its last argument.
                        if (BrireZa.Sistema.Impostos.VerifImpostoPendentePDV(pCOD_DIV, "NF_PROD_PISCOFINS"))
                        {
                            BrireZa.Sistema.Impostos.ProcRFCRegPISCOF_PDV(ID_JOB, pCOD_EMP, DadosFilial, false);
                        }
                    }
                    else
                    {
                        BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                        _JobLog.ID_JOB = ID_JOB;
                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                        _JobLog.TEMPO_DURACAO = "0";
                        _JobLog.ID_PDA = "0";
                        _JobLog.TIPO = "A";
                        _JobLog.Inserir();
                    }
                }
                else
                {
                    // Unlike the other log entries in this file, this one sets ID_PDA to "" rather
                    // than "0".
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.ID_PDA = "";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.TEXTO_LOG = "Erro: A Filial da Job " + DadosFilial.COD_DIV_INTEGRACAO + " - " + DadosFilial.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + msgRetorno;
                    _JobLog.TIPO = "E";
                    _JobLog.Inserir();

                }


            }

            catch (Exception _Excpt)
            {
                // Anything thrown outside the per-row try ends the whole run with this single
                // entry. That includes the branch lookup, the validation, the RFC invoke, and the
                // pending-tax calls.
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;
                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable piscofins sapnco () : " + _Excpt.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }

        }


    }
}
