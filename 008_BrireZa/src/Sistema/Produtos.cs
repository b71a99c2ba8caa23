/*
 * Reads and writes the product catalogue tables (products, packaging, kits, brands, status, branch
 * stock, supplier links, units, manufacturers) and passes product result sets on for handheld
 * devices. Each public method opens its own Conexao in a using block, builds a Comando from SQL
 * text or a procedure name, binds named parameters and runs it, so calls share no state. Methods
 * that take an XmlTextWriter hand the procedure's DataSet to Segmento.AtribuiDataSet under a fixed
 * segment name. Most methods catch failures and record them through JobLog; the e-commerce and
 * barcode lookups rethrow a wrapped message, and the two existence checks return false.
 */
using System;
using System.Linq;
using CSB;
using CAD_MSSQL;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Web;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Every member is static, so callers use the class without an instance and nothing is cached
    /// between calls; each call pays for its own connection.
    /// </summary>
    public class Produtos
    {

        /// <summary>
        /// Turns a caller-supplied column name into one bracket-delimited SQL Server identifier.
        /// Each ']' is doubled so the text cannot close the brackets early, and null becomes the
        /// empty name "[]". For example, ABC becomes [ABC] and AB]C becomes [AB]]C]. Column names
        /// cannot be bound as parameters, so the integration methods splice this result into their
        /// SQL text instead.
        /// </summary>
        private static string ColunaSegura(string NOME_COLUNA)
        {
            // Replace runs before the brackets are added; doing it after would also double the
            // closing bracket added here and break the identifier.
            return "[" + (NOME_COLUNA ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns the COD_PROD of the row matching company and product code, so it works as an
        /// existence check: the result equals COD_PROD when the row exists. A missing row and a
        /// failed query both give 0, and only the job log tells them apart. Example: company 1 with
        /// product 55 stored returns 55; with no such row it returns 0.
        /// </summary>
        public static int GetProduto(int ID_JOB, int COD_EMP, int COD_PROD)
        {
            int iRetorno;

            try
            {
                // The using block disposes the connection when the block ends, including when an
                // exception leaves it for the catch below.
                using (Conexao objConecta = new Conexao())
                {
                    // Both keys are bound as parameters rather than concatenated into the SQL
                    // text.
                    Comando objComm = new Comando(objConecta, "SELECT COD_PROD FROM CE_PRODUTOS WHERE COD_EMP = @PCOD_EMP AND COD_PROD = @PCOD_PROD");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    // The reader is consumed inside the using block, while its connection is still
                    // open.
                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    // Only the first row is read; the pair COD_EMP and COD_PROD is expected to
                    // pick out one product.
                    if (objDados.Read())
                        iRetorno = Converter.DataReaderToVar<Int32>(objDados, 0, DbType.Int32);
                    else
                        iRetorno = 0;
                }
            }
            catch (Exception e)
            {
                // The fallback value is set before logging, so a failed query returns 0 exactly
                // like a missing product.
                iRetorno = 0;
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // The original exception message is kept in the log text; the exception itself is
                // not rethrown.
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetProduto. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                // TIPO "E" and TEMPO_DURACAO "0" are the values every logging catch in this class
                // writes; ID_PDA stays null because no device id is passed to this lookup.
                objLog.TIPO = "E";
                objLog.Inserir();
            }

            return iRetorno;
        }

        /// <summary>
        /// Looks a product up by an integration code held in a column whose name the caller
        /// chooses, and returns its COD_PROD as text. The column name goes through ColunaSegura,
        /// the code value is bound with size 30. A missing row and a failure both return "0".
        /// Example: column ABC holding X12 on a product with COD_PROD 7 returns "7".
        /// </summary>
        public static string GetProduto(int ID_JOB, int COD_EMP, string NOME_COLUNA_INTEGRA, string COD_PROD_INTEGRA)
        {
            string sRetorno;

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The column name cannot be a parameter, so it is quoted and concatenated; a
                    // name that matches no column makes the query fail, and the catch then returns
                    // "0".
                    Comando objComm = new Comando(objConecta, 
                        "SELECT COD_PROD FROM CE_PRODUTOS WHERE COD_EMP = @PCOD_EMP AND " +
                        ColunaSegura(NOME_COLUNA_INTEGRA) + " = @PCOD_PROD");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The integration code is bound with size 30, the same size the other lookups
                    // in this class use for integration product codes.
                    objComm.AddParametro("@PCOD_PROD", COD_PROD_INTEGRA, 30);

                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    // COD_PROD is read through the String conversion, so the numeric code reaches
                    // the caller as text.
                    if (objDados.Read())
                        sRetorno = Converter.DataReaderToVar<String>(objDados, 0, DbType.String);
                    else
                        sRetorno = "0";
                }
            }
            catch (Exception e)
            {
                // "0" rather than null is returned on failure, so callers comparing with "0" treat
                // errors and misses the same way.
                sRetorno = "0";
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetProduto. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }

            return sRetorno;
        }

        // ** ATENDIMENTO PDA ** //
        public static void GetProdutos(int COD_EMP, int COD_VEND, string PRODVINCLSTPRC, int COD_FIL, string DESC_PROD, string HAB_EMPENHO, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            // Builds the product list for a device and passes it on as the Produtos segment.
            // ParametrosEstoque is created before the try, so an exception from its constructor
            // reaches the caller instead of the job log.
            ParametrosEstoque pe = new ParametrosEstoque(COD_EMP);

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm;

                    // The SAP procedure takes priority whatever the stock parameters say; only for
                    // non-SAP companies does HAB_ESTOQUEEMPENHO matter.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                        objComm = new Comando(objConecta, "SP_ERP_CONSPDA_LISTAPRODUTOS_SAP");
                    else
                    {
                        // Exactly "N" selects the plain listing; any other value, including empty
                        // or null, selects the variant with committed stock. All three procedures
                        // receive the same six parameters below.
                        if (pe.HAB_ESTOQUEEMPENHO == "N")
                            objComm = new Comando(objConecta, "SP_ERP_CONSPDA_LISTAPRODUTOS");
                        else
                            objComm = new Comando(objConecta, "SP_ERP_CONSPDA_LISTAPRODUTOS_EMPENHO");
                    }

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PVENDEDOR", COD_VEND);
                    // PRODVINCLSTPRC is bound with size 1, so it carries a single-character flag.
                    objComm.AddParametro("@PPROD_VINCLSTPRC", PRODVINCLSTPRC, 1);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);
                    // The ready-delivery flag is fixed to "N" here, whereas GetEstoques passes the
                    // caller's value to the same non-SAP procedures.
                    objComm.AddParametro("@PHAB_PRONTAENTREGA", "N", 1);
                    // DESC_PROD is also bound with size 1, so it arrives as a one-character flag
                    // rather than a description text.
                    objComm.AddParametro("@PDESC_PROD", DESC_PROD, 1);

                    // The DataSet is passed on as returned; no rows are filtered here, unlike
                    // GetEstoques and the filial branch of GetEstoquesFilial.
                    Segmento.AtribuiDataSet("Produtos", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the caller continues building the
                // remaining segments even if this one is missing.
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetProdutos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                // Unlike the catalogue maintenance methods, the device id is recorded, which ties
                // the log entry to the requesting device.
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Sends the result of SP_PDA_CONSBONIFICACOES as the Bonificacoes segment. Only the
        /// company code is bound, so the result does not vary with seller or device; ID_PDA is used
        /// just for the error log.
        /// </summary>
        public static void GetBonificacoes(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "SP_PDA_CONSBONIFICACOES");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    // The DataSet is cast from the object returned by ExecutaStoredProc; a result
                    // of another type would throw here and be logged.
                    Segmento.AtribuiDataSet("Bonificacoes", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetBonificacoes. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Sends the result of SP_PDA_CONSDESCONTOS as the Descontos segment, with the same single
        /// company parameter and error handling as GetBonificacoes.
        /// </summary>
        public static void GetDescontos(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "SP_PDA_CONSDESCONTOS");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet("Descontos", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetDescontos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Produces the stock segment for a device from the same listing procedures as GetProdutos,
        /// but with no SAP branch and with the caller's HAB_PRONTAENTREGA. After the query it can
        /// drop rows with no stock before the Estoques segment is written, according to the
        /// company's PDAsConfig.
        /// </summary>
        public static void GetEstoques(int COD_EMP, int COD_VEND, string PROD_VINCLSTPRC, int COD_FIL, string HAB_PRONTAENTREGA, string DESC_PROD, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                // ParametrosEstoque and the later PDAsConfig are built inside the try, so a
                // failure in either is logged rather than thrown.
                ParametrosEstoque pe = new ParametrosEstoque(COD_EMP);
                Comando objComm;
                DataSet dsQuery;

                using (Conexao objConecta = new Conexao())
                {
                    // As in GetProdutos, exactly "N" picks the plain listing and any other value
                    // picks the committed-stock variant.
                    if (pe.HAB_ESTOQUEEMPENHO == "N")
                        objComm = new Comando(objConecta, "SP_ERP_CONSPDA_LISTAPRODUTOS");
                    else
                        objComm = new Comando(objConecta, "SP_ERP_CONSPDA_LISTAPRODUTOS_EMPENHO");                        

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PVENDEDOR", COD_VEND);
                    objComm.AddParametro("@PPROD_VINCLSTPRC", PROD_VINCLSTPRC, 1);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);
                    // This is the one parameter that differs from GetProdutos, where the same slot
                    // is fixed to "N".
                    objComm.AddParametro("@PHAB_PRONTAENTREGA", HAB_PRONTAENTREGA, 1);
                    objComm.AddParametro("@PDESC_PROD", DESC_PROD, 1);

                    // The DataSet is kept in a variable because its first table is edited before
                    // being passed on.
                    dsQuery = (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet);

                    // When the procedure returns no table, nothing is written for this segment:
                    // the segment call sits inside this check.
                    if (dsQuery.Tables.Count > 0)
                    {
                        // Read from PDAsConfig for the company on every call; no configuration is
                        // cached.
                        PDAsConfig pdasc = new PDAsConfig(COD_EMP);

                        // With SINC_PROD_NEGZERADO equal to "N", rows whose ESTOQUE is zero or
                        // negative are removed; any other value keeps them. Example: rows with
                        // ESTOQUE 5, 0 and -2 leave only the row with 5.
                        if (pdasc.SINC_PROD_NEGZERADO == "N")
                        {
                            // Select returns a separate array of matching rows, so deleting inside
                            // the loop does not alter the collection being iterated. The filter
                            // needs the first table to have an ESTOQUE column; otherwise Select
                            // throws and the catch logs it.
                            DataRow[] dr = dsQuery.Tables[0].Select("ESTOQUE <= 0");
                            foreach (DataRow row in dr)
                                row.Delete();

                            // Delete only marks rows as Deleted; AcceptChanges removes them from
                            // the table so they are not passed on with the segment.
                            dsQuery.Tables[0].AcceptChanges();
                        }

                        // The filtered DataSet object is the one handed over, so the row removal
                        // above is what the segment receives.
                        Segmento.AtribuiDataSet("Estoques", dsQuery, arqXML, ID_DATASETXML);
                    }

                    // Clear empties every table of the DataSet after the handover; it also runs
                    // when there were no tables, where it has nothing to do.
                    dsQuery.Clear();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetEstoques. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Sends per-branch stock as the Estoques_Filial segment. Under SAP integration a
        /// device-specific SAP procedure is used; otherwise a segment is produced only when
        /// HAB_SELECAO_FILIAL_ATEND is exactly "S", and for any other value the method writes
        /// nothing.
        /// </summary>
        public static void GetEstoquesFilial(int COD_EMP, string ID_PDA, int COD_FIL, string HAB_SELECAO_FILIAL_ATEND, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                Comando objComm;

                using (Conexao objConecta = new Conexao())
                {
                    // The SAP check comes first, so HAB_SELECAO_FILIAL_ATEND has no effect for
                    // SAP-integrated companies.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        objComm = new Comando(objConecta, "SP_PDA_CONSESTOQUEPORFILIAL_SAP");

                        objComm.AddParametro("@PCOD_EMP", COD_EMP);
                        // The device id is bound as a variable-length string with size 5, which
                        // makes both branches return data specific to the requesting device.
                        objComm.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Variavel);

                        Segmento.AtribuiDataSet("Estoques_Filial", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        // Comparison is case-sensitive: "s" counts as not enabled and produces no
                        // segment.
                        if (HAB_SELECAO_FILIAL_ATEND == "S")
                        {
                            objComm = new Comando(objConecta, "SP_PDA_CONSESTOQUEPORFILIAL_ATEND");

                            objComm.AddParametro("@PCOD_EMP", COD_EMP);                            
                            objComm.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Variavel);

                            // Only this branch filters rows; the SAP result above is passed on
                            // exactly as returned.
                            DataSet dsQuery = (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet);

                            // PDAsConfig is created only when a table came back, so an empty
                            // result skips the configuration read.
                            if (dsQuery.Tables.Count > 0)
                            {
                                PDAsConfig pdasc = new PDAsConfig(COD_EMP);

                                // Same rule as GetEstoques: "N" drops rows with ESTOQUE <= 0, and
                                // AcceptChanges then removes them from the table.
                                if (pdasc.SINC_PROD_NEGZERADO == "N")
                                {
                                    DataRow[] dr = dsQuery.Tables[0].Select("ESTOQUE <= 0");
                                    foreach (DataRow row in dr)
                                        row.Delete();

                                    dsQuery.Tables[0].AcceptChanges();
                                }
                            }

                            // Unlike GetEstoques, this call sits outside the table-count check, so
                            // it runs even when the procedure returned no table; the DataSet is
                            // also not cleared afterwards.
                            Segmento.AtribuiDataSet("Estoques_Filial", dsQuery, arqXML, ID_DATASETXML);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetEstoquesFilial. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Fills the EmbalagemProduto segment from one of two procedures chosen by
        /// PDAsConfig.IntegracaoSAP. A separate overload with the same name but a bool result
        /// checks CE_EMBALAGEMPRODUTO rows; the argument lists keep the two apart.
        /// </summary>
        public static void GetEmbalagemProdutos(int COD_EMP, int COD_VEND, string PRODVINCLSTPRC, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm;

                    // Both branches write the same segment name, so a device receives
                    // EmbalagemProduto under either integration mode, but its columns come from
                    // whichever procedure ran.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        objComm = new Comando(objConecta, "PRC_AFVC_GETEMBALAGEM_PROD");

                        objComm.AddParametro("@PCOD_EMP", COD_EMP);
                        // The SAP procedure names the seller parameter @PCOD_VEND, while the other
                        // procedure expects @PVENDEDOR; each name must match its own procedure.
                        objComm.AddParametro("@PCOD_VEND", COD_VEND);

                        Segmento.AtribuiDataSet("EmbalagemProduto", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                    else
                    {                        
                        objComm = new Comando(objConecta, "PRC_AFVC_UNIDADES_EXIB");

                        objComm.AddParametro("@PCOD_EMP", COD_EMP);
                        objComm.AddParametro("@PVENDEDOR", COD_VEND);
                        // Only the non-SAP procedure receives the one-character PRODVINCLSTPRC
                        // flag.
                        objComm.AddParametro("@PPROD_VINCLSTPRC", PRODVINCLSTPRC, 1);

                        Segmento.AtribuiDataSet("EmbalagemProduto", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetEmbalagemProdutos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Writes the Marcas segment only for SAP-integrated companies. For other companies a
        /// connection is opened and closed and no segment is written, with nothing logged.
        /// </summary>
        public static void GetMarcasProdutos(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm;

                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        // Company and seller are bound, so the brand list can differ per seller.
                        objComm = new Comando(objConecta, "PRC_AFVC_GETMARCASPRODUTO");

                        objComm.AddParametro("@PCOD_EMP", COD_EMP);
                        objComm.AddParametro("@PVENDEDOR", COD_VEND);

                        Segmento.AtribuiDataSet("Marcas", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetMarcasProdutos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_GETPRODUTOS_STATUS with no parameters, so every device receives the same
        /// StatusProd segment; ID_PDA appears only in the error log.
        /// </summary>
        public static void GetStatusProd(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_AFVC_GETPRODUTOS_STATUS");

                    Segmento.AtribuiDataSet("StatusProd", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusProd. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Like GetStatusProd, the procedure takes no parameters, so KitProdutos is the same
        /// whichever device asks and no company filter is applied here.
        /// </summary>
        public static void GetKitProdutos(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_AFVC_GETPRODUTOS_KIT");

                    Segmento.AtribuiDataSet("KitProdutos", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetKitProdutos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties CE_PRODUTOS for every company, since the DELETE has no WHERE clause. A failure
        /// is logged and the method returns normally, so the caller cannot tell from the call
        /// whether the table was cleared.
        /// </summary>
        public static void DeletaProdutos(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_PRODUTOS");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        public static void InsertProdutos(int ID_JOB, int COD_EMP, int COD_PROD, string COD_PROD_INTEGRACAO, string TIPO, string DESCRICAO, int CLASSE, int MARCA, int GRUPO,
            string COD_STATUS_PRODUTO, string PROCODBARPE, string ProCodBar, double PESO_BRUTO, string QTD_EMBALAGEM, string VOLUME, string OBS, string UNID, double PERC_FLEX, double VR_VENDA,
            double PERC_DESC_PERM, double PERC_MAX_ACRESC, double COMISSAO, int FLAG_VALOR_FIXO, string ESTOQUE, string FLAG_SIT_ESPECIAL, double IPI, double PESO_LIQ, string COD_EMP_ESP,
            int FLAG_USO, string FLAG_REGRA_UTILIZACAO, string DT_CADASTRO, string NBM, string COD_SUB_GRUPO, string MIX_FLAG)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The GRUPO column receives the literal 1 in the VALUES list rather than a
                    // parameter, so every product inserted through this statement lands in group
                    // 1.
                    Comando objComm = new Comando(objConecta,
                        @"INSERT INTO CE_PRODUTOS (
                                      COD_EMP,
                                      COD_PROD,
                                      COD_PROD_INTEGRACAO,
                                      CODBARRAS,
                                      TIPO,
                                      DESCRICAO,
                                      CLASSE,
                                      MARCA,
                                      GRUPO,
                                      COD_STATUS_PRODUTO,
                                      PROCODBARPE,
                                      ProCodBar,
                                      PESO_BRUTO,
                                      QTD_EMBALAGEM,
                                      VOLUME,
                                      OBS,
                                      UNID,
                                      PERC_FLEX,
                                      VR_VENDA,
                                      PERC_DESC_PERM,
                                      PERC_MAX_ACRESC,
                                      COMISSAO,
                                      FLAG_VALOR_FIXO,
                                      ESTOQUE,
                                      FLAG_SIT_ESPECIAL,
                                      IPI,
                                      PESO_LIQ,
                                      COD_EMP_ESP,
                                      FLAG_USO,
                                      FLAG_REGRA_UTILIZACAO,
                                      DT_CADASTRO,
                                      NBM,
                                      COD_SUB_GRUPO,
                                      MIX_FLAG)
                                   VALUES 
                                   (
                                      @PCOD_EMP,
                                      @PCOD_PROD,
                                      @PCOD_PROD_INTEGRACAO,
                                      @PCODBARRAS,
                                      @PTIPO,
                                      @PDESCRICAO,
                                      @PCLASSE,
                                      @PMARCA,                
                                      1,
                                      @PCOD_STATUS_PRODUTO,
                                      @PPROCODBARPE,
                                      @PProCodBar,
                                      @PPESO_BRUTO,
                                      @PQTD_EMBALAGEM,
                                      @PVOLUME,
                                      @POBS,
                                      @PUNID,
                                      @PPERC_FLEX,
                                      @PVR_VENDA,
                                      @PPERC_DESC_PERM,
                                      @PPERC_MAX_ACRESC,
                                      @PCOMISSAO,
                                      @PFLAG_VALOR_FIXO,
                                      @PESTOQUE,
                                      @PFLAG_SIT_ESPECIAL,
                                      @PIPI,
                                      @PPESO_LIQ,
                                      @PCOD_EMP_ESP,
                                      @PFLAG_USO,
                                      @PFLAG_REGRA_UTILIZACAO,
                                      @PDT_CADASTRO,
                                      @PNBM,
                                      @PCOD_SUB_GRUPO,
                                      @PMIX_FLAG
                                    )");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    // The integration code is bound with size 30, matching the lookups that search
                    // by it, such as GetProdutoEC.
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);

                    // CODBARRAS is filled from the product code itself, e.g. COD_PROD 1234 stores
                    // "1234"; the barcodes passed in go to PROCODBARPE and ProCodBar instead.
                    objComm.AddParametro("@PCODBARRAS", COD_PROD.ToString(), 25);

                    // TIPO is bound with size 1, as are FLAG_REGRA_UTILIZACAO and MIX_FLAG further
                    // down, so each carries a single character.
                    objComm.AddParametro("@PTIPO", TIPO, 1);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    objComm.AddParametro("@PCLASSE", CLASSE);
                    objComm.AddParametro("@PMARCA", MARCA);

                    objComm.AddParametro("@PCOD_STATUS_PRODUTO", COD_STATUS_PRODUTO, 10);
                    objComm.AddParametro("@PPROCODBARPE", PROCODBARPE, 25);
                    objComm.AddParametro("@PProCodBar", ProCodBar, 25);
                    objComm.AddParametro("@PPESO_BRUTO", PESO_BRUTO);
                    objComm.AddParametro("@PQTD_EMBALAGEM", QTD_EMBALAGEM, 20);
                    objComm.AddParametro("@PVOLUME", VOLUME, 20);
                    objComm.AddParametro("@POBS", OBS, 200);
                    objComm.AddParametro("@PUNID", UNID, 5);
                    objComm.AddParametro("@PPERC_FLEX", PERC_FLEX);
                    objComm.AddParametro("@PVR_VENDA", VR_VENDA);
                    objComm.AddParametro("@PPERC_DESC_PERM", PERC_DESC_PERM);
                    objComm.AddParametro("@PPERC_MAX_ACRESC", PERC_MAX_ACRESC);
                    objComm.AddParametro("@PCOMISSAO", COMISSAO);
                    objComm.AddParametro("@PFLAG_VALOR_FIXO", FLAG_VALOR_FIXO);
                    // ESTOQUE, QTD_EMBALAGEM and VOLUME arrive as strings and are bound as text
                    // with size 20, not as numbers.
                    objComm.AddParametro("@PESTOQUE", ESTOQUE, 20);
                    objComm.AddParametro("@PFLAG_SIT_ESPECIAL", FLAG_SIT_ESPECIAL, 10);
                    objComm.AddParametro("@PIPI", IPI);
                    objComm.AddParametro("@PPESO_LIQ", PESO_LIQ);
                    objComm.AddParametro("@PCOD_EMP_ESP", COD_EMP_ESP, 10);
                    objComm.AddParametro("@PFLAG_USO", FLAG_USO);
                    objComm.AddParametro("@PFLAG_REGRA_UTILIZACAO", FLAG_REGRA_UTILIZACAO, 1);
                    // The registration date is bound as a string of size 10, so its format is
                    // whatever the caller supplies; the SQL does not convert it.
                    objComm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    objComm.AddParametro("@PNBM", NBM, 25);
                    objComm.AddParametro("@PCOD_SUB_GRUPO", COD_SUB_GRUPO, 10);
                    objComm.AddParametro("@PMIX_FLAG", MIX_FLAG, 1);

                    // One round trip per product: a feed of many products opens and closes a
                    // connection for each row.
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // The log includes the product code, so one failed row among many inserts can be
                // identified.
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos " + COD_PROD.ToString() + " : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }            
        }

        /// <summary>
        /// Same insert without COD_PROD_INTEGRACAO and MIX_FLAG, so those columns receive whatever
        /// the table defines for omitted columns. GRUPO is again the literal 1 and CODBARRAS the
        /// text of COD_PROD.
        /// </summary>
        public static void InsertProdutos(int ID_JOB, int COD_EMP, int COD_PROD, string TIPO, string DESCRICAO, int CLASSE, int MARCA, int GRUPO,
            string COD_STATUS_PRODUTO, string PROCODBARPE, string ProCodBar, double PESO_BRUTO, string QTD_EMBALAGEM, string VOLUME, string OBS, string UNID, double PERC_FLEX, double VR_VENDA,
            double PERC_DESC_PERM, double PERC_MAX_ACRESC, double COMISSAO, int FLAG_VALOR_FIXO, string ESTOQUE, string FLAG_SIT_ESPECIAL, double IPI, double PESO_LIQ, string COD_EMP_ESP,
            int FLAG_USO, string FLAG_REGRA_UTILIZACAO, string DT_CADASTRO, string NBM, string COD_SUB_GRUPO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Apart from the two omitted columns, the column list and VALUES list match
                    // the longer overload one for one.
                    Comando objComm = new Comando(objConecta,
                        @"INSERT INTO CE_PRODUTOS (
                                      COD_EMP,
                                      COD_PROD,
                                      CODBARRAS,
                                      TIPO,
                                      DESCRICAO,
                                      CLASSE,
                                      MARCA,
                                      GRUPO,
                                      COD_STATUS_PRODUTO,
                                      PROCODBARPE,
                                      ProCodBar,
                                      PESO_BRUTO,
                                      QTD_EMBALAGEM,
                                      VOLUME,
                                      OBS,
                                      UNID,
                                      PERC_FLEX,
                                      VR_VENDA,
                                      PERC_DESC_PERM,
                                      PERC_MAX_ACRESC,
                                      COMISSAO,
                                      FLAG_VALOR_FIXO,
                                      ESTOQUE,
                                      FLAG_SIT_ESPECIAL,
                                      IPI,
                                      PESO_LIQ,
                                      COD_EMP_ESP,
                                      FLAG_USO,
                                      FLAG_REGRA_UTILIZACAO,
                                      DT_CADASTRO,
                                      NBM,
                                      COD_SUB_GRUPO)
                                   VALUES 
                                   (
                                      @PCOD_EMP,
                                      @PCOD_PROD,
                                      @PCODBARRAS,
                                      @PTIPO,
                                      @PDESCRICAO,
                                      @PCLASSE,
                                      @PMARCA,                
                                      1,
                                      @PCOD_STATUS_PRODUTO,
                                      @PPROCODBARPE,
                                      @PProCodBar,
                                      @PPESO_BRUTO,
                                      @PQTD_EMBALAGEM,
                                      @PVOLUME,
                                      @POBS,
                                      @PUNID,
                                      @PPERC_FLEX,
                                      @PVR_VENDA,
                                      @PPERC_DESC_PERM,
                                      @PPERC_MAX_ACRESC,
                                      @PCOMISSAO,
                                      @PFLAG_VALOR_FIXO,
                                      @PESTOQUE,
                                      @PFLAG_SIT_ESPECIAL,
                                      @PIPI,
                                      @PPESO_LIQ,
                                      @PCOD_EMP_ESP,
                                      @PFLAG_USO,
                                      @PFLAG_REGRA_UTILIZACAO,
                                      @PDT_CADASTRO,
                                      @PNBM,
                                      @PCOD_SUB_GRUPO
                                    )");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);
                    // As in the longer overload, the product code text doubles as CODBARRAS.
                    objComm.AddParametro("@PCODBARRAS", COD_PROD.ToString(), 25);
                    objComm.AddParametro("@PTIPO", TIPO, 1);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    objComm.AddParametro("@PCLASSE", CLASSE);
                    objComm.AddParametro("@PMARCA", MARCA);

                    objComm.AddParametro("@PCOD_STATUS_PRODUTO", COD_STATUS_PRODUTO, 10);
                    objComm.AddParametro("@PPROCODBARPE", PROCODBARPE, 25);
                    objComm.AddParametro("@PProCodBar", ProCodBar, 25);
                    objComm.AddParametro("@PPESO_BRUTO", PESO_BRUTO);
                    objComm.AddParametro("@PQTD_EMBALAGEM", QTD_EMBALAGEM, 20);
                    objComm.AddParametro("@PVOLUME", VOLUME, 20);
                    objComm.AddParametro("@POBS", OBS, 200);
                    objComm.AddParametro("@PUNID", UNID, 5);
                    objComm.AddParametro("@PPERC_FLEX", PERC_FLEX);
                    objComm.AddParametro("@PVR_VENDA", VR_VENDA);
                    objComm.AddParametro("@PPERC_DESC_PERM", PERC_DESC_PERM);
                    objComm.AddParametro("@PPERC_MAX_ACRESC", PERC_MAX_ACRESC);
                    objComm.AddParametro("@PCOMISSAO", COMISSAO);
                    objComm.AddParametro("@PFLAG_VALOR_FIXO", FLAG_VALOR_FIXO);
                    objComm.AddParametro("@PESTOQUE", ESTOQUE, 20);
                    objComm.AddParametro("@PFLAG_SIT_ESPECIAL", FLAG_SIT_ESPECIAL, 10);
                    objComm.AddParametro("@PIPI", IPI);
                    objComm.AddParametro("@PPESO_LIQ", PESO_LIQ);
                    objComm.AddParametro("@PCOD_EMP_ESP", COD_EMP_ESP, 10);
                    objComm.AddParametro("@PFLAG_USO", FLAG_USO);
                    objComm.AddParametro("@PFLAG_REGRA_UTILIZACAO", FLAG_REGRA_UTILIZACAO, 1);
                    objComm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    objComm.AddParametro("@PNBM", NBM, 25);
                    objComm.AddParametro("@PCOD_SUB_GRUPO", COD_SUB_GRUPO, 10);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // Unlike the longer overload, this log text does not include the product code.
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Overwrites the descriptive columns of the product matched by COD_EMP and COD_PROD;
        /// COD_PROD_INTEGRACAO is not touched. If no row matches, the UPDATE affects nothing and
        /// raises no error, so nothing is logged either.
        /// </summary>
        public static void UpdateProdutos(int ID_JOB, int COD_EMP, int COD_PROD, string TIPO, string DESCRICAO, int CLASSE, int MARCA, int GRUPO,
            string COD_STATUS_PRODUTO, string PROCODBARPE, string ProCodBar, double PESO_BRUTO, string QTD_EMBALAGEM, string VOLUME, string OBS, string UNID, double PERC_FLEX, double VR_VENDA,
            double PERC_DESC_PERM, double PERC_MAX_ACRESC, double COMISSAO, int FLAG_VALOR_FIXO, string ESTOQUE, string FLAG_SIT_ESPECIAL, double IPI, double PESO_LIQ, string COD_EMP_ESP,
            int FLAG_USO, string FLAG_REGRA_UTILIZACAO, string DT_CADASTRO, string NBM, string COD_SUB_GRUPO, string MIX_FLAG)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // GRUPO is reset to the literal 1 on each update, the same value the inserts
                    // write.
                    Comando objComm = new Comando(objConecta,
                       @"UPDATE CE_PRODUTOS SET 
                                CODBARRAS = @PCODBARRAS,
                                TIPO = @PTIPO,
                                DESCRICAO = @PDESCRICAO,
                                CLASSE = @PCLASSE,
                                MARCA = @PMARCA,
                                GRUPO = 1,
                                COD_STATUS_PRODUTO = @PCOD_STATUS_PRODUTO,
                                PROCODBARPE = @PPROCODBARPE,
                                ProCodBar = @PProCodBar,
                                PESO_BRUTO = @PPESO_BRUTO,
                                QTD_EMBALAGEM = @PQTD_EMBALAGEM,
                                VOLUME = @PVOLUME,
                                OBS = @POBS,
                                UNID = @PUNID,
                                PERC_FLEX = @PPERC_FLEX,
                                VR_VENDA = @PVR_VENDA,
                                PERC_DESC_PERM = @PPERC_DESC_PERM,
                                PERC_MAX_ACRESC = @PPERC_MAX_ACRESC,
                                COMISSAO = @PCOMISSAO,
                                FLAG_VALOR_FIXO = @PFLAG_VALOR_FIXO,
                                ESTOQUE = @PESTOQUE,
                                FLAG_SIT_ESPECIAL = @PFLAG_SIT_ESPECIAL,
                                IPI = @PIPI,
                                PESO_LIQ = @PPESO_LIQ,
                                COD_EMP_ESP = @PCOD_EMP_ESP,
                                FLAG_USO = @PFLAG_USO,
                                FLAG_REGRA_UTILIZACAO = @PFLAG_REGRA_UTILIZACAO,
                                DT_CADASTRO = @PDT_CADASTRO,
                                NBM = @PNBM,
                                COD_SUB_GRUPO = @PCOD_SUB_GRUPO,
                                MIX_FLAG = @PMIX_FLAG

                            WHERE COD_EMP = @PCOD_EMP
                              AND COD_PROD = @PCOD_PROD"
                                                        );

                    // The WHERE keys are bound first, but the order has no effect because
                    // parameters are matched by name.
                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);
                    // CODBARRAS is rewritten to the product code text on every update, replacing
                    // any other value stored there.
                    objComm.AddParametro("@PCODBARRAS", COD_PROD.ToString(), 25);
                    objComm.AddParametro("@PTIPO", TIPO, 1);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    objComm.AddParametro("@PCLASSE", CLASSE);
                    objComm.AddParametro("@PMARCA", MARCA);

                    objComm.AddParametro("@PCOD_STATUS_PRODUTO", COD_STATUS_PRODUTO, 10);
                    objComm.AddParametro("@PPROCODBARPE", PROCODBARPE, 25);
                    objComm.AddParametro("@PProCodBar", ProCodBar, 25);
                    objComm.AddParametro("@PPESO_BRUTO", PESO_BRUTO);
                    objComm.AddParametro("@PQTD_EMBALAGEM", QTD_EMBALAGEM, 20);
                    objComm.AddParametro("@PVOLUME", VOLUME, 20);
                    objComm.AddParametro("@POBS", OBS, 200);
                    objComm.AddParametro("@PUNID", UNID, 5);
                    objComm.AddParametro("@PPERC_FLEX", PERC_FLEX);
                    objComm.AddParametro("@PVR_VENDA", VR_VENDA);
                    objComm.AddParametro("@PPERC_DESC_PERM", PERC_DESC_PERM);
                    objComm.AddParametro("@PPERC_MAX_ACRESC", PERC_MAX_ACRESC);
                    objComm.AddParametro("@PCOMISSAO", COMISSAO);
                    objComm.AddParametro("@PFLAG_VALOR_FIXO", FLAG_VALOR_FIXO);
                    objComm.AddParametro("@PESTOQUE", ESTOQUE, 20);
                    objComm.AddParametro("@PFLAG_SIT_ESPECIAL", FLAG_SIT_ESPECIAL, 10);
                    objComm.AddParametro("@PIPI", IPI);
                    objComm.AddParametro("@PPESO_LIQ", PESO_LIQ);
                    objComm.AddParametro("@PCOD_EMP_ESP", COD_EMP_ESP, 10);
                    objComm.AddParametro("@PFLAG_USO", FLAG_USO);
                    objComm.AddParametro("@PFLAG_REGRA_UTILIZACAO", FLAG_REGRA_UTILIZACAO, 1);
                    objComm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    objComm.AddParametro("@PNBM", NBM, 25);
                    objComm.AddParametro("@PCOD_SUB_GRUPO", COD_SUB_GRUPO, 10);
                    // MIX_FLAG is updated here although only the longer insert overload sets it.
                    objComm.AddParametro("@PMIX_FLAG", MIX_FLAG, 1);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao Atualizar Produto " + COD_PROD.ToString() + " : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts a minimal product row from an integration feed: the caller supplies identity,
        /// description, class, unit, barcode, stock, NBM and active flag, and the SQL fills the
        /// remaining fiscal and classification columns with fixed literals. The integration code
        /// goes into the column named by NOME_CAMPO_INTEGRACAO, quoted by ColunaSegura.
        /// </summary>
        public static void InsertProdutoIntegra(int ID_JOB, int COD_EMP, int COD_PROD, string TIPO, string DESCRICAO, int CLASSE, string UNID, string PROCODBAR, string ESTOQUE, string NBM, string ATIVO, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // DT_CADASTRO comes from GETDATE() on the server and USUARIO_CADASTRO from a
                    // fixed literal. COD_PROD_STRING reuses @PCODBARRAS, so it and CODBARRAS both
                    // hold the product code as text; ATIVO is stored in INC_ICM, and GRUPO and
                    // MARCA are both 1.
                    Comando objComm = new Comando(objConecta,
                        "INSERT INTO CE_PRODUTOS" +
                        "( COD_EMP, COD_PROD, CODBARRAS, TIPO, DESCRICAO, CLASSE, PROCODBAR, UNID, ESTOQUE, DT_CADASTRO, USUARIO_CADASTRO, NBM, INC_ICM, GRUPO, MARCA, COD_PROD_STRING, COD_TIPO, FABRICANTE, ICMS, BASEICMS, SITTRIBUT, COD_EMB, EST_FISCAL, ORIG_MERC, IPI, FAT_OBRGMULTUNDSAUX, TIPO_INF_FISC, ALIQ_PIS, CST_PIS, ALIQ_COFINS, CST_COFINS, CST_IPI, HAB_CONF_OBRIG_SEPAUT, TIPO_ITEM, HAB_CONF_MULT_QTD, " + ColunaSegura(NOME_CAMPO_INTEGRACAO) + ")" +
                        " VALUES " +
                        "( @PCOD_EMP, @PCOD_PROD, @PCODBARRAS, @PTIPO, @PDESCRICAO, @PCLASSE, @PPROCODBAR, @PUNID, @PESTOQUE, GETDATE(), 'AFVService', @PNBM, @PATIVO, 1, 1, @PCODBARRAS, 1, 1, 0.00, 0.00, '00', 1, 0.00, '0', 0.00, 'N', '0', 0.00, '07', 0.00, '07', '03', 'N', '00', 'N', @PVALOR_CAMPO_INTEGRACAO)"
                        );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);
                    objComm.AddParametro("@PCODBARRAS", COD_PROD.ToString(), 25);
                    objComm.AddParametro("@PTIPO", TIPO, 1);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);

                    // A class of 0 is replaced by 1; e.g. CLASSE 0 stores 1 and CLASSE 7 stores 7.
                    if (CLASSE == 0)
                        objComm.AddParametro("@PCLASSE", 1);
                    else
                        objComm.AddParametro("@PCLASSE", CLASSE);

                    // Only the exact text "0" becomes "UN"; other values, including empty, are
                    // stored as given.
                    if (UNID == "0")
                        objComm.AddParametro("@PUNID", "UN", 5);
                    else
                        objComm.AddParametro("@PUNID", UNID, 5);

                    objComm.AddParametro("@PPROCODBAR", PROCODBAR, 25);
                    objComm.AddParametro("@PESTOQUE", ESTOQUE, 20);
                    objComm.AddParametro("@PNBM", NBM, 25);
                    objComm.AddParametro("@PATIVO", ATIVO, 1);
                    // The integration value is bound with size 50, wider than the 30 used for
                    // integration codes in the lookups above.
                    objComm.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // The log names the integration column rather than the product, so entries from
                // one feed share the same prefix.
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos " + NOME_CAMPO_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Updates the feed-controlled columns of one product, stamping DT_ALTERA with GETDATE()
        /// and USUARIO with a fixed literal. The row must match company, product code and the
        /// integration value in the chosen column; a product whose stored integration value differs
        /// is left unchanged and no error is raised.
        /// </summary>
        public static void UpdateProdutoIntegra(int ID_JOB, int COD_EMP, int COD_PROD, string TIPO, string DESCRICAO, int CLASSE, string UNID, string PROCODBAR, string ESTOQUE, string NBM, string ATIVO, string NOME_CAMPO_INTEGRACAO, string VALOR_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The integration column appears only in the WHERE clause, so this statement
                    // never changes the stored integration value.
                    Comando objComm = new Comando(objConecta,
                                            "UPDATE CE_PRODUTOS SET " +
                                            "TIPO = @PTIPO, DESCRICAO = @PDESCRICAO, CLASSE = @PCLASSE, UNID = @PUNID, " +
                                            "DT_ALTERA = GETDATE(), USUARIO = 'AFVService', PROCODBAR = @PPROCODBAR, " +
                                            "ESTOQUE = @PESTOQUE, NBM = @PNBM, INC_ICM = @PATIVO " +
                                            "WHERE COD_EMP = @PCOD_EMP AND COD_PROD = @PCOD_PROD " +
                                            "AND " + ColunaSegura(NOME_CAMPO_INTEGRACAO) + " = @PVALOR_CAMPO_INTEGRACAO"
                                            );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);
                    objComm.AddParametro("@PTIPO", TIPO, 1);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);

                    // Same defaults as the insert: class 0 becomes 1.
                    if (CLASSE == 0)
                        objComm.AddParametro("@PCLASSE", 1);
                    else
                        objComm.AddParametro("@PCLASSE", CLASSE);

                    // Same unit default as the insert: "0" becomes "UN".
                    if (UNID == "0")
                        objComm.AddParametro("@PUNID", "UN", 5);
                    else
                        objComm.AddParametro("@PUNID", UNID, 5);

                    objComm.AddParametro("@PPROCODBAR", PROCODBAR, 25);
                    objComm.AddParametro("@PESTOQUE", ESTOQUE, 20);
                    objComm.AddParametro("@PNBM", NBM, 25);
                    objComm.AddParametro("@PATIVO", ATIVO, 1);
                    objComm.AddParametro("@PVALOR_CAMPO_INTEGRACAO", VALOR_CAMPO_INTEGRACAO, 50);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // The log includes the integration value, which identifies the product within the
                // feed.
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos " + VALOR_CAMPO_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Tells whether CE_EMBALAGEMPRODUTO has a row for this company, integration product code
        /// and packaging code, the same three keys UpdateEmbalagemProdutos matches on. A failed
        /// query also returns false, so false alone does not mean the row is absent.
        /// </summary>
        public static bool GetEmbalagemProdutos(int ID_JOB, int COD_EMP, string COD_PROD_INTEGRACAO, string COD_EMBALAGEM)
        {
            bool bRetorno;

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // SELECT * fetches every column, but only whether a first row exists is used.
                    Comando objComm = new Comando(objConecta, "SELECT * FROM CE_EMBALAGEMPRODUTO WHERE COD_EMP = @PCOD_EMP AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO AND COD_EMBALAGEM = @PCOD_EMBALAGEM");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    objComm.AddParametro("@PCOD_EMBALAGEM", COD_EMBALAGEM, 10);

                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    // Any number of matching rows gives true; duplicates are not counted.
                    if (objDados.Read())
                        bRetorno = true;
                    else
                        bRetorno = false;
                }
            }
            catch (Exception e)
            {
                // The result is set before logging, so a failed lookup reports false.
                bRetorno = false;
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : ERRO GetEmbalagemProdutos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }

            return bRetorno;
        }

        /// <summary>
        /// Removes every packaging row of all companies, since the DELETE has no WHERE clause.
        /// </summary>
        public static void DeletaEmbalagemProdutos(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_EMBALAGEMPRODUTO");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Embalagem de Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Adds one packaging row: the largest unit, quantity, smallest unit and price are bound as
        /// numbers. Nothing here checks for an existing row with the same keys; if the table
        /// rejects a duplicate, the error is logged.
        /// </summary>
        public static void InsertEmbalagemProdutos(int ID_JOB, int COD_EMP, string COD_PROD_INTEGRACAO, string COD_EMBALAGEM, double MAIOR_UNID_EMBALAGEM, double QTD_EMBALAGEM, double MENOR_UNID_EMBALAGEM, double PRECO_PRODUTO, string COD_EMPRESA_ESP)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The column and VALUES lists pair up in the same order, eight values in each.
                    Comando objComm = new Comando(objConecta, "INSERT INTO CE_EMBALAGEMPRODUTO "+

                        "(COD_EMP,COD_PROD_INTEGRACAO,COD_EMBALAGEM,MAIOR_UNID_EMBALAGEM,QTD_EMBALAGEM,MENOR_UNID_EMBALAGEM,PRECO_PRODUTO,COD_EMPRESA_ESP) VALUES" +

                        "(@PCOD_EMP,@PCOD_PROD_INTEGRACAO,@PCOD_EMBALAGEM,@PMAIOR_UNID_EMBALAGEM,@PQTD_EMBALAGEM,@PMENOR_UNID_EMBALAGEM,@PPRECO_PRODUTO,@PCOD_EMPRESA_ESP)");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    objComm.AddParametro("@PCOD_EMBALAGEM", COD_EMBALAGEM,10);
                    objComm.AddParametro("@PMAIOR_UNID_EMBALAGEM", MAIOR_UNID_EMBALAGEM);
                    objComm.AddParametro("@PQTD_EMBALAGEM", QTD_EMBALAGEM);
                    objComm.AddParametro("@PMENOR_UNID_EMBALAGEM", MENOR_UNID_EMBALAGEM);
                    objComm.AddParametro("@PPRECO_PRODUTO", PRECO_PRODUTO);
                    // COD_EMPRESA_ESP is bound as text with size 10, while COD_EMP is an int.
                    objComm.AddParametro("@PCOD_EMPRESA_ESP", COD_EMPRESA_ESP,10);
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Embalagem de Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Rewrites the quantities, price and COD_EMPRESA_ESP of the packaging row matching the
        /// three-part key; the key columns themselves never change here.
        /// </summary>
        public static void UpdateEmbalagemProdutos(int ID_JOB, int COD_EMP, string COD_PROD_INTEGRACAO, string COD_EMBALAGEM, double MAIOR_UNID_EMBALAGEM, double QTD_EMBALAGEM, double MENOR_UNID_EMBALAGEM, double PRECO_PRODUTO, string COD_EMPRESA_ESP)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // A key that matches no row updates nothing and raises no error, so nothing is
                    // logged.
                    Comando objComm = new Comando(objConecta,
                        "UPDATE CE_EMBALAGEMPRODUTO SET "+

                        "MAIOR_UNID_EMBALAGEM = @PMAIOR_UNID_EMBALAGEM,"+
                        "QTD_EMBALAGEM = @PQTD_EMBALAGEM,"+
                        "MENOR_UNID_EMBALAGEM = @PMENOR_UNID_EMBALAGEM,"+
                        "PRECO_PRODUTO = @PPRECO_PRODUTO,"+
                        "COD_EMPRESA_ESP = @PCOD_EMPRESA_ESP"+

                        " WHERE COD_EMP = @PCOD_EMP AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO AND COD_EMBALAGEM = @PCOD_EMBALAGEM");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    objComm.AddParametro("@PCOD_EMBALAGEM", COD_EMBALAGEM, 10);
                    objComm.AddParametro("@PMAIOR_UNID_EMBALAGEM", MAIOR_UNID_EMBALAGEM);
                    objComm.AddParametro("@PQTD_EMBALAGEM", QTD_EMBALAGEM);
                    objComm.AddParametro("@PMENOR_UNID_EMBALAGEM", MENOR_UNID_EMBALAGEM);
                    objComm.AddParametro("@PPRECO_PRODUTO", PRECO_PRODUTO);
                    objComm.AddParametro("@PCOD_EMPRESA_ESP", COD_EMPRESA_ESP, 10);
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao atualizar Embalagem de Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties CE_ARVOREPRODUTOS, the table InsertKitProdutos fills, for all companies.
        /// </summary>
        public static void DeletaKitProdutos(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_ARVOREPRODUTOS");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Kit de Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Stores one kit line: the parent product and its component, each given by internal code
        /// and integration code, plus the component quantity. The internal codes are passed in, not
        /// looked up here.
        /// </summary>
        public static void InsertKitProdutos(int ID_JOB, int COD_EMP, int COD_PROD_UP, string COD_PROD_INTEGRACAO, int COD_COMPO_UP, string COD_COMPO_INTEGRACAO, double QTD_COMPO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // COD_PROD_UP goes into COD_PROD and COD_COMPO_UP into COD_COMPONENTE; the
                    // parameter names differ from the column names.
                    Comando objComm = new Comando(objConecta,
                        "INSERT INTO CE_ARVOREPRODUTOS " +                        
                        "(COD_EMP,COD_PROD,COD_PROD_INTEGRACAO,COD_COMPONENTE,COD_COMPONENTE_INTEGRACAO,QTD_COMPONENTE) VALUES" +
                        "(@PCOD_EMP,@PCOD_PROD_UP,@PCOD_PROD_INTEGRACAO,@PCOD_COMPO_UP,@PCOD_COMPO_INTEGRACAO,@PQTD_COMPO)");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD_UP", COD_PROD_UP);
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    objComm.AddParametro("@PCOD_COMPO_UP", COD_COMPO_UP);
                    objComm.AddParametro("@PCOD_COMPO_INTEGRACAO", COD_COMPO_INTEGRACAO, 30);
                    // The quantity is a double, so fractional component quantities are stored as
                    // given.
                    objComm.AddParametro("@PQTD_COMPO", QTD_COMPO);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Kit de Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties CE_MARCAS for all companies.
        /// </summary>
        public static void DeletaMarcas(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_MARCAS");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Marcas : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts one brand; COD_MARCA_UP becomes COD_MARCAS and the integration code is bound
        /// with size 10.
        /// </summary>
        public static void InsertMarcas(int ID_JOB, int COD_EMP, int COD_MARCA_UP, string  COD_MARCA_INTEGRACAO, string DESCRICAO, string NOME_FANTASIA, string DT_CADASTRO, string GRUPO_FORN, 
            string UF, string STATUS, string SETOR_INDUSTRIAL, string SUPERIOR_PARCEIRO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The SQL concatenation has no spaces around VALUES, which SQL Server accepts
                    // because the parentheses separate the tokens.
                    Comando objComm = new Comando(objConecta,
                       "INSERT INTO CE_MARCAS" +
                        "(COD_EMP,COD_MARCAS,COD_MARCAS_INTEGRACAO,DESCRICAO,NOME_FANTASIA,DATA_CADASTRO,GRUPO_FORN,UF,STATUS,SUPERIOR_PARCEIRO,SETOR_INDUSTRIAL)" +
                        "VALUES" +
                        "(@PCOD_EMP,@PCOD_MARCAS,@PCOD_MARCAS_INTEGRACAO,@PDESCRICAO,@PNOME_FANTASIA,@PDATA_CADASTRO,@PGRUPO_FORN,@PUF,@PSTATUS,@PSUPERIOR_PARCEIRO,@PSETOR_INDUSTRIAL)");
                                     
                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_MARCAS", COD_MARCA_UP);

                    objComm.AddParametro("@PCOD_MARCAS_INTEGRACAO", COD_MARCA_INTEGRACAO, 10);

                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    objComm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 60);
                    // DT_CADASTRO goes into the DATA_CADASTRO column as a string of size 10; UF
                    // follows with size 2.
                    objComm.AddParametro("@PDATA_CADASTRO", DT_CADASTRO, 10);
                    objComm.AddParametro("@PGRUPO_FORN", GRUPO_FORN, 30);
                    objComm.AddParametro("@PUF", UF, 2);
                    objComm.AddParametro("@PSTATUS", STATUS, 30);
                    objComm.AddParametro("@PSETOR_INDUSTRIAL", SETOR_INDUSTRIAL, 60);
                    objComm.AddParametro("@PSUPERIOR_PARCEIRO", SUPERIOR_PARCEIRO, 30);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Marcas : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Updates the brand matched by company and COD_MARCAS. COD_EMP appears in SET but receives
        /// the same value the WHERE clause requires, so it stays unchanged; the integration code is
        /// overwritten.
        /// </summary>
        public static void UpdateMarcas(int ID_JOB, int COD_EMP, int COD_MARCA_UP, string COD_MARCA_INTEGRACAO, string DESCRICAO, string NOME_FANTASIA, string DT_CADASTRO, string GRUPO_FORN,
            string UF, string STATUS, string SETOR_INDUSTRIAL, string SUPERIOR_PARCEIRO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // A brand missing from the table updates nothing and raises no error.
                    Comando objComm = new Comando(objConecta,
                                             "UPDATE CE_MARCAS SET " +
                                             "COD_EMP = @PCOD_EMP,  COD_MARCAS_INTEGRACAO = @PCOD_MARCAS_INTEGRACAO, DESCRICAO = @PDESCRICAO, " +
                                             "NOME_FANTASIA = @PNOME_FANTASIA, DATA_CADASTRO = @PDATA_CADASTRO, GRUPO_FORN = @PGRUPO_FORN, " +
                                             "UF = @PUF, STATUS = @PSTATUS, SETOR_INDUSTRIAL = @PSETOR_INDUSTRIAL, SUPERIOR_PARCEIRO = @PSUPERIOR_PARCEIRO " +
                                             "WHERE COD_EMP = @PCOD_EMP AND COD_MARCAS = @PCOD_MARCAS "
                                             );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_MARCAS", COD_MARCA_UP);

                    objComm.AddParametro("@PCOD_MARCAS_INTEGRACAO", COD_MARCA_INTEGRACAO, 10);

                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    objComm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 60);
                    objComm.AddParametro("@PDATA_CADASTRO", DT_CADASTRO, 10);
                    objComm.AddParametro("@PGRUPO_FORN", GRUPO_FORN, 30);
                    objComm.AddParametro("@PUF", UF, 2);
                    objComm.AddParametro("@PSTATUS", STATUS, 30);
                    objComm.AddParametro("@PSETOR_INDUSTRIAL", SETOR_INDUSTRIAL, 60);
                    objComm.AddParametro("@PSUPERIOR_PARCEIRO", SUPERIOR_PARCEIRO, 30);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                // The log includes the brand code so the failed row can be identified.
                objLog.TEXTO_LOG = "Update : ERRO ao Atualizar Marcas " + COD_MARCA_UP.ToString() + " : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties CE_PRODUTOS_STATUS for all companies.
        /// </summary>
        public static void DeleteProdutoStatus(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_PRODUTOS_STATUS");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Status Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Adds one product status with its internal and integration codes, a numeric control flag
        /// and COD_COR as text of up to 50 characters.
        /// </summary>
        public static void InsertProdutoStatus(int ID_JOB, int COD_EMP, int COD_STATUS, string COD_STATUS_INTEGRACAO, string DESCRICAO, int FLAG_CONTROLE, string COD_COR)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta,
                        "INSERT INTO CE_PRODUTOS_STATUS " +
                        "(COD_EMP,COD_STATUS,COD_STATUS_INTEGRACAO,DESCRICAO,FLAG_CONTROLE,COD_COR)" +
                        " VALUES " +
                        "(@PCOD_EMP,@PCOD_STATUS,@PCOD_STATUS_INTEGRACAO,@PDESCRICAO,@PFLAG_CONTROLE,@PCOD_COR)");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_STATUS", COD_STATUS);

                    objComm.AddParametro("@PCOD_STATUS_INTEGRACAO", COD_STATUS_INTEGRACAO, 10);

                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    // FLAG_CONTROLE is bound as an int, unlike the one-character text flags
                    // elsewhere in this class.
                    objComm.AddParametro("@PFLAG_CONTROLE", FLAG_CONTROLE);
                    objComm.AddParametro("@PCOD_COR", COD_COR, 50);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Status Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties CE_ESTOQUEFILIAL for all companies; that table is the one GetProdUnidFatEst,
        /// InsertProdUnidFatEst and UpdateProdUnidFatEst use.
        /// </summary>
        public static void DeleteProdUnidFatEst(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM CE_ESTOQUEFILIAL");

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Prod. Unid. Fat. Estoque : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Reports whether CE_ESTOQUEFILIAL has a row for the company, division integration code
        /// and product integration code, the key UpdateProdUnidFatEst matches on. A failure is
        /// logged and returns false.
        /// </summary>
        public static bool GetProdUnidFatEst(int ID_JOB, int COD_EMP, string COD_DIV_INTEGRACAO, string COD_PROD_INTEGRACAO)
        {
            bool bRetorno;

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The branch number COD_FIL is not part of this filter; rows are found by the
                    // division integration code.
                    Comando objComm = new Comando(objConecta, "SELECT * FROM CE_ESTOQUEFILIAL WHERE COD_EMP = @PCOD_EMP"+
                        " AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    objComm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);

                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    if (objDados.Read())
                        bRetorno = true;
                    else
                        bRetorno = false;
                }
            }
            catch (Exception e)
            {
                bRetorno = false;
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : ERRO Get Prod. Unid. Fat. Est. : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }

            return bRetorno;                
        }

        /// <summary>
        /// Inserts a branch stock row with both internal and integration codes for division and
        /// product, so later updates can match by the integration codes.
        /// </summary>
        public static void InsertProdUnidFatEst(int ID_JOB, int COD_EMP, int COD_FIL, string COD_DIV_INTEGRACAO,
            int COD_PROD, string COD_PROD_INTEGRACAO, string UNID, string COD_EMP_ESP, double ESTOQUE)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // FLOOR rounds toward negative infinity: 12.7 stores 12 and -2.3 stores -3.
                    Comando objComm = new Comando(objConecta,
                        "INSERT INTO CE_ESTOQUEFILIAL " +
                        "(COD_EMP,COD_FIL,COD_DIV_INTEGRACAO,COD_PROD,COD_PROD_INTEGRACAO,UNID,COD_EMP_ESP,ESTOQUE)" +
                        " VALUES " +
                        "(@PCOD_EMP,@PCOD_FIL,@PCOD_DIV_INTEGRACAO,@PCOD_PROD,@PCOD_PROD_INTEGRACAO,@PUNID,@PCOD_EMP_ESP,FLOOR(@PESTOQUE))");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);

                    objComm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);

                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);

                    objComm.AddParametro("@PUNID", UNID, 5);
                    objComm.AddParametro("@PCOD_EMP_ESP", COD_EMP_ESP, 10);
                    // Stock is bound as a double, and the rounding happens in SQL Server.
                    objComm.AddParametro("@PESTOQUE", ESTOQUE);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Prod. Unid. Fat. Est. : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Matches on company, COD_DIV_INTEGRACAO and COD_PROD_INTEGRACAO and overwrites the branch
        /// number, internal product code, unit, COD_EMP_ESP and floored stock. If several rows
        /// share that key they all receive the same values.
        /// </summary>
        public static void UpdateProdUnidFatEst(int ID_JOB, int COD_EMP, int COD_FIL, string COD_DIV_INTEGRACAO, 
            int COD_PROD, string COD_PROD_INTEGRACAO, string UNID, string COD_EMP_ESP, double ESTOQUE)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The same FLOOR rule as the insert applies, e.g. 3.9 becomes 3.
                    Comando objComm = new Comando(objConecta,
                                             "UPDATE CE_ESTOQUEFILIAL SET " +
                                             "COD_FIL = @PCOD_FIL, COD_PROD = @PCOD_PROD, " +
                                             "UNID = @PUNID, COD_EMP_ESP = @PCOD_EMP_ESP, ESTOQUE = FLOOR(@PESTOQUE)" +
                                             " WHERE COD_EMP = @PCOD_EMP AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO " +
                                             "AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO"
                                             );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);

                    objComm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);

                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);

                    objComm.AddParametro("@PUNID", UNID, 5);
                    objComm.AddParametro("@PCOD_EMP_ESP", COD_EMP_ESP, 10);
                    objComm.AddParametro("@PESTOQUE", ESTOQUE);
                     
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao Atualizar Prod. Unid. Fat. Est. : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Sets ESTOQUE to 0 on every CE_ESTOQUEFILIAL row of the company, leaving the rows in
        /// place; unlike the three-argument overload it does not touch DT_SALDOESTQ_INTEGRACAO.
        /// </summary>
        public static void ZeraEstoqueProdFilial(int ID_JOB, int COD_EMP)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Rows are kept, so a later UpdateProdUnidFatEst on the same key finds them
                    // and overwrites the zero.
                    Comando objComm = new Comando(objConecta,
                                             "UPDATE CE_ESTOQUEFILIAL SET " +
                                             "ESTOQUE = 0" +
                                             " WHERE COD_EMP = @PCOD_EMP"
                                             );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao Zerar Estoque Prod. Filial : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Zeroes stock for one branch of the company and stamps DT_SALDOESTQ_INTEGRACAO with the
        /// server time.
        /// </summary>
        public static void ZeraEstoqueProdFilial(int ID_JOB, int COD_EMP, int COD_DIV)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Every matching row gets the same timestamp from GETDATE().
                    Comando objComm = new Comando(objConecta,
                                             "UPDATE CE_ESTOQUEFILIAL SET " +
                                             "ESTOQUE = 0, DT_SALDOESTQ_INTEGRACAO = GETDATE() " +
                                             "WHERE COD_EMP = @PCOD_EMP AND COD_FIL = @PCOD_FIL"
                                             );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);                    
                    // The COD_DIV argument is bound to @PCOD_FIL and compared with COD_FIL; e.g.
                    // COD_DIV 3 affects only rows with COD_FIL 3.
                    objComm.AddParametro("@PCOD_FIL", COD_DIV);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao Zerar Estoque Prod. Filial " + COD_DIV.ToString() + " : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Empties AFVC_PROD_FORN; these statements use no company column for that table.
        /// </summary>
        public static void DeleteProduto_Fornecedor(int ID_JOB)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "DELETE FROM AFVC_PROD_FORN");
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Delete : ERRO ao excluir Produto Fornecedor : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Checks for a product–supplier link by COD_PROD and COD_FORN alone, without a company
        /// filter. Returns false when absent or after a logged failure.
        /// </summary>
        public static bool GetProduto_Fornecedor(int ID_JOB, int COD_PROD, int COD_FORN)
        {
            bool bRetorno;

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Two columns are selected, but only whether a first row exists is used.
                    Comando objComm = new Comando(objConecta, "SELECT COD_PROD,COD_FORN FROM AFVC_PROD_FORN WHERE COD_PROD = @PCOD_PROD AND COD_FORN = @PCOD_FORN");

                    objComm.AddParametro("@PCOD_PROD", COD_PROD);
                    objComm.AddParametro("@PCOD_FORN", COD_FORN);

                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    if (objDados.Read())
                        bRetorno = true;
                    else
                        bRetorno = false;
                }
            }
            catch (Exception e)
            {
                bRetorno = false;
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetProduto_Fornecedor. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }

            return bRetorno;
        }

        /// <summary>
        /// Adds a product–supplier link. COD_ORG_COMP and COD_DIV_INTEGRACAO are bound as text of
        /// size 10, the supplier as an int, and FLAG_FORN_REG as one character.
        /// </summary>
        public static void InsertProduto_Fornecedor(int ID_JOB, int COD_PROD, string COD_ORG_COMP, string COD_DIV_INTEGRACAO, int COD_FORN, string FLAG_FORN_REG)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // No existence check is made here; a caller can use GetProduto_Fornecedor on
                    // the same two codes first.
                    Comando objComm = new Comando(objConecta, 
                        "INSERT INTO AFVC_PROD_FORN (COD_PROD,COD_ORG_COMP,COD_DIV_INTEGRACAO, COD_FORN,FLAG_FORN_REG) " +
                        " VALUES (@PCOD_PROD,@PCOD_ORG_COMP,@PCOD_DIV_INTEGRACAO, @PCOD_FORN, @PFLAG_FORN_REG)");

                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    objComm.AddParametro("@PCOD_ORG_COMP", COD_ORG_COMP, 10);
                    objComm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);

                    objComm.AddParametro("@PCOD_FORN", COD_FORN);

                    objComm.AddParametro("@PFLAG_FORN_REG", FLAG_FORN_REG, 1);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir InsertProduto_Fornecedor : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }
        
        /// <summary>
        /// Runs PRC_AFVC_GETPROD_FORN_SAP with company and seller in every case, with no
        /// IntegracaoSAP check, and passes its result on as Prod_Forn.
        /// </summary>
        public static void GetProdForn(int ID_JOB, int COD_EMP, string ID_PDA, int COD_VEND, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The seller goes in @PCOD_VEND, the name this procedure uses.
                    Comando objComm = new Comando(objConecta, "PRC_AFVC_GETPROD_FORN_SAP");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_VEND", COD_VEND);

                    Segmento.AtribuiDataSet("Prod_Forn", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetProdForn. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Chooses the mix procedure by integration mode; only the SAP version receives company and
        /// seller, and the other runs with no parameters, so its Mix_Produtos segment does not vary
        /// by company or seller.
        /// </summary>
        public static void GetMixProdutos(int ID_JOB, int COD_EMP, string ID_PDA, int COD_VEND, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm;

                    // Parameters are added only inside the SAP branch, because the non-SAP
                    // procedure is created without any.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        objComm = new Comando(objConecta, "PRC_AFVC_GETMIX_IDEAL_SAP");

                        objComm.AddParametro("@PCOD_EMP", COD_EMP);
                        objComm.AddParametro("@PCOD_VEND", COD_VEND);
                    }
                    else
                        objComm = new Comando(objConecta, "PRC_AFVC_GETMIX_IDEAL");

                    Segmento.AtribuiDataSet("Mix_Produtos", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetMixProdutos. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Resolves an integration product code to the internal COD_PROD and unit. The out values
        /// are set to 0 and "" before the try, so on a miss or failure the caller receives those
        /// along with false. Example: a row with integration code A1, COD_PROD 90 and unit CX
        /// returns true, 90 and "CX".
        /// </summary>
        public static bool GetProdutoEC(int ID_JOB, int COD_EMP, string COD_PROD_INTEGRACAO, out int COD_PROD_UP, out string UNID)
        {
            // The out parameters must be assigned on every path, including the catch, which is why
            // they are set before anything can throw.
            bool bRetorno = false;
            COD_PROD_UP = 0;
            UNID = "";

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Only the first match is read; with no ORDER BY, if several rows share the
                    // integration code the one returned depends on the database's row order.
                    Comando objComm = new Comando(objConecta,
                        "SELECT COD_PROD, UNID FROM CE_PRODUTOS WHERE COD_EMP = @PCOD_EMP AND COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);                    
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    
                    IDataReader objDados = (IDataReader)objComm.ExecutaQuery(ReturnType.DataReader);

                    // Both out values are assigned only when a row is found; otherwise they keep 0
                    // and "".
                    if (objDados.Read())
                    {
                        COD_PROD_UP = Converter.DataReaderToVar<Int32>(objDados, 0, DbType.Int32);
                        UNID = Converter.DataReaderToVar<String>(objDados, 1, DbType.String);
                        bRetorno = true;
                    }
                    else
                        bRetorno = false;
                }
            }
            catch (Exception e)
            {
                bRetorno = false;
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get: Erro ao executar GetProdutoEC . Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                // ID_PDA is the text "0" here, whereas the other catalogue methods leave it null.
                objLog.ID_PDA = "0";
                objLog.TIPO = "E";
                objLog.Inserir();
            }            

            return bRetorno;
        }

        /// <summary>
        /// Returns the DataSet of PRC_ECTRAY_CADPRODSIMPLES for the company, with the division
        /// taken from config.COD_DIV and the price list from config.COD_LSTPRC_PDR. Failures are
        /// not logged: the catch throws a new Exception carrying the original message, so the
        /// caller must handle it.
        /// </summary>
        public static DataSet GetProdsCadSimplesEC(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            DataSet retorno = new DataSet();

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_ECTRAY_CADPRODSIMPLES");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The division value comes from the config object, not from the COD_DIV
                    // argument.
                    objComm.AddParametro("@PCOD_DIV", config.COD_DIV);
                    objComm.AddParametro("@PCOD_LSTPRC", config.COD_LSTPRC_PDR, 10);

                    retorno = (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                retorno = null;
                // The new exception keeps the message text but not the original exception object
                // or its stack trace.
                throw new Exception("Get: Erro ao executar GetProdsCadSimplesEC. Msg. Orig.: " + e.Message.ToString());
            }

            return retorno;
        }

        /// <summary>
        /// Marks a product as sent to e-commerce: sets INTEGRADO_ECOMM to "S", stores
        /// COD_PROD_INTEGRACAO and stamps ULT_INT_ECOMM with the server time. Matching is by
        /// company and internal product code.
        /// </summary>
        public static void UpdateProdutoEC(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, int COD_PROD, string COD_PROD_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Here the integration code is written by internal code, the reverse of
                    // GetProdutoEC, which reads the internal code by integration code.
                    Comando objComm = new Comando(objConecta,
                                                    "UPDATE CE_PRODUTOS SET INTEGRADO_ECOMM = 'S', COD_PROD_INTEGRACAO = @PCOD_PROD_INTEGRACAO, " +
                                                    "ULT_INT_ECOMM = GETDATE() " +                                                    
                                                    "WHERE COD_EMP = @PCOD_EMP AND COD_PROD = @PCOD_PROD"
                                                    ); 
                    
                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);                    
                    objComm.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    
                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // Errors are rethrown rather than logged, so a failure stops the caller's loop
                // unless it catches.
                throw new Exception("Update: Erro ao executar UpdateProdutoEC. Msg. Orig.: " + e.Message.ToString());
            }            
        }

        /// <summary>
        /// Returns the stock-availability DataSet for the company, the COD_DIV argument and the
        /// default price list from config, rethrowing failures with a wrapped message.
        /// </summary>
        public static DataSet GetEstoqDispEC(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            DataSet retorno = new DataSet();

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_ECTRAY_GETPRODS_ESTOQDISPONIB");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    // Unlike GetProdsCadSimplesEC, the division comes from the argument rather
                    // than from config.
                    objComm.AddParametro("@PCOD_DIV", COD_DIV);
                    objComm.AddParametro("@PCOD_LSTPRC", config.COD_LSTPRC_PDR, 10);

                    retorno = (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                retorno = null;
                // The message text repeats the one used in GetProdsCadSimplesEC, so the log alone
                // does not show which of the two failed.
                throw new Exception("Get: Erro ao executar GetProdsCadSimplesEC. Msg. Orig.: " + e.Message.ToString());
            }

            return retorno;
        }

        /// <summary>
        /// Sends the result of PRC_TSERVICO for the company as the ServAgreg segment;
        /// GetServicosAgregadosProduto follows the same pattern with its own procedure.
        /// </summary>
        public static void GetServicosAgregados(string ID_PDA, int ID_JOB, int COD_EMP, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_TSERVICO");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    // The segment name is what distinguishes this result from the ServAgregProd
                    // one that the next method writes.
                    Segmento.AtribuiDataSet("ServAgreg", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetServicosAgregados. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Same pattern with PRC_TSERVICO_PRODUTOS and the ServAgregProd segment, binding only the
        /// company.
        /// </summary>
        public static void GetServicosAgregadosProduto(string ID_PDA, int ID_JOB, int COD_EMP, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_TSERVICO_PRODUTOS");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet("ServAgregProd", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetServicosAgregadosProduto. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Passes the PRC_VD_MIXIDEAL_LIVREPROMOCIONAL result for the company as Mix_LivreProm;
        /// GetMixLivrePromocionalItens writes the matching item lines as Mix_LivreProm_Itens.
        /// </summary>
        public static void GetMixLivrePromocional(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_VD_MIXIDEAL_LIVREPROMOCIONAL");

                    // Only the company is bound, so the segment is the same for every seller of
                    // that company.
                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    
                    Segmento.AtribuiDataSet("Mix_LivreProm", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetMixLivrePromocional. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Binds only the company, like the header method above, and writes the Mix_LivreProm_Itens
        /// segment.
        /// </summary>
        public static void GetMixLivrePromocionalItens(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "PRC_VD_MIXIDEAL_LIVREPROMOCIONAL_ITENS");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet("Mix_LivreProm_Itens", (DataSet)objComm.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Get : Erro ao realizar GetMixLivrePromocionalItens. Msg. Orig.: " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = ID_PDA;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts a unit with its integration code placed in the column named by
        /// NOME_CAMPO_INTEGRACAO, quoted through ColunaSegura. The unit code is bound at size 5,
        /// the description at 30 and the integration code at 10.
        /// </summary>
        public static void InsertUnidProdIntegra(int ID_JOB, int COD_EMP, string COD_UNID, string DESCRICAO, string CODUNID_INTEG, string NOME_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // A column name that matches no column of CE_UNIDADES makes the insert fail;
                    // the error is logged and the unit is not stored.
                    Comando objComm = new Comando(objConecta,
                        "INSERT INTO CE_UNIDADES(COD_EMP, COD_UNID, DESCRICAO, " + ColunaSegura(NOME_CAMPO_INTEGRACAO) + ") " +                        
                        "VALUES(@PCOD_EMP, @PCOD_UNID, @PDESCRICAO, @PCODUNID_INTEG)");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_UNID", COD_UNID, 5);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 30);
                    objComm.AddParametro("@PCODUNID_INTEG", CODUNID_INTEG, 10);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Unidade Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Updates the description and integration code of the unit matched by company and
        /// COD_UNID; the unit code itself is not changed.
        /// </summary>
        public static void UpdateUnidProdIntegra(int ID_JOB, int COD_EMP, string COD_UNID, string DESCRICAO, string CODUNID_INTEG, string NOME_CAMPO_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // The chosen column is written in SET rather than tested in WHERE, unlike
                    // UpdateProdutoIntegra, so this update overwrites the stored integration
                    // value.
                    Comando objComm = new Comando(objConecta,
                                                    "UPDATE CE_UNIDADES SET DESCRICAO = @PDESCRICAO, "
                                                    + ColunaSegura(NOME_CAMPO_INTEGRACAO) + " = @PCODUNID_INTEG " +
                                                    "WHERE COD_EMP = @PCOD_EMP AND COD_UNID = @PCOD_UNID"
                                                    );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_UNID", COD_UNID, 5);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 30);
                    objComm.AddParametro("@PCODUNID_INTEG", CODUNID_INTEG, 10);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Update : ERRO ao update Unidade Produtos : " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Finds the internal product code whose ProCodBar or PROCODBARPE equals the given barcode
        /// and returns it as text. Example: barcode 789 stored in PROCODBARPE of product 15 returns
        /// "15"; an unknown barcode returns "0".
        /// </summary>
        public static string GetCodProdutoUpEAN(int COD_EMP, int ID_JOB, string CODBARRAS)
        {
            int iRetorno = 0;

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // ISNULL turns an empty subquery into 0, so a miss produces a value instead of
                    // no row. The subquery must give at most one row; if two products share the
                    // barcode, SQL Server raises an error, which the catch rethrows.
                    Comando objComm = new Comando(objConecta, "SELECT ISNULL((SELECT COD_PROD FROM CE_PRODUTOS WHERE COD_EMP = @PCOD_EMP AND (ProCodBar = @PCODBARRAS OR PROCODBARPE = @PCODBARRAS)),0) COD_PROD");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCODBARRAS", CODBARRAS, 20);                    
                    
                    // ExecutaExecuteScalar yields the single COD_PROD column, which is converted
                    // to int before being turned back into text.
                    iRetorno = Convert.ToInt32(objComm.ExecutaExecuteScalar());
                }
            }
            catch (Exception e)
            {
                iRetorno = 0;
                // Failures are rethrown with the original message appended, not logged.
                throw new Exception("Erro: Get Produto pelo Código de Barras. Msg. Orig.: " + e.Message);
            }

            // The int is returned as a string, so callers receive "0" for a miss.
            return iRetorno.ToString();
        }

        /// <summary>
        /// Plain unit insert without an integration column; the log names the unit code so a
        /// duplicate or failed unit can be identified.
        /// </summary>
        public static void InsertUnidProd(int ID_JOB, int COD_EMP, string COD_UNID, string DESCRICAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, 
                        "INSERT INTO CE_UNIDADES(COD_EMP, COD_UNID, DESCRICAO) VALUES (@PCOD_EMP, @PCOD_UNID, @PDESCRICAO)"
                        );

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_UNID", COD_UNID, 5);
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 30);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;
                objLog.TEXTO_LOG = "Insert : ERRO ao incluir Unidade Produtos " + COD_UNID + ": " + e.Message.ToString();
                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Inserts or updates a manufacturer depending on bNOVO, binding the same nine parameters
        /// for both statements. The UPDATE matches on company, COD_FABRIC and COD_FABRIC_INTEGRACAO
        /// and never changes the integration code, so a manufacturer whose stored integration code
        /// differs is left as is with no error.
        /// </summary>
        public static void RegistroFabricanteIntegracao(int ID_JOB, int COD_EMP, bool bNOVO, int COD_FABRIC, string DESCRICAO,
            string HAB_PARA_COMPRAS, string HAB_PARA_INTG_ACCERA, string CNPJ, string HAB_PARA_INTG_GENEXIS, string HAB_INT_SELMI, string COD_FABRIC_INTEGRACAO)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm;

                    // The caller decides new or existing; nothing here checks whether the row is
                    // already present.
                    if (bNOVO)
                    {
                        objComm = new Comando(objConecta,
                            "INSERT INTO CE_FABRICANTE (COD_EMP, COD_FABRIC, DESCRICAO, HAB_PARA_COMPRAS, HAB_PARA_INTG_ACCERA, CNPJ, HAB_PARA_INTG_GENEXIS, HAB_INT_SELMI, COD_FABRIC_INTEGRACAO) VALUES (@PCOD_EMP, @PCOD_FABRIC, @PDESCRICAO, @PHAB_PARA_COMPRAS, @PHAB_PARA_INTG_ACCERA, @PCNPJ, @PHAB_PARA_INTG_GENEXIS, @PHAB_INT_SELMI, @PCOD_FABRIC_INTEGRACAO)"
                            );
                    }
                    else
                    {
                        // COD_FABRIC_INTEGRACAO is used only in the WHERE clause of this
                        // statement, but is still bound below for both branches.
                        objComm = new Comando(objConecta,
                            "UPDATE CE_FABRICANTE SET DESCRICAO = @PDESCRICAO, HAB_PARA_COMPRAS = @PHAB_PARA_COMPRAS, HAB_PARA_INTG_ACCERA = @PHAB_PARA_INTG_ACCERA, CNPJ = @PCNPJ, HAB_PARA_INTG_GENEXIS = @PHAB_PARA_INTG_GENEXIS, HAB_INT_SELMI = @PHAB_INT_SELMI WHERE COD_EMP = @PCOD_EMP AND COD_FABRIC = @PCOD_FABRIC AND COD_FABRIC_INTEGRACAO = @PCOD_FABRIC_INTEGRACAO"
                            );
                    }

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_FABRIC", COD_FABRIC);

                    // DESCRICAO is bound with size 30, shorter than the 100 used for product
                    // descriptions.
                    objComm.AddParametro("@PDESCRICAO", DESCRICAO, 30);

                    objComm.AddParametro("@PHAB_PARA_COMPRAS", HAB_PARA_COMPRAS, 1);
                    objComm.AddParametro("@PHAB_PARA_INTG_ACCERA", HAB_PARA_INTG_ACCERA, 1);

                    objComm.AddParametro("@PCNPJ", CNPJ, 14);

                    objComm.AddParametro("@PHAB_PARA_INTG_GENEXIS", HAB_PARA_INTG_GENEXIS, 1);
                    objComm.AddParametro("@PHAB_INT_SELMI", HAB_INT_SELMI, 1);

                    objComm.AddParametro("@PCOD_FABRIC_INTEGRACAO", COD_FABRIC_INTEGRACAO, 10);

                    objComm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog objLog = new JobLog();

                objLog.ID_JOB = ID_JOB;

                // The log text follows bNOVO, so the entry says which of the two statements
                // failed.
                if (bNOVO)
                    objLog.TEXTO_LOG = "Insert : ERRO ao Incluir Fabricante : " + e.Message.ToString();
                else
                    objLog.TEXTO_LOG = "Update : ERRO ao Atualizar Fabricante : " + e.Message.ToString();

                objLog.TEMPO_DURACAO = "0";
                objLog.ID_PDA = null;
                objLog.TIPO = "E";
                objLog.Inserir();
            }
        }

        /// <summary>
        /// Tells whether CE_PRODUTOS_FILIAL has a row for company, branch and product. The scalar
        /// is the first column of the first row, COD_EMP, so the answer is true when such a row
        /// exists with a nonzero COD_EMP. A null scalar converts to 0 through Convert.ToInt32 and
        /// gives false.
        /// </summary>
        public static bool GetExistsCEProdutosFilial(int ID_JOB, int COD_EMP,int COD_FIL, int COD_PROD)
        {

            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    // Three columns are selected, but ExecutaExecuteScalar uses only the first,
                    // COD_EMP.
                    Comando objComm = new Comando(objConecta, "SELECT COD_EMP,COD_FIL,COD_PROD FROM CE_PRODUTOS_FILIAL " +
                        "WHERE COD_EMP = @PCOD_EMP AND COD_FIL = @PCOD_FIL AND COD_PROD = @PCOD_PROD");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    // Example: a matching row with COD_EMP 2 gives existe 2 and returns true.
                    int existe = Convert.ToInt32(objComm.ExecutaExecuteScalar());

                    if (existe == 0)
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception e)
            {
               // Exceptions are swallowed without a log entry and give false, the same answer as a
               // missing row.
               return false;
            }
        }

        /// <summary>
        /// Same check against CE_ESTOQUE_FILIAL_FISCAL: true when a row for company, branch and
        /// product exists with a nonzero COD_EMP, and false when none is found or on any exception,
        /// which is not logged.
        /// </summary>
        public static bool GetExistsCEEstoqueFilialFiscal(int ID_JOB, int COD_EMP, int COD_FIL, int COD_PROD)
        {
            try
            {
                using (Conexao objConecta = new Conexao())
                {
                    Comando objComm = new Comando(objConecta, "SELECT COD_EMP,COD_FIL,COD_PROD FROM CE_ESTOQUE_FILIAL_FISCAL " +
                        "WHERE COD_EMP = @PCOD_EMP AND COD_FIL = @PCOD_FIL AND COD_PROD = @PCOD_PROD");

                    objComm.AddParametro("@PCOD_EMP", COD_EMP);
                    objComm.AddParametro("@PCOD_FIL", COD_FIL);
                    objComm.AddParametro("@PCOD_PROD", COD_PROD);

                    // As in the method above, the value compared is the COD_EMP of the first
                    // matching row.
                    int existe = Convert.ToInt32(objComm.ExecutaExecuteScalar());

                    if (existe == 0)
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
