/*
 * Downloads order text files from an FTP folder and converts each into an order XmlDocument.
 * ImportaPD lists the remote folder and downloads the listed files into a local directory. It
 * reads each file into a list of lines that starts with two fixed entries, then passes that list
 * to ConvertTrayTxtPDToUPXmlPD. The converter reads every field by its position in the list. It
 * finds or inserts the customer and maps the payment method before it writes any XML, then writes
 * one header and one element per matched product line. An unresolved customer, an unmapped payment
 * method or an unmatched product gives false and a null document.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.IO;
using System.Xml;

namespace Integrador_TrayEComm.FTP
{
    /// <summary>
    /// Has only static methods and no fields, so each import works only with its arguments, the
    /// remote folder and the local import directory.
    /// </summary>
    public class FTPImportaPedido
    {
        /// <summary>
        /// Lists the files in the FTP folder given by PARAMETROADICIONAL, downloads all of them
        /// into FTP_DIRIMP_PEDCLI, and converts each one. Any exception is passed on to the
        /// caller.
        /// </summary>
        public static void ImportaPD(int COD_EMP, int COD_DIV, int ID_JOB, BrireZa.Sistema.ECommConfig config, String PARAMETROADICIONAL)
        {
            StreamReader                SR;
            List<String>                linha = new List<String>();

            XmlDocument                 currDoc = new XmlDocument();
            
            bool                        result;
            List<string>                listaArquivosFTP;
            bool                        downloadOK;


            try
            {
                // The names returned here are used both for the download and to build the local
                // file paths.
                listaArquivosFTP = CSB.FTP.ListaArqsFTP(config.FTP_HOST, PARAMETROADICIONAL,
                                                        config.FTP_USER, config.FTP_PASSWORD);

                // An empty listing ends the import without downloading or converting anything.
                if (listaArquivosFTP.Count > 0)
                {
                    try
                    {
                        // The whole list is downloaded in one call; if that call reports failure,
                        // no file is converted in this run.
                        downloadOK = CSB.FTP.DownloadArqsFTP(config.FTP_HOST, PARAMETROADICIONAL, config.FTP_USER, config.FTP_PASSWORD, listaArquivosFTP, config.FTP_DIRIMP_PEDCLI);

                        if (downloadOK)
                        {
                            foreach (String l in listaArquivosFTP)
                            {
                                // The local path is plain string concatenation, so
                                // FTP_DIRIMP_PEDCLI must end with a directory separator.
                                SR = new StreamReader(config.FTP_DIRIMP_PEDCLI + l);
                                // The shared list is cleared for each file so that each conversion
                                // sees only the current file's lines.
                                linha.Clear();

                                while (!SR.EndOfStream)
                                {
                                    // The first pass adds the two fixed entries without reading
                                    // from the file. Index 0 is therefore "ECommerce", index 1 is
                                    // the default seller code, and file line k (counting from 1)
                                    // lands at index k + 1. Every fixed index in the converter
                                    // depends on this offset. An empty file leaves the list empty,
                                    // so the converter's first index access throws.
                                    if (linha.Count == 0)
                                    {
                                        linha.Add("ECommerce");
                                        linha.Add(config.COD_VEND_PDR.ToString());
                                    }
                                    else
                                        linha.Add(SR.ReadLine());
                                }

                                // Each file is converted on its own. An exception from the
                                // conversion, such as an index past the end of a short file,
                                // leaves the loop and goes to the caller.
                                result = ConvertTrayTxtPDToUPXmlPD(COD_EMP, ID_JOB, config, linha, out currDoc);

                                SR.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // throw with no argument keeps the original stack trace, so the caller
                        // sees whether listing, download or conversion failed.
                        throw;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the order XML from a list with fixed positions: 0 and 1 come from ImportaPD, 2 is
        /// the order code, 3 the order date, 7 to 22 the customer fields, 23 the product subtotal,
        /// 25 the freight, 27 the order value, 31 the payment method, and 32 onward the item lines.
        /// Each value is found by removing its "Label: " text with Replace, so a line without that
        /// label is used whole. Returns true only when the customer and payment lookups both
        /// succeed and every non-empty item line matches a product.
        /// </summary>
        public static bool ConvertTrayTxtPDToUPXmlPD(int COD_EMP, int ID_JOB, BrireZa.Sistema.ECommConfig config, List<string> ListTrayTxtPD, out XmlDocument UPXmlPD)
        {
            bool                    retorno = false;

            int                     contItens;
            string                  COD_CLI = "", TIPO_FJ = "", CGC_CIC_CLI = "";
            
            string                  COD_COND_PGTO, FORMA_PGTO;
            bool                    condPagtoFormaPagto;

            bool                    itensIntegradoProdOK = false, itensComErro = false;
            int                     cod_prod = 0;
            string                  und_sai_prod = "";

            int                     cont;

            string[]                itensIndividuais;

            XmlDocument             doc;
            XmlTextWriter           tw;
            
            // TipoCliente "0" selects a person (F) keyed by the CPF at index 9, and "1" selects a
            // company (J) keyed by the CNPJ at index 12. For example, "CnpjCliente:
            // 12345678/0001-90" becomes "12345678000190". Any other value leaves both TIPO_FJ and
            // CGC_CIC_CLI empty for the lookup.
            if (ListTrayTxtPD[11].Replace("TipoCliente: ", "") == "0")
            {
                TIPO_FJ = "F";
                CGC_CIC_CLI = ListTrayTxtPD[9].Replace("CpfCliente: ", "").Replace("-", "");
            }
            else if (ListTrayTxtPD[11].Replace("TipoCliente: ", "") == "1")
            {
                TIPO_FJ = "J";
                CGC_CIC_CLI = ListTrayTxtPD[12].Replace("CnpjCliente: ", "").Replace("-", "").Replace("/", "");
            }

            COD_CLI = BrireZa.Sistema.Clientes.GetCliente(ID_JOB, COD_EMP, CGC_CIC_CLI, TIPO_FJ).ToString();

            if(COD_CLI == "0")
            {
                // A lookup result of "0" counts as not found, so a customer is inserted from the
                // fixed positions. The insert runs before the payment method and the products are
                // checked, so it happens even when the method later returns false.
                BrireZa.Sistema.Clientes.InsertClientesEC(ID_JOB, COD_EMP, TIPO_FJ, CGC_CIC_CLI, ListTrayTxtPD[7].Replace("IdCliente: ", ""), ListTrayTxtPD[14].Replace("RazaoSocialCliente: ", ""),
                                                              ListTrayTxtPD[10].Replace("RgCliente: ", ""), ListTrayTxtPD[13].Replace("IECliente: ", ""), ListTrayTxtPD[15].Replace("EnderecoCliente: ", ""),
                                                              ListTrayTxtPD[18].Replace("CidadeCliente: ", ""), ListTrayTxtPD[19].Replace("EstadoCliente: ", ""), ListTrayTxtPD[16].Replace("BairroCliente: ", ""),
                                                              ListTrayTxtPD[17].Replace("ComplementoCliente: ", ""), ListTrayTxtPD[22].Replace("TelefoneCliente: ", ""), ListTrayTxtPD[20].Replace("CepCliente: ", ""),
                                                              ListTrayTxtPD[8].Replace("NomeCliente: ", "").Replace("|", "").Trim(), ListTrayTxtPD[21].Replace("EmailCliente: ", ""));



                // The lookup is repeated so that COD_CLI holds the code the insert assigned; if it
                // is still "0", the check below fails and no XML is written.
                COD_CLI = BrireZa.Sistema.Clientes.GetCliente(ID_JOB, COD_EMP, CGC_CIC_CLI, TIPO_FJ).ToString();
            }

            //Busca cod_condpagto
            condPagtoFormaPagto = BrireZa.Sistema.CondPagto.GetCpgFrmPgtRelacECommerce(ID_JOB, COD_EMP,
                                                                                       config.COD_DIV, "",
                                                                                       ListTrayTxtPD[31].Replace("FormaPagamento: ", "").ToString(),
                                                                                       out COD_COND_PGTO, out FORMA_PGTO);

            // Both the customer code and the payment mapping are needed; otherwise no temporary
            // file is created and the out document is null.
            if (int.Parse(COD_CLI) > 0 && condPagtoFormaPagto)
            {
                doc = new XmlDocument();

                // The XML is written to a temporary file of its own and read back below.
                string arquivoXml = Path.GetTempFileName();
                tw = new XmlTextWriter(arquivoXml, Encoding.UTF8);
                // Items start at index 32, so contItens is one more than the number of item lines.
                // With 35 lines, contItens is 4 and the loop reads indexes 32, 33 and 34; with 32
                // lines, no item is read.
                contItens = ListTrayTxtPD.Count - 31;

                tw.WriteStartDocument();

                // Pedidos is the root; AFV, the PedInterno header and every PedInternoItem are
                // written as its direct children.
                tw.WriteStartElement("Pedidos");

                tw.WriteStartElement("AFV");
                tw.WriteElementString("TIPO", ListTrayTxtPD[0]);
                tw.WriteElementString("VENDEDOR", ListTrayTxtPD[1]);
                tw.WriteEndElement();
                tw.WriteStartElement("PedInterno");
                tw.WriteElementString("COD_PED", ListTrayTxtPD[2].Replace("CodigoPedido: ", ""));
                tw.WriteElementString("COD_CLI", COD_CLI);
                // The DataPedido value is split by position: characters 0 to 9 hold the date with
                // '-' separators and 11 to 15 hold hours and minutes, so a value shorter than 16
                // characters throws. A fixed midnight time and a -02:00 offset are appended to the
                // date fields, and the S_ fields below use the same date with '/' in place of '-'.
                tw.WriteElementString("DATA_VENDA", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10) + "T00:00:00-02:00");
                tw.WriteElementString("DATA_ENTREGA", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10) + "T00:00:00-02:00");
                tw.WriteElementString("OBS", "");
                tw.WriteElementString("COD_PAGTO", COD_COND_PGTO);
                tw.WriteElementString("STATUS", "F");
                tw.WriteElementString("VLR_TOTBRUTO", ListTrayTxtPD[23].Replace("SubTotalProdutos: ", ""));
                tw.WriteElementString("VLR_TOTDESC", "0.0");
                tw.WriteElementString("VLR_TOTLIQ", ListTrayTxtPD[27].Replace("ValorPedido: ", ""));
                tw.WriteElementString("GERADO_SYNC", "S");
                tw.WriteElementString("HORA_CAD", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(11, 5));
                tw.WriteElementString("DATA_SINC", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10) + "T00:00:00-02:00");
                tw.WriteElementString("HORA_SINC", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(11, 5));
                tw.WriteElementString("NOME_FANTASIA_CLIENTE", ListTrayTxtPD[8].Replace("NomeCliente: ", "").Replace("|", ""));
                tw.WriteElementString("RAZAO_SOCIAL_CLIENTE", ListTrayTxtPD[14].Replace("RazaoSocialCliente: ", "")); 
                tw.WriteElementString("S_DATA_VENDA", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10).Replace("-", "/"));
                tw.WriteElementString("S_DATA_ENTREGA", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10).Replace("-", "/"));
                tw.WriteElementString("S_DATA_SINC", ListTrayTxtPD[3].Replace("DataPedido: ", "").Substring(0, 10).Replace("-", "/"));
                // Division, operation type and price list come from the configuration, not from
                // the order file.
                tw.WriteElementString("COD_FIL", config.COD_DIV.ToString()); 
                tw.WriteElementString("DATA_FECHTO", "");
                tw.WriteElementString("HORA_FECHTO", "");
                tw.WriteElementString("COD_TIPO_OP", config.COD_TPMOVTO_PDR.ToString()); 
                tw.WriteElementString("CODIGOINTEGRACAOUP", "");
                tw.WriteElementString("VLR_TOTVERBA", "0.0");
                tw.WriteElementString("COD_CANAL", "");
                tw.WriteElementString("COD_FORMA_PAGTO", "");
                tw.WriteElementString("FRETE", ListTrayTxtPD[25].Replace("FreteEscolhido: ", ""));
                tw.WriteElementString("COD_ENDERECO", "");
                tw.WriteElementString("COTACAO", "");
                tw.WriteElementString("EPP_ME", "");
                tw.WriteElementString("EPP_ME_INTEGRACAO", "");
                tw.WriteElementString("PESO_BRT", "");
                tw.WriteElementString("VLR_PESO_BRT", "");
                tw.WriteElementString("COD_LSTPRC", config.COD_LSTPRC_PDR.ToString()); 
                tw.WriteElementString("NUM_ORDEM_PED", "");
                tw.WriteEndElement();

                itensIndividuais = null;
                for (cont = 1; cont < contItens; cont++)
                {
                    // An item is written only when its line is non-empty and no earlier item has
                    // failed. After the first unknown product, the remaining lines are skipped,
                    // but the loop still runs to the end.
                    if (ListTrayTxtPD[31 + cont].ToString() != "" && itensComErro == false)
                    {
                        // Item parts are split on '|' and read by position: 0 holds the product
                        // reference after "ProdutoVendido: ", 1 the description, 2 the unit price,
                        // 3 the quantity and 4 the line total. A line with fewer than five parts
                        // throws.
                        itensIndividuais = ListTrayTxtPD[31+cont].Split('|');

                        // The product lookup returns the internal product code and the sales unit
                        // through out parameters; a false result marks the whole order as failed.
                        itensIntegradoProdOK = BrireZa.Sistema.Produtos.GetProdutoEC(ID_JOB, COD_EMP, itensIndividuais[0].Replace("ProdutoVendido: ", ""), out cod_prod, out und_sai_prod);

                        if (itensIntegradoProdOK)
                        {
                            tw.WriteStartElement("PedInternoItem");
                            tw.WriteElementString("COD_PED", ListTrayTxtPD[2].Replace("CodigoPedido: ", ""));
                            tw.WriteElementString("COD_PROD", cod_prod.ToString());
                            tw.WriteElementString("UNID", und_sai_prod);
                            tw.WriteElementString("QTD", itensIndividuais[3].ToString());
                            tw.WriteElementString("VLR_UNID", itensIndividuais[2].ToString());
                            tw.WriteElementString("VLR_TOTAL", itensIndividuais[4].ToString());
                            tw.WriteElementString("VLR_DESCONTO", "0.0");
                            tw.WriteElementString("COD_LSTPRC", config.COD_LSTPRC_PDR.ToString());
                            tw.WriteElementString("VLR_VENDA_ORIG", itensIndividuais[2].ToString());

                            tw.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");
                            tw.WriteElementString("DESCONTO", "0");
                            tw.WriteElementString("BONIFICACAO", "0");
                            tw.WriteElementString("VLR_VERBA", "0.0");
                            tw.WriteElementString("QTD_BONIFICACAO", "0.0");
                            tw.WriteElementString("DESCRICAO_PRODUTO", itensIndividuais[1].ToString());
                            tw.WriteElementString("PERC_COMISSAO", "0");
                            tw.WriteElementString("PERC_DESCONTO", "0");
                            tw.WriteElementString("COD_CONDPAGTO", COD_COND_PGTO);
                            tw.WriteElementString("SEQ_PED", "1");
                            tw.WriteElementString("PERC_ICMS", "0.0");
                            tw.WriteElementString("PERC_BC_ICMS", "0.0");
                            tw.WriteElementString("PERC_PIS", "0.0");
                            tw.WriteElementString("PERC_COFINS", "0.0");
                            tw.WriteElementString("PERC_IPI", "0.0");
                            tw.WriteElementString("PERC_BASE_IPI", "0.0");
                            tw.WriteElementString("PERC_MVA", "0.0");
                            tw.WriteElementString("PERC_RED_BASE_ST", "0.0");
                            tw.WriteElementString("PERC_RED_BASE_ICMS", "0.0");
                            tw.WriteElementString("VLR_DE_PAUTA", "0.0");
                            tw.WriteElementString("VLR_SUBST_TRIBUTARIA", "0.0");
                            tw.WriteElementString("VLR_PROD_IMPOSTO", "0.0");
                            tw.WriteElementString("VLR_UNID_COM_IMPOSTO", "0.0");
                            tw.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", "0.0");
                            tw.WriteElementString("DOCITM_LST", "");
                            tw.WriteElementString("DOCITM_PED", "");
                            tw.WriteElementString("VLR_REGESP_ST_PED", "0.0");
                            tw.WriteElementString("PESO_BRT", "0.0");
                            tw.WriteElementString("VLR_PESO_BRT", "0.0");
                            tw.WriteElementString("OBS_ITEM", "");
                            tw.WriteEndElement();
                        }
                        else
                            itensComErro = true;
                    }

                    // These values are reset on every pass so that a skipped line cannot reuse the
                    // previous item's product code or unit.
                    itensIndividuais = null;
                    itensIntegradoProdOK = false;
                    cod_prod = 0;
                    und_sai_prod = "";
                }

                tw.WriteEndElement();

                tw.WriteEndDocument();

                // The writer is flushed and closed before Load so the whole document is on disk
                // when it is read back.
                tw.Flush();
                tw.Close();

                doc.Load(arquivoXml);
                // The returned XmlDocument is already in memory, so the temporary file can be
                // deleted.
                File.Delete(arquivoXml);
                UPXmlPD = doc;
                retorno = true;
            }
            else
            {
                UPXmlPD = null;
                retorno = false;
            }

            // This runs after the XML has been written and loaded, so an item error still returns
            // a null document.
            if(itensComErro)
            {
                UPXmlPD = null;
                retorno = false;
            }

            return retorno;
        }

        private static bool InputClienteNovo(int COD_EMP, int ID_JOB, List<String> LinhasPed)
        {
            bool                    retorno = false;



            return retorno;
        }

    }
}
