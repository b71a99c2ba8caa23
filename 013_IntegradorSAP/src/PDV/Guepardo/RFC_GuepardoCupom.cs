/*
 * Sends a branch's pending sales coupons to an SAP function through the SAP .NET Connector. A
 * stored procedure first stages the branch's sales movement, and a second procedure returns the
 * pending item rows. Those rows are grouped by CHAVE, and each group becomes one RFC call whose
 * return messages are stored before the coupon's rows are flagged as processed. The caller
 * supplies the function name (COMANDOEXECUCAO) and the name of the return table
 * (PARAMETROADICIONAL). The RFC destination is looked up under the job id, so a destination must
 * be registered under that name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CSB;
using CAD_MSSQL;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Sistema;
namespace Integrador_SAP.PDV.Guepardo
{
    /// <summary>
    /// Sends the branch's sales coupons to FH Guepardo SAP, one call per coupon, in the way
    /// RFC_CadastraEquipamento sends equipment: the coupons are prepared, read pending, sent, and
    /// every returned message is stored in VD_FH_RET_INTEGRA_CUPOM.
    /// </summary>
    public class RFC_GuepardoCupom
    {
        /// <summary>
        /// The pending rows carry the SAP field names of IT_DV_DADOS as their columns, one row per
        /// coupon item; rows with the same CHAVE are one coupon. Each step logs and absorbs its own
        /// failure.
        /// </summary>
        public static void Read_TableIntegraCupom(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            // This constructor runs outside any try, so a failure here reaches the caller. ObjFil
            // supplies the keys for the staging step and COD_DIV_INTEGRACAO for the log texts.
            Filiais ObjFil = new Filiais(pCOD_EMP, pCOD_DIV);

            // A staging failure is only logged. The read below still runs, so rows staged earlier
            // are still sent.
            try
            {
                // Gathers the branch's sales movement into the pending coupon table read below.
                using (Conexao ConexaoLocal = new Conexao())
                {
                    Comando cmdCupom = new Comando(ConexaoLocal, "PRC_AFVC_GET_MOVIM_CUPOM_GUEPARDOFH_SAP");
                    cmdCupom.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                    cmdCupom.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                    cmdCupom.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                LogErro(ID_JOB, "Erro: Falha ao obter dados de cupons FH Guepardo SAP, para a filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message);
            }

            try
            {
                DataSet ds;
                using (Conexao ConexaoOrigem = new Conexao())
                {
                    Comando sqlSelectLocal = new Comando(ConexaoOrigem, "PRC_AFVC_GET_DADOS_CUPOM_PEND_GUEPARDOFH_SAP");
                    sqlSelectLocal.AddParametro("@PCOD_EMP", pCOD_EMP);
                    sqlSelectLocal.AddParametro("@PCOD_DIV", pCOD_DIV);
                    ds = (DataSet)sqlSelectLocal.ExecutaStoredProc(ReturnType.DataSet);
                }

                // With no result table nothing is sent. An empty table gives no groups, so it
                // makes no calls either.
                if (ds.Tables.Count > 0)
                {
                    // Items grouped by coupon, in the order they came.
                    Dictionary<string, List<DataRow>> cupons = new Dictionary<string, List<DataRow>>();
                    // ordem keeps each CHAVE in the order it first appears. For example, rows with
                    // keys A, B, A give coupon A with two items and coupon B with one, sent A
                    // first and then B.
                    List<string> ordem = new List<string>();
                    foreach (DataRow linha in ds.Tables[0].Rows)
                    {
                        string chave = linha["CHAVE"].ToString();
                        if (!cupons.ContainsKey(chave))
                        {
                            cupons[chave] = new List<DataRow>();
                            ordem.Add(chave);
                        }
                        cupons[chave].Add(linha);
                    }
                    // Each coupon gets its own ExecRFC call, which catches its own errors, so one
                    // failing coupon does not stop the rest.
                    foreach (string chave in ordem)
                        ExecRFC(ID_JOB, COMANDOEXECUCAO, PARAMETROADICIONAL, ObjFil, chave, cupons[chave]);
                }
            }
            catch (Exception ex)
            {
                LogErro(ID_JOB, "Erro: Falha ao processar cupons pendentes FH Guepardo SAP, " + ObjFil.COD_DIV_INTEGRACAO + ". Msg. Orig.:" + ex.Message);
            }
        }

        /// <summary>
        /// Sends one coupon. Once SAP has answered, the coupon is marked as sent whatever the
        /// messages say, so it is not sent twice; type E messages go to the job log.
        /// </summary>
        private static void ExecRFC(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, Filiais ObjFil, string CHAVE, List<DataRow> itens)
        {
            try
            {
                // The destination name is the job id as text, so job 42 looks up destination "42".
                RfcDestination destination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                IRfcFunction rfcFunction = destination.Repository.CreateFunction(COMANDOEXECUCAO.Trim());

                // I_PROCESSAMENTO is read only from the coupon's first item and set as a single
                // import parameter.
                rfcFunction.SetValue("I_PROCESSAMENTO", itens[0]["I_PROCESSAMENTO"].ToString());
                IRfcTable rfcTableDados = rfcFunction.GetTable("IT_DV_DADOS");
                foreach (DataRow item in itens)
                {
                    // Append adds a row and makes it the current one, so the SetValue calls that
                    // follow fill that new row.
                    rfcTableDados.Append();
                    // Every other column is copied into a table field of the same name, converted
                    // to a string. A column with no matching field makes SetValue throw, and the
                    // whole coupon then goes to the catch. I_PROCESSAMENTO is skipped because it
                    // was set above, and COD_CAIXA because it is only used for the return rows.
                    foreach (DataColumn coluna in item.Table.Columns)
                        if (coluna.ColumnName != "I_PROCESSAMENTO" && coluna.ColumnName != "COD_CAIXA")
                            rfcTableDados.SetValue(coluna.ColumnName, (string)Converter.DataValueToVar(item[coluna], DbType.String));
                }

                // If the call throws, neither the return rows nor the flag update below are
                // written, and the error is logged in the catch.
                rfcFunction.Invoke(destination);

                using (Conexao ConexaoDestino = new Conexao())
                {
                    // PARAMETROADICIONAL names the function's return table, and each of its rows
                    // is stored as one message row.
                    foreach (IRfcStructure STRUC_RETURN in rfcFunction.GetTable(PARAMETROADICIONAL))
                    {
                        // Fields 0 to 13 in the order of the columns, as in the equipment return.
                        Comando cmdInsert = new Comando(ConexaoDestino, "INSERT INTO VD_FH_RET_INTEGRA_CUPOM(COD_EMP, COD_DIV, COD_CAIXA, CHAVE, DT_RETORNO, RET_TYPE, RET_ID, RET_NUMBER, RET_MESSAGE, RET_LOG_NO, RET_LOG_MSG_NO, RET_MESSAGE_V1, RET_MESSAGE_V2, RET_MESSAGE_V3, RET_MESSAGE_V4, RET_PARAMETER, RET_ROW, RET_FIELD, RET_SYSTEM) VALUES(@PCOD_EMP, @PCOD_DIV, @PCOD_CAIXA, @PCHAVE, GETDATE(), @PRET_TYPE, @PRET_ID, @PRET_NUMBER, @PRET_MESSAGE, @PRET_LOG_NO, @PRET_LOG_MSG_NO, @PRET_MESSAGE_V1, @PRET_MESSAGE_V2, @PRET_MESSAGE_V3, @PRET_MESSAGE_V4, @PRET_PARAMETER, @PRET_ROW, @PRET_FIELD, @PRET_SYSTEM)");
                        cmdInsert.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                        cmdInsert.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                        // The cash register number is taken from the coupon's first item, like
                        // I_PROCESSAMENTO.
                        cmdInsert.AddParametro("@PCOD_CAIXA", Validar.TrataCampoIntRFC(itens[0]["COD_CAIXA"].ToString()));
                        cmdInsert.AddParametro("@PCHAVE", CHAVE, 50);
                        string[] campos = { "RET_TYPE", "RET_ID", "RET_NUMBER", "RET_MESSAGE", "RET_LOG_NO", "RET_LOG_MSG_NO", "RET_MESSAGE_V1", "RET_MESSAGE_V2", "RET_MESSAGE_V3", "RET_MESSAGE_V4", "RET_PARAMETER", "RET_ROW", "RET_FIELD", "RET_SYSTEM" };
                        // tamanhos is parallel to campos. The 0 for RET_ROW is never used, because
                        // that field goes through the integer branch.
                        int[] tamanhos = { 1, 20, 3, 220, 20, 6, 50, 50, 50, 50, 50, 0, 30, 10 };
                        for (int i = 0; i < campos.Length; i++)
                        {
                            // GetValue(i) reads the structure's fields by position, so its field
                            // order must match campos index by index.
                            if (campos[i] == "RET_ROW")
                                cmdInsert.AddParametro("@PRET_ROW", Validar.TrataCampoIntRFC(STRUC_RETURN.GetValue(i).ToString()));
                            else
                                cmdInsert.AddParametro("@P" + campos[i], Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(i).ToString()), tamanhos[i]);
                        }
                        cmdInsert.ExecutaNonQuery();

                        // Position 0 holds the message type and position 3 holds the message text.
                        if (Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(0).ToString()) == "E")
                            LogErro(ID_JOB, "Erro: Falha ao integrar cupom FH Guepardo SAP, Filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO + " - Chave " + CHAVE + ". Mensagem: " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(3).ToString()));
                    }

                    // The flag update runs after every message is stored, even when there were
                    // none. An insert failure skips it.
                    Comando cmdCupom = new Comando(ConexaoDestino, "UPDATE VD_FH_IT_DV_DADOS SET FLAG_PROC_RETORNO = 'S', DT_PROC_RETORNO = GETDATE() WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND CHAVE = @PCHAVE");
                    cmdCupom.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                    cmdCupom.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                    cmdCupom.AddParametro("@PCHAVE", CHAVE, 50);
                    cmdCupom.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogErro(ID_JOB, "ERRO : RFC " + COMANDOEXECUCAO + "  - Método .readtable Guepardo_FH cupom " + CHAVE + " sapnco (). Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Every log entry written here is type E with an empty ID_PDA.
        /// </summary>
        private static void LogErro(int ID_JOB, string texto)
        {
            new JobLog()
            {
                ID_JOB = ID_JOB,
                ID_PDA = "",
                TEXTO_LOG = texto,
                TEMPO_DURACAO = "0",
                TIPO = "E"
            }.Inserir();
        }
    }
}
