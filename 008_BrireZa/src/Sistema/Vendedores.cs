/*
 * Static data-access routines for seller records, client-to-seller links and sales commission
 * rows, plus the date-driven upkeep of the commission tables. Each method opens its own Conexao,
 * builds one Comando with bound parameters and runs it. Failures are caught and written as a
 * JobLog entry tagged with ID_JOB rather than thrown, so callers learn about problems only through
 * return values (0 or 1, "I", "U" or "P", 0, or false). A Vendedores instance only carries two
 * stored validity dates from GetComissaoDifRCA to UpdateComissaoDifRCA. Duplicate active
 * commission rows sharing a CHAVE are collapsed by GetChave…, then GetRegistro…, then Trata… or
 * Desativa…Unica.
 */
using System;
using System.Data;
using CSB;
using CAD_MSSQL;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Every method here is static and opens its own connection, so no connection, transaction or
    /// reader is shared between calls. Instances hold nothing but a pair of dates. They exist so
    /// GetComissaoDifRCA can hand the validity range of the row it found to UpdateComissaoDifRCA,
    /// which needs those old dates to locate the row it rewrites.
    /// </summary>
    public class Vendedores
    {
        /// <summary>
        /// Start of validity as read from the stored commission row. UpdateComissaoDifRCA reads
        /// this field directly rather than through the property.
        /// </summary>
        private DateTime _DT_VALIDADE_INICIAL_BD;
        /// <summary>
        /// End of validity from the same stored row. Like the start date, it is turned into text
        /// and placed in the WHERE clause of UpdateComissaoDifRCA.
        /// </summary>
        private DateTime _DT_VALIDADE_FIM_BD;

        public DateTime DT_VALIDADE_INICIAL_BD
        {
            get { return _DT_VALIDADE_INICIAL_BD; }
            set { _DT_VALIDADE_INICIAL_BD = value; }
        }

        public DateTime DT_VALIDADE_FIM_BD
        {
            get { return _DT_VALIDADE_FIM_BD; }
            set { _DT_VALIDADE_FIM_BD = value; }
        }

        /// <summary>
        /// Stores both dates as given, with no check that the start is on or before the end.
        /// GetComissaoDifRCA first builds an instance with the current time in both slots and
        /// replaces it only when it returns "U".
        /// </summary>
        public Vendedores(DateTime pDT_VALIDADE_INICIAL_BD, DateTime pDT_VALIDADE_FIM_BD)
        {
            _DT_VALIDADE_INICIAL_BD = pDT_VALIDADE_INICIAL_BD;
            _DT_VALIDADE_FIM_BD = pDT_VALIDADE_FIM_BD;
        }

        /// <summary>
        /// Removes every row of VD_VENDEDOR, since the statement has no WHERE clause. ID_JOB is
        /// used only to tag the error log. A failure is logged and swallowed, so the caller carries
        /// on as if the table had been emptied.
        /// </summary>
        public static void DeletaVendedores(int ID_JOB)
        {
            try
            {
                // The using block sits inside the try, so the connection is disposed before the
                // catch block runs, and even a failure to create or open it is logged instead of
                // escaping.
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "DELETE FROM VD_VENDEDOR");
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                // This error-log pattern repeats throughout the file. It records the job id, a
                // message with the exception text, a duration of "0", no ID_PDA and TIPO "E", then
                // Inserir writes the entry. If Inserir itself throws, that exception leaves the
                // catch block and does reach the caller.
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Delete : ERRO ao excluir Vendedores : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Checks whether seller COD_VEND exists in company COD_EMP. It returns the COD_VEND column
        /// of the first matching row, which is the same number that was passed in, or 0 when there
        /// is no row or the query fails. For example, GetVendedor(job, 1, 25) yields 25 if the row
        /// exists and 0 otherwise, so a seller whose code really is 0 cannot be told apart from a
        /// missing one.
        /// </summary>
        public static int GetVendedor(int ID_JOB, int COD_EMP, int COD_VEND)
        {
            int RETORNO;

            // Here the connection is created outside the try. An exception while constructing or
            // opening Conexao therefore propagates to the caller unlogged, whereas query errors
            // are caught below.
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    RETORNO = 0;

                    Comando objCmd = new Comando(Conn,
                    "SELECT COD_VEND " +
                    "FROM VD_VENDEDOR " +
                    "WHERE COD_EMP = @PCOD_EMP " +
                    "AND COD_VEND = @PCOD_VEND");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    // ExecutaQuery returns an object that is cast to IDataReader. Only the first
                    // row is ever read, and the reader is not explicitly closed; it lives only
                    // within the using scope of the connection.
                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    // Read() returning false means no seller matched, which gives 0, the same
                    // value the catch block gives for an error.
                    if (objReader.Read())
                        RETORNO = (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32);
                    else
                        RETORNO = 0;
                }
                catch (Exception ex)
                {
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Get : Erro ao realizar GetVendedor. Msg. Orig.: " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                    RETORNO = 0;
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Looks up the seller code bound to a handheld identifier (ID_PDA) within one company. It
        /// returns the COD_VEND of the first row read, or 0 when nothing matches or an error
        /// occurs. The query has no ORDER BY, so if several sellers share the same ID_PDA, which
        /// one is returned is not fixed.
        /// </summary>
        public static int GetVendedorIDPDA(int ID_JOB, int COD_EMP, string ID_PDA)
        {
            int RETORNO = 0;

            try
            {
                // Unlike GetVendedor, the connection is created inside the try, so a connection
                // failure here is logged and the method returns 0.
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn,
                    "SELECT COD_VEND " +
                    "FROM VD_VENDEDOR " +
                    "WHERE COD_EMP = @PCOD_EMP AND ID_PDA = @PID_PDA");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // This is the only parameter in the file bound with two TamanhoString
                    // arguments; every other string parameter passes one.
                    objCmd.AddParametro("@PID_PDA", ID_PDA, TamanhoString.cinco, TamanhoString.um);
                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    // When Read() returns false, RETORNO keeps its initial 0. No else branch is
                    // needed because the variable was initialised at declaration.
                    if (objReader.Read())
                    {
                        RETORNO = (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32);
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Get : Erro ao realizar GetVendedorIDPDA. Msg. Orig.: " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
                RETORNO = 0;
            }

            return RETORNO;
        }

        /// <summary>
        /// Inserts a new seller that includes its integration code. DT_CADASTRO comes from the
        /// database clock, and HAB_PDA, HAB_VERBACOMERCIAL and ATIVO are fixed literals, so callers
        /// cannot choose them. Nothing checks beforehand whether the seller already exists;
        /// GetVendedor is the existing way to test for that.
        /// </summary>
        public static void InsertVendedores(int ID_JOB, int COD_EMP, int COD_VEND, string COD_VEND_INTEGRACAO, string NOME, string TIPO_VENDEDOR)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    // CONVERT(VARCHAR(10), GETDATE(), 121) takes the yyyy-mm-dd hh:mi:ss.mmm text
                    // of the server time and keeps its first ten characters, the date alone. A new
                    // seller starts with HAB_PDA 'N', HAB_VERBACOMERCIAL 'S' and ATIVO 'S'.
                    Comando objCmd = new Comando(Conn, "INSERT INTO VD_VENDEDOR (COD_EMP,COD_VEND,COD_VEND_INTEGRACAO,NOME,DT_CADASTRO,HAB_PDA,HAB_VERBACOMERCIAL,ATIVO,TIPO_VENDEDOR) " +
                                                        "VALUES (@PCOD_EMP,@PCOD_VEND,@PCOD_VEND_INTEGRACAO,@PNOME,CONVERT(VARCHAR(10),GETDATE(),121),'N','S','S',@PTIPO_VENDEDOR)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    objCmd.AddParametro("@PCOD_VEND_INTEGRACAO", COD_VEND_INTEGRACAO, TamanhoString.vinte);
                    objCmd.AddParametro("@PNOME", NOME, TamanhoString.cem);
                    objCmd.AddParametro("@PTIPO_VENDEDOR", TIPO_VENDEDOR, TamanhoString.dez);
                    // Any database error raised here, such as a constraint violation, lands in the
                    // catch block and is only logged. The caller gets no signal that the row is
                    // missing.
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Insert : ERRO ao incluir Vendedores : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Same insert as the overload above, without the COD_VEND_INTEGRACAO column, so that
        /// column gets whatever the table assigns when it is omitted. The same fixed literals and
        /// server date apply.
        /// </summary>
        public static void InsertVendedores(int ID_JOB, int COD_EMP, int COD_VEND, string NOME, string TIPO_VENDEDOR)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "INSERT INTO VD_VENDEDOR (COD_EMP,COD_VEND,NOME,DT_CADASTRO,HAB_PDA,HAB_VERBACOMERCIAL,ATIVO,TIPO_VENDEDOR) " +
                                                        "VALUES (@PCOD_EMP,@PCOD_VEND,@PNOME,CONVERT(VARCHAR(10),GETDATE(),121),'N','S','S',@PTIPO_VENDEDOR)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    objCmd.AddParametro("@PNOME", NOME, TamanhoString.cem);
                    objCmd.AddParametro("@PTIPO_VENDEDOR", TIPO_VENDEDOR, TamanhoString.dez);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "ERRO ao incluir Vendedores : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Renames a seller and changes its type, stamping DT_ALTERA with the server date in the
        /// same ten-character form used for DT_CADASTRO. Note that COD_VEND is the last argument,
        /// after the text fields. The affected-row count is not checked, so an unknown (COD_EMP,
        /// COD_VEND) is a silent no-op with no log entry.
        /// </summary>
        public static void UpdateVendedor(int ID_JOB, int COD_EMP, string NOME, string TIPO_VENDEDOR, int COD_VEND)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn,
                    "UPDATE VD_VENDEDOR " +
                    "SET NOME = @PNOME, " +
                    "TIPO_VENDEDOR = @PTIPO_VENDEDOR, " +
                    "DT_ALTERA = CONVERT(VARCHAR(10),GETDATE(),121) " +
                    "WHERE COD_EMP = @PCOD_EMP " +
                    "AND COD_VEND = @PCOD_VEND");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    objCmd.AddParametro("@PNOME", NOME, TamanhoString.cem);
                    objCmd.AddParametro("@PTIPO_VENDEDOR", TIPO_VENDEDOR, TamanhoString.dez);

                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                // Unlike the other error texts, this message includes the seller code, so a failed
                // update can be traced to a specific row.
                objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar Vendedor " + COD_VEND.ToString() + ": " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts a full seller record received from an integration. DT_CADASTRO is taken as a
        /// string from the caller instead of the server clock. NOME_CAMPO_INTEGRACAO names one
        /// extra column, and VALOR_CAMPO_INTEGRACAO is the value stored in it. That value is also
        /// what the error log uses to identify the seller.
        /// </summary>
        public static void InsertVendedoresIntegra(int ID_JOB, int COD_EMP, int COD_VEND, string NOME, string OBS, double COM1, string DT_CADASTRO, string USUARIO,
            string CONSFLXCXA, double SPREAD, string ATIVO, string LSTPRC_EXCLUSIVA_AFV, string EMAIL, string ENDERECO, string NUMERO, string COMPLEMENTO,
            string BAIRRO, int CIDADE, string UF, string CEP, string CELULAR, string TELEFONES, string CPF, string RG, string CNH, string OBS_VENDEDOR,
            string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    // The extra column name is concatenated into the SQL text because a bound
                    // parameter can carry only a value, not an identifier. Its value is still
                    // bound as @PVALOR_CAMPO_INTEGRACAO, the last placeholder, which pairs with
                    // that spliced column in the column list. A name that is not a column of
                    // VD_VENDEDOR makes the statement fail, and the error is only logged.
                    Comando objCmd = new Comando(Conn, "INSERT INTO VD_VENDEDOR(COD_EMP, COD_VEND, NOME, OBS, COM1, DT_CADASTRO, USUARIO, " +
                                                        "CONSFLXCXA, SPREAD, ATIVO, LSTPRC_EXCLUSIVA_AFV, EMAIL, ENDERECO, NUMERO, COMPLEMENTO, " +
                                                        "BAIRRO, CIDADE, UF, CEP, CELULAR, TELEFONES, CPF, RG, CNH, OBS_VENDEDOR, " + NOME_CAMPO_INTEGRACAO + ") " +
                                                        "VALUES(@PCOD_EMP, @PCOD_VEND, @PNOME, @POBS, @PCOM1, @PDT_CADASTRO, @PUSUARIO, @PCONSFLXCXA, " +
                                                        "@PSPREAD, @PATIVO, @PLSTPRC_EXCLUSIVA_AFV, @PEMAIL, @PENDERECO, @PNUMERO, @PCOMPLEMENTO, " +
                                                        "@PBAIRRO, @PCIDADE, @PUF, @PCEP, @PCELULAR, @PTELEFONES, @PCPF, @PRG, @PCNH, @POBS_VENDEDOR, @PVALOR_CAMPO_INTEGRACAO)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    objCmd.AddParametro("@PNOME", NOME, TamanhoString.cem);
                    objCmd.AddParametro("@POBS", OBS, TamanhoString.quarenta);
                    objCmd.AddParametro("@PCOM1", COM1);
                    objCmd.AddParametro("@PDT_CADASTRO", DT_CADASTRO, TamanhoString.dez);
                    objCmd.AddParametro("@PUSUARIO", USUARIO, TamanhoString.vinte);
                    objCmd.AddParametro("@PCONSFLXCXA", CONSFLXCXA, TamanhoString.um);
                    objCmd.AddParametro("@PSPREAD", SPREAD);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    objCmd.AddParametro("@PLSTPRC_EXCLUSIVA_AFV", LSTPRC_EXCLUSIVA_AFV, TamanhoString.um);
                    objCmd.AddParametro("@PEMAIL", EMAIL, TamanhoString.oitenta);
                    objCmd.AddParametro("@PENDERECO", ENDERECO, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PNUMERO", NUMERO, TamanhoString.dez);
                    objCmd.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PBAIRRO", BAIRRO, TamanhoString.quarenta);
                    // A city of 0 is sent as an empty string with the size TamanhoString.um
                    // instead of as the number, so 0 acts as "no city" on the way in. Any other
                    // value is bound as an integer.
                    if (CIDADE == 0)
                        objCmd.AddParametro("@PCIDADE", "", TamanhoString.um);
                    else
                        objCmd.AddParametro("@PCIDADE", CIDADE);
                    objCmd.AddParametro("@PUF", UF, TamanhoString.dois);
                    objCmd.AddParametro("@PCEP", CEP, TamanhoString.oito);
                    objCmd.AddParametro("@PCELULAR", CELULAR, TamanhoString.trinta);
                    objCmd.AddParametro("@PTELEFONES", TELEFONES, TamanhoString.trinta);
                    objCmd.AddParametro("@PCPF", CPF, TamanhoString.catorze);
                    objCmd.AddParametro("@PRG", RG, TamanhoString.dezoito);
                    objCmd.AddParametro("@PCNH", CNH, TamanhoString.quarenta);
                    objCmd.AddParametro("@POBS_VENDEDOR", OBS_VENDEDOR, TamanhoString.duzentos);
                    objCmd.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, TamanhoString.cinquenta);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                // The seller is named in the log by its integration value rather than by COD_VEND.
                objErroLog.TEXTO_LOG = "ERRO ao incluir Vendedor " + VALOR_CAMPO_INTEGRACAO + ". Msg. Orig.: " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Overwrites the descriptive and contact columns of one seller with integration data.
        /// DT_ALTERA comes from the caller as a string. COD_EMP, COD_VEND, DT_CADASTRO and the
        /// integration column itself are only used for matching and are never written.
        /// </summary>
        public static void UpdateVendedorIntegra(int ID_JOB, int COD_EMP, int COD_VEND, string NOME, string OBS, double COM1, string DT_ALTERA, string USUARIO,
            string CONSFLXCXA, double SPREAD, string ATIVO, string LSTPRC_EXCLUSIVA_AFV, string EMAIL, string ENDERECO, string NUMERO, string COMPLEMENTO,
            string BAIRRO, int CIDADE, string UF, string CEP, string CELULAR, string TELEFONES, string CPF, string RG, string CNH, string OBS_VENDEDOR,
            string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    // The WHERE clause needs COD_EMP, COD_VEND and the integration column all to
                    // match. If the stored integration value differs from VALOR_CAMPO_INTEGRACAO,
                    // zero rows change and nothing is logged. As in the insert, the column name is
                    // spliced into the SQL text while its value is bound.
                    Comando objCmd = new Comando(Conn,
                    "UPDATE VD_VENDEDOR " +
                    "SET NOME = @PNOME, " +
                    "OBS = @POBS, " +
                    "COM1 = @PCOM1, " +
                    "DT_ALTERA = @PDT_ALTERA, " +
                    "USUARIO = @PUSUARIO, " +
                    "CONSFLXCXA = @PCONSFLXCXA, " +
                    "SPREAD = @PSPREAD, " +
                    "ATIVO = @PATIVO, " +
                    "LSTPRC_EXCLUSIVA_AFV = @PLSTPRC_EXCLUSIVA_AFV, " +
                    "EMAIL = @PEMAIL, " +
                    "ENDERECO = @PENDERECO, " +
                    "NUMERO = @PNUMERO, " +
                    "COMPLEMENTO = @PCOMPLEMENTO, " +
                    "BAIRRO = @PBAIRRO, " +
                    "CIDADE = @PCIDADE, " +
                    "UF = @PUF, " +
                    "CEP = @PCEP, " +
                    "CELULAR = @PCELULAR, " +
                    "TELEFONES = @PTELEFONES, " +
                    "CPF = @PCPF, " +
                    "RG = @PRG, " +
                    "CNH=@PCNH, " +
                    "OBS_VENDEDOR = @POBS_VENDEDOR " +
                    "WHERE COD_EMP = @PCOD_EMP " +
                    "AND COD_VEND = @PCOD_VEND " +
                    "AND " + NOME_CAMPO_INTEGRACAO + " = @PVALOR_CAMPO_INTEGRACAO");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_VEND", COD_VEND);
                    objCmd.AddParametro("@PNOME", NOME, TamanhoString.cem);
                    objCmd.AddParametro("@POBS", OBS, TamanhoString.quarenta);
                    objCmd.AddParametro("@PCOM1", COM1);
                    objCmd.AddParametro("@PDT_ALTERA", DT_ALTERA, TamanhoString.dez);
                    objCmd.AddParametro("@PUSUARIO", USUARIO, TamanhoString.vinte);
                    objCmd.AddParametro("@PCONSFLXCXA", CONSFLXCXA, TamanhoString.um);
                    objCmd.AddParametro("@PSPREAD", SPREAD);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    objCmd.AddParametro("@PLSTPRC_EXCLUSIVA_AFV", LSTPRC_EXCLUSIVA_AFV, TamanhoString.um);
                    objCmd.AddParametro("@PEMAIL", EMAIL, TamanhoString.oitenta);
                    objCmd.AddParametro("@PENDERECO", ENDERECO, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PNUMERO", NUMERO, TamanhoString.dez);
                    objCmd.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PBAIRRO", BAIRRO, TamanhoString.quarenta);
                    // Same city rule as the insert: 0 is written as an empty string, and any other
                    // value is written as an integer.
                    if (CIDADE == 0)
                        objCmd.AddParametro("@PCIDADE", "", TamanhoString.um);
                    else
                        objCmd.AddParametro("@PCIDADE", CIDADE);
                    objCmd.AddParametro("@PUF", UF, TamanhoString.dois);
                    objCmd.AddParametro("@PCEP", CEP, TamanhoString.oito);
                    objCmd.AddParametro("@PCELULAR", CELULAR, TamanhoString.trinta);
                    objCmd.AddParametro("@PTELEFONES", TELEFONES, TamanhoString.trinta);
                    objCmd.AddParametro("@PCPF", CPF, TamanhoString.catorze);
                    objCmd.AddParametro("@PRG", RG, TamanhoString.dezoito);
                    objCmd.AddParametro("@PCNH", CNH, TamanhoString.quarenta);
                    objCmd.AddParametro("@POBS_VENDEDOR", OBS_VENDEDOR, TamanhoString.duzentos);
                    objCmd.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, TamanhoString.cinquenta);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "ERRO ao Atualizar Vendedor " + VALOR_CAMPO_INTEGRACAO + ". Msg. Orig.: " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Empties TCLIENTES_VENDEDOR entirely. The overload below removes a single link instead.
        /// </summary>
        public static void DeleteClientesVendedor(int ID_JOB)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "DELETE FROM TCLIENTES_VENDEDOR");
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Delete : ERRO ao excluir Clientes Vendedor : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Deletes the link for one client and seller within a company. Both are identified by
        /// their integration codes, not by COD_VEND, so this table is keyed independently of
        /// VD_VENDEDOR's numeric codes.
        /// </summary>
        public static void DeleteClientesVendedor(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_VEND_INTEGRACAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    // If several identical links exist for the same triple, all of them are
                    // removed, because a DELETE affects every matching row.
                    Comando objCmd = new Comando(Conn, "DELETE FROM TCLIENTES_VENDEDOR " +
                                                        "WHERE COD_EMP = @PCOD_EMP " +
                                                        "AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO " +
                                                        "AND COD_VEND_INTEGRACAO = @PCOD_VEND_INTEGRACAO ");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_VEND_INTEGRACAO", COD_VEND_INTEGRACAO, TamanhoString.vinte);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Delete : ERRO ao excluir Clientes Vendedor : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Adds one client-to-seller link by integration codes and does not check for an existing
        /// one first. Whether a duplicate is rejected depends only on constraints in the database;
        /// GetClientesVendedor is the existing way to test for a link first.
        /// </summary>
        public static void InsertClientesVendedor(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_VEND_INTEGRACAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn,
                    "INSERT INTO TCLIENTES_VENDEDOR (COD_EMP,COD_CLI_INTEGRACAO,COD_VEND_INTEGRACAO) " +
                    "VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PCOD_VEND_INTEGRACAO)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_VEND_INTEGRACAO", COD_VEND_INTEGRACAO, TamanhoString.dez);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Insert : ERRO ao incluir Clientes Vendedor : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }


        /// <summary>
        /// Reports whether at least one link exists for the given company, client and seller
        /// integration codes. A missing link and a failed query both return false, so a caller that
        /// inserts on false may attempt an insert after a connection error.
        /// </summary>
        public static bool GetClientesVendedor(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_VEND_INTEGRACAO)
        {
            // No initial value is given here. The compiler accepts the return because every path,
            // the Read() test or the catch block, assigns RETORNO first.
            bool RETORNO;

            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn,
                                    "SELECT * " +
                                    "FROM TCLIENTES_VENDEDOR " +
                                    "WHERE COD_EMP = @PCOD_EMP " +
                                    "AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO " +
                                    "AND COD_VEND_INTEGRACAO = @PCOD_VEND_INTEGRACAO");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_VEND_INTEGRACAO", COD_VEND_INTEGRACAO, TamanhoString.dez);
                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    // SELECT * is used only to test for existence; no column of the row is read.
                    if (objReader.Read())
                        RETORNO = true;
                    else
                        RETORNO = false;
                }
            }
            catch (Exception ex)
            {
                RETORNO = false;
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Get : ERRO GetClientesVendedor : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }

            return RETORNO;
        }

        /// <summary>
        /// Decides how an incoming commission record relates to the stored row in VD_COMISSAODIFRCA
        /// with the same company, price list, product, class and division. It returns "U" when the
        /// stored row should be rewritten, in which case vend carries the stored start and end
        /// dates; "P" when the incoming record is skipped with a TIPO "A" log; and "I" when no row
        /// matches or anything fails.
        /// </summary>
        public static string GetComissaoDifRCA(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, string COD_DIV_INTEGRACAO, out Vendedores vend)
        {
            // "I" is the default, and it is returned whenever no later branch overrides it.
            String RETORNO = "I";
            // An out parameter must be assigned before the method returns, so vend is given a
            // placeholder of the current time for both dates. It keeps these values on every "I"
            // or "P" result. AddDays(0) leaves the time unchanged.
            vend = new Vendedores(DateTime.Now.AddDays(0), DateTime.Now.AddDays(0));

            // As in GetVendedor, the connection is built outside the try, so a failure to create
            // it is not caught by this method.
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // Columns 4 and 5 of this SELECT are the stored start and end dates that the
                    // branches below read. The division code is part of the match, so the same
                    // product on another division is a separate row. Without ORDER BY, only
                    // whichever row comes first is examined.
                    Comando objCmd = new Comando(Conn,
                    "SELECT COD_EMP, COD_LSTPRC, COD_PROD_INTEGRACAO, COD_CLASSES_INTEGRACAO, DT_VALIDADE_INICIAL, DT_VALIDADE_FIM, COD_DIV_INTEGRACAO " +
                    "FROM VD_COMISSAODIFRCA " +
                    "WHERE COD_EMP = @PCOD_EMP " +
                    "AND COD_LSTPRC = @PCOD_LSTPRC " +
                    "AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    "AND COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO " +
                    "AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO "
                    );
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);

                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    if (objReader.Read())
                    {
                        // This inner try separates date-handling errors from query errors. Both
                        // end in "I", but with different log texts.
                        try
                        {
                            // First gate: the incoming range must contain the current moment. The
                            // strings are parsed with System.Convert.ToDateTime under the current
                            // culture; text that is not a date throws into the inner catch. For
                            // example, a range from yesterday to tomorrow passes, while one that
                            // ended yesterday falls to the "P" branch with a validity-expired log.
                            if ((DateTime.Now.AddDays(0) >= System.Convert.ToDateTime(DT_VALIDADE_INICIAL)) && ((DateTime.Now.AddDays(0) <= System.Convert.ToDateTime(DT_VALIDADE_FIM))))
                            {
                                // Second gate: does the stored range also contain the current
                                // moment? Each DateTime.Now call reads the clock again, so the
                                // comparisons use slightly different instants.
                                if ((DateTime.Now.AddDays(0) >= (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime)) && ((DateTime.Now.AddDays(0) <= (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime))))
                                {
                                    // With both ranges current, the incoming record wins only if
                                    // it starts on or after the stored one. For example, a stored
                                    // start 10 days ago and an incoming start 3 days ago gives
                                    // "U"; an incoming start 20 days ago gives "P", and the stored
                                    // row is left in place.
                                    if ((System.Convert.ToDateTime(DT_VALIDADE_INICIAL) >= (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime)))
                                    {
                                        //Usa o registro atual - Update
                                        RETORNO = "U";
                                        // vend now holds the stored dates. UpdateComissaoDifRCA
                                        // uses them in its WHERE clause to find exactly this row.
                                        vend = new Vendedores((DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime));
                                    }
                                    else
                                    {
                                        //Mantém registro atual e o que veio da RFC - Gera log e pula registro
                                        JobLog objErroLog = new JobLog();
                                        objErroLog.ID_JOB = ID_JOB;
                                        objErroLog.TEXTO_LOG = "Get : Retorno da RFC de Comissão possui data de validade inferior à data já estipulada! Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD_INTEGRACAO + " - Filial/Centro: " + COD_DIV_INTEGRACAO + " - Dt. Ini.: " + DT_VALIDADE_INICIAL + " - Dt. Fim: " + DT_VALIDADE_FIM;
                                        objErroLog.TEMPO_DURACAO = "0";
                                        objErroLog.ID_PDA = null;
                                        // TIPO "A" marks the two skip branches, which the code
                                        // separates from the "E" entries written in catch blocks.
                                        objErroLog.TIPO = "A";
                                        objErroLog.Inserir();

                                        RETORNO = "P";
                                    }
                                }
                                else
                                {
                                    //Usa o registro atual - Update
                                    RETORNO = "U";
                                    // When the stored range is not current (already ended, or not
                                    // yet started) but the incoming one is, the stored row is
                                    // rewritten whatever its start date. For example, a stored row
                                    // that expired last month is replaced by a current incoming
                                    // record.
                                    vend = new Vendedores((DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime));
                                }                                
                            }
                            else
                            {
                                //Mantém registro atual e o que veio da RFC - Gera log e pula registro
                                JobLog objErroLog = new JobLog();
                                objErroLog.ID_JOB = ID_JOB;
                                objErroLog.TEXTO_LOG = "Get : Registro do retorno da RFC de Comissão possui validade vencida! Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD_INTEGRACAO + " - Filial/Centro: " + COD_DIV_INTEGRACAO + " - Dt. Ini.: " + DT_VALIDADE_INICIAL + " - Dt. Fim: " + DT_VALIDADE_FIM;
                                objErroLog.TEMPO_DURACAO = "0";
                                objErroLog.ID_PDA = null;
                                objErroLog.TIPO = "A";
                                objErroLog.Inserir();

                                RETORNO = "P";
                            }
                        }
                        catch (Exception ex)
                        {
                            JobLog objErroLog = new JobLog();
                            objErroLog.ID_JOB = ID_JOB;
                            objErroLog.TEXTO_LOG = "Get : Erro ao manipular valores datetime da RFC de Comissão. Msg. Orig.: " + ex.Message.ToString() + ". Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD_INTEGRACAO + " - Filial/Centro: " + COD_DIV_INTEGRACAO + " - Dt. Ini.: " + DT_VALIDADE_INICIAL + " - Dt. Fim: " + DT_VALIDADE_FIM;
                            objErroLog.TEMPO_DURACAO = "0";
                            objErroLog.ID_PDA = null;
                            objErroLog.TIPO = "E";
                            objErroLog.Inserir();
                            // A parse or cast failure returns "I" rather than "P". Because vend is
                            // replaced only after its conversions succeed, it still holds either
                            // the placeholder or fully read stored dates.
                            RETORNO = "I";
                        }
                    }
                    else
                        RETORNO = "I";
                }
                catch (Exception ex)
                {
                    // Query or connection errors inside the using block also fall back to "I".
                    RETORNO = "I";

                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Get : ERRO GetComissaoDifRCA : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Variant of GetComissaoDifRCA that reads from the table named in TABELA_COMISSAO, applies
        /// no date-range checks and has no out parameter. With a matching row it returns "U" or "P"
        /// for VD_COMISSAODIFRCA_INFINITA and "I" for VD_COMISSAODIFRCA_FINITA. Any other table
        /// name leaves "I" even when a row exists.
        /// </summary>
        public static string GetComissaoDifRCATeste(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, string COD_DIV_INTEGRACAO, string TABELA_COMISSAO)
        {
            String RETORNO = "I";

            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // The table name is concatenated into the SQL text, while every value is
                    // bound. For the division, ISNULL(@PCOD_DIV_INTEGRACAO, 1) means that if the
                    // parameter reaches the server as NULL, only rows whose division is 1 can
                    // match.
                    Comando objCmd = new Comando(Conn,
                    "SELECT COD_EMP, COD_LSTPRC, COD_PROD_INTEGRACAO, COD_CLASSES_INTEGRACAO, DT_VALIDADE_INICIAL, DT_VALIDADE_FIM, COD_DIV_INTEGRACAO " +
                    "FROM " + TABELA_COMISSAO +
                    " WHERE COD_EMP = @PCOD_EMP " +
                    "AND COD_LSTPRC = @PCOD_LSTPRC " +
                    "AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    "AND COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO " +
                    "AND COD_DIV_INTEGRACAO = ISNULL(@PCOD_DIV_INTEGRACAO,1)"
                    );
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);

                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    if (objReader.Read())
                    {
                        if (TABELA_COMISSAO == "VD_COMISSAODIFRCA_INFINITA")
                        {
                            // For the infinite table, an incoming start on or after the stored
                            // start gives "U" and an earlier start gives "P". For example, a
                            // stored start 5 days ago against an incoming start today gives "U".
                            if ((System.Convert.ToDateTime(DT_VALIDADE_INICIAL) >= (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime)))
                            {
                                RETORNO = "U";
                            }
                            else
                            {
                                RETORNO = "P"; //opção de pular registro
                            }
                        }
                        else if (TABELA_COMISSAO == "VD_COMISSAODIFRCA_FINITA")
                        {
                            // A match in the finite table still yields "I", so finding an existing
                            // finite row never leads to "U" or "P" here.
                            RETORNO = "I";
                        }
                    }
                    else
                    {
                        RETORNO = "I";
                    }
                }
                catch (Exception ex)
                {
                    // Errors give "P" here, whereas GetComissaoDifRCA gives "I" on error, so the
                    // two methods treat failures in opposite ways.
                    RETORNO = "P";

                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Get : ERRO GetComissaoDifRCA : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }


        /// <summary>
        /// Removes every row from VD_COMISSAODIFRCA, since the statement has no filter.
        /// </summary>
        public static void DeleteComissaoDifRCA(int ID_JOB)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "DELETE FROM VD_COMISSAODIFRCA");
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Delete : ERRO ao excluir Comissao Dif. RCA : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts one commission row into VD_COMISSAODIFRCA. Both validity dates are bound as
        /// strings with the TamanhoString.dez size, exactly as the caller supplies them, and ATIVO
        /// and CHAVE are not part of this insert.
        /// </summary>
        public static void InsertComissaoDifRCA(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, double PERC_COMISSAO_PDR,
        double PERC_MIN_COMISSAO, double PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "INSERT INTO VD_COMISSAODIFRCA (COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO,DT_VALIDADE_INICIAL,DT_VALIDADE_FIM,PERC_COMISSAO_PDR,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO) " +
                                                        "VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD_INTEGRACAO,@PCOD_CLASSES_INTEGRACAO,@PDT_VALIDADE_INICIAL,@PDT_VALIDADE_FIM,@PPERC_COMISSAO_PDR,@PPERC_MIN_COMISSAO,@PPERC_MAX_COMISSAO,@PCOD_DIV_INTEGRACAO)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL, TamanhoString.dez);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Insert : ERRO ao incluir Comissao Dif. RCA : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Rewrites the commission row that GetComissaoDifRCA located. The key columns are set to
        /// the very values they are matched on, so in effect only the dates and the three
        /// percentages change. The vend argument must carry the old stored dates; if vend is null,
        /// the access inside the try throws and the error is only logged.
        /// </summary>
        public static void UpdateComissaoDifRCA(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, double PERC_COMISSAO_PDR,
        double PERC_MIN_COMISSAO, double PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, Vendedores vend)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    string DT_VALIDADE_INICIAL_BD = Validar.TrataCampoDataRFC(Converter.DateTimeToString(vend._DT_VALIDADE_INICIAL_BD, "ddMMyyyy"));
                    string DT_VALIDADE_FIM_BD = Validar.TrataCampoDataRFC(Converter.DateTimeToString(vend._DT_VALIDADE_FIM_BD, "ddMMyyyy"));

                    // The four key columns, the division and both old dates identify the row.
                    // COD_DIV_INTEGRACAO is written and is also part of the match.
                    Comando objCmd = new Comando(Conn,
                    "UPDATE VD_COMISSAODIFRCA SET COD_EMP = @PCOD_EMP, COD_LSTPRC = @PCOD_LSTPRC," +
                    " COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO, COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO," +
                    " DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL_NOVA, DT_VALIDADE_FIM = @PDT_VALIDADE_FIM_NOVA," +
                    " PERC_COMISSAO_PDR = @PPERC_COMISSAO_PDR, PERC_MIN_COMISSAO = @PPERC_MIN_COMISSAO," +
                    " PERC_MAX_COMISSAO = @PPERC_MAX_COMISSAO, COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO " +
                    "WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO " +
                    " AND DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL " +
                    " AND DT_VALIDADE_FIM = @PDT_VALIDADE_FIM" +
                    " AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    // The new dates use the _NOVA parameter names so that one statement can set
                    // new values while matching on the old ones.
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL_NOVA", DT_VALIDADE_INICIAL, TamanhoString.dez);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM_NOVA", DT_VALIDADE_FIM, TamanhoString.dez);
                    // The old dates are formatted from vend with "ddMMyyyy" and passed through
                    // Validar.TrataCampoDataRFC, so the WHERE compares against whatever text that
                    // helper returns. A vend that still holds the placeholder current-time values
                    // is unlikely to match any row, and the update then changes nothing without
                    // logging.
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", Validar.TrataCampoDataRFC(Converter.DateTimeToString(vend._DT_VALIDADE_INICIAL_BD, "ddMMyyyy")), TamanhoString.dez);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", Validar.TrataCampoDataRFC(Converter.DateTimeToString(vend._DT_VALIDADE_FIM_BD, "ddMMyyyy")), TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    // The affected-row count is ignored, so a WHERE that matches nothing is
                    // indistinguishable from success.
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Insert : ERRO ao Incluir Comissao Dif. RCA : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Updates rows of the table named in TABELA_COMISSAO. The match uses only company, price
        /// list, product and class, not division or dates, so every row sharing those four values
        /// is overwritten, including its division and validity, and its CHAVE is recomputed.
        /// </summary>
        public static void UpdateComissaoDifRCATeste(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, double PERC_COMISSAO_PDR,
        double PERC_MIN_COMISSAO, double PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, string TABELA_COMISSAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn,
                    "UPDATE " + TABELA_COMISSAO + " SET COD_EMP = @PCOD_EMP, COD_LSTPRC = @PCOD_LSTPRC," +
                    " COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO, COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO," +
                    " DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL, DT_VALIDADE_FIM = @PDT_VALIDADE_FIM," +
                    " PERC_COMISSAO_PDR = @PPERC_COMISSAO_PDR, PERC_MIN_COMISSAO = @PPERC_MIN_COMISSAO," +
                    " PERC_MAX_COMISSAO = @PPERC_MAX_COMISSAO, COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO," +
                    " CHAVE = CAST(@PCOD_EMP AS VARCHAR) + @PCOD_LSTPRC + @PCOD_PROD_INTEGRACAO " +
                    "WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO ");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL, TamanhoString.dez);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar Comissao Dif. RCA : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Marks finite commission rows whose range covers today as active. The SQL is the same as
        /// in AtivaComissaoVigenteFinita, but this version returns nothing and logs only on error.
        /// </summary>
        public static void AtivaComissaoDifRCAVigente(int ID_JOB)
        {
            // DT_INI is captured before any work so the error log can report how many seconds
            // elapsed before the failure.
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // The single UPDATE runs inside an explicit transaction, so a failure rolls
                    // back any partial change before the error is logged.
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_FINITA " +
                                                       " SET ATIVO = 'S' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) <= CONVERT(VARCHAR(10),GETDATE(),121) " +
                                                       " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) >= CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar Comissao Dif. RCA Finita Ativa : " + ex.Message.ToString();
                    // The duration is written as the number of seconds, as text, from method entry
                    // until the failure.
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Marks a finite row inactive only when both its start and its end fall before today. A
        /// row ending today is untouched, and so is one starting in the future, which
        /// DesativaComissaoFuturaFinita handles instead.
        /// </summary>
        public static void InativaComissaoDifRCANaoVigente(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // As with the other maintenance updates, the statement is wrapped in a
                    // transaction and rolled back on error.
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_FINITA " +
                                                       " SET ATIVO = 'N' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) < CONVERT(VARCHAR(10),GETDATE(),121) " +
                                                       " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) < CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar Comissao Dif. RCA Finita Inativa : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Inserts a commission row into the table named in TABELA_COMISSAO, together with its
        /// CHAVE. ATIVO is not in the column list, so the new row gets the column default or NULL.
        /// Since the duplicate-key routines consider only ATIVO = 'S', a new row joins them only
        /// after an activation step marks it.
        /// </summary>
        public static void InsertComissaoDifRCATeste(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO, string DT_VALIDADE_INICIAL, string DT_VALIDADE_FIM, double PERC_COMISSAO_PDR,
        double PERC_MIN_COMISSAO, double PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, string TABELA_COMISSAO)
        {
            try
            {
                using (Conexao Conn = new Conexao())
                {
                    Comando objCmd = new Comando(Conn, "INSERT INTO " + TABELA_COMISSAO + " (COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO,DT_VALIDADE_INICIAL,DT_VALIDADE_FIM,PERC_COMISSAO_PDR,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,CHAVE) " +
                                                        "VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD_INTEGRACAO,@PCOD_CLASSES_INTEGRACAO,@PDT_VALIDADE_INICIAL,@PDT_VALIDADE_FIM,@PPERC_COMISSAO_PDR,@PPERC_MIN_COMISSAO,@PPERC_MAX_COMISSAO,@PCOD_DIV_INTEGRACAO,@PCHAVE)");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL, TamanhoString.dez);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    // CHAVE is company, list and product concatenated with no separator. For
                    // example, COD_EMP 3, list "L1" and product "P9" give "3L1P9". Class and
                    // division are not part of it, so rows that differ only in those share one
                    // CHAVE.
                    objCmd.AddParametro("@PCHAVE", COD_EMP.ToString() + COD_LSTPRC + COD_PROD_INTEGRACAO, TamanhoString.cinquenta);
                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog objErroLog = new JobLog();
                objErroLog.ID_JOB = ID_JOB;
                objErroLog.TEXTO_LOG = "Insert : ERRO ao incluir Comissao Dif. RCA " + TABELA_COMISSAO + " : " + ex.Message.ToString();
                objErroLog.TEMPO_DURACAO = "0";
                objErroLog.ID_PDA = null;
                objErroLog.TIPO = "E";
                objErroLog.Inserir();
            }
        }

        /// <summary>
        /// Deletes from the named table every commission row whose price list is absent from
        /// AFV_LISTAPRECO_ATIVAS_DESTRO. It returns 0 after a commit and 1 after a rollback, and
        /// logs TIPO "S" with the elapsed seconds on success.
        /// </summary>
        public static int DeleteComissaoTabelaNUtilizada(int ID_JOB, string NOME_TABELA)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    // The table name is concatenated into the statement. Under the usual SQL rule
                    // for NOT IN, if the subquery returns any NULL COD_LSTPRC, the condition is
                    // never true and no row is deleted.
                    Comando objCmd = new Comando(Conn, " DELETE FROM " + NOME_TABELA +
                                                       " WHERE COD_LSTPRC NOT IN(SELECT COD_LSTPRC " +
                                                       "FROM AFV_LISTAPRECO_ATIVAS_DESTRO)");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    // The end time is taken after the commit, so the reported duration includes
                    // it.
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Delete : Sucesso ao Deletar Comissões de " + NOME_TABELA + " com tabelas de preço inativas!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    RETORNO = 1;
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Delete : ERRO ao Deletar Comissao Dif. RCA " + NOME_TABELA + " : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Deletes finite rows whose start and end both fall before today. This is the same
        /// condition InativaComissaoDifRCANaoVigente uses to deactivate rows, so after this runs,
        /// that method finds nothing left to change. It returns 0 on success and 1 after a
        /// rollback.
        /// </summary>
        public static int DeleteComissaoDifRCAFinitaVencida(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    // This uses the same ten-character date text as the other maintenance
                    // statements, so a row ending today is not deleted.
                    Comando objCmd = new Comando(Conn, " DELETE FROM VD_COMISSAODIFRCA_FINITA " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) < CONVERT(VARCHAR(10),GETDATE(),121) " +
                                                       " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) < CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Delete : Sucesso ao Deletar Comissões Finitas com validade vencida!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Delete : ERRO ao Deletar Comissões Finitas com validade vencida : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Marks finite rows whose start is after today as inactive. For example, a row starting
        /// tomorrow becomes 'N' and a row starting today is left as it is. It returns 0 on success
        /// and 1 on failure.
        /// </summary>
        public static int DesativaComissaoFuturaFinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_FINITA " +
                                                       " SET ATIVO = 'N' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) > CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : Sucesso ao Desativar Comissões Finitas com validade futura!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : ERRO ao Desativar Comissões Finitas com validade futura : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Same rule as DesativaComissaoFuturaFinita, applied to VD_COMISSAODIFRCA_INFINITA.
        /// </summary>
        public static int DesativaComissaoFuturaInfinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_INFINITA " +
                                                       " SET ATIVO = 'N' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) > CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : Sucesso ao Atualizar Comissões Infinitas com validade inicial futura!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : ERRO ao Atualizar Comissões Infinitas com validade inicial futura : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Marks as active the finite rows whose range includes today, comparing dates as
        /// yyyy-mm-dd text. It returns 0 or 1 and logs both outcomes with the elapsed seconds.
        /// </summary>
        public static int AtivaComissaoVigenteFinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_FINITA " +
                                                       " SET ATIVO = 'S' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) <= CONVERT(VARCHAR(10),GETDATE(),121) " +
                                                       " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) >= CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : Sucesso ao Ativar Comissões Finitas dentro da validade!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : ERRO ao Ativar Comissões Finitas dentro da validade : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Same activation rule on VD_COMISSAODIFRCA_INFINITA. Rows outside their range are not set
        /// to 'N' here; only the deactivation methods do that.
        /// </summary>
        public static int AtivaComissaoVigenteInfinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn, " UPDATE VD_COMISSAODIFRCA_INFINITA " +
                                                       " SET ATIVO = 'S' " +
                                                       " WHERE CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) <= CONVERT(VARCHAR(10),GETDATE(),121) " +
                                                       " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) >= CONVERT(VARCHAR(10),GETDATE(),121) ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : Sucesso ao Ativar Comissões Infinitas dentro da validade!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "UPDATE : ERRO ao Ativar Comissões Infinitas dentro da validade : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Finds every CHAVE with more than one active finite row and hands each key to
        /// GetRegistroComissaoRecorrenteFinita to collapse the duplicates. A failure on one key is
        /// logged and the loop moves on to the next. A summary entry with the total seconds is
        /// written at the end.
        /// </summary>
        public static void GetChaveComissaoRecorrenteFinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int CONTADOR = 0;
            DateTime principal_DT_INI, principal_DT_FIM;

            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // COUNT(CHAVE) ignores NULLs, so rows without a key are never reported.
                    // Sorting by QTD ascending processes the keys with the fewest active rows
                    // first.
                    Comando objCmd = new Comando(Conn,
                    " SELECT COUNT(*) AS QTD, CHAVE " +
                    " FROM VD_COMISSAODIFRCA_FINITA " +
                    " WHERE ATIVO = 'S' " +
                    " GROUP BY CHAVE " +
                    " HAVING COUNT(CHAVE) > 1 " +
                    " ORDER BY QTD ");
                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    // The outer reader stays open while each nested call opens its own Conexao, so
                    // per-key work runs on separate connections that change the very table being
                    // read.
                    while (objReader.Read())
                    {
                        principal_DT_INI = DateTime.Now;
                        CONTADOR++;
                        /***** INÍCIO - CHAMA PROCEDURE DE UPDATE *****/
                        try
                        {
                            // Column 1 is CHAVE; column 0 is the count.
                            GetRegistroComissaoRecorrenteFinita(ID_JOB, (string)Converter.DataReaderToVar(objReader, 1, DbType.String));
                        }
                        catch (Exception ex)
                        {
                            JobLog objErroLog = new JobLog();
                            objErroLog.ID_JOB = ID_JOB;
                            objErroLog.TEXTO_LOG = "Get : ERRO GetChaveComissaoRecorrenteFinita - Read() Converter : " + ex.Message.ToString();
                            objErroLog.TEMPO_DURACAO = "0";
                            objErroLog.ID_PDA = null;
                            objErroLog.TIPO = "E";
                            objErroLog.Inserir();
                        }
                        /***** FIM - CHAMA PROCEDURE DE UPDATE *****/
                        if (CONTADOR % 100 == 0)
                        {
                            principal_DT_FIM = DateTime.Now;
                            JobLog objJobLog = new JobLog();
                            objJobLog.ID_JOB = ID_JOB;
                            objJobLog.TEXTO_LOG = "teste performance VD_COMISSAODIFRCA_FINITA " + CONTADOR.ToString();
                            objJobLog.TEMPO_DURACAO = (principal_DT_FIM - principal_DT_INI).TotalSeconds.ToString();
                            objJobLog.ID_PDA = null;
                            objJobLog.TIPO = "S";
                            objJobLog.Inserir();
                        }
                    }

                    // This summary is reached only when the whole loop finishes without an
                    // uncaught exception; its duration runs from method entry.
                    DT_FIM = DateTime.Now;
                    JobLog objJobLog2 = new JobLog();
                    objJobLog2.ID_JOB = ID_JOB;
                    objJobLog2.TEXTO_LOG = "Get : Controle de Chaves de Comissões Finitas Repetidas - GetChaveComissaoRecorrenteFinita executado com sucesso!";
                    objJobLog2.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objJobLog2.ID_PDA = null;
                    objJobLog2.TIPO = "S";
                    objJobLog2.Inserir();
                }
                catch (Exception ex)
                {
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog2 = new JobLog();
                    objErroLog2.ID_JOB = ID_JOB;
                    objErroLog2.TEXTO_LOG = "Get : ERRO Controle de Chaves de Comissões Finitas Repetidas - GetChaveComissaoRecorrenteFinita - Read() : " + ex.Message.ToString();
                    objErroLog2.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog2.ID_PDA = null;
                    objErroLog2.TIPO = "E";
                    objErroLog2.Inserir();
                }
            }
        }

        /// <summary>
        /// For one CHAVE, reduces its active rows that are valid today to one row per distinct set
        /// of values. Only the group with the latest start stays active. Rows that are not valid
        /// today are not read, so they are left unchanged.
        /// </summary>
        public static void GetRegistroComissaoRecorrenteFinita(int ID_JOB, string CHAVE)
        {
            int CONTADOR = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // The GROUP BY lists every selected column, so each result row stands for a
                    // set of fully identical active rows, and QTD counts its copies. ORDER BY
                    // DT_VALIDADE_INICIAL DESC puts the latest-starting group first. When two
                    // groups share that start date, the query does not determine which one comes
                    // first.
                    Comando objCmd = new Comando(Conn,
                    " SELECT COD_EMP, COD_LSTPRC, COD_PROD_INTEGRACAO, COD_CLASSES_INTEGRACAO, DT_VALIDADE_INICIAL, DT_VALIDADE_FIM, " +
                    " PERC_MIN_COMISSAO, PERC_MAX_COMISSAO, COD_DIV_INTEGRACAO, PERC_COMISSAO_PDR, CHAVE, ATIVO, COUNT(*) AS QTD " +
                    " FROM VD_COMISSAODIFRCA_FINITA " +
                    " WHERE CHAVE = @PCHAVE " +
                    " AND ATIVO = 'S' " +
                    " AND CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) <= CONVERT(VARCHAR(10),GETDATE(),121) " +
                    " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) >= CONVERT(VARCHAR(10),GETDATE(),121) " +
                    " GROUP BY COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO,DT_VALIDADE_INICIAL, " +
                    " DT_VALIDADE_FIM,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,PERC_COMISSAO_PDR,CHAVE,ATIVO " +
                    " ORDER BY DT_VALIDADE_INICIAL DESC ");
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);

                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    // Worked example: groups A (latest start, 3 copies), B (1 copy) and C (2
                    // copies) arrive in that order. A is collapsed to one active row, B is set to
                    // 'N', and C is collapsed to one inactive row. If A had only 1 copy, it would
                    // simply be left alone.
                    while (objReader.Read())
                    {
                        CONTADOR++;
                        try
                        {
                            // Column 12 is QTD. A value above 1 means exact duplicates that Trata
                            // must replace with a single row.
                            if ((int)Converter.DataReaderToVar(objReader, 12, DbType.Int32) > 1)
                            {
                                // CONTADOR equals 1 only for the first group read, the one with
                                // the latest start, which is therefore the only one re-inserted as
                                // active.
                                if (CONTADOR == 1)
                                {
                                    TrataComissaoRecorrenteFinita(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    "S");
                                }
                                else
                                {
                                    TrataComissaoRecorrenteFinita(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    "N");
                                }
                            }
                            else
                            {
                                // A single-copy group needs no collapsing. It is deactivated only
                                // when it is not the first group, so the latest single row keeps
                                // its 'S'.
                                if (CONTADOR != 1)
                                {
                                    //é único - apenas inativa a chave
                                    DesativaComissaoRecorrenteFinitaUnica(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 11, DbType.String));
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A conversion or call failure on one group is logged and the loop
                            // continues with the next group, so one key can end up partly
                            // processed.
                            JobLog objErroLog = new JobLog();
                            objErroLog.ID_JOB = ID_JOB;
                            objErroLog.TEXTO_LOG = "Get : ERRO GetRegistroComissaoRecorrenteFinita - Read() Converter : " + ex.Message.ToString();
                            objErroLog.TEMPO_DURACAO = "0";
                            objErroLog.ID_PDA = null;
                            objErroLog.TIPO = "E";
                            objErroLog.Inserir();
                        }
                    }

                }
                catch (Exception ex)
                {
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Get : ERRO GetRegistroComissaoRecorrenteFinita - Read() : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

        }

        /// <summary>
        /// Replaces every active copy of one exact row with a single row whose ATIVO is given by
        /// the caller. The delete and the insert run as one batch in one transaction.
        /// </summary>
        public static void TrataComissaoRecorrenteFinita(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO,
        DateTime DT_VALIDADE_INICIAL, DateTime DT_VALIDADE_FIM, decimal PERC_MIN_COMISSAO, decimal PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, decimal PERC_COMISSAO_PDR,
        string CHAVE, string ATIVO)
        {
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    // ISNULL is applied to both the column and the parameter because NULL = NULL
                    // is not true in SQL. With both mapped to '' or 0.0, a NULL class matches a
                    // NULL parameter. As a side effect, a stored '' and a NULL parameter also
                    // match.
                    Comando objCmd = new Comando(Conn,
                    " DELETE FROM VD_COMISSAODIFRCA_FINITA " +
                    " WHERE COD_EMP = @PCOD_EMP " +
                    " AND COD_LSTPRC= @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND ISNULL(COD_CLASSES_INTEGRACAO,'') = ISNULL(@PCOD_CLASSES_INTEGRACAO,'') " +
                    " AND DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL " +
                    " AND DT_VALIDADE_FIM = @PDT_VALIDADE_FIM " +
                    " AND ISNULL(PERC_MIN_COMISSAO,0.0) = ISNULL(@PPERC_MIN_COMISSAO,0.0)" +
                    " AND ISNULL(PERC_MAX_COMISSAO,0.0) = ISNULL(@PPERC_MAX_COMISSAO,0.0)" +
                    " AND ISNULL(COD_DIV_INTEGRACAO,'') =ISNULL(@PCOD_DIV_INTEGRACAO,'') " +
                    " AND ISNULL(PERC_COMISSAO_PDR,0.0) = ISNULL(@PPERC_COMISSAO_PDR,0.0) " +
                    " AND CHAVE = @PCHAVE " +
                    " AND ATIVO = 'S' ; " +
                    "" +
                    " INSERT INTO VD_COMISSAODIFRCA_FINITA (COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO, " +
                    " DT_VALIDADE_INICIAL,DT_VALIDADE_FIM,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,PERC_COMISSAO_PDR, " +
                    " CHAVE,ATIVO) " +
                    " VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD_INTEGRACAO,@PCOD_CLASSES_INTEGRACAO,@PDT_VALIDADE_INICIAL, " +
                    " @PDT_VALIDADE_FIM,@PPERC_MIN_COMISSAO,@PPERC_MAX_COMISSAO,@PCOD_DIV_INTEGRACAO,@PPERC_COMISSAO_PDR,@PCHAVE,@PATIVO);");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    // The INSERT runs whatever the DELETE removed. If no row matched, the table
                    // gains an extra row instead of exchanging one.
                    objCmd.ExecutaNonQuery();
                    // Delete and insert are committed together. On failure the rollback restores
                    // all the copies, so a key is never left with its copies removed and no
                    // replacement.
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "DELETE : ERRO TrataComissaoRecorrenteFinita : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Sets ATIVO to 'N' on every row whose values all equal the ones passed and whose ATIVO
        /// equals the given value. Identical copies are all affected, since the UPDATE has no row
        /// limit.
        /// </summary>
        public static void DesativaComissaoRecorrenteFinitaUnica(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO,
        DateTime DT_VALIDADE_INICIAL, DateTime DT_VALIDADE_FIM, decimal PERC_MIN_COMISSAO, decimal PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, decimal PERC_COMISSAO_PDR,
        string CHAVE, string ATIVO)
        {
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    // Nullable columns are compared through ISNULL on both sides, matching the
                    // rule in TrataComissaoRecorrenteFinita, so a row read with NULLs can be found
                    // again.
                    Comando objCmd = new Comando(Conn,
                    " UPDATE VD_COMISSAODIFRCA_FINITA SET ATIVO = 'N' " +
                    " WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND ISNULL(COD_CLASSES_INTEGRACAO,'') = ISNULL(@PCOD_CLASSES_INTEGRACAO,'') " +
                    " AND DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL " +
                    " AND DT_VALIDADE_FIM = @PDT_VALIDADE_FIM " +
                    " AND ISNULL(PERC_MIN_COMISSAO,0.0) = ISNULL(@PPERC_MIN_COMISSAO,0.0) " +
                    " AND ISNULL(PERC_MAX_COMISSAO,0.0) = ISNULL(@PPERC_MAX_COMISSAO,0.0) " +
                    " AND ISNULL(COD_DIV_INTEGRACAO,'') = ISNULL(@PCOD_DIV_INTEGRACAO,'') " +
                    " AND ISNULL(PERC_COMISSAO_PDR,0.0) = ISNULL(@PPERC_COMISSAO_PDR,0.0) " +
                    " AND CHAVE = @PCHAVE " +
                    " AND ATIVO = @PATIVO " +
                    "");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar DesativaComissaoRecorrenteFinitaUnica : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }


        /// <summary>
        /// Sets to 'N' every infinite row whose CHAVE also appears on an active finite row. For
        /// example, while "3L1P9" is active in the finite table, infinite rows with that key are
        /// switched off. The result depends on the finite ATIVO flags at the moment it runs, so it
        /// reflects any finite activation or deactivation performed beforehand.
        /// </summary>
        public static int DesativaComissaoInfinitaAtivaEmFinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int RETORNO = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn,
                    " UPDATE VD_COMISSAODIFRCA_INFINITA SET ATIVO = 'N' " +
                    " WHERE CHAVE IN(SELECT CHAVE FROM VD_COMISSAODIFRCA_FINITA WHERE ATIVO = 'S') ");
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : DesativaComissaoInfinitaAtivaEmFinita executado com sucesso!";
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "S";
                    objErroLog.Inserir();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    DT_FIM = DateTime.Now;
                    RETORNO = 1;
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : Erro na execução de DesativaComissaoInfinitaAtivaEmFinita : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }

            return RETORNO;
        }

        /// <summary>
        /// Same flow as GetChaveComissaoRecorrenteFinita, on VD_COMISSAODIFRCA_INFINITA. Keys with
        /// more than one active row are passed one by one to GetRegistroComissaoRecorrenteInfinita,
        /// with a timing entry every 100th key and a summary at the end.
        /// </summary>
        public static void GetChaveComissaoRecorrenteInfinita(int ID_JOB)
        {
            DateTime DT_INI = DateTime.Now;
            DateTime DT_FIM;
            int CONTADOR = 0;
            DateTime principal_DT_INI, principal_DT_FIM;

            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // As in the finite version, NULL keys are excluded by COUNT(CHAVE), and keys
                    // with fewer rows are handled first.
                    Comando objCmd = new Comando(Conn,
                    " SELECT COUNT(*) AS QTD, CHAVE " +
                    " FROM VD_COMISSAODIFRCA_INFINITA " +
                    " WHERE ATIVO = 'S' " +
                    " GROUP BY CHAVE " +
                    " HAVING COUNT(CHAVE) > 1 " +
                    " ORDER BY QTD ");
                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    while (objReader.Read())
                    {
                        principal_DT_INI = DateTime.Now;
                        CONTADOR++;
                        /***** INÍCIO - CHAMA PROCEDURE DE UPDATE *****/
                        try
                        {
                            GetRegistroComissaoRecorrenteInfinita(ID_JOB, (string)Converter.DataReaderToVar(objReader, 1, DbType.String));
                        }
                        catch (Exception ex)
                        {
                            JobLog objErroLog = new JobLog();
                            objErroLog.ID_JOB = ID_JOB;
                            objErroLog.TEXTO_LOG = "Get : ERRO GetChaveComissaoRecorrenteInfinita - Read() Converter : " + ex.Message.ToString();
                            objErroLog.TEMPO_DURACAO = "0";
                            objErroLog.ID_PDA = null;
                            objErroLog.TIPO = "E";
                            objErroLog.Inserir();
                        }
                        /***** FIM - CHAMA PROCEDURE DE UPDATE *****/
                        if (CONTADOR % 100 == 0)
                        {
                            principal_DT_FIM = DateTime.Now;
                            JobLog objJobLog = new JobLog();
                            objJobLog.ID_JOB = ID_JOB;
                            objJobLog.TEXTO_LOG = "teste performance VD_COMISSAODIFRCA_INFINITA " + CONTADOR.ToString();
                            objJobLog.TEMPO_DURACAO = (principal_DT_FIM - principal_DT_INI).TotalSeconds.ToString();
                            objJobLog.ID_PDA = null;
                            objJobLog.TIPO = "S";
                            objJobLog.Inserir();
                        }
                    }

                    DT_FIM = DateTime.Now;
                    JobLog objJobLog2 = new JobLog();
                    objJobLog2.ID_JOB = ID_JOB;
                    objJobLog2.TEXTO_LOG = "Get : Controle de Chaves de Comissões Infinitas Repetidas - GetChaveComissaoRecorrenteInfinita executado com sucesso!";
                    objJobLog2.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objJobLog2.ID_PDA = null;
                    objJobLog2.TIPO = "S";
                    objJobLog2.Inserir();
                }
                catch (Exception ex)
                {
                    DT_FIM = DateTime.Now;
                    JobLog objErroLog2 = new JobLog();
                    objErroLog2.ID_JOB = ID_JOB;
                    objErroLog2.TEXTO_LOG = "Get : ERRO Controle de Chaves de Comissões Infinitas Repetidas - GetChaveComissaoRecorrenteInfinita - Read() : " + ex.Message.ToString();
                    objErroLog2.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                    objErroLog2.ID_PDA = null;
                    objErroLog2.TIPO = "E";
                    objErroLog2.Inserir();
                }
            }
        }

        /// <summary>
        /// Mirror of GetRegistroComissaoRecorrenteFinita for the infinite table. Groups of
        /// identical active rows valid today are read with the latest start first. The first group
        /// is kept active, later duplicate groups are collapsed to one inactive row, and later
        /// single rows are deactivated.
        /// </summary>
        public static void GetRegistroComissaoRecorrenteInfinita(int ID_JOB, string CHAVE)
        {
            int CONTADOR = 0;
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    // The grouping and ordering match the finite query, so column positions 0 to
                    // 12 are read identically below.
                    Comando objCmd = new Comando(Conn,
                    " SELECT COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO,DT_VALIDADE_INICIAL,DT_VALIDADE_FIM, " +
                    " PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,PERC_COMISSAO_PDR,CHAVE,ATIVO,COUNT(*) AS QTD " +
                    " FROM VD_COMISSAODIFRCA_INFINITA " +
                    " WHERE CHAVE = @PCHAVE " +
                    " AND ATIVO = 'S' " +
                    " AND CONVERT(VARCHAR(10),DT_VALIDADE_INICIAL,121) <= CONVERT(VARCHAR(10),GETDATE(),121) " +
                    " AND CONVERT(VARCHAR(10),DT_VALIDADE_FIM,121) >= CONVERT(VARCHAR(10),GETDATE(),121) " +
                    " GROUP BY COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO,DT_VALIDADE_INICIAL, " +
                    " DT_VALIDADE_FIM,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,PERC_COMISSAO_PDR,CHAVE,ATIVO " +
                    " ORDER BY DT_VALIDADE_INICIAL DESC ");
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);

                    IDataReader objReader = (IDataReader)objCmd.ExecutaQuery(ReturnType.DataReader);

                    while (objReader.Read())
                    {
                        CONTADOR++;
                        try
                        {
                            if ((int)Converter.DataReaderToVar(objReader, 12, DbType.Int32) > 1)
                            {
                                // Only the first group read, the latest start, is re-inserted with
                                // ATIVO 'S'; every later duplicate group is re-inserted as 'N'.
                                if (CONTADOR == 1)
                                {
                                    TrataComissaoRecorrenteInfinita(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    "S");
                                }
                                else
                                {
                                    TrataComissaoRecorrenteInfinita(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    "N");
                                }
                            }
                            else
                            {
                                // A single row in first position keeps its active state; single
                                // rows further down are switched off using their own ATIVO value
                                // as part of the match.
                                if (CONTADOR != 1)
                                {
                                    //é único - apenas inativa a chave
                                    DesativaComissaoRecorrenteInfinitaUnica(ID_JOB, (int)Converter.DataReaderToVar(objReader, 0, DbType.Int32), (string)Converter.DataReaderToVar(objReader, 1, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 2, DbType.String), (string)Converter.DataReaderToVar(objReader, 3, DbType.String),
                                                    (DateTime)Converter.DataReaderToVar(objReader, 4, DbType.DateTime), (DateTime)Converter.DataReaderToVar(objReader, 5, DbType.DateTime), (decimal)Converter.DataReaderToVar(objReader, 6, DbType.Decimal),
                                                    (decimal)Converter.DataReaderToVar(objReader, 7, DbType.Decimal), (string)Converter.DataReaderToVar(objReader, 8, DbType.String), (decimal)Converter.DataReaderToVar(objReader, 9, DbType.Decimal),
                                                    (string)Converter.DataReaderToVar(objReader, 10, DbType.String),
                                                    (string)Converter.DataReaderToVar(objReader, 11, DbType.String));
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Per-group failures are logged and the loop keeps reading the
                            // remaining groups.
                            JobLog objErroLog = new JobLog();
                            objErroLog.ID_JOB = ID_JOB;
                            objErroLog.TEXTO_LOG = "Get : ERRO GetRegistroComissaoRecorrenteInfinita - Read() Converter : " + ex.Message.ToString();
                            objErroLog.TEMPO_DURACAO = "0";
                            objErroLog.ID_PDA = null;
                            objErroLog.TIPO = "E";
                            objErroLog.Inserir();
                        }
                    }

                }
                catch (Exception ex)
                {
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Get : ERRO GetRegistroComissaoRecorrenteInfinita - Read() : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Issues a delete and insert on VD_COMISSAODIFRCA_INFINITA with the values read from the
        /// infinite table, inside one transaction that is rolled back on error.
        /// </summary>
        public static void TrataComissaoRecorrenteInfinita(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO,
        DateTime DT_VALIDADE_INICIAL, DateTime DT_VALIDADE_FIM, decimal PERC_MIN_COMISSAO, decimal PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, decimal PERC_COMISSAO_PDR,
        string CHAVE, string ATIVO)
        {
            // Each call opens its own connection and transaction, so a rollback here affects only
            // this one group and leaves groups already processed for the same key as they are.
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn,
                    " DELETE FROM VD_COMISSAODIFRCA_INFINITA " +
                    " WHERE COD_EMP = @PCOD_EMP " +
                    " AND COD_LSTPRC= @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND ISNULL(COD_CLASSES_INTEGRACAO,'') = ISNULL(@PCOD_CLASSES_INTEGRACAO,'') " +
                    " AND DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL " +
                    " AND DT_VALIDADE_FIM = @PDT_VALIDADE_FIM " +
                    " AND ISNULL(PERC_MIN_COMISSAO,0.0) = ISNULL(@PPERC_MIN_COMISSAO,0.0)" +
                    " AND ISNULL(PERC_MAX_COMISSAO,0.0) = ISNULL(@PPERC_MAX_COMISSAO,0.0)" +
                    " AND ISNULL(COD_DIV_INTEGRACAO,0.0) = ISNULL(@PCOD_DIV_INTEGRACAO,0.0) " +
                    " AND ISNULL(PERC_COMISSAO_PDR,0.0) = ISNULL(@PPERC_COMISSAO_PDR,0.0) " +
                    " AND CHAVE = @PCHAVE " +
                    " AND ATIVO = 'S' ; " +
                    "" +
                    " INSERT INTO VD_COMISSAODIFRCA_INFINITA (COD_EMP,COD_LSTPRC,COD_PROD_INTEGRACAO,COD_CLASSES_INTEGRACAO, " +
                    " DT_VALIDADE_INICIAL,DT_VALIDADE_FIM,PERC_MIN_COMISSAO,PERC_MAX_COMISSAO,COD_DIV_INTEGRACAO,PERC_COMISSAO_PDR, " +
                    " CHAVE,ATIVO) " +
                    " VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD_INTEGRACAO,@PCOD_CLASSES_INTEGRACAO,@PDT_VALIDADE_INICIAL, " +
                    " @PDT_VALIDADE_FIM,@PPERC_MIN_COMISSAO,@PPERC_MAX_COMISSAO,@PCOD_DIV_INTEGRACAO,@PPERC_COMISSAO_PDR,@PCHAVE,@PATIVO);");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    // The INSERT in this batch always runs, adding a row with the given ATIVO even
                    // when the DELETE matched nothing.
                    objCmd.ExecutaNonQuery();
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "DELETE : ERRO TrataComissaoRecorrenteInfinita : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Mirror of DesativaComissaoRecorrenteFinitaUnica for the infinite table. It sets to 'N'
        /// every row identical to the given values that still has the given ATIVO, inside one
        /// transaction that is rolled back and logged on error.
        /// </summary>
        public static void DesativaComissaoRecorrenteInfinitaUnica(int ID_JOB, int COD_EMP, string COD_LSTPRC, string COD_PROD_INTEGRACAO, string COD_CLASSES_INTEGRACAO,
        DateTime DT_VALIDADE_INICIAL, DateTime DT_VALIDADE_FIM, decimal PERC_MIN_COMISSAO, decimal PERC_MAX_COMISSAO, string COD_DIV_INTEGRACAO, decimal PERC_COMISSAO_PDR,
        string CHAVE, string ATIVO)
        {
            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Conn.BeginTransacao();
                    Comando objCmd = new Comando(Conn,
                    " UPDATE VD_COMISSAODIFRCA_INFINITA SET ATIVO = 'N' " +
                    " WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC " +
                    " AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO " +
                    " AND ISNULL(COD_CLASSES_INTEGRACAO,'') = ISNULL(@PCOD_CLASSES_INTEGRACAO,'') " +
                    " AND DT_VALIDADE_INICIAL = @PDT_VALIDADE_INICIAL " +
                    " AND DT_VALIDADE_FIM = @PDT_VALIDADE_FIM " +
                    " AND ISNULL(PERC_MIN_COMISSAO,0.0) = ISNULL(@PPERC_MIN_COMISSAO,0.0) " +
                    " AND ISNULL(PERC_MAX_COMISSAO,0.0) = ISNULL(@PPERC_MAX_COMISSAO,0.0) " +
                    " AND ISNULL(COD_DIV_INTEGRACAO,0.0) = ISNULL(@PCOD_DIV_INTEGRACAO,0.0) " +
                    " AND ISNULL(PERC_COMISSAO_PDR,0.0) = ISNULL(@PPERC_COMISSAO_PDR,0.0) " +
                    " AND CHAVE = @PCHAVE " +
                    " AND ATIVO = @PATIVO " +
                    "");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, TamanhoString.vinte);
                    objCmd.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, TamanhoString.trinta);
                    objCmd.AddParametro("@PDT_VALIDADE_INICIAL", DT_VALIDADE_INICIAL);
                    objCmd.AddParametro("@PDT_VALIDADE_FIM", DT_VALIDADE_FIM);
                    objCmd.AddParametro("@PPERC_MIN_COMISSAO", PERC_MIN_COMISSAO);
                    objCmd.AddParametro("@PPERC_MAX_COMISSAO", PERC_MAX_COMISSAO);
                    objCmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, TamanhoString.dez);
                    objCmd.AddParametro("@PPERC_COMISSAO_PDR", PERC_COMISSAO_PDR);
                    objCmd.AddParametro("@PCHAVE", CHAVE, TamanhoString.cinquenta);
                    objCmd.AddParametro("@PATIVO", ATIVO, TamanhoString.um);
                    objCmd.ExecutaNonQuery();
                    // The commit makes the flag change visible. Because this is a single UPDATE,
                    // the rollback in the catch block leaves the rows exactly as they were.
                    Conn.CommitTransacao();
                }
                catch (Exception ex)
                {
                    Conn.RollbackTransacao();
                    JobLog objErroLog = new JobLog();
                    objErroLog.ID_JOB = ID_JOB;
                    objErroLog.TEXTO_LOG = "Update : ERRO ao Atualizar DesativaComissaoRecorrenteInfinitaUnica : " + ex.Message.ToString();
                    objErroLog.TEMPO_DURACAO = "0";
                    objErroLog.ID_PDA = null;
                    objErroLog.TIPO = "E";
                    objErroLog.Inserir();
                }
            }
        }
    }
}
