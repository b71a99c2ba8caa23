/*
 * Pulls PIS/COFINS tax rows for one branch from SAP over RFC and hands each row to a SQL Server
 * stored procedure. Read_TablePISCOFINS first loads the branch and checks it with
 * Filiais.ValidaFilialPDVSAP. Only a valid branch leads to the RFC call, which is filtered by the
 * branch's integration code. Each returned row gets an action flag from
 * Impostos.GetFlagAcaoRegistroImposto and is then written through
 * PRC_AFVC_PROCESSAREG_PISCOFINS_PDVSAP. After all rows, a pending-tax check can trigger
 * Impostos.ProcRFCRegPISCOF_PDV. Failures, empty results and validation errors are recorded as
 * JobLog entries rather than thrown to the caller.
 */
using System;
using System.Text;
using SAP.Middleware.Connector;
using BrireZa.Sistema;
using BrireZa.Servico;
using Validar = CSB.Validar;

namespace Integrador_SAP.PDV
{
    public class RFC_PISCOFINS_PDV
    {
        /// <summary>
        /// Exceptions do not leave this method: row failures are logged per row, and anything else
        /// ends in the outer catch as a type E JobLog. ID_JOB is also the RFC destination name,
        /// COMANDOEXECUCAO names the SAP function, and PARAMETROADICIONAL names the returned table
        /// to read.
        /// </summary>
        public static void Read_TablePISCOFINS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                // Built before validation because the validation-failure log below reads its
                // COD_DIV_INTEGRACAO and RAZAO_SOCIAL; if this constructor throws, the outer catch
                // logs it.
                Filiais cFiliais = new Filiais(pCOD_EMP, pCOD_DIV);

                string vMens = "";
                // On failure vMens carries the validation message that is copied into the error
                // log, and no RFC call is made.
                if (Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out vMens))
                {
                    // The destination is looked up by the job ID as a string, so the registered
                    // IDestinationConfiguration receives that name; the function object is then
                    // built from that destination's repository metadata.
                    RfcDestination mDef = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    RfcRepository mRfcRep = mDef.Repository;
                    IRfcFunction mCallBAPI = mRfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                    // P_WERKS limits the SAP result to the branch's integration code, not to
                    // pCOD_DIV itself.
                    mCallBAPI.SetValue("P_WERKS", cFiliais.COD_DIV_INTEGRACAO);

                    mCallBAPI.Invoke(mDef);

                    IRfcTable retorno1 = mCallBAPI.GetTable(PARAMETROADICIONAL);
                    // Only a non-empty table opens a database connection; an empty one is logged
                    // as an alert (type A) and no pending-tax processing runs.
                    if (retorno1.RowCount > 0)
                    {
                        using (CAD_MSSQL.Conexao CON = new CAD_MSSQL.Conexao())
                        {
                            #region INSERT
                            var dtHoje = DateTime.Now.ToString("yyyyMMdd");
                            string FLAG_ACAO = "";
                            // Fields are read by position: 0 sequence, 1 first key, 17 and 18 both
                            // as second and third keys and as the PIS and COFINS CST, 4 and 5
                            // origin and destination UF, 6 and 7 validity dates, 8 and 9
                            // percentages. A change in the SAP table's column order shifts every
                            // one of these.
                            foreach (IRfcStructure row in retorno1)
                            {
                                // Each row has its own try, so a failing row is logged and the
                                // loop moves on to the next one.
                                try
                                {
                                // The flag is computed from the same key, UF and date fields the
                                // procedure receives, plus NF_PROD_PISCOFINS as the tax key and
                                // the branch UF, and is then sent as @PFLAG_ACAO.
                                FLAG_ACAO = Impostos.GetFlagAcaoRegistroImposto(
                                                        ID_JOB,
                                                        pCOD_DIV,
                                                        cFiliais.UF,
                                                        "NF_PROD_PISCOFINS",
                                                        Validar.TrataCampoStringRFC(row[0].GetString()),
                                                        Validar.TrataCampoStringRFC(row[1].GetString()),
                                                        Validar.TrataCampoStringRFC(row[17].GetString()),
                                                        Validar.TrataCampoStringRFC(row[18].GetString()),
                                                        Validar.TrataCampoStringRFC(row[4].GetString()),
                                                        Validar.TrataCampoStringRFC(row[5].GetString()),
                                                        Validar.TrataCampoDataRFC(row[6].GetString()),
                                                        Validar.TrataCampoDataRFC(row[7].GetString()), "");

                                    //Executa a PROC para atualizar o Imposto na Pasta Retorno
                                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(CON, "PRC_AFVC_PROCESSAREG_PISCOFINS_PDVSAP");
                                    // Lengths given here are 50 for keys, 2 for UF and CST codes,
                                    // 10 for dates and 1 for flags; the decimals and the division
                                    // code are added without one.
                                    cmd.AddParametro("@PSEQ_IMPOSTO", Validar.TrataCampoStringRFC(row[0].GetString()), 50);
                                    cmd.AddParametro("@PCHAVE_1", Validar.TrataCampoStringRFC(row[1].GetString()), 50);
                                    cmd.AddParametro("@PCHAVE_2", Validar.TrataCampoStringRFC(row[17].GetString()), 50);
                                    cmd.AddParametro("@PCHAVE_3", Validar.TrataCampoStringRFC(row[18].GetString()), 50);
                                    cmd.AddParametro("@PUF_ORIGEM", Validar.TrataCampoStringRFC(row[4].GetString()), 2);
                                    cmd.AddParametro("@PUF_DESTINO", Validar.TrataCampoStringRFC(row[5].GetString()), 2);
                                    cmd.AddParametro("@PDT_INI", Validar.TrataCampoDataRFC(row[6].GetString()), 10);
                                    cmd.AddParametro("@PDT_FIM", Validar.TrataCampoDataRFC(row[7].GetString()), 10);
                                    cmd.AddParametro("@PPERC_PIS", Validar.TrataCampoDecimalRFC(row[8].GetString()));
                                    cmd.AddParametro("@PPERC_COFINS", Validar.TrataCampoDecimalRFC(row[9].GetString()));
                                    cmd.AddParametro("@PCST_PIS", Validar.TrataCampoStringRFC(row[17].GetString()), 2);
                                    cmd.AddParametro("@PCST_COFINS", Validar.TrataCampoStringRFC(row[18].GetString()), 2);
                                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                                    cmd.AddParametro("@PCOD_DIV_UF", cFiliais.UF, 2);
                                    //Marca a flag "ATIVOUP" como "N", que indica que ao final deste processamento,
                                    // ainda temos o que atualizar (Impostos)
                                    cmd.AddParametro("@PATIVO_UP", "N", 1);
                                    cmd.AddParametro("@PFLAG_ACAO", FLAG_ACAO, 1);

                                    cmd.ExecutaStoredProc();
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    // FLAG_ACAO is declared outside the loop so this catch can
                                    // read it; the value M switches the message to the archive
                                    // wording.
                                    if (FLAG_ACAO == "M")
                                        siDSCIA.TEXTO_LOG = "RFC : " +
                                          COMANDOEXECUCAO + " ERRO ao incluir PIS/COFINS Arq. Morto. Msg. Orig.: " +
                                             ex.Message.ToString();
                                    else
                                        siDSCIA.TEXTO_LOG = "RFC : " +
                                         COMANDOEXECUCAO + " ERRO ao incluir PIS/COFINS : " +
                                            ex.Message.ToString();
                                    siDSCIA.TEMPO_DURACAO = "0";
                                    siDSCIA.ID_PDA = "0";
                                    siDSCIA.TIPO = "E";
                                    siDSCIA.Inserir();
                                }
                            }

                            #endregion
                        }

                        // Runs after the using block has closed the connection, and only when rows
                        // came back; false is passed as is to ProcRFCRegPISCOF_PDV.
                        if (Impostos.VerifImpostoPendentePDV(pCOD_DIV, "NF_PROD_PISCOFINS"))
                        {
                            Impostos.ProcRFCRegPISCOF_PDV(ID_JOB, pCOD_EMP, cFiliais, false);
                        }
                    }
                    else
                    {
                        JobLog siDSCIA = new JobLog();
                        siDSCIA.ID_JOB = ID_JOB;
                        siDSCIA.TEXTO_LOG = "RFC : " +
                            COMANDOEXECUCAO +
                            " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                        siDSCIA.TEMPO_DURACAO = "0";
                        siDSCIA.ID_PDA = "0";
                        siDSCIA.TIPO = "A";
                        siDSCIA.Inserir();
                    }
                }
                else
                {
                    JobLog siDSCIA = new JobLog();
                    siDSCIA.ID_JOB = ID_JOB;
                    siDSCIA.ID_PDA = "";
                    siDSCIA.TEMPO_DURACAO = "0";
                    siDSCIA.TEXTO_LOG = "Erro: A Filial da Job " + cFiliais.COD_DIV_INTEGRACAO + " - " + cFiliais.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + vMens;
                    siDSCIA.TIPO = "E";
                    siDSCIA.Inserir();

                }
            }

            catch (Exception ex)
            {
                // Catches failures outside the per-row try, such as destination lookup, function
                // creation, Invoke or table access, and logs them once.
                JobLog siDSCIA = new JobLog();
                siDSCIA.ID_JOB = ID_JOB;
                siDSCIA.TEXTO_LOG = "RFC : " +
                 COMANDOEXECUCAO +
                 " ERRO - Método .readtable piscofins sapnco () : " + ex.Message.ToString();
                siDSCIA.TEMPO_DURACAO = "0";
                siDSCIA.ID_PDA = "0";
                siDSCIA.TIPO = "E";
                siDSCIA.Inserir();
            }
        }
    }
}
