/*
 * Reads and writes the sales tables VD_CANALDISTRIB, TCIDADES, CE_CLASSES, VD_PARAMETRO and
 * CE_SETORESTOQUE through the Conexao and Comando wrappers. The Get methods that take an
 * XmlTextWriter run a stored procedure and hand the resulting DataSet to Segmento.AtribuiDataSet
 * under a fixed table name, along with the writer and ID_DATASETXML. Each method opens its own
 * Conexao in a using block, and only GetNFPedido wraps its work in an explicit transaction. Most
 * methods catch every exception and record it as a JobLog row with TIPO "E" instead of rethrowing,
 * so callers see no failure. ParamVD_PARAMETRO's constructor and GetCE_SETORESTOQUE instead
 * rethrow a new Exception built from the original message. Runtime column names are passed through
 * ColunaIntegracao.Valida before being concatenated into SQL text.
 */
using System;
using System.Text.RegularExpressions;

using CAD_MSSQL;
using BrireZa.Servico;
using CSB;
using System.Xml;
using System.Data;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds the check used by the Integra methods before a caller-supplied column name is spliced
    /// into an INSERT or UPDATE statement.
    /// </summary>
    internal static class ColunaIntegracao
    {
        /// <summary>
        /// Returns the name unchanged when it is a plain identifier, so the call can sit directly
        /// inside a string concatenation; otherwise it throws ArgumentException.
        /// </summary>
        public static string Valida(string NOME_COLUNA)
        {
            // The pattern needs a letter or underscore first, then only letters, digits or
            // underscores. For example, "COD_CID_SAP" passes, while "1COL", "COD CID" or a name
            // containing a quote, dot or bracket throws. Null and empty also throw. The callers
            // invoke this inside their own try, so the exception ends up as a JobLog entry rather
            // than reaching their callers.
            if (string.IsNullOrEmpty(NOME_COLUNA) || !Regex.IsMatch(NOME_COLUNA, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nome de coluna de integração inválido: " + NOME_COLUNA);

            return NOME_COLUNA;
        }
    }

    /// <summary>
    /// Static helpers that call the two nota fiscal stored procedures for a given COD_EMP and
    /// ID_PDA.
    /// </summary>
    public class NotafiscalPedido
    {
        #region |  Get  |

        /// <summary>
        /// Runs PRC_AFVC_GETNF_PEDIDO inside a transaction and writes its result set into the XML
        /// under the name "NotaFiscal". On failure the transaction is rolled back and a JobLog row
        /// is written, and nothing is rethrown.
        /// </summary>
        public static void GetNFPedido(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, DateTime dtDist)
        {
            using (Conexao cnBanco = new Conexao())
            {
                try
                {
                    // The transaction is opened before the Comando is built on the same Conexao,
                    // so the procedure's work is committed or rolled back as one unit.
                    cnBanco.BeginTransacao();
 
                    Comando cmProc = new Comando(cnBanco, "PRC_AFVC_GETNF_PEDIDO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    // ID_PDA is sent with size 5 and the TamanhoString.Valor option, unlike
                    // ExecEstornoNFPedidoSinc, which passes only the size.
                    cmProc.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Valor);
                    // The sync time travels as text in "yyyy-MM-dd HH:mm:ss" form, which is 19
                    // characters and fits the size-20 parameter; the procedure receives a string,
                    // not a date type.
                    cmProc.AddParametro("@PDT_HRSINC", dtDist.ToString("yyyy-MM-dd HH:mm:ss"), 20);

                    // The DataSet returned by the procedure is cast and passed straight through;
                    // "NotaFiscal" is the name the block is written under.
                    Segmento.AtribuiDataSet("NotaFiscal", (DataSet)cmProc.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);

                    cnBanco.CommitTransacao();
                }
                catch (Exception E)
                {
                    // Rollback comes first so the connection is not left in an open transaction
                    // when it is disposed at the end of the using block.
                    cnBanco.RollbackTransacao();

                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetNFPedido. Msg. Orig.: " + E.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = ID_PDA;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_EXTSINC_NF_PEDIDO with no explicit transaction and no result. Any
        /// exception, including a failure to open the connection, is caught and discarded without a
        /// JobLog entry, so the caller cannot tell whether the procedure ran.
        /// </summary>
        public static void ExecEstornoNFPedidoSinc(int COD_EMP, string ID_PDA, int ID_JOB, DateTime dtDist)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "PRC_AFVC_EXTSINC_NF_PEDIDO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PID_PDA", ID_PDA, 5);
                    // This procedure takes the sync time as @PDTHR_SINC, while GetNFPedido's
                    // procedure uses @PDT_HRSINC; each name must match its own procedure.
                    cmProc.AddParametro("@PDTHR_SINC", dtDist.ToString("yyyy-MM-dd HH:mm:ss"), 20);

                    cmProc.ExecutaStoredProc();
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }

    /// <summary>
    /// Loads the first row of VD_PARAMETRO when constructed and exposes it through read/write
    /// properties; it also offers a lookup of a product's stock sector.
    /// </summary>
    public class ParamVD_PARAMETRO
    {
        /// <summary>
        /// The backing fields are filled only by the constructor. If VD_PARAMETRO has no rows they
        /// keep their defaults: 0 for the int and null for the strings.
        /// </summary>
        private int _QTD_ITEM_PED;
        private string _HAB_BXEST_FIL_POR_VDA;
        private string _TIPO_IMP_FATPDRE_PED3;
        private string _CALC_PE_CONVEXATA;
        private string _HAB_TIPO_BONIFICACAO;

        public int QTD_ITEM_PED
        {
            get { return _QTD_ITEM_PED; }
            set { _QTD_ITEM_PED = value; }
        }

        public string HAB_BXEST_FIL_POR_VDA
        {
            get { return _HAB_BXEST_FIL_POR_VDA; }
            set { _HAB_BXEST_FIL_POR_VDA = value; }
        }

        public string TIPO_IMP_FATPDRE_PED3
        {
            get { return _TIPO_IMP_FATPDRE_PED3; }
            set { _TIPO_IMP_FATPDRE_PED3 = value; }
        }

        public string CALC_PE_CONVEXATA
        {
            get { return _CALC_PE_CONVEXATA; }
            set { _CALC_PE_CONVEXATA = value; }
        }

        public string HAB_TIPO_BONIFICACAO
        {
            get { return _HAB_TIPO_BONIFICACAO; }
            set { _HAB_TIPO_BONIFICACAO = value; }
        }

        /// <summary>
        /// Queries the database on every construction, so each new instance costs a connection and
        /// a round trip.
        /// </summary>
        public ParamVD_PARAMETRO()
        {
            try
            {
                IDataReader drDados;

                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmBusca = new Comando(cnBanco, "SELECT QTD_ITEM_PED, HAB_BXEST_FIL_POR_VDA, TIPO_IMP_FATPDRE_PED3, CALC_PE_CONVEXATA, HAB_TIPO_BONIFICACAO FROM VD_PARAMETRO");
                    // The reader is consumed inside the using block, while the connection is still
                    // open.
                    drDados = (IDataReader)cmBusca.ExecutaQuery(ReturnType.DataReader);

                    // Only the first row is read; any further rows in VD_PARAMETRO are ignored,
                    // and the SELECT has no ORDER BY, so with several rows which one wins is up to
                    // the database.
                    if (drDados.Read())
                    {
                        // The ordinals 0 to 4 follow the column order of the SELECT above.
                        // Reordering or inserting a column there shifts every mapping here.
                        _QTD_ITEM_PED = (int)Converter.DataReaderToVar(drDados, 0, DbType.Int32);
                        _HAB_BXEST_FIL_POR_VDA = (string)Converter.DataReaderToVar(drDados, 1, DbType.String);
                        _TIPO_IMP_FATPDRE_PED3 = (string)Converter.DataReaderToVar(drDados, 2, DbType.String);
                        _CALC_PE_CONVEXATA = (string)Converter.DataReaderToVar(drDados, 3, DbType.String);
                        _HAB_TIPO_BONIFICACAO = (string)Converter.DataReaderToVar(drDados, 4, DbType.String);

                    }
                }
            }
            catch (Exception e)
            {
                // Only the original message is carried into the new Exception; the original is not
                // attached as InnerException.
                throw new Exception("Erro ao consultar parâmetros de venda. Msg. Orig.: " + e.Message + ". ");
            }
        }
        /// <summary>
        /// Finds COD_SET and COD_FIL for a product by joining CE_PRODUTOS to CE_SETORESTOQUE on
        /// COD_EMP and COD_SET. Both out values are 0 when no row matches, and the method throws a
        /// wrapped Exception on database errors.
        /// </summary>
        public void GetCE_SETORESTOQUE(int COD_PROD, out int COD_SET, out int COD_FIL)
        {
            IDataReader drDados;
            // The locals start at 0 and are copied to the out parameters only after the try, so a
            // missing row yields 0 and 0. On an exception the method throws before reaching that
            // assignment.
            int SET = 0;
            int FIL = 0;
            
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    // The filter is on COD_PROD alone, with no COD_EMP condition, so the same
                    // product code under several companies can match several rows.
                    Comando cmGet = new Comando(cnBanco, "SELECT SEST.COD_SET, SEST.COD_FIL FROM CE_SETORESTOQUE SEST INNER JOIN CE_PRODUTOS PRO ON(PRO.COD_EMP = SEST.COD_EMP AND PRO.COD_SET = SEST.COD_SET) WHERE PRO.COD_PROD = @PCOD_PROD ");
                    cmGet.AddParametro("@PCOD_PROD", COD_PROD); //Produto

                    drDados = (IDataReader)cmGet.ExecutaQuery(ReturnType.DataReader);

                    // Only the first matching row is used, and without an ORDER BY which row comes
                    // first is not fixed.
                    if (drDados.Read())
                    {
                        SET = (int)Converter.DataReaderToVar(drDados, 0, DbType.Int32);
                        FIL = (int)Converter.DataReaderToVar(drDados, 1, DbType.Int32);
                    }
                }
            }
            catch (Exception E)
            {
                throw new Exception("ERRO - GetCE_SETORESTOQUE : " + E.Message.ToString() + ". ");
            }

            COD_SET = SET;
            COD_FIL = FIL;
        }
    }

    #region  |  Integracao  Canal de Distribuição  |

    /// <summary>
    /// Reads and maintains VD_CANALDISTRIB: an export of the whole set to XML, an existence lookup,
    /// and insert, update and delete-all operations.
    /// </summary>
    public class CanalDistribuicao
    {
        /// <summary>
        /// Runs PRC_AFVC_GETCANALDISTRIB with no parameters, so the export is not filtered by
        /// company or ID_PDA; ID_PDA is used only in the error log.
        /// </summary>
        public static void GetCanalDistrib(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {

                    Comando cmProc = new Comando(cnBanco, "PRC_AFVC_GETCANALDISTRIB");

                    Segmento.AtribuiDataSet("CanalDistrib", (DataSet)cmProc.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetCanalDistrib. Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Returns COD_CANAL as stored when a row with this COD_EMP and COD_CANAL exists. It
        /// returns "" when none exists or when the query fails, so a non-empty result means the row
        /// is present.
        /// </summary>
        public static string GetCanalDistrib(int ID_JOB, int COD_EMP, string COD_CANAL)
        {
            string COD_INTERNO = "";
            using (Conexao cnBanco = new Conexao())
            {
                try
                {
                    COD_INTERNO = "";

                    IDataReader drDados;

                    Comando cmProc = new Comando(cnBanco, "SELECT COD_CANAL FROM VD_CANALDISTRIB WHERE COD_EMP = @PCOD_EMP AND COD_CANAL = @PCOD_CANAL");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    // The channel code is bound with size 20, the same size used by the insert and
                    // update methods for this column.
                    cmProc.AddParametro("@PCOD_CANAL", COD_CANAL, 20);
                   
                    drDados = (IDataReader)cmProc.ExecutaQuery(ReturnType.DataReader);

                    // The value read back is the matched key itself, so on success the result
                    // equals COD_CANAL as stored in the table.
                    if (drDados.Read())
                        COD_INTERNO = (string)Converter.DataReaderToVar(drDados, 0, DbType.String);
                    else
                        COD_INTERNO = "";
                }
                catch (Exception E)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetCanalDistrib. Msg. Orig.: " + E.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();

                    // A failed query is reported the same way as a missing row, so callers cannot
                    // tell the two apart from the return value.
                    COD_INTERNO = "";
                }
            }

            return COD_INTERNO;
        }


        /// <summary>
        /// Renames one channel matched by COD_EMP and COD_CANAL. The affected row count is not
        /// checked, so a missing row passes without any log entry.
        /// </summary>
        public static void UpdateCanalDistrib(int ID_JOB, int COD_EMP, string COD_CANAL, string NOME)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "UPDATE VD_CANALDISTRIB SET NOME = @PNOME WHERE COD_EMP = @PCOD_EMP AND COD_CANAL = @PCOD_CANAL");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CANAL", COD_CANAL, 20);
                    cmProc.AddParametro("@PNOME", NOME, 40);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao atualizar Canal de Distribuição " + COD_CANAL + " : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Removes every row of VD_CANALDISTRIB for all companies, since there is no WHERE clause.
        /// </summary>
        public static void DeleteCanalDistrib(int ID_JOB)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "DELETE FROM VD_CANALDISTRIB");
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao excluir Canal Distribuição : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Adds one channel row. A failure such as a rejected duplicate key is logged, not
        /// rethrown.
        /// </summary>
        public static void InsertCanalDistrib(int ID_JOB, int COD_EMP, string COD_CANAL, string NOME)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "INSERT INTO VD_CANALDISTRIB (COD_EMP,COD_CANAL,NOME) VALUES (@PCOD_EMP,@PCOD_CANAL,@PNOME)");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CANAL", COD_CANAL, 20);
                    cmProc.AddParametro("@PNOME", NOME, 40);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Canal Distribuição : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }

    #endregion

    #region  |  Integracao  Cidades  |

    /// <summary>
    /// Reads and maintains TCIDADES: an XML export whose source procedure depends on the company's
    /// integration mode, plus delete-all, insert and update variants keyed by COD_CID_INTEGRACAO or
    /// by a runtime integration column.
    /// </summary>
    public class Cidades
    {
        public static void GetCidades(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc;
                    // PDAsConfig.IntegracaoSAP picks the procedure. Only the PRC_AFVC_GETCIDADES
                    // branch sends COD_VEND, and the other procedure names its company parameter
                    // @COD_EMP rather than @PCOD_EMP.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        cmProc = new Comando(cnBanco, "PRC_AFVC_GETCIDADES");

                        cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                        cmProc.AddParametro("@PVENDEDOR", COD_VEND);
                    }
                    else
                    {
                        cmProc = new Comando(cnBanco, "SP_ERP_CONSPDA_CIDADES");

                        cmProc.AddParametro("@COD_EMP", COD_EMP);
                    }

                    // Both branches write their result under the same "Cidades" name, so the XML
                    // layout does not depend on which procedure ran.
                    Segmento.AtribuiDataSet("Cidades", (DataSet)cmProc.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro ao realizar GetCidades. Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Clears TCIDADES for all companies, since there is no WHERE clause.
        /// </summary>
        public static void DeletaCidades(int ID_JOB)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "DELETE FROM TCIDADES");
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao excluir Cidades : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// The COD_CID_UP argument is stored in the COD_CID column; UF is bound with size 2 and the
        /// two text columns with size 100.
        /// </summary>
        public static void InsertCidades(int ID_JOB, int COD_EMP, int COD_CID_UP, string COD_CID_INTEGRACAO, string DESCRICAO, string UF, double INDICE_FINANCEIRO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "INSERT INTO TCIDADES (COD_EMP,COD_CID,COD_CID_INTEGRACAO,DESCRICAO,UF,INDICE_FINANCEIRO) VALUES (@PCOD_EMP,@PCOD_CID,@PCOD_CID_INTEGRACAO,@PDESCRICAO,@PUF,@PINDICE_FINANCEIRO)");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CID", COD_CID_UP);
                    cmProc.AddParametro("@PCOD_CID_INTEGRACAO", COD_CID_INTEGRACAO, 100);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmProc.AddParametro("@PUF", UF, 2);
                    cmProc.AddParametro("@PINDICE_FINANCEIRO", INDICE_FINANCEIRO);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Cidades : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Matches rows by COD_EMP and COD_CID_INTEGRACAO, not by COD_CID, and rewrites DESCRICAO,
        /// UF and INDICE_FINANCEIRO on every match.
        /// </summary>
        public static void UpdateCidades(int ID_JOB, int COD_EMP, string COD_CID_INTEGRACAO, string DESCRICAO, string UF, double INDICE_FINANCEIRO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "UPDATE TCIDADES SET DESCRICAO = @PDESCRICAO, UF = @PUF, INDICE_FINANCEIRO = @PINDICE_FINANCEIRO WHERE COD_EMP = @PCOD_EMP AND COD_CID_INTEGRACAO = @PCOD_CID_INTEGRACAO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CID_INTEGRACAO", COD_CID_INTEGRACAO, 100);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmProc.AddParametro("@PUF", UF, 2);
                    cmProc.AddParametro("@PINDICE_FINANCEIRO", INDICE_FINANCEIRO);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao atualizar Cidades : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Inserts a city and writes VALOR_CAMPO_INTEGRACAO into whichever column
        /// NOME_CAMPO_INTEGRACAO names. That name must pass ColunaIntegracao.Valida, otherwise the
        /// ArgumentException is logged and nothing is inserted.
        /// </summary>
        public static void InsertCidadesIntegra(int ID_JOB, int COD_EMP, int COD_CID, string DESCRICAO, string UF, string COD_IBGE, string COD_PAIS, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    // Only the column name is concatenated into the SQL; its value still goes
                    // through the @PVALOR_CAMPO_INTEGRACAO parameter.
                    Comando cmProc = new Comando(cnBanco, "INSERT INTO TCIDADES(COD_EMP, COD_CID, DESCRICAO, UF, COD_IBGE, COD_PAIS, " + ColunaIntegracao.Valida(NOME_CAMPO_INTEGRACAO) + ") VALUES (@PCOD_EMP, @PCOD_CID, @PDESCRICAO, @PUF, @PCOD_IBGE, @PCOD_PAIS, @PVALOR_CAMPO_INTEGRACAO)");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CID", COD_CID);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmProc.AddParametro("@PUF", UF, 2);
                    cmProc.AddParametro("@PCOD_IBGE", COD_IBGE, 10);
                    if (COD_PAIS == "0")
                        cmProc.AddParametro("@PCOD_PAIS", COD_PAIS, 10);
                    else
                        cmProc.AddParametro("@PCOD_PAIS", COD_PAIS, 10);
                    // The integration value is bound with size 50 whatever column it targets.
                    cmProc.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Cidade " + VALOR_CAMPO_INTEGRACAO + " - " + DESCRICAO + ". Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Updates DESCRICAO, UF, COD_IBGE and COD_PAIS on the row matching COD_EMP, COD_CID and
        /// the named integration column's value; the integration column itself is not changed.
        /// </summary>
        public static void UpdateCidadesIntegra(int ID_JOB, int COD_EMP, int COD_CID, string DESCRICAO, string UF, string COD_IBGE, string COD_PAIS, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    // The runtime column name appears in the WHERE clause, so an invalid name is
                    // rejected by Valida before any SQL is sent.
                    Comando cmProc = new Comando(cnBanco, "UPDATE TCIDADES SET DESCRICAO = @PDESCRICAO, UF = @PUF, COD_IBGE = @PCOD_IBGE, COD_PAIS = @PCOD_PAIS WHERE COD_EMP = @PCOD_EMP AND COD_CID = @PCOD_CID AND " + ColunaIntegracao.Valida(NOME_CAMPO_INTEGRACAO) + " = @PVALOR_CAMPO_INTEGRACAO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CID", COD_CID);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmProc.AddParametro("@PUF", UF, 2);
                    cmProc.AddParametro("@PCOD_IBGE", COD_IBGE, 10);
                    if (COD_PAIS == "0")
                        cmProc.AddParametro("@PCOD_PAIS", COD_PAIS, 10);
                    else
                        cmProc.AddParametro("@PCOD_PAIS", COD_PAIS, 10);
                    cmProc.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao atualizar Cidade " + VALOR_CAMPO_INTEGRACAO + " - " + DESCRICAO + ". Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
    #endregion

    #region  |  Integracao  Classes  |

    /// <summary>
    /// Reads and maintains CE_CLASSES: an XML export whose source procedure depends on the
    /// company's integration mode, plus delete-all, insert and update variants.
    /// </summary>
    public class Classes
    {
        public static void GetClasses(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc;
                    // PRC_AFVC_GETCATEGORIAPRODUTO receives both company and COD_VEND, while
                    // SP_ERP_CONSPDA_CLASSE receives only @PCOD_EMP.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        cmProc = new Comando(cnBanco, "PRC_AFVC_GETCATEGORIAPRODUTO");

                        cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                        cmProc.AddParametro("@PVENDEDOR", COD_VEND);
                    }
                    else
                    {
                        cmProc = new Comando(cnBanco, "SP_ERP_CONSPDA_CLASSE");

                        cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    }

                    // Both branches write their result under the same "Classes" name.
                    Segmento.AtribuiDataSet("Classes", (DataSet)cmProc.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro ao realizar GetClasses. Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Clears CE_CLASSES for all companies, since there is no WHERE clause.
        /// </summary>
        public static void DeleteClasses(int ID_JOB)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "DELETE FROM CE_CLASSES");
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao excluir Classes(Categoria) : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Inserts a class with IMP_ETIQ and IMP_LISTA fixed to 'S' in the SQL text; the
        /// integration code is bound with size 10 and the description with size 50.
        /// </summary>
        public static void InsertClasses(int ID_JOB, int COD_EMP, int COD_CLASSES, string COD_CLASSES_INTEGRACAO, string DESCRICAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "INSERT INTO CE_CLASSES (COD_EMP,COD_CLASSES,COD_CLASSES_INTEGRACAO,DESCRICAO,IMP_ETIQ,IMP_LISTA) VALUES (@PCOD_EMP,@PCOD_CLASSES,@PCOD_CLASSES_INTEGRACAO,@PDESCRICAO,'S','S')");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CLASSES", COD_CLASSES);
                    cmProc.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, 10);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Classes(categoria) : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Matches rows by COD_EMP and COD_CLASSES_INTEGRACAO and sets DESCRICAO on them.
        /// </summary>
        public static void UpdateClasses(int ID_JOB, int COD_EMP, int COD_CLASSES, string COD_CLASSES_INTEGRACAO, string DESCRICAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    // Besides the description, this statement sets IMP_ETIQ and IMP_LISTA back to
                    // 'S' on every matched row, overwriting any other value.
                    Comando cmProc = new Comando(cnBanco, "UPDATE CE_CLASSES SET DESCRICAO = @PDESCRICAO, IMP_ETIQ = 'S', IMP_LISTA = 'S' WHERE COD_EMP = @PCOD_EMP AND COD_CLASSES_INTEGRACAO = @PCOD_CLASSES_INTEGRACAO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CLASSES", COD_CLASSES);
                    cmProc.AddParametro("@PCOD_CLASSES_INTEGRACAO", COD_CLASSES_INTEGRACAO, 10);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao Atualizar Classes(categoria) : " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Unlike InsertClasses, IMP_ETIQ and IMP_LISTA come from the caller, each bound with size
        /// 1, and the integration value goes into the column named by NOME_COLUNA_INTEGRACAO after
        /// Valida accepts it.
        /// </summary>
        public static void InsertClassesIntegra(int ID_JOB, int COD_EMP, int COD_CLASSES, string DESCRICAO, string IMP_ETIQ, string IMP_LISTA, string NOME_COLUNA_INTEGRACAO, string VALOR_COLUNA_INTEGRACAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "INSERT INTO CE_CLASSES (COD_EMP, COD_CLASSES, DESCRICAO, IMP_ETIQ, IMP_LISTA, " + ColunaIntegracao.Valida(NOME_COLUNA_INTEGRACAO) + ") VALUES (@PCOD_EMP, @PCOD_CLASSES, @PDESCRICAO, @PIMP_ETIQ, @PIMP_LISTA, @PVALOR_COLUNA_INTEGRACAO)");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CLASSES", COD_CLASSES);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    cmProc.AddParametro("@PIMP_ETIQ", IMP_ETIQ, 1);
                    cmProc.AddParametro("@PIMP_LISTA", IMP_LISTA, 1);
                    cmProc.AddParametro("@PVALOR_COLUNA_INTEGRACAO", VALOR_COLUNA_INTEGRACAO, 50);

                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Classe " + VALOR_COLUNA_INTEGRACAO + " - " + DESCRICAO + ". Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Changes only DESCRICAO on the row matching COD_EMP, COD_CLASSES and the named
        /// integration column's value; IMP_ETIQ and IMP_LISTA are left as stored.
        /// </summary>
        public static void UpdateClassesIntegra(int ID_JOB, int COD_EMP, int COD_CLASSES, string DESCRICAO, string NOME_COLUNA_INTEGRACAO, string VALOR_COLUNA_INTEGRACAO)
        {
            try
            {
                using (Conexao cnBanco = new Conexao())
                {
                    Comando cmProc = new Comando(cnBanco, "UPDATE CE_CLASSES SET DESCRICAO = @PDESCRICAO WHERE COD_EMP = @PCOD_EMP AND COD_CLASSES = @PCOD_CLASSES AND " + ColunaIntegracao.Valida(NOME_COLUNA_INTEGRACAO) + " = @PVALOR_COLUNA_INTEGRACAO");
                    cmProc.AddParametro("@PCOD_EMP", COD_EMP);
                    cmProc.AddParametro("@PCOD_CLASSES", COD_CLASSES);
                    cmProc.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    cmProc.AddParametro("@PVALOR_COLUNA_INTEGRACAO", VALOR_COLUNA_INTEGRACAO, 50);
                    cmProc.ExecutaNonQuery();
                }
            }
            catch (Exception E)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao Atualizar Classe " + VALOR_COLUNA_INTEGRACAO + " - " + DESCRICAO + ". Msg. Orig.: " + E.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }

    #endregion

}
