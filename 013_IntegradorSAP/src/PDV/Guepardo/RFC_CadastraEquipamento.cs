/*
 * Sends pending equipment rows from the local SQL Server database to SAP through an RFC, stores
 * the messages SAP returns, and then settles those stored messages. Read_TableCadastraEquip runs
 * everything in a fixed order: two stored procedures, then a query for pending rows, then ExecRFC
 * for each row, and finally ProcessaRetornoCadastroEquip. The steps share no in-memory state
 * beyond the Filiais object. They are linked only through database tables: ExecRFC inserts into
 * VD_FH_RET_CADASTRA_EQUIP, and ProcessaRetornoCadastroEquip reads that table and updates
 * VD_FH_IT_EQUIP_DADOS. Each stage catches its own exceptions and writes a JobLog entry of type
 * "E", so a failing stage is logged and the later stages still run.
 */
using System;
using System.Data;
using CSB;
using CAD_MSSQL;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Sistema;
namespace Integrador_SAP.PDV.Guepardo
{
    /// <summary>
    /// Has only static members and keeps no fields, so every call works from its parameters and the
    /// database alone.
    /// </summary>
    public class RFC_CadastraEquipamento
    {
        /// <summary>
        /// ID_JOB is used for log entries and also, converted to text, as the name of the SAP
        /// destination. COMANDOEXECUCAO is the RFC function name, and PARAMETROADICIONAL is the
        /// name of the table read back after the call. The two preparation procedures run, in this
        /// order, before the pending rows are fetched.
        /// </summary>
        public static void Read_TableCadastraEquip(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {

            // Supplies COD_EMP and COD_DIV for every SQL parameter, and COD_DIV_INTEGRACAO for the
            // log texts.
            Filiais ObjFil = new Filiais(pCOD_EMP, pCOD_DIV);


            // Neither helper rethrows: a failure here ends up only as a JobLog entry, and the next
            // step still runs.
            ProcessaDadosEquipPendente(ID_JOB, ObjFil);

            ProcessaDadosCadastroEquip(ID_JOB, ObjFil);


            // Busca os equipamentos pendentes de envio
            try
            {
                // Stays null until the procedure returns; the whole block is inside the try, so
                // any failure lands in the catch below.
                DataSet ds = null;
                // The connection is disposed when the using block ends, but the DataSet is already
                // filled, so its rows can still be read after that.
                using (Conexao ConexaoOrigem = new Conexao())
                {
                    Comando sqlSelectLocal = new Comando(ConexaoOrigem, "PRC_AFVC_GET_DADOS_EQUIP_PEND_GUEPARDOFH_SAP");
                    sqlSelectLocal.AddParametro("@PCOD_EMP", pCOD_EMP);
                    sqlSelectLocal.AddParametro("@PCOD_DIV", pCOD_DIV);
                    // The procedure receives only company and division, so every pending row for
                    // that pair is returned in one call.
                    ds = (DataSet)sqlSelectLocal.ExecutaStoredProc(ReturnType.DataSet);
                }

                // If there are no tables or no rows, nothing is sent to SAP; Clear below still
                // runs.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Percorrendo os dados da tabela
                        foreach (DataRow linha in ds.Tables[0].Rows)
                        {
                            // Executa a função
                            try
                            {
                                // Each row is sent in its own RFC call inside its own try, so one
                                // bad row is logged and the loop moves on to the next.
                                ExecRFC(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO, PARAMETROADICIONAL, ObjFil, linha);
                            }
                            catch (Exception ex)
                            {
                                new JobLog()
                                {
                                    ID_JOB = ID_JOB,
                                    ID_PDA = "",
                                    TEXTO_LOG = "Erro: Falha na passagem de parâmetros, para execução da RFC de Cadastro de equipamento FH GUEPARDO SAP, filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() + ". Msg. Orig.: " + ex.Message,
                                    TEMPO_DURACAO = "0",
                                    TIPO = "E"
                                }.Inserir();
                            }
                        }
                    }
                }
                // Empties the DataSet's tables once every row has been sent.
                ds.Clear();
            }
            catch (Exception ex)
            {
                // Covers a failing query or a failure while looping. ProcessaRetornoCadastroEquip
                // sits outside this try, so returns are still processed afterwards.
                new JobLog()
                {
                    ID_JOB = ID_JOB,
                    ID_PDA = "",
                    TEXTO_LOG = "Erro: Falha ao processar equipamentos pendentes para cadastro FH Guepardo SAP, " + ObjFil.COD_DIV_INTEGRACAO.ToString() + ". Msg. Orig.:" + ex.Message,
                    TEMPO_DURACAO = "0",
                    TIPO = "E"
                }.Inserir();
            }


            // Runs after sending, so it handles the returns inserted during this run and any still
            // flagged '' or 'N' from earlier runs.
            ProcessaRetornoCadastroEquip(ID_JOB, ObjFil);

        }

        /// <summary>
        /// Executes PRC_AFVC_PROCESSA_CODEQUIP_GUEPARDOFH_SAP for the company and division and
        /// reads no result; only its effect on the database matters to the later steps.
        /// </summary>
        private static void ProcessaDadosEquipPendente(int ID_JOB, Filiais ObjFil)
        {
            try
            {
                using (Conexao ConexaoLocal = new Conexao())
                {
                    Comando cmdEquip = new Comando(ConexaoLocal, "PRC_AFVC_PROCESSA_CODEQUIP_GUEPARDOFH_SAP");
                    cmdEquip.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                    cmdEquip.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                    cmdEquip.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                new JobLog()
                {
                    ID_JOB = ID_JOB,
                    ID_PDA = "",
                    TEXTO_LOG = "Erro: Falha ao processar código de equipamento FH GUEPARDO SAP, para filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() + ". Msg. Orig.: " + ex.Message,
                    TEMPO_DURACAO = "0",
                    TIPO = "E"
                }.Inserir();
            }
        }

        /// <summary>
        /// Executes the procedure without reading a result set, so any rows it returns are
        /// discarded; only its side effects in the database are used.
        /// </summary>
        private static void ProcessaDadosCadastroEquip(int ID_JOB, Filiais ObjFil)
        {
            try
            {
                using (Conexao ConexaoLocal = new Conexao())
                {
                    Comando cmdEquip = new Comando(ConexaoLocal, "PRC_AFVC_GET_MOVIM_EQUIP_GUEPARDOFH_SAP");
                    cmdEquip.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                    cmdEquip.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                    cmdEquip.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                new JobLog()
                {
                    ID_JOB = ID_JOB,
                    ID_PDA = "",
                    TEXTO_LOG = "Erro: Falha ao obter dados para cadastro de equipamento FH Guepardo SAP, para a filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() + ". Msg. Orig.: " + ex.Message,
                    TEMPO_DURACAO = "0",
                    TIPO = "E"
                }.Inserir();
            }
        }

        /// <summary>
        /// Sends one DataRow to SAP and stores every returned message that passes the filter. A
        /// destination registered under the job id's text must exist, otherwise GetDestination
        /// throws into the outer catch.
        /// </summary>
        private static void ExecRFC(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, Filiais ObjFil, DataRow linha)
        {
            try
            {
                RfcDestination destination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repository = destination.Repository;
                // Trim removes surrounding spaces from the configured function name before the
                // repository looks it up.
                IRfcFunction rfcFunction = repository.CreateFunction(COMANDOEXECUCAO.Trim());

                // Scalar import parameter, copied as text from the row's I_PROCESSAMENTO column.
                rfcFunction.SetValue("I_PROCESSAMENTO", linha["I_PROCESSAMENTO"].ToString());

                IRfcTable rfcTableI_EQUIP_DADOS = rfcFunction.GetTable("IT_EQUIP_DADOS");
                // Append adds a new line and makes it current, so the SetValue calls below fill
                // that single line of IT_EQUIP_DADOS.
                rfcTableI_EQUIP_DADOS.Append();
                rfcTableI_EQUIP_DADOS.SetValue("SIST_LOG", (string)Converter.DataValueToVar(linha["SIS_LOG"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("CHAVE", (string)Converter.DataValueToVar(linha["CHAVE"], DbType.String));
                // The source column is spelled BURKS while the SAP field is BUKRS; both spellings
                // must stay as they are.
                rfcTableI_EQUIP_DADOS.SetValue("BUKRS", (string)Converter.DataValueToVar(linha["BURKS"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("BRANCH", (string)Converter.DataValueToVar(linha["BRANCH"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("WERKS", (string)Converter.DataValueToVar(linha["WERKS"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("ECF_FAB", (string)Converter.DataValueToVar(linha["ECF_FAB"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("ECF_CX", (string)Converter.DataValueToVar(linha["ECF_CX"], DbType.String));
                rfcTableI_EQUIP_DADOS.SetValue("ECF_MOD", (string)Converter.DataValueToVar(linha["ECF_MOD"], DbType.String));
                // DATA_INI is converted to a string like every other field and is passed to SAP as
                // text.
                rfcTableI_EQUIP_DADOS.SetValue("DATA_INI", (string)Converter.DataValueToVar(linha["DATA_INI"], DbType.String));


                // Synchronous call. If it fails, the exception goes to the outer catch and nothing
                // is stored for this row.
                rfcFunction.Invoke(destination);

                // Pega a Tabela que retorna do SAP
                IRfcTable ZTABLE_RETURN = rfcFunction.GetTable(PARAMETROADICIONAL);
                // The return table is looked up by the name in PARAMETROADICIONAL. If it is empty,
                // this row leaves no trace in VD_FH_RET_CADASTRA_EQUIP.
                if (ZTABLE_RETURN.RowCount > 0)
                {
                    // Fields are read by position 0 to 13 and mapped in that order to RET_TYPE
                    // through RET_SYSTEM. If SAP's return structure changes its field order, the
                    // values shift into the wrong columns.
                    foreach (IRfcStructure STRUC_RETURN in ZTABLE_RETURN)
                    {
                        try
                        {
                            // Messages whose cleaned field 2, the number that is stored as
                            // RET_NUMBER, equals "026" or "027" are skipped and never stored.
                            if (Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(2).ToString()) != "026" && Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(2).ToString()) != "027")
                            {
                                // Opens a new connection with no transaction for each message, so
                                // each insert stands on its own, and a failure affects only that
                                // message.
                                using (Conexao ConexaoDestino = new Conexao())
                                {
                                    // DT_RETORNO is set from the server's GETDATE().
                                    // ProcessaRetornoCadastroEquip later uses this value, together
                                    // with COD_CAIXA, to find the row again.
                                    Comando cmdInsert = new Comando(ConexaoDestino, "INSERT INTO VD_FH_RET_CADASTRA_EQUIP(COD_EMP, COD_DIV, COD_CAIXA, DT_RETORNO, RET_TYPE, RET_ID, RET_NUMBER, RET_MESSAGE, RET_LOG_NO, RET_LOG_MSG_NO, RET_MESSAGE_V1, RET_MESSAGE_V2, RET_MESSAGE_V3, RET_MESSAGE_V4, RET_PARAMETER, RET_ROW, RET_FIELD, RET_SYSTEM, FLAG_PROCESSADO)  VALUES(@PCOD_EMP, @PCOD_DIV, @PCOD_CAIXA, GETDATE(), @PRET_TYPE, @PRET_ID, @PRET_NUMBER, @PRET_MESSAGE, @PRET_LOG_NO, @PRET_LOG_MSG_NO, @PRET_MESSAGE_V1, @PRET_MESSAGE_V2, @PRET_MESSAGE_V3, @PRET_MESSAGE_V4, @PRET_PARAMETER, @PRET_ROW, @PRET_FIELD, @PRET_SYSTEM, @PFLAG_PROCESSADO)");
                                    cmdInsert.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                                    cmdInsert.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                                    // Int32.Parse throws if COD_CAIXA is null or not numeric. The
                                    // catch below then logs the message, and the loop continues
                                    // with the next one.
                                    cmdInsert.AddParametro("@PCOD_CAIXA", Int32.Parse(linha["COD_CAIXA"].ToString()));
                                    cmdInsert.AddParametro("@PRET_TYPE", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(0).ToString()), 1);
                                    cmdInsert.AddParametro("@PRET_ID", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(1).ToString()), 20);
                                    cmdInsert.AddParametro("@PRET_NUMBER", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(2).ToString()), 3);
                                    cmdInsert.AddParametro("@PRET_MESSAGE", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(3).ToString()), 220);
                                    cmdInsert.AddParametro("@PRET_LOG_NO", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(4).ToString()), 20);
                                    cmdInsert.AddParametro("@PRET_LOG_MSG_NO", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(5).ToString()), 6);
                                    cmdInsert.AddParametro("@PRET_MESSAGE_V1", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(6).ToString()), 50);
                                    cmdInsert.AddParametro("@PRET_MESSAGE_V2", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(7).ToString()), 50);
                                    cmdInsert.AddParametro("@PRET_MESSAGE_V3", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(8).ToString()), 50);
                                    cmdInsert.AddParametro("@PRET_MESSAGE_V4", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(9).ToString()), 50);
                                    cmdInsert.AddParametro("@PRET_PARAMETER", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(10).ToString()), 50);
                                    // RET_ROW is the only field converted with TrataCampoIntRFC;
                                    // every other field goes through TrataCampoStringRFC.
                                    cmdInsert.AddParametro("@PRET_ROW", Validar.TrataCampoIntRFC(STRUC_RETURN.GetValue(11).ToString()));
                                    cmdInsert.AddParametro("@PRET_FIELD", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(12).ToString()), 30);
                                    cmdInsert.AddParametro("@PRET_SYSTEM", Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(13).ToString()), 10);
                                    // 'N' makes the row match the filter in
                                    // ProcessaRetornoCadastroEquip, which selects FLAG_PROCESSADO
                                    // values of '' or 'N'.
                                    cmdInsert.AddParametro("@PFLAG_PROCESSADO", "N", 1);
                                    cmdInsert.ExecutaNonQuery();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The log line repeats all fourteen fields, so a message that could
                            // not be stored can still be read from JobLog.
                            new JobLog()
                            {
                                ID_JOB = ID_JOB,
                                ID_PDA = "",
                                TEXTO_LOG = "Erro: leitura do retorno de cadastro equipamento FH GUEPARDO, Filial " + ObjFil.COD_DIV_INTEGRACAO.ToString() +
                                   " - Caixa " + linha["COD_CAIXA"].ToString() +
                                   " Retorno: RET_TYPE " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(0).ToString()) +
                                   " - RET_ID " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(1).ToString()) +
                                   " - RET_NUMBER " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(2).ToString()) +
                                   " - RET_MESSAGE " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(3).ToString()) +
                                   " - RET_LOG_NO " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(4).ToString()) +
                                   " - RET_LOG_MSG_NO " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(5).ToString()) +
                                   " - RET_MESSAGE_V1 " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(6).ToString()) +
                                   " - RET_MESSAGE_V2 " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(7).ToString()) +
                                   " - RET_MESSAGE_V3 " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(8).ToString()) +
                                   " - RET_MESSAGE_V4 " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(9).ToString()) +
                                   " - RET_PARAMETER " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(10).ToString()) +
                                   " - RET_ROW " + Validar.TrataCampoIntRFC(STRUC_RETURN.GetValue(11).ToString()) +
                                   " - RET_FIELD " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(12).ToString()) +
                                   " - RET_SYSTEM " + Validar.TrataCampoStringRFC(STRUC_RETURN.GetValue(13).ToString()) +
                                   ". Msg. Orig.: " + ex.Message,
                                TEMPO_DURACAO = "0",
                                TIPO = "E"
                            }.Inserir();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the destination, function lookup, parameter filling, invocation or
                // return-table lookup fails for this row; this entry uses ID_PDA "0".
                new JobLog()
                {
                    ID_JOB = ID_JOB,
                    TEXTO_LOG = "ERRO : RFC " + COMANDOEXECUCAO + "  - Método .readtable " + "Guepardo_FH" + " sapnco (). Msg. Orig.: " + ex.Message.ToString(),
                    TEMPO_DURACAO = "0",
                    ID_PDA = "0",
                    TIPO = "E"
                }.Inserir();
            }
        }

        /// <summary>
        /// Turns each stored return into status updates: it flags the equipment row matched by
        /// RET_MESSAGE_V1 and then flags the return row itself, one transaction per return.
        /// </summary>
        private static void ProcessaRetornoCadastroEquip(int ID_JOB, Filiais ObjFil)
        {
            DataSet ds = null;

            try
            {
                using (Conexao ConexaoLocal = new Conexao())
                {
                    // DT_RETORNO is converted with style 121, giving the text pattern yyyy-mm-dd
                    // hh:mi:ss.mmm. The update below compares the same conversion, so both sides
                    // must keep style 121.
                    Comando cmd = new Comando(ConexaoLocal, "SELECT COD_EMP, COD_DIV, COD_CAIXA, CONVERT(VARCHAR(25),DT_RETORNO,121) DT_RETORNO, RET_TYPE, RET_ID, RET_NUMBER, RET_MESSAGE, RET_LOG_NO, RET_LOG_MSG_NO, RET_MESSAGE_V1, RET_MESSAGE_V2, RET_MESSAGE_V3, RET_MESSAGE_V4, RET_PARAMETER, RET_ROW, RET_FIELD, RET_SYSTEM FROM VD_FH_RET_CADASTRA_EQUIP WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ISNULL(FLAG_PROCESSADO,'') IN ('', 'N') ");
                    cmd.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                    // A text query run through ExecutaQuery, unlike the stored procedures above,
                    // which use ExecutaStoredProc.
                    ds = (DataSet)cmd.ExecutaQuery(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                // On failure ds stays null, and the check below skips the loop.
                new JobLog()
                {
                    ID_JOB = ID_JOB,
                    ID_PDA = "",
                    TEXTO_LOG = "Erro: Falha ao buscar retornos pendentes de processamento, para cadastro de equipamento FH Guepardo SAP, filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() + ". Msg. Orig.: " + ex.Message,
                    TEMPO_DURACAO = "0",
                    TIPO = "E"
                }.Inserir();
            }


            // Guards against a null DataSet left by a failed query, as well as an empty result.
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Percorrendo os dados da tabela
                    foreach (DataRow linha in ds.Tables[0].Rows)
                    {

                        // One connection and one transaction per return row, so each row is
                        // committed or rolled back independently of the others.
                        using (Conexao ConexaoLocal = new Conexao())
                        {
                            try
                            {
                                ConexaoLocal.BeginTransacao();

                                //*****************************************************************************
                                // Marca o equipamento como processado em função do RET_MESSAGE_V1
                                try
                                {

                                    // Every return row flags its equipment, whatever its RET_TYPE,
                                    // by matching CHAVE against RET_MESSAGE_V1. This inner catch
                                    // logs a failure without rethrowing, so the return is still
                                    // marked processed and committed.
                                    Comando cmdEquip = new Comando(ConexaoLocal, "UPDATE VD_FH_IT_EQUIP_DADOS SET FLAG_PROC_RETORNO='S', DT_PROC_RETORNO=GETDATE() WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND CHAVE = @PCHAVE");
                                    cmdEquip.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                                    cmdEquip.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                                    cmdEquip.AddParametro("@PCHAVE", linha["RET_MESSAGE_V1"].ToString(), 50);
                                    cmdEquip.ExecutaNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        ID_PDA = "",
                                        TEXTO_LOG = "Erro: falha ao atualizar equipamento processado FH Guepardo SAP, filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() +
                                            " - CHAVE " + linha["RET_MESSAGE_V1"].ToString() + ". Msg. Orig.: " + ex.Message,
                                        TEMPO_DURACAO = "0",
                                        TIPO = "E"
                                    }.Inserir();
                                }

                                // Only returns of type "E" produce an extra log line with SAP's
                                // message; other types are just flagged.
                                if (linha["RET_TYPE"].ToString() == "E")
                                {
                                    new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        ID_PDA = "",
                                        TEXTO_LOG = "Erro: Falha ao cadastrar equipamento FH Guepardo SAP, Filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString() +
                                            " - Chave " + linha["RET_MESSAGE_V1"].ToString() + ". Mensagem: " + linha["RET_MESSAGE"].ToString(),

                                        TEMPO_DURACAO = "0",
                                        TIPO = "E"
                                    }.Inserir();
                                }

                                //*****************************************************************************

                                //*****************************************************************************
                                // Marca o retorno como processado
                                Comando cmd = new Comando(ConexaoLocal, "UPDATE VD_FH_RET_CADASTRA_EQUIP SET FLAG_PROCESSADO = 'S', DT_PROCESSADO = GETDATE() WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND COD_CAIXA = @PCOD_CAIXA AND CONVERT(VARCHAR(25),DT_RETORNO,121) = @PDT_RETORNO");
                                // The return is identified by company, division, COD_CAIXA and the
                                // DT_RETORNO text. Stored messages sharing all four values are
                                // flagged together by one update.
                                cmd.AddParametro("@PCOD_EMP", ObjFil.COD_EMP);
                                cmd.AddParametro("@PCOD_DIV", ObjFil.COD_DIV);
                                // Positional indexes depend on the SELECT column order: index 2 is
                                // COD_CAIXA and index 3 is DT_RETORNO. Reordering the SELECT
                                // breaks this update.
                                cmd.AddParametro("@PCOD_CAIXA", Int32.Parse(linha[2].ToString()));
                                // Compared as text, with the parameter length 25 matching
                                // VARCHAR(25) in the conversion on both sides.
                                cmd.AddParametro("@PDT_RETORNO", linha[3].ToString(), 25);
                                cmd.ExecutaNonQuery();
                                //*****************************************************************************
                                ConexaoLocal.CommitTransacao();
                            }
                            catch (Exception ex)
                            {
                                // Rollback undoes both flags for this row, so it keeps
                                // FLAG_PROCESSADO 'N' and is selected again on the next run.
                                ConexaoLocal.RollbackTransacao();

                                new JobLog()
                                {
                                    ID_JOB = ID_JOB,
                                    ID_PDA = "",
                                    TEXTO_LOG = "ERro: falha ao processar retorno de cadastro equipamento FH Guepardo SAP, filial " + ObjFil.COD_DIV.ToString() + " - " + ObjFil.COD_DIV_INTEGRACAO.ToString()
                                           + ". Msg. Orig.: " + ex.Message,
                                    TEMPO_DURACAO = "0",
                                    TIPO = "E"
                                }.Inserir();

                            }
                        }
                    }

                }
            }



        }

    }
}
