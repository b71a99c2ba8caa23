/*
 * Moves payment-condition data between the database and the sync jobs that call these static
 * methods. The first group runs stored procedures filtered by company or seller. Each passes the
 * resulting DataSet, under a fixed label, to Segmento.AtribuiDataSet together with the caller's
 * XmlTextWriter and dataset id. The other methods read, insert, update or delete rows of TCPG,
 * TCPG_itens, VD_CLIFILIALFORMA and EC_FORMPGT_RELAC through commands whose values travel as
 * parameters. Each call opens its own Conexao in a using block, so calls share no connection or
 * state. Every database method except GetCondPagtoItens(int, int) catches any exception, stores it
 * as a JobLog row of type "E" tied to the job id, and returns a default value instead of throwing.
 */
using System;
using System.Data;
using System.Xml;
using CAD_MSSQL;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds only static methods and no fields, so the order of calls does not matter to the class
    /// itself.
    /// </summary>
    public class CondPagto
    {
        /// <summary>
        /// Exports the company's payment conditions into the XML being built. It runs
        /// SP_ERP_CONSPDA_CONDPAGTO with the company code and hands the DataSet to AtribuiDataSet
        /// labelled "CondPagto". Any exception from the query or the XML step is logged against
        /// ID_JOB and ID_PDA and does not reach the caller.
        /// </summary>
        public static void GetCondPagto(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                // The using block disposes the connection when the block exits, including when the
                // procedure or the XML step throws; disposal happens before the catch below runs.
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "SP_ERP_CONSPDA_CONDPAGTO");
                    cmd.AddParametro("@COD_EMP", COD_EMP);
                    // The cast relies on ExecutaStoredProc returning a DataSet when asked for
                    // ReturnType.DataSet; "CondPagto" is the label AtribuiDataSet receives for
                    // this block.
                    BrireZa.Servico.Segmento.AtribuiDataSet("CondPagto", (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception err)
            {
                // The failure is stored as a JobLog entry rather than thrown. TIPO "E" marks it as
                // an error, the duration is fixed at "0", and the original exception message is
                // appended so the cause stays visible in the log.
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : Erro ao realizar GetCondPagto. Msg. Orig.: " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = ID_PDA;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        public static void GetCondPagtoProduto(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "PRC_AFVC_GETPRODUTO_CONDPAGTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PVENDEDOR", COD_VEND);
                    BrireZa.Servico.Segmento.AtribuiDataSet("CondPagtoProduto", (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : Erro ao realizar GetCondPagtoProduto. Msg. Orig.: " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = ID_PDA;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_GETCONDPAGTO_GRUPO with no parameters added to the command and labels the
        /// result "CondPagtoCategoria"; failures are logged with ID_PDA like the other export
        /// methods.
        /// </summary>
        public static void GetCondPagtoCategoria(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "PRC_AFVC_GETCONDPAGTO_GRUPO");
                    BrireZa.Servico.Segmento.AtribuiDataSet("CondPagtoCategoria", (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : Erro ao realizar GetCondPagtoCategoria. Msg. Orig.: " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = ID_PDA;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// This overload takes a seller code. It runs PRC_AFVC_GETPRODUTO_CONDPAGTO with company
        /// and seller and writes the result labelled "CondPagtoProduto", matching
        /// GetCondPagtoProduto in procedure, parameters and label; only the logged message text
        /// differs.
        /// </summary>
        public static void GetCondPagtoCategoria(int COD_EMP, int VENDEDOR, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "PRC_AFVC_GETPRODUTO_CONDPAGTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PVENDEDOR", VENDEDOR);
                    BrireZa.Servico.Segmento.AtribuiDataSet("CondPagtoProduto", (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : Erro ao realizar GetCondPagtoCategoria. Msg. Orig.: " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = ID_PDA;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Translates an integration code into the internal COD_PAGTO of a company. It returns the
        /// first column of the first matching row as a string, or "" when no row matches or the
        /// query fails. Callers must treat "" as not found and cannot tell the two cases apart from
        /// the return value alone.
        /// </summary>
        public static string GetCondPagto(int ID_JOB, int COD_EMP, string COD_PAGTO_INTEGRACAO)
        {
            // Starts as "" so that every path without a matching row, including the exception
            // path, returns the empty string.
            string COD_FAT = "";
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "SELECT COD_PAGTO FROM TCPG WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO_INTEGRACAO = @PCOD_PAGTO_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO_INTEGRACAO", COD_PAGTO_INTEGRACAO, 10);
                    // Only the first row is read; if several rows share the same company and
                    // integration code, the rest are ignored and which one comes first depends on
                    // the database.
                    IDataReader registro = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (registro.Read())
                        COD_FAT = registro[0].ToString();
                    else
                        COD_FAT = "";
                }
            }
            catch (Exception err)
            {
                COD_FAT = "";
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : ERRO ao Get Cond. Pagto. : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                // This overload receives no ID_PDA, so the log entry carries null there and only
                // the job id links it to its run.
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
            return COD_FAT;
        }

        /// <summary>
        /// Returns all columns of the TCPG rows for a company and internal payment code. On error
        /// it returns the empty DataSet created up front, so callers get a DataSet with no tables
        /// rather than null.
        /// </summary>
        public static DataSet GetCondPagto(int ID_JOB, int COD_EMP, int COD_PAGTO)
        {
            DataSet COND_PAGT = new DataSet();
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "SELECT * FROM TCPG WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO = @PCOD_PAGTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    // The DataSet from the query replaces the one created above; if the query
                    // throws, this assignment never happens and the empty one is returned.
                    COND_PAGT = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : ERRO ao Get Cond. Pagto. : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
            return COND_PAGT;
        }


        /// <summary>
        /// Runs the same lookup against TCPG_itens with all columns. It logs failures and returns
        /// an empty DataSet, so an error and a code with no item rows both yield zero rows.
        /// </summary>
        public static DataSet GetCondPagtoItens(int ID_JOB, int COD_EMP, int COD_PAGTO)
        {
            DataSet COND_ITENS = new DataSet();
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "SELECT * FROM TCPG_itens WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO = @PCOD_PAGTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    COND_ITENS = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : ERRO ao Get Cond. Pagto. Itens : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
            return COND_ITENS;
        }

        /// <summary>
        /// This overload has no job id. It selects a fixed column list and, unlike the other
        /// readers here, rethrows failures wrapped in a new Exception, so the caller must handle
        /// errors. Only the original message is copied; the original exception is not kept as
        /// InnerException.
        /// </summary>
        public static DataSet GetCondPagtoItens(int COD_EMP, int COD_PAGTO)
        {
            DataSet COND_ITENS = new DataSet();
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // ISNULL turns missing INTERVALO, DIA_SEMANA_VENC and DIA_FIXO_VENC into 0, so
                    // consumers can read them as numbers without checking for DBNull. PARCELA and
                    // PERC_PARCELA are not defaulted and may still be DBNull.
                    Comando cmd = new Comando(cnn, "SELECT COD_EMP, COD_PAGTO, PARCELA, PERC_PARCELA, ISNULL(INTERVALO,0) AS INTERVALO,ISNULL(DIA_SEMANA_VENC,0) AS DIA_SEMANA_VENC, ISNULL(DIA_FIXO_VENC,0) AS DIA_FIXO_VENC FROM TCPG_itens WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO = @PCOD_PAGTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    COND_ITENS = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception err)
            {
                throw new Exception("ERRO ao realizar Get Cond. Pagto. Itens. Msg.Orig.: " + err.Message.ToString());
            }
            return COND_ITENS;
        }

        /// <summary>
        /// The DELETE has no WHERE clause, so it removes TCPG rows for every company. Errors are
        /// only logged, so the caller cannot tell from the call whether the table was emptied.
        /// </summary>
        public static void DeletaCondPagto(int ID_JOB)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "DELETE FROM TCPG");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Delete : ERRO ao excluir Cond. Pagto. : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Updates the TCPG rows that match the company and integration code. If none match, the
        /// statement affects zero rows and nothing signals it, so the choice between insert and
        /// update is left to the caller, for example by calling GetCondPagto(int, int, string)
        /// first.
        /// </summary>
        public static void UpdateCondPagto(int ID_JOB, int COD_EMP, string COD_PAGTO_INTEGRACAO, string DESCRICAO, double PRAZO_MEDIO, string INDICE_CORRECAO_IMP_PED_VENDA, string COD_LSTPRC, double PERC_DESCONTO_PERMITIDO, int PARCELAS, string FLAG_ESPECIAL, string VLR_MIN)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // Every update sets HAB_PARA_VENDA to 'S' and FORMAS_PERMITIDAS to 1,
                    // overwriting any other values. ISNULL writes '0' for the correction index and
                    // the minimum value when those parameters reach the server as NULL.
                    Comando cmd = new Comando(cnn, "UPDATE TCPG SET DESCRICAO = @PDESCRICAO, PRAZO_MEDIO = @PPRAZO_MEDIO, INDICE_CORRECAO_IMP_PED_VENDA = ISNULL(@PINDICE_CORRECAO_IMP_PED_VENDA,'0'), COD_LSTPRC = @PCOD_LSTPRC, PERC_DESCONTO_PERMITIDO = @PPERC_DESCONTO_PERMITIDO, PARCELAS = @PPARCELAS, FLAG_ESPECIAL = @PFLAG_ESPECIAL, VLR_MIN = ISNULL(@PVLR_MIN,'0'), HAB_PARA_VENDA = 'S', FORMAS_PERMITIDAS = 1 WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO_INTEGRACAO = @PCOD_PAGTO_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO_INTEGRACAO", COD_PAGTO_INTEGRACAO, 10);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 80);
                    cmd.AddParametro("@PPRAZO_MEDIO", PRAZO_MEDIO);
                    cmd.AddParametro("@PINDICE_CORRECAO_IMP_PED_VENDA", INDICE_CORRECAO_IMP_PED_VENDA, 12);
                    cmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    cmd.AddParametro("@PPERC_DESCONTO_PERMITIDO", PERC_DESCONTO_PERMITIDO);
                    cmd.AddParametro("@PPARCELAS", PARCELAS);
                    cmd.AddParametro("@PFLAG_ESPECIAL", FLAG_ESPECIAL, 10);
                    cmd.AddParametro("@PVLR_MIN", VLR_MIN, 12);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Update : ERRO ao incluir Cond. Pagto. Filial : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Inserts one TCPG row with the caller's COD_PAGTO and integration code. It applies the
        /// same fixed 'S' and 1 and the same NULL-to-'0' defaults as UpdateCondPagto, so a row
        /// written by either method ends the same in those columns. Any failure is logged and
        /// swallowed.
        /// </summary>
        public static void InsertCondPagto(int ID_JOB, int COD_EMP, int COD_PAGTO, string COD_PAGTO_INTEGRACAO, string DESCRICAO, double PRAZO_MEDIO, string INDICE_CORRECAO_IMP_PED_VENDA, string COD_LSTPRC, double PERC_DESCONTO_PERMITIDO, int PARCELAS, string FLAG_ESPECIAL, string VLR_MIN)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // The order of the column list and the VALUES list must stay aligned; adding a
                    // column means adding its placeholder at the same position.
                    Comando cmd = new Comando(cnn, "INSERT INTO TCPG (COD_EMP,COD_PAGTO,COD_PAGTO_INTEGRACAO,DESCRICAO,PRAZO_MEDIO,INDICE_CORRECAO_IMP_PED_VENDA,COD_LSTPRC,PERC_DESCONTO_PERMITIDO,PARCELAS,FLAG_ESPECIAL,VLR_MIN,HAB_PARA_VENDA,FORMAS_PERMITIDAS) VALUES (@PCOD_EMP,@PCOD_PAGTO,@PCOD_PAGTO_INTEGRACAO,@PDESCRICAO,@PPRAZO_MEDIO,ISNULL(@PINDICE_CORRECAO_IMP_PED_VENDA,'0'),@PCOD_LSTPRC,@PPERC_DESCONTO_PERMITIDO,@PPARCELAS,@PFLAG_ESPECIAL,ISNULL(@PVLR_MIN,'0'),'S',1)");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    cmd.AddParametro("@PCOD_PAGTO_INTEGRACAO", COD_PAGTO_INTEGRACAO, 10);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 80);
                    cmd.AddParametro("@PPRAZO_MEDIO", PRAZO_MEDIO);
                    cmd.AddParametro("@PINDICE_CORRECAO_IMP_PED_VENDA", INDICE_CORRECAO_IMP_PED_VENDA, 12);
                    cmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    cmd.AddParametro("@PPERC_DESCONTO_PERMITIDO", PERC_DESCONTO_PERMITIDO);
                    cmd.AddParametro("@PPARCELAS", PARCELAS);
                    cmd.AddParametro("@PFLAG_ESPECIAL", FLAG_ESPECIAL, 10);
                    cmd.AddParametro("@PVLR_MIN", VLR_MIN, 12);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Insert : ERRO ao incluir Cond. Pagto. : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Builds a bracket-quoted SQL Server identifier from a column name supplied by the caller.
        /// Each "]" is doubled so it cannot end the identifier early, and null becomes "", giving
        /// "[]". For example, "COD_ERP" gives "[COD_ERP]" and "a]b" gives "[a]]b]".
        /// </summary>
        private static string NomeColuna(string nome)
        {
            return "[" + (nome ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Updates TCPG rows matched by company, internal code and one extra column. The caller
        /// names that column in NOME_CAMPO_INTEGRACAO and gives its value in
        /// VALOR_CAMPO_INTEGRACAO. Only the column name is put into the SQL text, after NomeColuna
        /// quotes it; every value travels as a parameter.
        /// </summary>
        public static void UpdateCondPagtoIntegra(int ID_JOB, int COD_EMP, int COD_PAGTO, string DESCRICAO, string ENTRADA, string PERC_ENTRADA, int PARCELAS, int INTERVALO, string DIAS_VENC, string BXEST, string NFE_INDICADOR_PAG, string HAB_PARA_VENDA, string VLR_MIN, string GERA_BOLETO, int TIPO_VENCIMENTO, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // SQL cannot take a column name as a parameter, so the name is concatenated. A
                    // name that is not a TCPG column makes the statement fail when it runs, and
                    // that failure is caught and logged like any other.
                    Comando cmd = new Comando(cnn, "UPDATE TCPG SET DESCRICAO = @PDESCRICAO, ENTRADA = @PENTRADA, PERC_ENTRADA = @PPERC_ENTRADA, PARCELAS = @PPARCELAS, INTERVALO = @PINTERVALO, DIAS_VENC = @PDIAS_VENC, BXEST = @PBXEST, NFE_INDICADOR_PAG = @PNFE_INDICADOR_PAG, HAB_PARA_VENDA = @PHAB_PARA_VENDA, VLR_MIN = @PVLR_MIN, GERA_BOLETO = @PGERA_BOLETO, TIPO_VENCIMENTO = @PTIPO_VENCIMENTO WHERE COD_EMP = @PCOD_EMP AND COD_PAGTO = @PCOD_PAGTO AND " + NomeColuna(NOME_CAMPO_INTEGRACAO) + " = @PVALOR_CAMPO_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 40);
                    cmd.AddParametro("@PENTRADA", ENTRADA, 1);
                    cmd.AddParametro("@PPERC_ENTRADA", PERC_ENTRADA, 10);
                    cmd.AddParametro("@PPARCELAS", PARCELAS);
                    cmd.AddParametro("@PINTERVALO", INTERVALO);
                    cmd.AddParametro("@PDIAS_VENC", DIAS_VENC, 1);
                    cmd.AddParametro("@PBXEST", BXEST, 1);
                    cmd.AddParametro("@PNFE_INDICADOR_PAG", NFE_INDICADOR_PAG, 1);
                    cmd.AddParametro("@PHAB_PARA_VENDA", HAB_PARA_VENDA, 1);
                    cmd.AddParametro("@PVLR_MIN", VLR_MIN, 20);
                    cmd.AddParametro("@PGERA_BOLETO", GERA_BOLETO, 1);
                    cmd.AddParametro("@PTIPO_VENCIMENTO", TIPO_VENCIMENTO);
                    cmd.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                // The log text includes the column name and its value, so the failing row of a
                // batch load can be identified from the log alone.
                gl.TEXTO_LOG = "Update : ERRO ao executar carga Cond. Pagto. " + NOME_CAMPO_INTEGRACAO + " - " + VALOR_CAMPO_INTEGRACAO + ": " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Inserts a TCPG row with the same fields as UpdateCondPagtoIntegra, but writes
        /// VALOR_CAMPO_INTEGRACAO into the caller-named column instead of matching on it. Unlike
        /// InsertCondPagto, HAB_PARA_VENDA comes from the caller and FORMAS_PERMITIDAS is not set.
        /// </summary>
        public static void InsertCondPagtoIntegra(int ID_JOB, int COD_EMP, int COD_PAGTO, string DESCRICAO, string ENTRADA, string PERC_ENTRADA, int PARCELAS, int INTERVALO, string DIAS_VENC, string BXEST, string NFE_INDICADOR_PAG, string HAB_PARA_VENDA, string VLR_MIN, string GERA_BOLETO, int TIPO_VENCIMENTO, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // The quoted column name is appended last in the column list so that it lines
                    // up with @PVALOR_CAMPO_INTEGRACAO, the last value. Both lists must keep the
                    // same order if fields are added.
                    Comando cmd = new Comando(cnn, "INSERT INTO TCPG(COD_EMP, COD_PAGTO, DESCRICAO, ENTRADA, PERC_ENTRADA, PARCELAS, INTERVALO, DIAS_VENC, BXEST, NFE_INDICADOR_PAG, HAB_PARA_VENDA, VLR_MIN, GERA_BOLETO, TIPO_VENCIMENTO, " + NomeColuna(NOME_CAMPO_INTEGRACAO) + ") VALUES (@PCOD_EMP, @PCOD_PAGTO, @PDESCRICAO, @PENTRADA, @PPERC_ENTRADA, @PPARCELAS, @PINTERVALO, @PDIAS_VENC, @PBXEST, @PNFE_INDICADOR_PAG, @PHAB_PARA_VENDA, @PVLR_MIN, @PGERA_BOLETO, @PTIPO_VENCIMENTO, @PVALOR_CAMPO_INTEGRACAO)");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 40);
                    cmd.AddParametro("@PENTRADA", ENTRADA, 1);
                    cmd.AddParametro("@PPERC_ENTRADA", PERC_ENTRADA, 10);
                    cmd.AddParametro("@PPARCELAS", PARCELAS);
                    cmd.AddParametro("@PINTERVALO", INTERVALO);
                    cmd.AddParametro("@PDIAS_VENC", DIAS_VENC, 1);
                    cmd.AddParametro("@PBXEST", BXEST, 1);
                    cmd.AddParametro("@PNFE_INDICADOR_PAG", NFE_INDICADOR_PAG, 1);
                    cmd.AddParametro("@PHAB_PARA_VENDA", HAB_PARA_VENDA, 1);
                    cmd.AddParametro("@PVLR_MIN", VLR_MIN, 20);
                    cmd.AddParametro("@PGERA_BOLETO", GERA_BOLETO, 1);
                    cmd.AddParametro("@PTIPO_VENCIMENTO", TIPO_VENCIMENTO);
                    cmd.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Insert : ERRO ao executar carga Cond. Pagto. " + NOME_CAMPO_INTEGRACAO + " - " + VALOR_CAMPO_INTEGRACAO + ": " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Empties VD_CLIFILIALFORMA for all companies, since the statement has no WHERE clause;
        /// errors are logged, not thrown.
        /// </summary>
        public static void DeletaClienteCentroForma(int ID_JOB)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "DELETE FROM VD_CLIFILIALFORMA");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Delete : ERRO ao excluir Cliente Centro Forma : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Adds one client and branch row with its FORMAS_PAGTO string as given. Nothing is looked
        /// up first, so what repeated calls for the same pair do depends on the table's own keys.
        /// </summary>
        public static void InsertClienteCentroForma(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_FIL_INTEGRACAO, string FORMAS_PAGTO)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "INSERT INTO VD_CLIFILIALFORMA (COD_EMP,COD_CLI_INTEGRACAO,COD_FIL_INTEGRACAO,FORMAS_PAGTO) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PCOD_FIL_INTEGRACAO,@PFORMAS_PAGTO)");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 10);
                    cmd.AddParametro("@PCOD_FIL_INTEGRACAO", COD_FIL_INTEGRACAO, 10);
                    cmd.AddParametro("@PFORMAS_PAGTO", FORMAS_PAGTO, 50);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception err)
            {
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Insert : ERRO ao incluir Cliente Centro Forma : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
        }

        /// <summary>
        /// Finds the ERP payment condition and payment form mapped to an e-commerce payment form
        /// for a company and division. It returns true and fills both out values from the first
        /// matching row. When no row matches or an error occurs, it returns false and both outs
        /// stay "".
        /// </summary>
        public static bool GetCpgFrmPgtRelacECommerce(int ID_JOB, int COD_EMP, int COD_DIV, string ID_FRMPGTEC, string NOME_FRMPGTEC, out string COD_CPG_UP, out string COD_FPG_UP)
        {
            bool EXISTE_REGISTRO = false;
            // Out parameters must be assigned on every path, so they start as "" and only a found
            // row overwrites them.
            COD_CPG_UP = "";
            COD_FPG_UP = "";

            string query = "SELECT COD_CPG_UP, COD_FPG_UP FROM EC_FORMPGT_RELAC WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV";
            // A non-empty id takes precedence and the name is ignored; the name is used only when
            // the id is exactly "". A null id is not equal to "", so it takes the id branch. For
            // example, an id of "" with any name appends the NOME_FPECOMM filter.
            if (ID_FRMPGTEC != "")
                query += " AND ID_FPECOMM = @PID_FPECOMM";
            else
                query += " AND NOME_FPECOMM = @PNOME_FPECOMM";

            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, query);
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    // This repeats the test used when building the query, so the parameter added
                    // always matches the placeholder in the SQL; changing one test without the
                    // other would leave a placeholder unbound.
                    if (ID_FRMPGTEC != "")
                        cmd.AddParametro("@PID_FPECOMM", ID_FRMPGTEC, 30);
                    else
                        cmd.AddParametro("@PNOME_FPECOMM", NOME_FRMPGTEC, 100);

                    IDataReader registro = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (registro.Read())
                    {
                        EXISTE_REGISTRO = true;
                        // ToString on a DBNull column gives "", so a mapping row with a NULL code
                        // still returns true with an empty out value.
                        COD_CPG_UP = registro[0].ToString();
                        COD_FPG_UP = registro[1].ToString();
                    }
                    else
                        EXISTE_REGISTRO = false;
                }
            }
            catch (Exception err)
            {
                EXISTE_REGISTRO = false;
                BrireZa.Servico.JobLog gl = new BrireZa.Servico.JobLog();
                gl.ID_JOB = ID_JOB;
                gl.TEXTO_LOG = "Get : ERRO ao realizar Get Relacionamento Forma Pgt ECommerce x Forma Pgt ERP : " + err.Message.ToString();
                gl.TEMPO_DURACAO = "0";
                gl.ID_PDA = null;
                gl.TIPO = "E";
                gl.Inserir();
            }
            return EXISTE_REGISTRO;
        }
    }
}
