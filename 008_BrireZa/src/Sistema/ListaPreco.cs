/*
 * Reads and writes sales price lists (VD_LISTAPRECO) and their per-product items
 * (VD_LISTAPRECO_ITEM), hands price data for handhelds to an XML dataset writer, fetches
 * e-commerce prices and queues gondola label rows. Every method is static and self-contained: it
 * opens its own Conexao in a using block, builds a Comando from SQL text or a stored procedure
 * name, binds values with AddParametro and runs it, so no state is shared between calls. Most
 * methods catch any exception, record it through JobLog under the caller's ID_JOB and return a
 * default. GetPrecosProdutoEC, GetExistsListaPrecoIntegra and the two PDV item methods let
 * failures reach the caller instead. GetListaItem decides from validity dates whether an incoming
 * item may be written, and NomeColunaValido guards the methods that splice a column name into SQL
 * text.
 */
using System;
using System.Data;
using System.Linq;
using CAD_MSSQL;
using BrabeRio;
using BrireZa.Servico;
using CSB;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds no fields, so calls do not depend on each other except through the tables; the two
    /// delete methods empty whole tables, removing anything inserted earlier for every company.
    /// </summary>
    public class ListaPreco
    {
        /*Existe ou não a lista de preco.*/
        public static bool GetLista(int ID_JOB, int COD_EMP, string COD_LSTPRC)
        {
            // Starts false and stays false unless the reader returns a row, so false means either
            // that no list with this company and code exists or that the query failed; only the
            // JobLog entry written in the catch tells the two apart.
            bool vRetorno;

            vRetorno = false;
            using (Conexao vBanco = new Conexao())
            {
                try 
                { 
                    vRetorno = false;

                    // Matches on both company and list code; only whether a row exists matters,
                    // and the selected column is not read.
                    Comando vTabela = new Comando(vBanco, "SELECT COD_LSTPRC FROM VD_LISTAPRECO WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC");
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);

                    // ExecutaQuery with ReturnType.Select returns a data reader here; one
                    // successful Read is enough to report the list as existing.
                    IDataReader vRetornoBD = (IDataReader)vTabela.ExecutaQuery(ReturnType.Select);

                    if (vRetornoBD.Read())
                    {
                        vRetorno = true;
                    }
                    else
                    {
                        vRetorno = false;
                    }
                }
                catch (Exception exc)
                {
                    // Any failure, from opening the connection to reading, is logged with TIPO "E"
                    // and a null ID_PDA, and the method then reports the list as missing.
                    JobLog vJobLog = new JobLog();
                    vJobLog.ID_JOB = ID_JOB;
                    vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetLista. Msg. Orig.: " + exc.Message.ToString();
                    vJobLog.TEMPO_DURACAO = "0";
                    vJobLog.ID_PDA = null;
                    vJobLog.TIPO = "E";
                    vJobLog.Inserir();

                    vRetorno = false;
                }
            }
            return (vRetorno);
        }
        /*Existe ou não produto na lista de preco.*/
        public static string GetListaItem(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, string DT_INI_VALIDADE, string DT_FIM_VALIDADE)
        {
            // "I" is returned when no item row exists or when anything throws, "U" when the
            // incoming data may be written, and "P" when the incoming validity range is refused
            // after a TIPO "A" log entry. "I" is the starting value, so any path that sets nothing
            // else falls back to it.
            string vRetorno = "I";
            IDataReader vRetornoBD;

            using (Conexao vBanco = new Conexao())
            {
                try
                {
                    // The date checks below read the stored validity dates by ordinal 3 and 4, so
                    // the column order of this select must stay as it is.
                    Comando vTabela = new Comando(vBanco, "SELECT COD_EMP,COD_LSTPRC,COD_PROD,DT_INI_VALIDADE,DT_FIM_VALIDADE FROM VD_LISTAPRECO_ITEM WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_PROD = @PCOD_PROD");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);

                    vRetornoBD = (IDataReader)vTabela.ExecutaQuery(ReturnType.Select);

                    // Only the first matching row is examined; any further rows with the same key
                    // are ignored.
                    if (vRetornoBD.Read())
                    {
                        // This inner try keeps date handling apart from the query:
                        // Convert.ToDateTime parses the incoming strings with the current culture,
                        // so an unparsable date throws here and ends in the catch below with "I".
                        // A null string converts to DateTime.MinValue instead of throwing, so a
                        // null end date makes the incoming range look expired.
                        try
                        {
                            //dt atual está entre as novas datas de validade
                            if (DateTime.Now.AddDays(0) >= Convert.ToDateTime(DT_INI_VALIDADE) && DateTime.Now.AddDays(0) <= Convert.ToDateTime(DT_FIM_VALIDADE))
                            {
                                //dt atual está entre as datas de validade já gravadas
                                if (DateTime.Now.AddDays(0) >= (DateTime)Converter.DataReaderToVar(vRetornoBD, 3, DbType.DateTime) && DateTime.Now.AddDays(0) <= (DateTime)Converter.DataReaderToVar(vRetornoBD, 4, DbType.DateTime))
                                {
                                    //DT_INI_VALIDADE recebida não é anterior à já gravada, então atualiza
                                    if (Convert.ToDateTime(DT_INI_VALIDADE) >= (DateTime)Converter.DataReaderToVar(vRetornoBD, 3, DbType.DateTime))
                                        vRetorno = "U";
                                    else
                                    {
                                        // Reached when both the incoming and the stored ranges
                                        // contain the current time but the incoming start is
                                        // earlier than the stored one. Example: stored range began
                                        // five days ago and the incoming one ten days ago, so the
                                        // item is refused with a TIPO "A" warning; an incoming
                                        // start of two days ago would have given "U".
                                        JobLog vJobLog = new JobLog();
                                        vJobLog.ID_JOB = ID_JOB;
                                        vJobLog.TEXTO_LOG = "Get : Retorno da RFC possui data de validade inferior à data já estipulada! Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD.ToString() + " - Dt. Ini.: " + DT_INI_VALIDADE + " - Dt. Fim: " + DT_FIM_VALIDADE;
                                        vJobLog.TEMPO_DURACAO = "0";
                                        vJobLog.ID_PDA = null;
                                        vJobLog.TIPO = "A";
                                        vJobLog.Inserir();

                                        vRetorno = "P";
                                    }
                                }
                                else
                                {
                                    // The stored range does not contain the current time, either
                                    // expired or not yet started, so any currently valid incoming
                                    // range may replace it without comparing starts; e.g. stored
                                    // range ended yesterday, incoming runs from ten days ago to
                                    // ten days ahead, result "U".
                                    vRetorno = "U";
                                }
                            }
                            else
                            {
                                // The incoming range itself does not contain the current time, so
                                // it is refused whatever is stored; e.g. an incoming end date of
                                // yesterday gives "P" after this warning.
                                JobLog vJobLog = new JobLog();
                                vJobLog.ID_JOB = ID_JOB;
                                vJobLog.TEXTO_LOG = "Get : Registro do retorno da RFC possui validade vencida! Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD.ToString() + " - Dt. Ini.: " + DT_INI_VALIDADE + " - Dt. Fim: " + DT_FIM_VALIDADE;
                                vJobLog.TEMPO_DURACAO = "0";
                                vJobLog.ID_PDA = null;
                                vJobLog.TIPO = "A";
                                vJobLog.Inserir();

                                vRetorno = "P";
                            }
                        }
                        catch (Exception exc)
                        {
                            // Catches failures parsing the incoming strings and converting the
                            // stored columns to DateTime; the item is then reported as "I" with a
                            // TIPO "E" entry.
                            JobLog vJobLog = new JobLog();
                            vJobLog.ID_JOB = ID_JOB;
                            vJobLog.TEXTO_LOG = "Get : Erro ao manipular valores datetime da RFC. Msg. Orig.: " + exc.Message + ". Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD.ToString() + " - Dt. Ini.: " + DT_INI_VALIDADE + " - Dt. Fim: " + DT_FIM_VALIDADE;
                            vJobLog.TEMPO_DURACAO = "0";
                            vJobLog.ID_PDA = null;
                            vJobLog.TIPO = "E";
                            vJobLog.Inserir();

                            vRetorno = "I";
                        }
                    }
                    else 
                        vRetorno = "I";
                }
                catch (Exception exc)
                {
                    // Covers failures opening the connection or running the select; the log text
                    // carries the list, product and both incoming dates so the affected record can
                    // be found.
                    JobLog vJobLog = new JobLog();
                    vJobLog.ID_JOB = ID_JOB;
                    vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetListaItem. Msg. Orig.: " + exc.Message + ". Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD.ToString() + " - Dt. Ini.: " + DT_INI_VALIDADE + " - Dt. Fim: " + DT_FIM_VALIDADE;
                    vJobLog.TEMPO_DURACAO = "0";
                    vJobLog.ID_PDA = null;
                    vJobLog.TIPO = "E";
                    vJobLog.Inserir();

                    vRetorno = "I";
                }
            }
            return (vRetorno);
        }

        //verifica se existe registro de lista/produto na tablea VD_LISTAPRECO_ITEM (tradicional + PDV).
        public static bool GetListaItemExists(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD)
        {
            // False unless the scalar query yields a non-blank list code; errors also give false,
            // after being logged.
            bool vRetorno = false;
            try
            {
                string vRed = "";
                using (Conexao vBanco = new Conexao())
                {
                    // ISNULL around the subquery makes the select produce exactly one row holding
                    // either the list code or an empty string. WITH(NOLOCK) reads without waiting
                    // for other transactions' locks, so rows being inserted or deleted at the same
                    // moment may or may not be seen. If the subquery finds more than one row SQL
                    // Server raises an error, which reaches the catch and yields false.
                    Comando vTabela = new Comando(vBanco, "SELECT ISNULL((SELECT COD_LSTPRC FROM VD_LISTAPRECO_ITEM WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_PROD = @PCOD_PROD),'') COD_LSTPRC");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    // The list code parameter is declared with length 10 here, as in the other
                    // methods in this class.
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);

                    vRed = (string)vTabela.ExecutaExecuteScalar();

                    // Trim means a code made only of spaces counts as absent; e.g. a stored code
                    // of two blanks gives false, while any code with a visible character gives
                    // true.
                    if (vRed.Trim().Length > 0) vRetorno = true;
                    else vRetorno = false;
                }
            }
            catch (Exception exc)
            {
                vRetorno = false;

                // Logged with the list and product codes and TIPO "E"; the caller sees only false.
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetListaItemExists. Cód. Lista: " + COD_LSTPRC.ToString() + " - Cód. Prod.: " + COD_PROD.ToString() + ". Msg. Orig.: " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
            return (vRetorno);
        }

        /*Recupera as lista de preco com todos os dados para uso do PDA.*/
        public static void GetListaPreco(int COD_EMP, int COD_VEND, int COD_FIL, string HAB_PRONTAENTREGA, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML, string NomeDataset)
        {
            // Sends the price list data for one salesperson and branch into the XML output;
            // nothing is returned, so a failure is visible only as a JobLog entry carrying ID_PDA.
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela;
                    // Companies for which PDAsConfig.IntegracaoSAP returns true use a different
                    // stored procedure, and the two procedures name their first two parameters
                    // differently (@PCOD_EMP/@PVENDEDOR versus @COD_EMP/@VENDEDOR), so any
                    // parameter added or renamed must match the procedure of its own branch.
                    if (Sistema.PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        vTabela = new Comando(vBanco, "SP_ERP_CONSPDA_LSTPRCPROD_SAP");
                        vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                        vTabela.AddParametro("@PVENDEDOR", COD_VEND);
                        vTabela.AddParametro("@PCOD_FIL", COD_FIL);
                        // HAB_PRONTAENTREGA is bound the same way in both branches, as a
                        // variable-length string of at most one character.
                        vTabela.AddParametro("@PHAB_PRONTAENTREGA", HAB_PRONTAENTREGA, 1, TamanhoString.Variavel);
                    }
                    else
                    {
                        vTabela = new Comando(vBanco, "SP_ERP_CONSPDA_LSTPRCPROD");
                        vTabela.AddParametro("@COD_EMP", COD_EMP);
                        vTabela.AddParametro("@VENDEDOR", COD_VEND);
                        vTabela.AddParametro("@PCOD_FIL", COD_FIL);
                        vTabela.AddParametro("@PHAB_PRONTAENTREGA", HAB_PRONTAENTREGA, 1, TamanhoString.Variavel); //HAB_PRONTAENTREGA PRODUTO FORA LINHA
                    }
                    // The procedure's DataSet is handed with the caller's dataset name, XML writer
                    // and id to Segmento.AtribuiDataSet; since this runs inside the using block,
                    // the connection is disposed only after that call returns.
                    Segmento.AtribuiDataSet(NomeDataset, (DataSet)vTabela.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception exc)
            {
                // This log carries ID_PDA, whereas the table-maintenance methods below log a null
                // ID_PDA.
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetListaPreco. Msg. Orig.: " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = ID_PDA;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Runs SP_ERP_CONS_ITENS_LSTPRC_ITEMQTD for one company and passes its DataSet, as
        /// GetListaPreco does, to Segmento.AtribuiDataSet with the caller's XML writer, dataset
        /// name and id; failures are only logged, with ID_PDA.
        /// </summary>
        public static void GetListaPrecoItemQtd(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML, string NomeDataset)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, "SP_ERP_CONS_ITENS_LSTPRC_ITEMQTD");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet(NomeDataset, (DataSet)vTabela.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetListaPrecoItemQtd. Msg. Orig.: " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = ID_PDA;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /*Metodos que controlam a tabela de dominio*/
        public static void DeleteListaPreco(int ID_JOB)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // The statement has no WHERE clause, so the price lists of every company are
                    // removed at once; a failure is logged with ID_JOB.
                    Comando vTabela = new Comando(vBanco, "DELETE FROM VD_LISTAPRECO");
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Delete : ERRO ao excluir Listas de Preços : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Inserts one list header with COD_FIL_PDR written as NULL, whereas InsertListaPrecoPDV
        /// fills that column from COD_DIV. A duplicate key or any other database error is logged
        /// under ID_JOB and not reported to the caller.
        /// </summary>
        public static void InsertListaPreco(int ID_JOB, int COD_EMP, string COD_LSTPRC, string DESCRICAO, string ATIVO, string ABREVIACAO, string DT_VIGENCIA_INICIO, string DT_VIGENCIA_FINAL, string HAB_INC_AUTPROD, double PERCREAJUSTEPADRAO, double PERCDESCONTOMAXIMO, double PERCCOMISSAO, string HAB_LST_PDA,string ATUALIZA_PRODUTOS, int TIPO_ALTERACAO)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO (COD_EMP,COD_LSTPRC,DESCRICAO,ATIVO,ABREVIACAO,DT_VIGENCIA_INICIO,DT_VIGENCIA_FINAL,HAB_INC_AUTPROD,PERCREAJUSTEPADRAO,PERCDESCONTOMAXIMO,PERCCOMISSAO,HAB_LST_PDA,ATUALIZA_PRODUTOS,TIPO_ALTERACAO,COD_FIL_PDR) VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PDESCRICAO,@PATIVO,@PABREVIACAO,@PDT_VIGENCIA_INICIO,@PDT_VIGENCIA_FINAL,@PHAB_INC_AUTPROD,@PPERCREAJUSTEPADRAO,@PPERCDESCONTOMAXIMO,@PPERCCOMISSAO,@PHAB_LST_PDA,@PATUALIZA_PRODUTOS,@PTIPO_ALTERACAO,NULL)");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDESCRICAO", DESCRICAO, 40, TamanhoString.Variavel);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PABREVIACAO", ABREVIACAO, 7, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDT_VIGENCIA_INICIO", DT_VIGENCIA_INICIO, 10);
                    vTabela.AddParametro("@PDT_VIGENCIA_FINAL", DT_VIGENCIA_FINAL, 10);
                    vTabela.AddParametro("@PHAB_INC_AUTPROD", HAB_INC_AUTPROD, 1);
                    vTabela.AddParametro("@PPERCREAJUSTEPADRAO", PERCREAJUSTEPADRAO);
                    vTabela.AddParametro("@PPERCDESCONTOMAXIMO", PERCDESCONTOMAXIMO);
                    vTabela.AddParametro("@PPERCCOMISSAO", PERCCOMISSAO);
                    vTabela.AddParametro("@PHAB_LST_PDA", HAB_LST_PDA, 1);
                    vTabela.AddParametro("@PATUALIZA_PRODUTOS", ATUALIZA_PRODUTOS, 1);
                    // TIPO_ALTERACAO is sent as its decimal text with a declared size of one,
                    // while UpdateListaPreco and InsertListaPrecoPDV bind the int directly.
                    vTabela.AddParametro("@PTIPO_ALTERACAO", TIPO_ALTERACAO.ToString(), 1);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                // The message does not include the list code, so the failed row can only be
                // identified from the caller's context.
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "insert : ERRO ao incluir Lista de Precos : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Rewrites every descriptive, date, flag and percentage column of the list identified by
        /// company and list code; the key columns are not changed. If no row matches, nothing
        /// changes and nothing is logged, since the affected-row count is not checked.
        /// </summary>
        public static void UpdateListaPreco(int ID_JOB, int COD_EMP, string COD_LSTPRC, string DESCRICAO, string ATIVO, string ABREVIACAO, string DT_VIGENCIA_INICIO, string DT_VIGENCIA_FINAL, string HAB_INC_AUTPROD, double PERCREAJUSTEPADRAO, double PERCDESCONTOMAXIMO, double PERCCOMISSAO, string HAB_LST_PDA, string ATUALIZA_PRODUTOS, int TIPO_ALTERACAO)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // All listed columns are overwritten, so callers must pass the complete
                    // current values of the list, not only the changed ones.
                    Comando vTabela = new Comando(vBanco, "UPDATE VD_LISTAPRECO SET DESCRICAO = @PDESCRICAO, ATIVO = @PATIVO, ABREVIACAO = @PABREVIACAO, DT_VIGENCIA_INICIO = @PDT_VIGENCIA_INICIO, DT_VIGENCIA_FINAL = @PDT_VIGENCIA_FINAL, HAB_INC_AUTPROD = @PHAB_INC_AUTPROD, PERCREAJUSTEPADRAO = @PPERCREAJUSTEPADRAO, PERCDESCONTOMAXIMO = @PPERCDESCONTOMAXIMO, PERCCOMISSAO = @PPERCCOMISSAO, HAB_LST_PDA = @PHAB_LST_PDA, ATUALIZA_PRODUTOS = @PATUALIZA_PRODUTOS, TIPO_ALTERACAO = @PTIPO_ALTERACAO WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDESCRICAO", DESCRICAO, 40, TamanhoString.Variavel);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PABREVIACAO", ABREVIACAO, 7, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDT_VIGENCIA_INICIO", DT_VIGENCIA_INICIO, 10);
                    vTabela.AddParametro("@PDT_VIGENCIA_FINAL", DT_VIGENCIA_FINAL, 10);
                    vTabela.AddParametro("@PHAB_INC_AUTPROD", HAB_INC_AUTPROD, 1);
                    vTabela.AddParametro("@PPERCREAJUSTEPADRAO", PERCREAJUSTEPADRAO);
                    vTabela.AddParametro("@PPERCDESCONTOMAXIMO", PERCDESCONTOMAXIMO);
                    vTabela.AddParametro("@PPERCCOMISSAO", PERCCOMISSAO);
                    vTabela.AddParametro("@PHAB_LST_PDA", HAB_LST_PDA, 1);
                    vTabela.AddParametro("@PATUALIZA_PRODUTOS", ATUALIZA_PRODUTOS, 1);
                    vTabela.AddParametro("@PTIPO_ALTERACAO", TIPO_ALTERACAO);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Update : ERRO Update Lista de Preços : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /*Controla a tabela de produtos de cada lista de preco*/
        public static void DeleteListaPrecoItem(int ID_JOB)
        {
            // Empties VD_LISTAPRECO_ITEM for all companies and lists in one statement; errors are
            // logged with ID_JOB.
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, "DELETE FROM VD_LISTAPRECO_ITEM");
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Delete : ERRO ao excluir Listas de Preços Item : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Inserts one item row carrying COD_ATIV_INTEGRACAO, COD_DIV_INTEGRACAO and ALI_ICMS; the
        /// other overload below writes ATIVO, DESTAQUE and CAMPO_TEXTO1 instead. The two first
        /// differ at the eighth parameter, a double here and a string there, which is what decides
        /// which overload a call binds to.
        /// </summary>
        public static void InsertListaPrecoItem(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, double PERC_LUCRO, double DESCONTO_MAXIMO, string COD_ATIV_INTEGRACAO, string COD_DIV_INTEGRACAO, double PERC_DESC_FLEX, double VLR_ST_UNIT_PDA, string DT_INI_VALIDADE, string DT_FIM_VALIDADE, double PERC_MIN_FLEX_PROD, double PERC_MAX_FLEX_PROD, string DOCNUM_ITMNUM, double VLR_ICMS_ST_SIMPLES, double VLR_ICMS_ST_NORMAL, double ALI_ICMS, string CAMPO_TEXTO2, string CAMPO_TEXTO3, string CAMPO_TEXTO4, string CAMPO_TEXTO5 )
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // The VALUES list fixes VR_CUSTO_ATUAL and PERC_LUCRO at 0 and ATIVO at 'S',
                    // and writes NULL into OBS, DESTAQUE, PER_COMISSAO, VLR_MIN and
                    // VR_VENDA_ANTERIOR; CAMPO_TEXTO1 is not in the column list, so it takes the
                    // table's default or NULL.
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO_ITEM (COD_EMP,COD_LSTPRC,COD_PROD,VR_VENDA,VR_CUSTO_ATUAL,PERC_LUCRO,ATIVO,OBS,DESTAQUE,DESCONTO_MAXIMO,PER_COMISSAO,VLR_MIN,VR_VENDA_ANTERIOR,COD_ATIV_INTEGRACAO,COD_DIV_INTEGRACAO,PERC_DESC_FLEX,DT_INI_VALIDADE,DT_FIM_VALIDADE,PERC_MIN_FLEX_PROD,PERC_MAX_FLEX_PROD,VLR_ST_UNIT_PDA,DOCNUM_ITMNUM,VLR_ICMS_ST_SIMPLES,VLR_ICMS_ST_NORMAL,ALI_ICMS,CAMPO_TEXTO2,CAMPO_TEXTO3,CAMPO_TEXTO4,CAMPO_TEXTO5) VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD,ISNULL(@PVR_VENDA,0),0,0,'S',NULL,NULL,@PDESCONTO_MAXIMO,NULL,NULL,NULL,@PCOD_ATIV_INTEGRACAO,@PCOD_DIV_INTEGRACAO,@PPERC_DESC_FLEX,@PDT_INI_VALIDADE,@PDT_FIM_VALIDADE,@PPERC_MIN_FLEX_PROD,@PPERC_MAX_FLEX_PROD,@PVLR_ST_UNIT_PDA,@PDOCNUM_ITMNUM,@PVLR_ICMS_ST_SIMPLES,@PVLR_ICMS_ST_NORMAL,@PALI_ICMS,@PCAMPO_TEXTO2,@PCAMPO_TEXTO3,@PCAMPO_TEXTO4,@PCAMPO_TEXTO5)");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", 0);
                    vTabela.AddParametro("@PDESCONTO_MAXIMO", DESCONTO_MAXIMO);
                    vTabela.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);
                    vTabela.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 50);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);
                    vTabela.AddParametro("@PDT_INI_VALIDADE", DT_INI_VALIDADE, 10);
                    vTabela.AddParametro("@PDT_FIM_VALIDADE", DT_FIM_VALIDADE, 10);
                    vTabela.AddParametro("@PPERC_MIN_FLEX_PROD", PERC_MIN_FLEX_PROD);
                    vTabela.AddParametro("@PPERC_MAX_FLEX_PROD", PERC_MAX_FLEX_PROD);
                    vTabela.AddParametro("@PVLR_ST_UNIT_PDA", VLR_ST_UNIT_PDA);
                    vTabela.AddParametro("@PDOCNUM_ITMNUM", DOCNUM_ITMNUM, 16);
                    vTabela.AddParametro("@PVLR_ICMS_ST_SIMPLES", VLR_ICMS_ST_SIMPLES);
                    vTabela.AddParametro("@PVLR_ICMS_ST_NORMAL", VLR_ICMS_ST_NORMAL);

                    vTabela.AddParametro("@PALI_ICMS", ALI_ICMS);

                    vTabela.AddParametro("@PCAMPO_TEXTO2", CAMPO_TEXTO2, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO3", CAMPO_TEXTO3, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO4", CAMPO_TEXTO4, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO5", CAMPO_TEXTO5, 50);

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Insert : ERRO ao incluir Lista de Precos Item : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Takes ATIVO and DESTAQUE from the caller and adds CAMPO_TEXTO1, but has no integration
        /// codes and no ALI_ICMS, so those columns take the table's default or NULL.
        /// </summary>
        public static void InsertListaPrecoItem(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, double PERC_LUCRO, string ATIVO, string DESTAQUE, double DESCONTO_MAXIMO, double PERC_DESC_FLEX, double VLR_ST_UNIT_PDA, string DT_INI_VALIDADE, string DT_FIM_VALIDADE, 
            double PERC_MIN_FLEX_PROD, double PERC_MAX_FLEX_PROD, string DOCNUM_ITMNUM, double VLR_ICMS_ST_SIMPLES, double VLR_ICMS_ST_NORMAL, 
            string CAMPO_TEXTO1, string CAMPO_TEXTO2, string CAMPO_TEXTO3, string CAMPO_TEXTO4, string CAMPO_TEXTO5)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // As in the first overload, VR_CUSTO_ATUAL and PERC_LUCRO are literal 0 and
                    // OBS, PER_COMISSAO, VLR_MIN and VR_VENDA_ANTERIOR are NULL.
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO_ITEM (COD_EMP,COD_LSTPRC,COD_PROD,VR_VENDA,VR_CUSTO_ATUAL,PERC_LUCRO,ATIVO,OBS,DESTAQUE,DESCONTO_MAXIMO,PER_COMISSAO,VLR_MIN,VR_VENDA_ANTERIOR,PERC_DESC_FLEX,DT_INI_VALIDADE,DT_FIM_VALIDADE,PERC_MIN_FLEX_PROD,PERC_MAX_FLEX_PROD,VLR_ST_UNIT_PDA,DOCNUM_ITMNUM,VLR_ICMS_ST_SIMPLES,VLR_ICMS_ST_NORMAL,CAMPO_TEXTO1,CAMPO_TEXTO2,CAMPO_TEXTO3,CAMPO_TEXTO4,CAMPO_TEXTO5) VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_PROD,ISNULL(@PVR_VENDA,0.0),0,0,@PATIVO,NULL,@PDESTAQUE,@PDESCONTO_MAXIMO,NULL,NULL,NULL,@PPERC_DESC_FLEX,@PDT_INI_VALIDADE,@PDT_FIM_VALIDADE,@PPERC_MIN_FLEX_PROD,@PPERC_MAX_FLEX_PROD,@PVLR_ST_UNIT_PDA,@PDOCNUM_ITMNUM,@PVLR_ICMS_ST_SIMPLES,@PVLR_ICMS_ST_NORMAL,@PCAMPO_TEXTO1,@PCAMPO_TEXTO2,@PCAMPO_TEXTO3,@PCAMPO_TEXTO4,@PCAMPO_TEXTO5)");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", 0);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PDESTAQUE", DESTAQUE, 1);
                    vTabela.AddParametro("@PDESCONTO_MAXIMO", DESCONTO_MAXIMO);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);
                    vTabela.AddParametro("@PDT_INI_VALIDADE", DT_INI_VALIDADE, 10);
                    vTabela.AddParametro("@PDT_FIM_VALIDADE", DT_FIM_VALIDADE, 10);
                    vTabela.AddParametro("@PPERC_MIN_FLEX_PROD", PERC_MIN_FLEX_PROD);
                    vTabela.AddParametro("@PPERC_MAX_FLEX_PROD", PERC_MAX_FLEX_PROD);
                    vTabela.AddParametro("@PVLR_ST_UNIT_PDA", VLR_ST_UNIT_PDA);
                    vTabela.AddParametro("@PDOCNUM_ITMNUM", DOCNUM_ITMNUM, 16);
                    vTabela.AddParametro("@PVLR_ICMS_ST_SIMPLES", VLR_ICMS_ST_SIMPLES);
                    vTabela.AddParametro("@PVLR_ICMS_ST_NORMAL", VLR_ICMS_ST_NORMAL);

                    vTabela.AddParametro("@PCAMPO_TEXTO1", CAMPO_TEXTO1, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO2", CAMPO_TEXTO2, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO3", CAMPO_TEXTO3, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO4", CAMPO_TEXTO4, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO5", CAMPO_TEXTO5, 50);

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Insert : ERRO ao incluir Lista de Precos Item : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Updates an item only when company, list, product and both stored integration codes all
        /// equal the arguments; a row whose COD_ATIV_INTEGRACAO or COD_DIV_INTEGRACAO differs or is
        /// NULL is not touched, since NULL never compares equal in SQL. ATIVO is forced to 'S', and
        /// DESTAQUE and CAMPO_TEXTO1 keep their stored values.
        /// </summary>
        public static void UpdateListaPrecoItem(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, double DESCONTO_MAXIMO, string COD_ATIV_INTEGRACAO, string COD_DIV_INTEGRACAO, double PERC_DESC_FLEX, double VLR_ST_UNIT_PDA, string DT_INI_VALIDADE, string DT_FIM_VALIDADE, double PERC_MIN_FLEX_PROD, double PERC_MAX_FLEX_PROD, string DOCNUM_ITMNUM, double VLR_ICMS_ST_SIMPLES, double VLR_ICMS_ST_NORMAL, double ALI_ICMS, string CAMPO_TEXTO2, string CAMPO_TEXTO3, string CAMPO_TEXTO4, string CAMPO_TEXTO5 )
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // This method does not check validity dates itself: DT_INI_VALIDADE and
                    // DT_FIM_VALIDADE are overwritten as given, and the date comparison lives in
                    // GetListaItem.
                    Comando vTabela = new Comando(vBanco, "UPDATE VD_LISTAPRECO_ITEM SET VR_VENDA = ISNULL(@PVR_VENDA,0), VR_CUSTO_ATUAL = ISNULL(@PVR_CUSTO_ATUAL, 0), DESCONTO_MAXIMO = @PDESCONTO_MAXIMO, PERC_DESC_FLEX = @PPERC_DESC_FLEX, DT_INI_VALIDADE = @PDT_INI_VALIDADE, DT_FIM_VALIDADE = @PDT_FIM_VALIDADE, ATIVO = 'S', PERC_MIN_FLEX_PROD = @PPERC_MIN_FLEX_PROD, PERC_MAX_FLEX_PROD = @PPERC_MAX_FLEX_PROD, VLR_ST_UNIT_PDA = @PVLR_ST_UNIT_PDA, DOCNUM_ITMNUM = @PDOCNUM_ITMNUM, VLR_ICMS_ST_SIMPLES = @PVLR_ICMS_ST_SIMPLES, VLR_ICMS_ST_NORMAL = @PVLR_ICMS_ST_NORMAL, ALI_ICMS = @PALI_ICMS, CAMPO_TEXTO2 = @PCAMPO_TEXTO2, CAMPO_TEXTO3 = @PCAMPO_TEXTO3, CAMPO_TEXTO4 = @PCAMPO_TEXTO4, CAMPO_TEXTO5 = @PCAMPO_TEXTO5 WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_ATIV_INTEGRACAO = @PCOD_ATIV_INTEGRACAO AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_PROD = @PCOD_PROD");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", VR_CUSTO_ATUAL);
                    vTabela.AddParametro("@PDESCONTO_MAXIMO", DESCONTO_MAXIMO);
                    // The two integration codes are bound for the WHERE clause only; neither
                    // column is changed by this update.
                    vTabela.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);
                    vTabela.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 50);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);
                    vTabela.AddParametro("@PDT_INI_VALIDADE", DT_INI_VALIDADE, 10);
                    vTabela.AddParametro("@PDT_FIM_VALIDADE", DT_FIM_VALIDADE, 10);
                    vTabela.AddParametro("@PPERC_MIN_FLEX_PROD", PERC_MIN_FLEX_PROD);
                    vTabela.AddParametro("@PPERC_MAX_FLEX_PROD", PERC_MAX_FLEX_PROD);
                    vTabela.AddParametro("@PVLR_ST_UNIT_PDA", VLR_ST_UNIT_PDA);
                    vTabela.AddParametro("@PDOCNUM_ITMNUM", DOCNUM_ITMNUM, 16);
                    vTabela.AddParametro("@PVLR_ICMS_ST_SIMPLES", VLR_ICMS_ST_SIMPLES);
                    vTabela.AddParametro("@PVLR_ICMS_ST_NORMAL", VLR_ICMS_ST_NORMAL);

                    vTabela.AddParametro("@PALI_ICMS", ALI_ICMS);

                    vTabela.AddParametro("@PCAMPO_TEXTO2", CAMPO_TEXTO2, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO3", CAMPO_TEXTO3, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO4", CAMPO_TEXTO4, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO5", CAMPO_TEXTO5, 50);

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Update : ERRO Update Lista de Preco Item : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Keyed only on company, list and product; writes ATIVO and DESTAQUE from the arguments
        /// and all five CAMPO_TEXTO fields, and leaves the integration codes and ALI_ICMS as
        /// stored. The overloads first differ at the seventh parameter, a string here and a double
        /// in the first one.
        /// </summary>
        public static void UpdateListaPrecoItem(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, string ATIVO, string DESTAQUE, double DESCONTO_MAXIMO, double PERC_DESC_FLEX, double VLR_ST_UNIT_PDA, string DT_INI_VALIDADE, string DT_FIM_VALIDADE, 
            double PERC_MIN_FLEX_PROD, double PERC_MAX_FLEX_PROD, string DOCNUM_ITMNUM, double VLR_ICMS_ST_SIMPLES, double VLR_ICMS_ST_NORMAL, 
            string CAMPO_TEXTO1, string CAMPO_TEXTO2, string CAMPO_TEXTO3, string CAMPO_TEXTO4, string CAMPO_TEXTO5)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // With this key, every row for the product in the list is updated whatever its
                    // integration codes, unlike the first overload.
                    Comando vTabela = new Comando(vBanco, "UPDATE VD_LISTAPRECO_ITEM SET VR_VENDA = ISNULL(@PVR_VENDA, 0.0), VR_CUSTO_ATUAL = ISNULL(@PVR_CUSTO_ATUAL, 0.0), ATIVO = @PATIVO, DESTAQUE = @PDESTAQUE, DESCONTO_MAXIMO = @PDESCONTO_MAXIMO, PERC_DESC_FLEX = @PPERC_DESC_FLEX, DT_INI_VALIDADE = @PDT_INI_VALIDADE, DT_FIM_VALIDADE = @PDT_FIM_VALIDADE, PERC_MIN_FLEX_PROD = @PPERC_MIN_FLEX_PROD, PERC_MAX_FLEX_PROD = @PPERC_MAX_FLEX_PROD, VLR_ST_UNIT_PDA = @PVLR_ST_UNIT_PDA, DOCNUM_ITMNUM = @PDOCNUM_ITMNUM, VLR_ICMS_ST_SIMPLES = @PVLR_ICMS_ST_SIMPLES, VLR_ICMS_ST_NORMAL = @PVLR_ICMS_ST_NORMAL, CAMPO_TEXTO1 = @PCAMPO_TEXTO1, CAMPO_TEXTO2 = @PCAMPO_TEXTO2, CAMPO_TEXTO3 = @PCAMPO_TEXTO3, CAMPO_TEXTO4 = @PCAMPO_TEXTO4, CAMPO_TEXTO5 = @PCAMPO_TEXTO5 WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_PROD = @PCOD_PROD");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", VR_CUSTO_ATUAL);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PDESTAQUE", DESTAQUE, 1);
                    vTabela.AddParametro("@PDESCONTO_MAXIMO", DESCONTO_MAXIMO);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);
                    vTabela.AddParametro("@PDT_INI_VALIDADE", DT_INI_VALIDADE, 10);
                    vTabela.AddParametro("@PDT_FIM_VALIDADE", DT_FIM_VALIDADE, 10);
                    vTabela.AddParametro("@PPERC_MIN_FLEX_PROD", PERC_MIN_FLEX_PROD);
                    vTabela.AddParametro("@PPERC_MAX_FLEX_PROD", PERC_MAX_FLEX_PROD);
                    vTabela.AddParametro("@PVLR_ST_UNIT_PDA", VLR_ST_UNIT_PDA);
                    vTabela.AddParametro("@PDOCNUM_ITMNUM", DOCNUM_ITMNUM, 16);
                    vTabela.AddParametro("@PVLR_ICMS_ST_SIMPLES", VLR_ICMS_ST_SIMPLES);
                    vTabela.AddParametro("@PVLR_ICMS_ST_NORMAL", VLR_ICMS_ST_NORMAL);
                    vTabela.AddParametro("@PCAMPO_TEXTO1", CAMPO_TEXTO1, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO2", CAMPO_TEXTO2, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO3", CAMPO_TEXTO3, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO4", CAMPO_TEXTO4, 50);
                    vTabela.AddParametro("@PCAMPO_TEXTO5", CAMPO_TEXTO5, 50);

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Update : ERRO Update Lista de Preco Item : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }

        /// <summary>
        /// Returns the DataSet produced by PRC_ECTRAY_GETPRECOLSTPRCPDR for one company and
        /// division; a null config fails inside the try when its list code is read and is rethrown
        /// like any other error.
        /// </summary>
        public static System.Data.DataSet GetPrecosProdutoEC(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // The list code comes from config rather than from the arguments, so every
                    // call prices products from that single configured list.
                    Comando vTabela = new Comando(vBanco, "PRC_ECTRAY_GETPRECOLSTPRCPDR");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_DIV", COD_DIV);
                    vTabela.AddParametro("@PCOD_LSTPRC", config.COD_LSTPRC_PDR, 10);

                    ds = (System.Data.DataSet)vTabela.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception exc)
            {
                ds = null;
                // Failures are rethrown as a plain Exception whose message embeds the original
                // text; the original exception object is not attached, so callers receive only its
                // message.
                throw new System.Exception("Get: Erro ao executar GetPrecosProdutoEC. Msg. Orig.: " + exc.Message.ToString());
            }

            return ds;
        }

        //aceita apenas nomes de coluna simples
        private static bool NomeColunaValido(string pNome)
        {
            // Accepts a letter or underscore followed by letters, digits or underscores: "COD_X"
            // or "_X1" pass, while "COD X", "1COD", "A.B" and an empty or null string fail. The
            // check matters because the name is concatenated into SQL text, where a parameter
            // cannot stand for a column; it does not check that the column exists, so an unknown
            // but well-formed name fails only when the statement runs.
            return !string.IsNullOrEmpty(pNome) && System.Text.RegularExpressions.Regex.IsMatch(pNome, "^[A-Za-z_][A-Za-z0-9_]*$");
        }

        //retorna COD_LSTPRC se existe a lista preco com algum campo Integ. preenchido
        public static string GetExistsListaPrecoIntegra(string COD_EMP, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            // Returns the first matching list code as text, or an empty string when no list of the
            // company holds the given value in the named column.
            string vretorno = "";

            // Thrown outside any try, so the caller receives the ArgumentException; this method
            // has no catch at all, and database errors propagate too.
            if (!NomeColunaValido(NOME_CAMPO_INTEGRACAO))
                throw new System.ArgumentException("Nome de campo de integração inválido.", "NOME_CAMPO_INTEGRACAO");

            using (Conexao vBanco = new Conexao())
            {
                Comando vTabela = new Comando(vBanco, "SELECT COD_LSTPRC FROM VD_LISTAPRECO WHERE COD_EMP = @PCOD_EMP AND " + NOME_CAMPO_INTEGRACAO + " = @PVALOR_CAMPO_INTEGRACAO");
                // COD_EMP arrives as a string here and is bound as text of up to ten characters,
                // while the other methods bind an int.
                vTabela.AddParametro("@PCOD_EMP", COD_EMP, 10);
                vTabela.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);

                System.Data.IDataReader vRetornoBD = (System.Data.IDataReader)vTabela.ExecutaQuery(ReturnType.Select);

                if (vRetornoBD.Read())
                {
                    // Only the first row is read; if several lists share the value, which code
                    // comes back depends on the order the database returns them in, since the
                    // query has no ORDER BY.
                    vretorno = vRetornoBD[0].ToString();
                }
                else
                {
                    vretorno = "";
                }

                // The reader is closed explicitly before the using block disposes the connection.
                vRetornoBD.Close();
            }

            return vretorno;
        }
        //seta campo Integra (Linha, Categoria, Fabricante, Marca) na tabela VD_LISTAPRECO
        public static void InsertListaPrecoIntegra(int ID_JOB, int COD_EMP, string COD_LSTPRC, string DESCRICAO, string ATIVO, string ABREVIACAO, string DT_VIGENCIA_INICIO, string DT_VIGENCIA_FINAL, string HAB_INC_AUTPROD, double PERCREAJUSTEPADRAO, double PERCDESCONTOMAXIMO, double PERCCOMISSAO, string HAB_LST_PDA, string ATUALIZA_PRODUTOS, string TIPO_ALTERACAO, string NOME_COLUNA_INTEGRA, string VALOR_COLUNA_INTEGRA)
        {
            // Inserts a list header plus one extra column named by NOME_COLUNA_INTEGRA and set to
            // VALOR_COLUNA_INTEGRA. Unlike InsertListaPreco, COD_FIL_PDR is not in the column
            // list, and TIPO_ALTERACAO arrives already as a string.
            try
            {
                // The name check sits inside the try, so an invalid name does not reach the
                // caller: the catch logs it with TIPO "E" and nothing is inserted.
                if (!NomeColunaValido(NOME_COLUNA_INTEGRA))
                    throw new System.ArgumentException("Nome de coluna de integração inválido.", "NOME_COLUNA_INTEGRA");

                using (Conexao vBanco = new Conexao())
                {
                    // The validated name is spliced into the column list, while its value still
                    // travels as a parameter of up to fifty characters.
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO (COD_EMP, COD_LSTPRC, DESCRICAO, ATIVO, ABREVIACAO, DT_VIGENCIA_INICIO, DT_VIGENCIA_FINAL, HAB_INC_AUTPROD, PERCREAJUSTEPADRAO, PERCDESCONTOMAXIMO, PERCCOMISSAO, HAB_LST_PDA, ATUALIZA_PRODUTOS, TIPO_ALTERACAO, " + NOME_COLUNA_INTEGRA + ") VALUES (@PCOD_EMP, @PCOD_LSTPRC, @PDESCRICAO, @PATIVO, @PABREVIACAO, @PDT_VIGENCIA_INICIO, @PDT_VIGENCIA_FINAL, @PHAB_INC_AUTPROD, @PPERCREAJUSTEPADRAO, @PPERCDESCONTOMAXIMO, @PPERCCOMISSAO, @PHAB_LST_PDA, @PATUALIZA_PRODUTOS, @PTIPO_ALTERACAO, @PVALOR_COLUNA_INTEGRA)");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDESCRICAO", DESCRICAO, 40, TamanhoString.Variavel);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PABREVIACAO", ABREVIACAO, 7, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDT_VIGENCIA_INICIO", DT_VIGENCIA_INICIO, 10);
                    vTabela.AddParametro("@PDT_VIGENCIA_FINAL", DT_VIGENCIA_FINAL, 10);
                    vTabela.AddParametro("@PHAB_INC_AUTPROD", HAB_INC_AUTPROD, 1);
                    vTabela.AddParametro("@PPERCREAJUSTEPADRAO", PERCREAJUSTEPADRAO);
                    vTabela.AddParametro("@PPERCDESCONTOMAXIMO", PERCDESCONTOMAXIMO);
                    vTabela.AddParametro("@PPERCCOMISSAO", PERCCOMISSAO);
                    vTabela.AddParametro("@PHAB_LST_PDA", HAB_LST_PDA, 1);
                    vTabela.AddParametro("@PATUALIZA_PRODUTOS", ATUALIZA_PRODUTOS, 1);
                    vTabela.AddParametro("@PTIPO_ALTERACAO", TIPO_ALTERACAO, 1);
                    vTabela.AddParametro("@PVALOR_COLUNA_INTEGRA", VALOR_COLUNA_INTEGRA, 50);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                // The log names the integration value rather than the list code.
                vJobLog.TEXTO_LOG = "insert : ERRO ao incluir Lista de Precos " + VALOR_COLUNA_INTEGRA + ". Msg. Orig.: " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        //atualiza campo Integra (Linha, Categoria, Fabricante, Marca) na tabela VD_LISTAPRECO
        public static void UpdateListaPrecoIntegra(int ID_JOB, int COD_EMP, string COD_LSTPRC, string DESCRICAO, string ATIVO, string ABREVIACAO, string DT_VIGENCIA_INICIO, string DT_VIGENCIA_FINAL, string NOME_COLUNA_INTEGRA, string VALOR_COLUNA_INTEGRA)
        {
            // Changes description, status, abbreviation and validity dates of a list only when the
            // named integration column already holds VALOR_COLUNA_INTEGRA; the integration column
            // itself is never changed. If the stored value differs, no row matches and nothing is
            // logged.
            try
            {
                // As in the insert, an invalid name is logged here rather than thrown to the
                // caller.
                if (!NomeColunaValido(NOME_COLUNA_INTEGRA))
                    throw new System.ArgumentException("Nome de coluna de integração inválido.", "NOME_COLUNA_INTEGRA");

                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, "UPDATE VD_LISTAPRECO SET DESCRICAO = @PDESCRICAO, ATIVO = @PATIVO, ABREVIACAO = @PABREVIACAO, DT_VIGENCIA_INICIO = @PDT_VIGENCIA_INICIO, DT_VIGENCIA_FINAL = @PDT_VIGENCIA_FINAL WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND " + NOME_COLUNA_INTEGRA + " = @PVALOR_COLUNA_INTEGRA");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDESCRICAO", DESCRICAO, 40, TamanhoString.Variavel);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PABREVIACAO", ABREVIACAO, 7, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDT_VIGENCIA_INICIO", DT_VIGENCIA_INICIO, 10);
                    vTabela.AddParametro("@PDT_VIGENCIA_FINAL", DT_VIGENCIA_FINAL, 10);
                    vTabela.AddParametro("@PVALOR_COLUNA_INTEGRA", VALOR_COLUNA_INTEGRA, 50);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Update : ERRO Update Lista de Preços " + VALOR_COLUNA_INTEGRA + ". Msg. Orig.: " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts a list header with COD_DIV stored in COD_FIL_PDR, where InsertListaPreco writes
        /// NULL and InsertListaPrecoIntegra leaves the column out.
        /// </summary>
        public static void InsertListaPrecoPDV(int ID_JOB, int COD_EMP, int COD_DIV, string COD_LSTPRC, string DESCRICAO, string ATIVO, string ABREVIACAO, string DT_VIGENCIA_INICIO, string DT_VIGENCIA_FINAL, string HAB_INC_AUTPROD, double PERCREAJUSTEPADRAO, double PERCDESCONTOMAXIMO, double PERCCOMISSAO, string HAB_LST_PDA, string ATUALIZA_PRODUTOS, int TIPO_ALTERACAO)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO (COD_EMP,COD_LSTPRC,COD_FIL_PDR,DESCRICAO,ATIVO,ABREVIACAO,DT_VIGENCIA_INICIO,DT_VIGENCIA_FINAL,HAB_INC_AUTPROD,PERCREAJUSTEPADRAO,PERCDESCONTOMAXIMO,PERCCOMISSAO,HAB_LST_PDA,ATUALIZA_PRODUTOS,TIPO_ALTERACAO) VALUES (@PCOD_EMP,@PCOD_LSTPRC,@PCOD_DIV,@PDESCRICAO,@PATIVO,@PABREVIACAO,@PDT_VIGENCIA_INICIO,@PDT_VIGENCIA_FINAL,@PHAB_INC_AUTPROD,@PPERCREAJUSTEPADRAO,@PPERCDESCONTOMAXIMO,@PPERCCOMISSAO,@PHAB_LST_PDA,@PATUALIZA_PRODUTOS,@PTIPO_ALTERACAO)");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10, TamanhoString.Variavel);
                    vTabela.AddParametro("@PCOD_DIV", COD_DIV);
                    vTabela.AddParametro("@PDESCRICAO", DESCRICAO, 40, TamanhoString.Variavel);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PABREVIACAO", ABREVIACAO, 7, TamanhoString.Variavel);
                    vTabela.AddParametro("@PDT_VIGENCIA_INICIO", DT_VIGENCIA_INICIO, 10);
                    vTabela.AddParametro("@PDT_VIGENCIA_FINAL", DT_VIGENCIA_FINAL, 10);
                    vTabela.AddParametro("@PHAB_INC_AUTPROD", HAB_INC_AUTPROD, 1);
                    vTabela.AddParametro("@PPERCREAJUSTEPADRAO", PERCREAJUSTEPADRAO);
                    vTabela.AddParametro("@PPERCDESCONTOMAXIMO", PERCDESCONTOMAXIMO);
                    vTabela.AddParametro("@PPERCCOMISSAO", PERCCOMISSAO);
                    vTabela.AddParametro("@PHAB_LST_PDA", HAB_LST_PDA, 1);
                    vTabela.AddParametro("@PATUALIZA_PRODUTOS", ATUALIZA_PRODUTOS, 1);
                    vTabela.AddParametro("@PTIPO_ALTERACAO", TIPO_ALTERACAO);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "insert : ERRO ao incluir Lista de Precos : " + exc.Message;
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
        /// <summary>
        /// Inserts one item taking cost, profit, OBS, DESTAQUE and PER_COMISSAO from the caller
        /// instead of fixed values; unlike the other item inserts, it rethrows failures instead of
        /// logging them, so the caller must catch.
        /// </summary>
        public static void InsertListaPrecoItemPDV(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, double PERC_LUCRO, string ATIVO, string OBS, string DESTAQUE, double DESCONTO_MAXIMO, double PER_COMISSAO, string COD_DIV_INTEGRACAO, double PERC_DESC_FLEX, string DT_INI_VALIDADE, string DT_FIM_VALIDADE, double PERC_MIN_FLEX_PROD, double PERC_MAX_FLEX_PROD)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // VR_VENDA, VR_CUSTO_ATUAL and PERC_LUCRO fall back to 0.0 through ISNULL if
                    // bound as a database null; the tax, DOCNUM_ITMNUM and CAMPO_TEXTO columns are
                    // not listed and take the table's default or NULL.
                    Comando vTabela = new Comando(vBanco, "INSERT INTO VD_LISTAPRECO_ITEM (COD_EMP, COD_LSTPRC, COD_PROD, VR_VENDA, VR_CUSTO_ATUAL, PERC_LUCRO, ATIVO, OBS,DESTAQUE, DESCONTO_MAXIMO, PER_COMISSAO, COD_DIV_INTEGRACAO, PERC_DESC_FLEX, DT_INI_VALIDADE, DT_FIM_VALIDADE, PERC_MIN_FLEX_PROD, PERC_MAX_FLEX_PROD) VALUES (@PCOD_EMP, @PCOD_LSTPRC, @PCOD_PROD, ISNULL(@PVR_VENDA,0.0), ISNULL(@PVR_CUSTO_ATUAL,0.0), ISNULL(@PPERC_LUCRO,0.0),@PATIVO, @POBS, @PDESTAQUE, @PDESCONTO_MAXIMO, @PPER_COMISSAO, @PCOD_DIV_INTEGRACAO, @PPERC_DESC_FLEX, @PDT_INI_VALIDADE, @PDT_FIM_VALIDADE, @PPERC_MIN_FLEX_PROD, @PPERC_MAX_FLEX_PROD)");

                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", VR_CUSTO_ATUAL);
                    vTabela.AddParametro("@PPERC_LUCRO", PERC_LUCRO);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@POBS", OBS, 250);
                    vTabela.AddParametro("@PDESTAQUE", DESTAQUE, 1);
                    vTabela.AddParametro("@PDESCONTO_MAXIMO", DESCONTO_MAXIMO);
                    vTabela.AddParametro("@PPER_COMISSAO", PER_COMISSAO);
                    vTabela.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);
                    vTabela.AddParametro("@PDT_INI_VALIDADE", DT_INI_VALIDADE, 10);
                    vTabela.AddParametro("@PDT_FIM_VALIDADE", DT_FIM_VALIDADE, 10);
                    vTabela.AddParametro("@PPERC_MIN_FLEX_PROD", PERC_MIN_FLEX_PROD);
                    vTabela.AddParametro("@PPERC_MAX_FLEX_PROD", PERC_MAX_FLEX_PROD);                    

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                // The new exception carries only the original message, not the exception object.
                throw new System.Exception("Insert : ERRO ao incluir Lista de Precos Item : " + exc.Message);
            }
        }
        /// <summary>
        /// Updates price, cost, status and flexible discount of an item, matching also on
        /// COD_DIV_INTEGRACAO, so only rows whose stored branch code equals the argument change.
        /// </summary>
        public static void UpdateListaPrecoItemPDV(int ID_JOB, int COD_EMP, string COD_LSTPRC, int COD_PROD, double VR_VENDA, double VR_CUSTO_ATUAL, string ATIVO, string COD_DIV_INTEGRACAO, double PERC_DESC_FLEX)
        {
            try
            {
                using (Conexao vBanco = new Conexao())
                {
                    // PERC_DESC_FLEX is wrapped in ISNULL like the prices, so a database null
                    // would be stored as 0.0.
                    Comando vTabela = new Comando(vBanco, "UPDATE VD_LISTAPRECO_ITEM SET VR_VENDA = ISNULL(@PVR_VENDA, 0.0), VR_CUSTO_ATUAL = ISNULL(@PVR_CUSTO_ATUAL, 0.0), ATIVO = @PATIVO, PERC_DESC_FLEX = ISNULL(@PPERC_DESC_FLEX, 0.0) WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_PROD = @PCOD_PROD");
                    vTabela.AddParametro("@PCOD_EMP", COD_EMP);
                    vTabela.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    vTabela.AddParametro("@PCOD_PROD", COD_PROD);
                    vTabela.AddParametro("@PVR_VENDA", VR_VENDA);
                    vTabela.AddParametro("@PVR_CUSTO_ATUAL", VR_CUSTO_ATUAL);
                    vTabela.AddParametro("@PATIVO", ATIVO, 1);
                    vTabela.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 50);
                    vTabela.AddParametro("@PPERC_DESC_FLEX", PERC_DESC_FLEX);

                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                // The rethrown message includes branch, list, product and sale price so the
                // caller's log can identify the row.
                throw new System.Exception("Erro : Atualizar Lista de Preco Item PDV: Filial " + COD_DIV_INTEGRACAO + " - Cod.Lst.Prc. " + COD_LSTPRC + " - Prod. " + COD_PROD.ToString() + " - Vlr.Venda " + VR_VENDA.ToString() + ". Msg. Orig.: " + exc.Message);
            }
        }
        /// <summary>
        /// Queues one gondola label row in AFVC_LOTE_ETIQUETASGOND_TEMPLATE by sending a single SQL
        /// batch assembled in vCmd. With pTIPO_CTRL 1 the batch inserts only when the product's
        /// stored VR_VENDA in the list differs from pVR_VENDA_IMP; any other value inserts
        /// unconditionally. Errors are logged under pID_JOB with all input values.
        /// </summary>
        public static void CtrlEtiquetasGondolaImp(int pID_JOB, int pTIPO_CTRL, int pCOD_EMP, string pCOD_LOTE, int pCOD_DIV, int pCOD_PROD, 
            string pORIGEM, string pORIGEM_DESC, string pCOD_LSTPRC, double pVR_VENDA_IMP)
        {
            string vCmd = "";
            
            try
            {
                // Opens an IF ... BEGIN that wraps the sequence calculation and the insert; e.g.
                // stored price 9.90 with pVR_VENDA_IMP 9.90 skips the insert, while 10.50 inserts.
                // If the product has no row in the list, the subquery yields NULL, the comparison
                // is not true and nothing is inserted.
                if (pTIPO_CTRL == 1)//IMPEDIR GRAVAR REGISTRO SE VLR. VENDA SE IGUAL O JÁ ESTIPULADO NA LST.PRC.
                {
                    vCmd += "IF (SELECT VR_VENDA FROM VD_LISTAPRECO_ITEM WHERE COD_EMP = @PCOD_EMP AND COD_LSTPRC = @PCOD_LSTPRC AND COD_PROD = @PCOD_PROD) <> @PVR_VENDA_IMP BEGIN ";
                }

                vCmd += "DECLARE @VSEQ INT; ";
                // SEQ is the highest SEQ already in this company's lot plus one, and 1 for an
                // empty lot; e.g. a lot holding SEQ 1, 2 and 3 gets 4. It is computed in the same
                // batch just before the insert.
                vCmd += "SET @VSEQ = (SELECT ISNULL((SELECT MAX(SEQ) FROM AFVC_LOTE_ETIQUETASGOND_TEMPLATE WHERE COD_EMP = @PCOD_EMP AND COD_LOTE = @PCOD_LOTE),0) + 1); ";

                // Stamps the row with the server's GETDATE() and with a fixed registration user
                // code and name rather than values from the caller.
                vCmd += "INSERT INTO AFVC_LOTE_ETIQUETASGOND_TEMPLATE(COD_EMP, COD_LOTE, SEQ, COD_DIV, COD_PROD, ORIGEM, ORIGEM_DESC, COD_LSTPRC, VR_VENDA_IMP, CADASTRO_DT_HORA,CADASTRO_USUARIO_COD,CADASTRO_USUARIO_NOME) VALUES (@PCOD_EMP, @PCOD_LOTE, @VSEQ, @PCOD_DIV, @PCOD_PROD, @PORIGEM, @PORIGEM_DESC, @PCOD_LSTPRC, @PVR_VENDA_IMP, GETDATE(), 2, 'RENRODOR'); ";

                // Closes the BEGIN opened above; both checks on pTIPO_CTRL must stay identical, or
                // the batch would have an unmatched BEGIN or END and fail to parse.
                if (pTIPO_CTRL == 1)//IMPEDIR GRAVAR REGISTRO SE VLR. VENDA SE IGUAL O JÁ ESTIPULADO NA LST.PRC.
                {
                    vCmd += "END ";
                }

                // All eight parameters are bound in both modes; with pTIPO_CTRL 1 the same
                // @PVR_VENDA_IMP serves both the comparison and the inserted value.
                using (Conexao vBanco = new Conexao())
                {
                    Comando vTabela = new Comando(vBanco, vCmd);
                    vTabela.AddParametro("@PCOD_EMP", pCOD_EMP);
                    vTabela.AddParametro("@PCOD_LOTE", pCOD_LOTE, 11);
                    vTabela.AddParametro("@PCOD_DIV", pCOD_DIV);
                    vTabela.AddParametro("@PCOD_PROD", pCOD_PROD);
                    vTabela.AddParametro("@PORIGEM", pORIGEM, 1);
                    vTabela.AddParametro("@PORIGEM_DESC", pORIGEM_DESC, 50);
                    vTabela.AddParametro("@PCOD_LSTPRC", pCOD_LSTPRC, 10);
                    vTabela.AddParametro("@PVR_VENDA_IMP", pVR_VENDA_IMP);
                    vTabela.ExecutaNonQuery();
                }
            }
            catch (Exception exc)
            {
                // The log lists control type, lot, branch, product, list and price; ID_PDA is set
                // to an empty string here rather than null.
                JobLog vJobLog = new JobLog();
                vJobLog.ID_JOB = pID_JOB;
                vJobLog.ID_PDA = "";
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.TEXTO_LOG = "Erro: Erro ao gerar registro de Impressão de Etiqueta Gôndola! Dados: Tipo Controle " + pTIPO_CTRL.ToString() + " - Cód. Lote " + pCOD_LOTE + " - Filial " + pCOD_DIV.ToString() + " - Produto " + pCOD_PROD.ToString() + " - Cód. Lista Preço " + pCOD_LSTPRC + " - Vlr. Venda " + pVR_VENDA_IMP.ToString() + " - Msg. Orig.: " + exc.Message;
                vJobLog.Inserir();
            }
        }
    }
}
