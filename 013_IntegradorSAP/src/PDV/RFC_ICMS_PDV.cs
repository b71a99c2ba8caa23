/*
 * Loads tax rows for one branch from an SAP RFC function into the database once the branch passes
 * ValidaFilialPDVSAP. For each returned row it first gets an action flag from
 * Impostos.GetFlagAcaoRegistroImposto using the row's key fields, then sends the cleaned fields,
 * the branch id, its UF, ATIVO_UP "N" and that flag to PRC_AFVC_PROCESSAREG_ICMS_PDVSAP. A failing
 * row is logged and the loop moves on. After the loop, if VerifImpostoPendentePDV reports pending
 * NF_PROD_ICMS records, ProcRFCRegICMS_PDV processes them. A branch that fails validation, an
 * empty table or a failure outside the loop each write one job log entry.
 */
using System;

namespace Integrador_SAP.PDV
{
    public class RFC_ICMS_PDV
    {
        public static void Read_TableICMS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                // The branch is loaded before validation because its code and company name are
                // used in the validation failure message.
                BrireZa.Sistema.Filiais prFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

                string msgRetorno = "";
                // msgRetorno is filled through the out argument and read only when validation
                // fails.
                if (BrireZa.Sistema.Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out msgRetorno))
                {
                    SAP.Middleware.Connector.RfcDestination oRfcDestination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    SAP.Middleware.Connector.RfcRepository oRfcRepository = oRfcDestination.Repository;

                    SAP.Middleware.Connector.IRfcFunction oRfcFunctionExecute = oRfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                    oRfcFunctionExecute.SetValue("P_WERKS", prFil.COD_DIV_INTEGRACAO);
                    oRfcFunctionExecute.Invoke(oRfcDestination);
                    SAP.Middleware.Connector.IRfcTable oRfcTableDestination = oRfcFunctionExecute.GetTable(PARAMETROADICIONAL);

                    if (oRfcTableDestination.RowCount > 0)
                    {
                        using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())

                            foreach (SAP.Middleware.Connector.IRfcStructure reg in oRfcTableDestination)
                            {
                                // Declared outside the try so the catch can choose its message; it
                                // stays empty if the flag lookup itself throws.
                                string FLAG_ACAO = "";
                                try
                                {
                                // The flag lookup receives the same cleaned fields 0 to 7 and 13
                                // that the procedure gets, with fields 6 and 7 handled as dates,
                                // so flag and stored row describe one key.
                                FLAG_ACAO = BrireZa.Sistema.Impostos.GetFlagAcaoRegistroImposto(ID_JOB, pCOD_DIV, prFil.UF, "NF_PROD_ICMS",
                                                                                CSB.Validar.TrataCampoStringRFC(reg[0].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[1].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[2].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[3].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[4].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[5].GetString()),
                                                                                CSB.Validar.TrataCampoDataRFC(reg[6].GetString()),
                                                                                CSB.Validar.TrataCampoDataRFC(reg[7].GetString()),
                                                                                CSB.Validar.TrataCampoStringRFC(reg[13].GetString()));

                                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(db, "PRC_AFVC_PROCESSAREG_ICMS_PDVSAP");

                                    comando.AddParametro("@PSEQ_IMPOSTO", CSB.Validar.TrataCampoStringRFC(reg[0].GetString()), 50);
                                    comando.AddParametro("@PCHAVE_1", CSB.Validar.TrataCampoStringRFC(reg[1].GetString()), 50);
                                    comando.AddParametro("@PCHAVE_2", CSB.Validar.TrataCampoStringRFC(reg[2].GetString()), 50);
                                    comando.AddParametro("@PCHAVE_3", CSB.Validar.TrataCampoStringRFC(reg[3].GetString()), 50);
                                    comando.AddParametro("@PUF_ORIGEM", CSB.Validar.TrataCampoStringRFC(reg[4].GetString()), 2);
                                    comando.AddParametro("@PUF_DESTINO", CSB.Validar.TrataCampoStringRFC(reg[5].GetString()), 2);
                                    comando.AddParametro("@PDT_INI", CSB.Validar.TrataCampoDataRFC(reg[6].GetString()), 10);
                                    comando.AddParametro("@PDT_FIM", CSB.Validar.TrataCampoDataRFC(reg[7].GetString()), 10);
                                    // Fields 8 and 9 go through the decimal cleaner and are sent
                                    // without a length.
                                    comando.AddParametro("@PPERC_ICMS", CSB.Validar.TrataCampoDecimalRFC(reg[8].GetString()));
                                    comando.AddParametro("@PPERC_BC_ICMS", CSB.Validar.TrataCampoDecimalRFC(reg[9].GetString()));

                                    // Only the first four characters of field 13 are kept when its
                                    // cleaned value is longer than four; for example "5102AB" has
                                    // length 6, so Substring(0, 4) sends "5102", while "5102" is
                                    // sent as it is.
                                    if (CSB.Validar.TrataCampoStringRFC(reg[13].GetString()).Length > 4)
                                        comando.AddParametro("@PCFOP_PDV", CSB.Validar.TrataCampoStringRFC(reg[13].GetString().Substring(0, 4)), 10);
                                    else
                                        comando.AddParametro("@PCFOP_PDV", CSB.Validar.TrataCampoStringRFC(reg[13].GetString()), 10);

                                    // Field 17 is sent with length 3; fields 10 to 12 and 14 to 16
                                    // are not read.
                                    comando.AddParametro("@PCST_ICMS", CSB.Validar.TrataCampoStringRFC(reg[17].GetString()), 3);
                                    comando.AddParametro("@PCOD_DIV", pCOD_DIV);
                                    comando.AddParametro("@PCOD_DIV_UF", prFil.UF, 2);
                                    comando.AddParametro("@PATIVO_UP", "N", 1);
                                    comando.AddParametro("@PFLAG_ACAO", FLAG_ACAO, 1);
                                    comando.ExecutaStoredProc();

                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                                    logInt.ID_JOB = ID_JOB;
                                    // Flag "M" gets its own message so failures on those rows can
                                    // be told apart in the log.
                                    if (FLAG_ACAO == "M")
                                        logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS Arq. Morto. Msg. Orig.: " + ex.Message.ToString();
                                    else
                                        logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS : " + ex.Message.ToString();
                                    logInt.TEMPO_DURACAO = "0";
                                    logInt.ID_PDA = "0";
                                    logInt.TIPO = "E";
                                    logInt.Inserir();
                                }
                            }

                        // The pending check runs after every row has been attempted, whatever the
                        // row failures were.
                        if (BrireZa.Sistema.Impostos.VerifImpostoPendentePDV(pCOD_DIV, "NF_PROD_ICMS"))
                        {
                            BrireZa.Sistema.Impostos.ProcRFCRegICMS_PDV(ID_JOB, pCOD_EMP, prFil, false); // Executa processamento de registros pendentes
                        }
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
                else
                {
                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                    logInt.ID_JOB = ID_JOB;
                    logInt.ID_PDA = "";
                    logInt.TEMPO_DURACAO = "0";
                    // This entry has the error type and the validation message, and no RFC call is
                    // made for the branch.
                    logInt.TEXTO_LOG = "Erro: A Filial da Job " + prFil.COD_DIV_INTEGRACAO + " - " + prFil.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + msgRetorno;
                    logInt.TIPO = "E";
                    logInt.Inserir();
                }
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                logInt.ID_JOB = ID_JOB;
                // Covers failures in branch loading, the RFC call, the table lookup and the
                // pending processing; per-row errors are logged inside the loop.
                logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable icms sapnco () : " + ex.Message.ToString();
                logInt.TEMPO_DURACAO = "0";
                logInt.ID_PDA = "0";
                logInt.TIPO = "E";
                logInt.Inserir();
            }
        }
    }
}
