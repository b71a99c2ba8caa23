/*
 * Collects pending purchase orders and their items for one branch through two stored procedures,
 * writes them into a single XML document and uploads it to a web service, trying up to three
 * endpoints in turn. GerarPedidoCompra drives the flow: load both result sets, build the XML, send
 * it, and mark each order as sent through another procedure only when the service answers with the
 * exact success text. Load and XML errors are rethrown with a wrapped message and end in a job log
 * entry. Upload errors are logged per attempt and reported as false. GerarXMLPedidosWeb builds a
 * different XML from the same kind of data sets by DataSet serialization.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Xml;
using System.IO;

using CAD_MSSQL;
using BrireZa;
using CSB;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds no fields, so calls share nothing except the database and the service configuration
    /// that each step reads for itself.
    /// </summary>
    public class PedidoCompra
    {
        #region Metodos Públicos
        /// <summary>
        /// Entry point for one job run. Nothing is sent when either procedure returns no table or
        /// no rows. Nothing is marked as sent unless ChamarWebService returns true, so unsent
        /// orders stay pending. Any exception from loading, XML generation or marking is caught
        /// here and written to the job log as type E instead of reaching the caller.
        /// </summary>
        public static void GerarPedidoCompra(int pID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            // Built outside the try, so a failure here goes to the caller rather than the job log.
            // The queries use its COD_EMP and COD_DIV rather than the raw parameters, and its
            // FTP_SINCRON becomes the upload path.
            Filiais filial = new Filiais(pCOD_EMP,pCOD_DIV);
            try
            {
                DataSet dsPedCompra = ObterDtsPedidosCompra(filial.COD_EMP, filial.COD_DIV);
                DataSet dsPedidosItensCompra = ObterDtsPedidosCompraItens(filial.COD_EMP, filial.COD_DIV);
                // Day, month, two-digit year and time are joined into the file name suffix; hh is
                // the 12-hour hour.
                String vDataHoraArqXML = DateTime.Now.ToString("ddMMyy_hh_mm_ss");

                if (dsPedCompra.Tables.Count > 0 && dsPedidosItensCompra.Tables.Count > 0)
                {
                    if (dsPedCompra.Tables[0].Rows.Count > 0 && dsPedidosItensCompra.Tables[0].Rows.Count > 0)
                    {
                        // GerarXMLPedidos runs as an argument before the call, so an XML error
                        // skips the upload entirely and lands in the catch below.
                        if (ChamarWebService(pID_JOB, filial.FTP_SINCRON, "XMLPED_AD_" + vDataHoraArqXML, GerarXMLPedidos(pID_JOB, pCOD_EMP, dsPedCompra, dsPedidosItensCompra)))
                        {
                            // Marks every loaded order, with one stored procedure call per
                            // COD_PED. If one call throws, the loop stops and the remaining orders
                            // are left unmarked.
                            foreach (DataRow rowPedido in dsPedCompra.Tables[0].Rows)
                            {
                                // COD_PED is parsed from its text, so a non-numeric or
                                // out-of-range code throws and ends the loop.
                                AtualizarEnviados(pCOD_EMP, filial.COD_DIV, int.Parse(rowPedido["COD_PED"].ToString()));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with TIPO E, an empty PDA id and zero duration. The message is the
                // wrapped text produced by the private steps.
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = pID_JOB;
                vJobLog.ID_PDA = "";
                vJobLog.TEXTO_LOG = "ERRO: " + ex.Message;
                vJobLog.TIPO = "E";
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.Inserir();
            }
        }
        #endregion

        #region Metodos Privados

        #region Consultas Insersao e Update

        /// <summary>
        /// Loads the pending order headers for company and division through PRC_AFVC_CC_PEDIDO. The
        /// connection lives only for this call, while the returned DataSet outlives it.
        /// </summary>
        private static DataSet ObterDtsPedidosCompra(int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_CC_PEDIDO");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    return (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                // Carries the step name and only the original message into the job log; the
                // original exception object is not attached.
                throw (new Exception("Select : ERRO ao Executar ObterDtsPedidosCompra. Msg. Orig.: " + ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Loads item rows for the same company and division. They are not filtered against the
        /// loaded orders here, and each row keeps its own COD_PED.
        /// </summary>
        private static DataSet ObterDtsPedidosCompraItens(int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_CC_PED_ITEM");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    return (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Select : ERRO ao Executar ObterDtsPedidosCompraItens. Msg. Orig.: " + ex.Message.ToString()));
            }
        }
        #endregion

        #region Geracao XML

        /// <summary>
        /// The root Pedidos holds an AFV block with the seller taken from column 0 of the first
        /// order row. Then comes one PedInterno per order and, after all orders, one PedInternoItem
        /// per item. Items sit flat beside the orders and are linked only by the COD_PED value.
        /// Columns are read by position, so the column order of both procedures' results decides
        /// the output.
        /// </summary>
        private static string GerarXMLPedidos(int ID_JOB, int COD_EMP, DataSet dsPedido, DataSet dsItens)
        {
            String vXML = "";

            try
            {
                using (MemoryStream MS = new MemoryStream())
                {
                    // UTF8Encoding(false) writes no byte-order mark, so the decoded string starts
                    // directly with the XML declaration.
                    using (XmlTextWriter WX = new XmlTextWriter(MS, new UTF8Encoding(false)))
                    {
                        WX.Formatting = Formatting.Indented;
                        // Passing true writes standalone="yes" into the declaration.
                        WX.WriteStartDocument(true);
                        WX.WriteStartElement("Pedidos");

                        //TIPO E VENDEDOR
                        WX.WriteStartElement("AFV");
                        WX.WriteElementString("TIPO", "DraveLio");
                        // Needs at least one order row, which GerarPedidoCompra checks before
                        // calling.
                        WX.WriteElementString("VENDEDOR", dsPedido.Tables[0].Rows[0][0].ToString());
                        WX.WriteEndElement();

                        foreach (DataRow dr in dsPedido.Tables[0].Rows)
                        {//Pedido
                            WX.WriteStartElement("PedInterno");
                            WX.WriteElementString("COD_PED", dr[1].ToString());
                            WX.WriteElementString("COD_CLI", dr[2].ToString());
                            // Dates get a fixed midnight time with a -02:00 offset appended to the
                            // column text, so text D becomes DT00:00:00-02:00; the column must
                            // already hold a plain date.
                            WX.WriteElementString("DATA_VENDA", dr[3].ToString() + "T00:00:00-02:00");
                            WX.WriteElementString("DATA_ENTREGA", dr[4].ToString() + "T00:00:00-02:00");
                            WX.WriteElementString("COD_PAGTO", dr[6].ToString());
                            WX.WriteElementString("STATUS", dr[7].ToString());
                            // Decimal text is normalized to a dot separator, so a value rendered
                            // under a comma culture as 1234,5 is written as 1234.5.
                            WX.WriteElementString("VLR_TOTBRUTO", dr[8].ToString().Replace(",","."));
                            WX.WriteElementString("VLR_TOTDESC", dr[9].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_TOTLIQ", dr[10].ToString().Replace(",", "."));
                            WX.WriteElementString("GERADO_SYNC", dr[11].ToString());
                            WX.WriteElementString("HORA_CAD", dr[12].ToString());
                            // Keeps only the first ten characters before appending the time. Text
                            // shorter than ten characters throws, and the whole XML fails.
                            WX.WriteElementString("DATA_SINC", dr[13].ToString().Substring(0, 10) + "T00:00:00-02:00");
                            WX.WriteElementString("HORA_SINC", dr[14].ToString());
                            WX.WriteElementString("NOME_FANTASIA_CLIENTE", dr[15].ToString());
                            WX.WriteElementString("RAZAO_SOCIAL_CLIENTE", dr[16].ToString());
                            WX.WriteElementString("S_DATA_VENDA", dr[17].ToString());
                            WX.WriteElementString("S_DATA_ENTREGA", dr[18].ToString());
                            WX.WriteElementString("S_DATA_SINC", dr[19].ToString());
                            WX.WriteElementString("COD_FIL", dr[20].ToString());
                            WX.WriteElementString("DATA_FECHTO", dr[21].ToString().Substring(0, 10) + "T00:00:00-02:00");
                            WX.WriteElementString("HORA_FECHTO", dr[22].ToString());
                            WX.WriteElementString("COD_TIPO_OP", dr[23].ToString());
                            WX.WriteElementString("VLR_TOTVERBA", dr[25].ToString().Replace(",", "."));
                            WX.WriteElementString("COD_CANAL", dr[26].ToString());
                            WX.WriteElementString("COD_FORMA_PAGTO", dr[27].ToString());
                            WX.WriteElementString("FRETE", dr[28].ToString());
                            WX.WriteElementString("COD_ENDERECO", dr[29].ToString());
                            WX.WriteElementString("COTACAO", dr[30].ToString());
                            // Positions 31 and 32 are skipped; the weight fields come from 33 and
                            // 34, just as VLR_TOTVERBA comes from 25 after skipping 24.
                            WX.WriteElementString("PESO_BRT", dr[33].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_PESO_BRT", dr[34].ToString().Replace(",", "."));
                            WX.WriteElementString("COD_LSTPRC", dr[35].ToString());
                            // NUM_ORDEM_PED repeats position 1, the same value written as COD_PED.
                            WX.WriteElementString("NUM_ORDEM_PED", dr[1].ToString());
                            WX.WriteEndElement();
                        }

                        // Every item row is written, whether or not its COD_PED matches one of the
                        // orders above.
                        foreach (DataRow drI in dsItens.Tables[0].Rows)
                        {//Itens
                            WX.WriteStartElement("PedInternoItem");
                            WX.WriteElementString("COD_PED", drI[0].ToString());
                            WX.WriteElementString("COD_PROD", drI[1].ToString());
                            WX.WriteElementString("UNID", drI[2].ToString());
                            WX.WriteElementString("QTD", drI[3].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_UNID", drI[4].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_TOTAL", drI[5].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_DESCONTO", drI[6].ToString().Replace(",", "."));
                            // Unlike the order's COD_LSTPRC, the item's COD_LSTPRC also goes
                            // through the comma-to-dot replacement.
                            WX.WriteElementString("COD_LSTPRC", drI[7].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_VENDA_ORIG", drI[8].ToString().Replace(",", "."));
                            // Always written as 0; item position 9 is not read.
                            WX.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");
                            WX.WriteElementString("DESCONTO", drI[10].ToString().Replace(",", "."));
                            WX.WriteElementString("BONIFICACAO", drI[11].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_VERBA", drI[12].ToString().Replace(",", "."));
                            WX.WriteElementString("QTD_BONIFICACAO", drI[13].ToString().Replace(",", "."));
                            WX.WriteElementString("DESCRICAO_PRODUTO", drI[14].ToString());
                            WX.WriteElementString("PERC_COMISSAO", drI[15].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_DESCONTO", drI[16].ToString().Replace(",", "."));
                            WX.WriteElementString("COD_CONDPAGTO", drI[17].ToString());
                            WX.WriteElementString("SEQ_PED", drI[18].ToString());
                            WX.WriteElementString("PERC_ICMS", drI[19].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_BC_ICMS", drI[20].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_PIS", drI[21].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_COFINS", drI[22].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_IPI", drI[23].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_BASE_IPI", drI[24].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_MVA", drI[25].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_RED_BASE_ST", drI[26].ToString().Replace(",", "."));
                            WX.WriteElementString("PERC_RED_BASE_ICMS", drI[27].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_DE_PAUTA", drI[28].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_SUBST_TRIBUTARIA", drI[29].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_PROD_IMPOSTO", drI[30].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_UNID_COM_IMPOSTO", drI[31].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", drI[32].ToString().Replace(",", "."));
                            WX.WriteElementString("DOCITM_LST", drI[33].ToString());
                            WX.WriteElementString("DOCITM_PED", drI[34].ToString());
                            WX.WriteElementString("VLR_REGESP_ST_PED", drI[35].ToString().Replace(",", "."));
                            WX.WriteElementString("PESO_BRT", drI[36].ToString().Replace(",", "."));
                            WX.WriteElementString("VLR_PESO_BRT", drI[37].ToString().Replace(",", "."));
                            WX.WriteElementString("OBS_ITEM", drI[38].ToString());
                            WX.WriteEndElement();
                        }
                        
                        WX.WriteEndElement();
                        WX.WriteEndDocument();
                        // Flush and Close push buffered output into the MemoryStream before it is
                        // read. Close also closes that stream, but ToArray still returns its
                        // contents afterwards.
                        WX.Flush();
                        WX.Close();
                    }
                    vXML = Encoding.UTF8.GetString(MS.ToArray());
                }
            }
            catch (Exception ex)
            {
                vXML = "";
                // Wraps any write or conversion error, including a too-short date text or a column
                // position the result set lacks.
                throw (new Exception("Erro na conversão de dados(xml) para integração do pedido. Msg. Orig.: " + ex.Message));
            }
            return vXML;
        }
        #endregion

        #region WebService
        /// <summary>
        /// Tries up to three endpoints in turn. A call that throws is logged, and the next endpoint
        /// is tried with suffix _2, then _3; after the third failure nothing more is tried. A call
        /// that returns without throwing ends the attempts, whatever text it returns. Returns true
        /// only when that text equals the exact success message, so a different reply or three
        /// failures give false and the caller marks nothing.
        /// </summary>
        private static Boolean ChamarWebService(int pID_JOB, String pPATH, String pNOME_ARQ, String pXML)
        {
            String vResult = "";
            wspdamobile.WSPDAMobile vWSPDAMobile = new wspdamobile.WSPDAMobile();
            // Configuration is read with argument 1. When HAB_WS_INTERNO_AFVSERVICE equals S, the
            // URL_WEBSERVICE_INTERNO set of URLs is used; any other value selects the
            // URL_WEBService set.
            PDAsConfig vPDAsConf = new PDAsConfig(1);

            try
            {
                if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE != "S")
                    vWSPDAMobile.Url = vPDAsConf.URL_WEBService1;
                else if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE == "S")
                    vWSPDAMobile.Url = vPDAsConf.URL_WEBSERVICE_INTERNO1;
                // The file name gets suffix _1 for this first endpoint. The XML goes through
                // Zip.CompactarString again on every attempt.
                vResult = vWSPDAMobile.PutXMLFilesFreeFromPDA(vPDAsConf.ID_AUTENTICACAO_CLI, pPATH, pNOME_ARQ + "_1", Zip.CompactarString(pXML));
            }
            catch (Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = pID_JOB;
                // The logged URL is the one just tried, because Url is reassigned only right
                // before each call.
                vJobLog.TEXTO_LOG = "ERRO - Envio do arquivo " + pNOME_ARQ + " para o WebService" + vWSPDAMobile.Url + "." + ex.Message.ToString();
                vJobLog.ID_PDA = "0";
                vJobLog.TIPO = "E";
                vJobLog.Inserir();

                try
                {
                    if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE != "S")
                        vWSPDAMobile.Url = vPDAsConf.URL_WEBService2;
                    else if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE == "S")
                        vWSPDAMobile.Url = vPDAsConf.URL_WEBSERVICE_INTERNO2;
                    vResult = vWSPDAMobile.PutXMLFilesFreeFromPDA(vPDAsConf.ID_AUTENTICACAO_CLI, pPATH, pNOME_ARQ + "_2", Zip.CompactarString(pXML));
                }
                catch (Exception ex1)
                {
                    Servico.JobLog vJobLog1 = new Servico.JobLog();
                    vJobLog1.ID_JOB = pID_JOB;
                    vJobLog1.TEXTO_LOG = "ERRO - Envio do arquivo " + pNOME_ARQ + " para o WebService" + vWSPDAMobile.Url + "." + ex1.Message.ToString();
                    vJobLog1.ID_PDA = "0";
                    vJobLog1.TIPO = "E";
                    vJobLog1.Inserir();

                    try
                    {
                        if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE != "S")
                            vWSPDAMobile.Url = vPDAsConf.URL_WEBService3;
                        else if (vPDAsConf.HAB_WS_INTERNO_AFVSERVICE == "S")
                            vWSPDAMobile.Url = vPDAsConf.URL_WEBSERVICE_INTERNO3;
                        vResult = vWSPDAMobile.PutXMLFilesFreeFromPDA(vPDAsConf.ID_AUTENTICACAO_CLI, pPATH, pNOME_ARQ + "_3", Zip.CompactarString(pXML));
                    }
                    catch (Exception ex2)
                    {
                        Servico.JobLog vJobLog2 = new Servico.JobLog();
                        vJobLog2.ID_JOB = pID_JOB;
                        vJobLog2.TEXTO_LOG = "ERRO - Envio do arquivo " + pNOME_ARQ + " para o WebService" + vWSPDAMobile.Url + "." + ex2.Message.ToString();
                        vJobLog2.ID_PDA = "0";
                        vJobLog2.TIPO = "E";
                        vJobLog2.Inserir();
                    }
                }
            }

            // The comparison is exact and case-sensitive, so any other reply gives false,
            // including the empty string left when all three calls threw.
            if (vResult == "Método executado com sucesso")
                return true;
            else
                return false;
        }
        #endregion

        #region Atualizar Dados Pedidos que ja foram Enviados
        /// <summary>
        /// Marks one order as sent through PRC_AFVC_UPDATE_CC_PEDIDO and discards the DataSet the
        /// procedure returns. It is called once per order, only after a successful upload.
        /// </summary>
        private static void AtualizarEnviados(int pCOD_EMP, int pCOD_DIV, int pCOD_PED)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_UPDATE_CC_PEDIDO");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PCOD_PED", pCOD_PED);
                    cmd.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Update : ERRO ao Executar AtualizarEnviados. Msg. Orig.: " + ex.Message.ToString()));
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Builds XML from the same two data sets by DataSet serialization. A one-row header table
        /// with TIPO, VERSAO and VENDEDOR comes first, then copies of the order and item tables
        /// renamed PedInterno and PedInternoItem. Unlike GerarXMLPedidos, it keeps every column
        /// under its own name.
        /// </summary>
        public string GerarXMLPedidosWeb(int ID_JOB, int COD_EMP, DataSet dsPedido, DataSet dsItens)
        {
            DataSet DS = new DataSet("Pedidos");
            DataTable TB_DraveLio = new DataTable();
            DataTable TB_PedInterno = new DataTable();
            DataTable TB_PedInternoItem = new DataTable();

            DataColumn DC = new DataColumn("TIPO");
            // Type.GetType with this name yields typeof(string), so all three header columns are
            // strings.
            DC.DataType = System.Type.GetType("System.String");
            TB_DraveLio.Columns.Add(DC);
            DC = new DataColumn("VERSAO");
            DC.DataType = System.Type.GetType("System.String");
            TB_DraveLio.Columns.Add(DC);
            DC = new DataColumn("VENDEDOR");
            DC.DataType = System.Type.GetType("System.String");
            TB_DraveLio.Columns.Add(DC);

            try
            {
                DataRow DR = TB_DraveLio.NewRow();
                DR["TIPO"] = "DraveLio";
                DR["VERSAO"] = "31.11.";
                // Throws when the order table has no rows. The catch then leaves DS without
                // tables, and the result is just the empty root element.
                DR["VENDEDOR"] = dsPedido.Tables[0].Rows[0][0];
                TB_DraveLio.Rows.Add(DR);

                // A table that already belongs to another DataSet cannot be added to DS, so copies
                // are added and the callers' tables stay untouched.
                TB_PedInterno = dsPedido.Tables[0].Copy();
                TB_PedInternoItem = dsItens.Tables[0].Copy();

                DS.Tables.Add(TB_DraveLio);
                // Renaming after adding sets the element name that GetXml writes for each row of
                // this table.
                TB_DraveLio.TableName = "DraveLio";

                DS.Tables.Add(TB_PedInterno);
                TB_PedInterno.TableName = "PedInterno";

                DS.Tables.Add(TB_PedInternoItem);
                TB_PedInternoItem.TableName = "PedInternoItem";

                // Needs a COD_PED column in both tables. By default it adds a unique constraint on
                // the orders' COD_PED and a foreign key on the items, so duplicate order codes or
                // items without a matching order throw. The relation is not nested, so GetXml
                // still writes items beside the orders.
                DS.Relations.Add(TB_PedInterno.Columns["COD_PED"], TB_PedInternoItem.Columns["COD_PED"]);
            }catch(Exception ex)
            {
                // The error is kept only in a local variable. The method still returns DS as far
                // as it was built; for example, all three tables without the relation when adding
                // the relation fails.
                string erro = ex.Message;
            }
            return DS.GetXml();
        }
    }
}
