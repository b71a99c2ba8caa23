/*
 * Pulls pending WooCommerce orders through SQL Server stored procedures, turns each one into an
 * XML document and passes it to PedInterno for insertion. UpPedido drives the run.
 * ProcessaPedidosPendentes lists the pending orders and builds an UpPedMestre for each one, which
 * loads the order header and, through UpPedItens, its lines. It then serializes each order with
 * EscreveXML and its three element writers. Loading and writing are two separate passes over the
 * shared _PedidosWoo list, and a failure in either pass is logged to JobLog for that order without
 * stopping the others. ApuraValorProp splits the order freight across the item lines.
 */
using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using CSB;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

namespace Integrador_WooCommerce.Processadores
{
    /// <summary>
    /// Runs one capture job for a company and division. Call ProcessaPedidosPendentes after
    /// construction. Every log entry it writes carries ID_JOB.
    /// </summary>
    public class UpPedido
    {
        /// <summary>
        /// Tags every JobLog entry. It also loads the Jobs record, and that record's ID_INTEGRACAO
        /// loads the Integracao record; both are handed to PedInterno.
        /// </summary>
        public int ID_JOB { get; }

        /// <summary>
        /// Supplies COD_EMP, COD_DIV and STATUS_FINALIZA_PD to the pending-order query. It is built
        /// in the constructor from the company and division codes.
        /// </summary>
        public ECWooParams _ParamsWoo;

        /// <summary>
        /// Filled by the first pass of ProcessaPedidosPendentes and read by the second. The shown
        /// code only appends to it and never clears it, so entries accumulate across calls on the
        /// same instance.
        /// </summary>
        public List<UpPedMestre> _PedidosWoo;

        /// <summary>
        /// A failure while building the parameters is rethrown as a plain Exception that keeps only
        /// the original message, prefixed with the constructor name.
        /// </summary>
        public UpPedido(int pID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                ID_JOB = pID_JOB;
                this._ParamsWoo = new ECWooParams(pCOD_EMP, pCOD_DIV);
                _PedidosWoo = new List<UpPedMestre>();
            }
            catch (Exception e)
            {
                throw new Exception("Erro Construtor UpPedido: " + e.Message);
            }
        }

        /// <summary>
        /// Buscar os pedidos do DraveLio gerados no WooCommerce resgistrados no EC_WOO_PEDIDOMESTRE a serem capturados
        /// </summary>
        private DataSet GetPedidosDraveLio()
        {
            // Runs PRC_ECWOO_GET_PEDIDOS_PEND for this company and division, with
            // STATUS_FINALIZA_PD as the pending status. The caller reads COD_EMP, COD_DIV,
            // ID_PEDIDO and ORDER_KEY from each row of the first table.
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando stp = new Comando(conn, "PRC_ECWOO_GET_PEDIDOS_PEND");

                    stp.AddParametro("@PCOD_EMP", _ParamsWoo.COD_EMP);
                    stp.AddParametro("@PCOD_DIV", _ParamsWoo.COD_DIV);
                    stp.AddParametro("@PSTATUS_PEND", _ParamsWoo.STATUS_FINALIZA_PD, 20);

                    return (DataSet)stp.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                // Any failure in opening the connection or running the procedure is swallowed
                // here, and a new DataSet with no tables is returned in place of the result.
                return new DataSet();
            }
        }

        /// <summary>
        /// Processar os pedidos que estão pendentes no banco de dados
        /// </summary>
        public void ProcessaPedidosPendentes()
        {
            // Pass one turns every pending row into a fully loaded UpPedMestre. Pass two
            // serializes and inserts each loaded order. A row that fails to load is logged and
            // left out, so the rest of the run continues.
            string XMLPedido = "";

            XmlDocument xmlPedido;

            //Carregar todos os Pedidos que estão pendentes
            foreach (DataRow row in GetPedidosDraveLio().Tables[0].Rows)
            {
                try
                {
                    UpPedMestre upPedAtualiza;

                    // Each UpPedMestre constructor queries both the order header and its items, so
                    // each pending row costs two procedure calls. A DBNull key column becomes an
                    // empty string, and Int32.Parse then throws into the catch below.
                    upPedAtualiza = new UpPedMestre(Int32.Parse(row["COD_EMP"].ToString()),
                                                    Int32.Parse(row["COD_DIV"].ToString()),
                                                    Int32.Parse(row["ID_PEDIDO"].ToString()),
                                                    row["ORDER_KEY"].ToString());
                    _PedidosWoo.Add(upPedAtualiza);
                }
                catch (Exception e)
                {
                    // Load failures are logged with TIPO "A" and ENVIA_EMAIL false. Insertion
                    // failures further down use TIPO "E". The failing row never reaches
                    // _PedidosWoo.
                    JobLog jobLog = new JobLog()
                    {
                        ID_JOB = this.ID_JOB,
                        ENVIA_EMAIL = false,
                        ID_PDA = "",
                        TEMPO_DURACAO = "0",
                        TIPO = "A",
                        TEXTO_LOG = "Erro ProcessaPedidosPendentes.UpPedidoWoo.Add: " + e.Message
                    };
                    jobLog.Inserir();
                }
            }

            // Jobs and Integracao are only looked up when at least one order loaded. One instance
            // of each is then shared by every insertion in this run.
            if (_PedidosWoo.Count > 0)
            {
                var jobpedidos = new Jobs(this.ID_JOB);

                var integracao = new Integracao(ID_JOB, jobpedidos.ID_INTEGRACAO);

                foreach (var item in _PedidosWoo)
                {
                    try
                    {
                        // A fresh XmlDocument is made for each order, so LoadXml always starts
                        // from an empty document.
                        xmlPedido = new XmlDocument();

                        //Formar o XML do Pedido para gravar no banco de dados Pedidos DraveLio
                        if (EscreveXML(item, out XMLPedido))
                        {
                            if (XMLPedido.Length > 0)
                            {
                                xmlPedido.LoadXml(XMLPedido);

                                // Each order gets its own connection, opened and disposed around a
                                // single PedInterno.Inserir call. That call receives the parsed
                                // document and empty strings for its other text arguments.
                                using (Conexao conn = new Conexao())
                                {
                                    PedInterno pedInterno = new PedInterno(jobpedidos, integracao);

                                    pedInterno.Inserir(conn, "", "", xmlPedido, "");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure in building, parsing or inserting one order is logged with
                        // TIPO "E", and the loop goes on to the next order. ENVIA_EMAIL is not set
                        // in this entry.
                        JobLog jobLog = new JobLog()
                        {
                            ID_JOB = this.ID_JOB,
                            ID_PDA = "",
                            TEMPO_DURACAO = "0",
                            TIPO = "E",
                            TEXTO_LOG = "Erro EscreveXML: " + e.Message
                        };
                        jobLog.Inserir();
                    }
                }
            }
        }

        /// <summary>
        /// Serializes one order into an indented XML string with root Pedidos. The root holds, in
        /// this order, one AFV element, one PedInterno element and one PedInternoItem element per
        /// item line. On success it returns true. Any failure sets the out value to empty and
        /// rethrows with the branch, order, client and reference, so a caller never receives false.
        /// </summary>
        private bool EscreveXML(UpPedMestre pPedAFV, out string xmlString)
        {
            string idPed = "";
            bool MontoouXML = false;

            try
            {
                // Built before any writing, so a failure inside the writers can name the order. If
                // ORDER_KEY is null, this line itself throws, and the message then carries an
                // empty idPed.
                idPed = " Fil.: " + pPedAFV.COD_DIV.ToString() +
                                     " Ped.: " + pPedAFV.ID_PEDIDO.ToString() +
                                     " Cli.: " + pPedAFV.COD_CLI.ToString() +
                                     " Ref.: " + pPedAFV.ORDER_KEY.ToString();

                using (StringWriter strWriter = new System.IO.StringWriter())
                {
                    // The writer targets strWriter, so the finished XML is read from strWriter
                    // after the document is closed. WriteStartDocument(true) emits
                    // standalone="yes" in the declaration.
                    XmlTextWriter pArqXMLCaptura = new System.Xml.XmlTextWriter(strWriter);

                    pArqXMLCaptura.Formatting = System.Xml.Formatting.Indented;
                    pArqXMLCaptura.WriteStartDocument(true);
                    pArqXMLCaptura.WriteStartElement("Pedidos");

                    // The three writers must run in this order. Each one appends to the same open
                    // Pedidos element, and the receiving side sees the elements in document order.
                    EscreveElementoAFV(pArqXMLCaptura, pPedAFV);

                    EscreveElementoPedInterno(pArqXMLCaptura, pPedAFV);

                    EscreveElementoPedInternoItem(pArqXMLCaptura, pPedAFV);

                    // Closes Pedidos. WriteEndDocument then closes anything still open and ends
                    // the document before the text is read.
                    pArqXMLCaptura.WriteEndElement();

                    pArqXMLCaptura.WriteEndDocument();

                    xmlString = strWriter.ToString();
                }

                MontoouXML = true;
            }
            catch (Exception e)
            {
                xmlString = "";
                MontoouXML = false;
                throw new Exception("Erro EscreveXML " + idPed + ". Msg. Orig.:" + e.Message);
            }

            return MontoouXML;
        }

        /// <summary>
        /// Writes an AFV element containing a fixed TIPO of WOO and the seller code COD_VEND. It
        /// returns the same writer, which EscreveXML ignores.
        /// </summary>
        private XmlTextWriter EscreveElementoAFV(XmlTextWriter pArqXMLCaptura, UpPedMestre pPedAFV)
        {
            try
            {
                pArqXMLCaptura.WriteStartElement("AFV");

                //Tipo de Venda
                pArqXMLCaptura.WriteElementString("TIPO", "WOO");

                //Vendedor
                pArqXMLCaptura.WriteElementString("VENDEDOR", pPedAFV.COD_VEND.ToString());

                pArqXMLCaptura.WriteEndElement();
            }
            catch (Exception e)
            {
                throw new Exception("Erro Elemento PedInterno Msg. Orig.: " + e.Message);
            }

            return pArqXMLCaptura;
        }

        /// <summary>
        /// Writes the PedInterno header. Date fields take only the date part, with a fixed midnight
        /// time and a -02:00 offset appended; the time of day goes to the separate HORA_ fields as
        /// HH:mm. Decimal amounts are formatted in the current culture and then have commas turned
        /// into dots. A value printed as 1234,50 under a comma culture is written as 1234.50,
        /// because decimal.ToString adds no group separators.
        /// </summary>
        private XmlTextWriter EscreveElementoPedInterno(XmlTextWriter pArqXMLCaptura, UpPedMestre pPedAFV)
        {
            string idPed = "";
            try
            {
                // Used only in the error message below, so a failure in the header names the
                // branch, order, client and reference.
                idPed = " Fil.: " + pPedAFV.COD_DIV.ToString() +
                                     " Ped.: " + pPedAFV.ID_PEDIDO.ToString() +
                                     " Cli.: " + pPedAFV.COD_CLI.ToString() +
                                     " Ref.: " + pPedAFV.ORDER_KEY.ToString();

                // escreve elemento na variavel
                pArqXMLCaptura.WriteStartElement("PedInterno");

                //Pedido do AV
                pArqXMLCaptura.WriteElementString("COD_PED", pPedAFV.ID_PEDIDO.ToString());

                //Cliente do AV
                pArqXMLCaptura.WriteElementString("COD_CLI", pPedAFV.COD_CLI.ToString());

                //Data de Venda do AV
                pArqXMLCaptura.WriteElementString("DATA_VENDA", pPedAFV.DATA_VENDA.ToString("yyyy-MM-dd") + "T00:00:00-02:00");

                //Data da Entrega
                pArqXMLCaptura.WriteElementString("DATA_ENTREGA", pPedAFV.S_DATA_ENTREGA.ToString("yyyy-MM-dd") + "T00:00:00-02:00");

                //Observação
                pArqXMLCaptura.WriteElementString("OBS", " ");

                //Código de Pagamento do AV
                pArqXMLCaptura.WriteElementString("COD_PAGTO", pPedAFV.COD_PAGTO.ToString());

                //Status 
                pArqXMLCaptura.WriteElementString("STATUS", "F");

                //Valor Bruto
                pArqXMLCaptura.WriteElementString("VLR_TOTBRUTO", pPedAFV.VLR_TOTBRUTO.ToString().Replace(",", "."));

                //Valor de Desconto
                pArqXMLCaptura.WriteElementString("VLR_TOTDESC", pPedAFV.VLR_TOTDESC.ToString().Replace(",", "."));

                //Valor Líquido
                pArqXMLCaptura.WriteElementString("VLR_TOTLIQ", pPedAFV.VLR_TOTLIQ.ToString().Replace(",", "."));

                //Sempre enviar 'S'
                pArqXMLCaptura.WriteElementString("GERADO_SYNC", "S");

                //Hora Cadastro do AV
                pArqXMLCaptura.WriteElementString("HORA_CAD", pPedAFV.DATA_VENDA.ToString("HH:mm"));

                //Data da Sincronização  do AV
                pArqXMLCaptura.WriteElementString("DATA_SINC", pPedAFV.DATA_SINC.ToString("yyyy-MM-dd") + "T00:00:00-02:00");

                //Hora da Sincronização  do AV
                pArqXMLCaptura.WriteElementString("HORA_SINC", pPedAFV.DATA_SINC.ToString("HH:mm"));

                //Filial do pedido
                pArqXMLCaptura.WriteElementString("COD_FIL", pPedAFV.COD_DIV.ToString());

                //Data de Fechamento do AV
                pArqXMLCaptura.WriteElementString("DATA_FECHTO", pPedAFV.DATA_SINC.ToString("yyyy-MM-dd") + "T00:00:00-02:00");

                //Hora de Fechamento do AV
                pArqXMLCaptura.WriteElementString("HORA_FECHTO", pPedAFV.DATA_SINC.ToString("HH:mm"));

                //Enviar o cod do tipo de operação WooCommerce
                pArqXMLCaptura.WriteElementString("COD_TIPO_OP", pPedAFV.COD_TIPO_OP.ToString());

                //Valor Total da Verba do AV
                pArqXMLCaptura.WriteElementString("VLR_TOTVERBA", "0.0");

                //Valor Total do Frete
                pArqXMLCaptura.WriteElementString("EC_VLRTOT_FRETE", pPedAFV.EC_VLR_TOT_FRETE.ToString().Replace(",", "."));

                //Código do Endereço de Entrega
                pArqXMLCaptura.WriteElementString("COD_ENDERECO", "0");

                //Código da Lista de Preço
                pArqXMLCaptura.WriteElementString("COD_LSTPRC", pPedAFV.COD_LSTPRC.ToString());

                //Divisão do pedido do WooCommerce
                pArqXMLCaptura.WriteElementString("WOO_COD_DIV", pPedAFV.COD_DIV.ToString());

                //Id do pedido do WooCommerce
                pArqXMLCaptura.WriteElementString("WOO_ID_PEDIDO", pPedAFV.ID_PEDIDO.ToString());

                //OrderKey do pedido do WooCommerce
                pArqXMLCaptura.WriteElementString("WOO_ORDER_KEY", pPedAFV.ORDER_KEY.ToString());

                // HORA_CAD takes the time of DATA_VENDA. The closing date and time both come from
                // DATA_SINC. COD_FIL and WOO_COD_DIV both carry the division. STATUS F,
                // GERADO_SYNC S, COD_ENDERECO 0, VLR_TOTVERBA 0.0 and a blank OBS are written as
                // constants.
                pArqXMLCaptura.WriteEndElement();
            }
            catch (Exception e)
            {
                // Rewraps any writer or formatting failure with the order identity and the
                // original message.
                throw new Exception("Erro Elemento PedInterno " + idPed + ". Msg. Orig.: " + e.Message);
            }


            return pArqXMLCaptura;
        }

        /// <summary>
        /// Writes one PedInternoItem element per entry in Ped_Itens.Itens. If the list is empty,
        /// nothing is written. COD_LSTPRC comes from the order header, and VLR_VENDA_ORIG repeats
        /// VLR_UNID. The discount-override, bonus, commission and tax fields are fixed zeros.
        /// </summary>
        private XmlTextWriter EscreveElementoPedInternoItem(XmlTextWriter pArqXMLCaptura, UpPedMestre pPedAFV)
        {
            string idPed = "";
            try
            {
                // If Ped_Itens or its list is null, this foreach throws, and the catch below
                // rewraps the error with an empty idPed.
                foreach (var item in pPedAFV.Ped_Itens.Itens)
                {
                    // Refreshed for each item, so an error names the item and product being
                    // written at the time of the failure.
                    idPed = " Item " + item.ID_PEDIDO_DETALHE.ToString() +
                            " Prod.: " + item.COD_PROD.ToString();

                    // The EC_VLR_FRETE_PROP value inside this element uses the order's liquid
                    // total minus freight and discount as its base. For example, liquid 230 with
                    // freight 20 and discount 10 gives a base of 200, and each item's share of
                    // freight is measured against that base.
                    pArqXMLCaptura.WriteStartElement("PedInternoItem");

                    //Código do Pedido do AV
                    pArqXMLCaptura.WriteElementString("COD_PED", item.ID_PEDIDO.ToString());

                    //Código do Produto
                    pArqXMLCaptura.WriteElementString("COD_PROD", item.COD_PROD.ToString());

                    //Unidade
                    pArqXMLCaptura.WriteElementString("UNID", item.UNID.ToString());

                    //Quantidade
                    pArqXMLCaptura.WriteElementString("QTD", item.QTD.ToString().Replace(",", "."));

                    //Valor Unitário
                    pArqXMLCaptura.WriteElementString("VLR_UNID", item.VLR_UNID.ToString().Replace(",", "."));

                    //Total do Item
                    pArqXMLCaptura.WriteElementString("VLR_TOTAL", item.VLR_TOTAL.ToString().Replace(",", "."));

                    //Valor de Desconto Concedido OBSOLETO
                    pArqXMLCaptura.WriteElementString("VLR_DESCONTO", "0.0");

                    //Código do Preço
                    pArqXMLCaptura.WriteElementString("COD_LSTPRC", pPedAFV.COD_LSTPRC.ToString());

                    //Valor do produto
                    pArqXMLCaptura.WriteElementString("VLR_VENDA_ORIG", item.VLR_UNID.ToString().Replace(",", "."));

                    //Autorização de desconto Especifico WooCommerce Obsoleto
                    pArqXMLCaptura.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");

                    //Desconto percentual
                    pArqXMLCaptura.WriteElementString("DESCONTO", item.DESCONTO.ToString().Replace(",", "."));

                    //Unidades bonificadas
                    pArqXMLCaptura.WriteElementString("BONIFICACAO", "0");

                    //Não utilizado
                    pArqXMLCaptura.WriteElementString("VLR_VERBA", "0.0");

                    //Unidades bonificadas
                    pArqXMLCaptura.WriteElementString("QTD_BONIFICACAO", "0.0");

                    //Percentual de Comissão
                    pArqXMLCaptura.WriteElementString("PERC_COMISSAO", "0");

                    //Percentual de Desconto
                    pArqXMLCaptura.WriteElementString("PERC_DESCONTO", "0");

                    //Seqüência do Pedido do AV
                    pArqXMLCaptura.WriteElementString("SEQ_PED", "1");

                    //Percentual de ICMS
                    pArqXMLCaptura.WriteElementString("PERC_ICMS", "0.0");

                    //Percentual de Redução da Base de ICMS
                    pArqXMLCaptura.WriteElementString("PERC_BC_ICMS", "0.0");

                    //Percentual do PIS
                    pArqXMLCaptura.WriteElementString("PERC_PIS", "0.0");

                    //Percentual do Cofins
                    pArqXMLCaptura.WriteElementString("PERC_COFINS", "0.0");

                    //Percentual do IPI
                    pArqXMLCaptura.WriteElementString("PERC_IPI", "0.0");

                    //Percentual da Base de IPI
                    pArqXMLCaptura.WriteElementString("PERC_BASE_IPI", "0.0");

                    //Percentual do MVA
                    pArqXMLCaptura.WriteElementString("PERC_MVA", "0.0");

                    //Percentual de Redução da Base de ST
                    pArqXMLCaptura.WriteElementString("PERC_RED_BASE_ST", "0.0");

                    //Percentual de Redução da Base de ICMS
                    pArqXMLCaptura.WriteElementString("PERC_RED_BASE_ICMS", "0.0");

                    //Valor de Pauta 
                    pArqXMLCaptura.WriteElementString("VLR_DE_PAUTA", "0.0");

                    //Valor do imposto Substituição Tributária
                    pArqXMLCaptura.WriteElementString("VLR_SUBST_TRIBUTARIA", "0.0");

                    //Valor do produto com impostos
                    pArqXMLCaptura.WriteElementString("VLR_PROD_IMPOSTO", "0.0");

                    //Valor unitário com impostos
                    pArqXMLCaptura.WriteElementString("VLR_UNID_COM_IMPOSTO", "0.0");

                    //Valor total do item com impostos
                    pArqXMLCaptura.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", "0.0");

                    //Valor de frete proporcional
                    pArqXMLCaptura.WriteElementString("EC_VLR_FRETE_PROP", ApuraValorProp(pPedAFV.VLR_TOTLIQ - (pPedAFV.EC_VLR_TOT_FRETE + pPedAFV.VLR_TOTDESC),
                                                                                            pPedAFV.EC_VLR_TOT_FRETE,
                                                                                            item.VLR_TOTAL,
                                                                                            item.QTD).ToString().Replace(",", "."));

                    //Observação
                    pArqXMLCaptura.WriteElementString("OBS_ITEM", " ");

                    // Closes this item's element before the next iteration opens a new one, so
                    // item elements are siblings under Pedidos.
                    pArqXMLCaptura.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                // Rewraps with the item and product that were being written when the failure
                // happened.
                throw new Exception("Erro Elemento PedInternoItem " + idPed + ". Msg. Orig.: " + e.Message);
            }

            return pArqXMLCaptura;
        }

        /// <summary>
        /// Returns the freight that falls on one unit of an item line. The item's share of the
        /// order base is applied to the total freight, then divided by the quantity. For example,
        /// base 200, freight 20, item total 50 and quantity 4 give 50*100/200 = 25, which /100
        /// gives 0.25; 20*0.25 = 5, and 5/4 = 1.25. A base of zero raises DivideByZeroException,
        /// which the caller wraps.
        /// </summary>
        static decimal ApuraValorProp(decimal TotalPD, decimal VlrToTotalPD, decimal VlrTotalItem, decimal QTD)
        {
            decimal vlrFrete;
            // Multiplying by 100 and dividing back by 100 yields the fraction of the base, rounded
            // to six places. For example, 25 becomes 0.25.
            decimal perc = Math.Round((VlrTotalItem * 100 / TotalPD) / 100, 6);

            // The freight share is first rounded to six places, then to four.
            vlrFrete = Math.Round(Math.Round(VlrToTotalPD * perc, 6), 4);
            // With a quantity of zero or less, the whole line's freight share is returned, not
            // split per unit.
            if (QTD > 0)
                vlrFrete = Math.Round(vlrFrete / QTD, 4);

            return vlrFrete;
        }
    }


    /// <summary>
    /// Holds the item lines of one order, loaded through PRC_WOO_GET_PED_ITENS_CAPTURA. The
    /// parameterless constructor leaves Itens null.
    /// </summary>
    public class UpPedItens
    {
        public List<PedItem> Itens;

        public UpPedItens() { }

        /// <summary>
        /// Builds one PedItem per returned row, in procedure order. A parse failure in any row
        /// aborts the whole list. The error is wrapped here and wrapped again by the UpPedMestre
        /// constructor.
        /// </summary>
        public UpPedItens(int pCOD_EMP, int pCOD_DIV, int pID_PEDIDO, string pORDER_KEY)
        {
            try
            {
                //inicializa a coleção
                Itens = new List<PedItem>();
                PedItem itens = new PedItem();

                foreach (DataRow row in GetWooPedItens(pCOD_EMP, pCOD_DIV, pID_PEDIDO, pORDER_KEY).Tables[0].Rows)
                {
                    itens = new PedItem(row);

                    Itens.Add(itens);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Erro Construtor Woo UpPedItens: " + e.Message);
            }
        }

        /// <summary>
        /// Queries the item lines by company, division, order id and order key. Any failure is
        /// swallowed, and a new DataSet with no tables is returned in its place.
        /// </summary>
        private DataSet GetWooPedItens(int pCOD_EMP, int pCOD_DIV, int pID_PEDIDO, string pORDER_KEY)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando stp = new Comando(conn, "PRC_WOO_GET_PED_ITENS_CAPTURA");

                    stp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    stp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    stp.AddParametro("@PID_PEDIDO", pID_PEDIDO);
                    stp.AddParametro("@PORDER_KEY", pORDER_KEY, false, 100);

                    return (DataSet)stp.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                return new DataSet();
            }
        }

        /// <summary>
        /// One order line read from a single row. Its get-only properties are set only by the
        /// DataRow constructor; the parameterless one leaves them at their defaults.
        /// </summary>
        public class PedItem
        {
            public int COD_EMP { get; }
            public int COD_DIV { get; }
            public int ID_PEDIDO { get; }
            public int ID_PEDIDO_DETALHE { get; }
            public int COD_PED { get; }
            public int COD_PROD { get; }
            public string UNID { get; }
            public decimal QTD { get; }
            public decimal VLR_UNID { get; }
            public decimal VLR_VENDA_ORIG { get; }
            public decimal VLR_TOTAL { get; }
            /// <summary>
            /// Kept as text, in the same way as the header's COD_LSTPRC.
            /// </summary>
            public string COD_LSTPRC { get; }
            public decimal DESCONTO { get; }

            public PedItem() { }

            /// <summary>
            /// Every column goes through ToString and then Parse in the current culture. A DBNull
            /// value becomes an empty string, which makes Parse throw FormatException, and that is
            /// rewrapped below. ID_PEDIDO_DETALHE is read from the ID_PED_ITEM column.
            /// </summary>
            public PedItem(DataRow linha)
            {
                try
                {
                    this.COD_EMP = Int32.Parse(linha["COD_EMP"].ToString());
                    this.COD_DIV = Int32.Parse(linha["COD_DIV"].ToString());
                    this.ID_PEDIDO = Int32.Parse(linha["ID_PEDIDO"].ToString());
                    this.ID_PEDIDO_DETALHE = Int32.Parse(linha["ID_PED_ITEM"].ToString());
                    this.COD_PED = Int32.Parse(linha["COD_PED"].ToString());
                    this.COD_PROD = Int32.Parse(linha["COD_PROD"].ToString());
                    this.UNID = linha["UNID"].ToString();
                    this.QTD = decimal.Parse(linha["QTD"].ToString());
                    this.VLR_UNID = decimal.Parse(linha["VLR_UNID"].ToString());
                    this.VLR_VENDA_ORIG = decimal.Parse(linha["VLR_VENDA_ORIG"].ToString());
                    this.VLR_TOTAL = decimal.Parse(linha["VLR_TOTAL"].ToString());
                    this.COD_LSTPRC = linha["COD_LSTPRC"].ToString();
                    this.DESCONTO = decimal.Parse(linha["DESCONTO"].ToString());
                }
                catch (Exception e)
                {
                    throw new Exception("Erro Construtor PedItem: " + e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Header of one WooCommerce order. Its constructor loads the header values and the order's
    /// item lines.
    /// </summary>
    public class UpPedMestre
    {
        public int COD_EMP { get; }
        public int COD_DIV { get; }
        public int ID_PEDIDO { get; }
        public string ORDER_KEY { get; }
        public int COD_CLI { get; }
        public int COD_PAGTO { get; }
        public int COD_VEND { get; }
        public string COD_LSTPRC { get; }
        public string STATUS { get; }
        public decimal VLR_TOTBRUTO { get; }
        public decimal VLR_TOTDESC { get; }
        public decimal VLR_TOTLIQ { get; }
        public string GERADO_SYNC { get; }
        public DateTime DATA_VENDA { get; }
        public DateTime HORA_CAD { get; }
        public DateTime DATA_SINC { get; }
        public DateTime HORA_SINC { get; }
        public DateTime S_DATA_ENTREGA { get; }
        public DateTime S_DATA_SINC { get; }
        public int COD_TIPO_OP { get; }
        public decimal VLR_TOTVERBA { get; }
        public decimal EC_VLR_TOT_FRETE { get; }
        /// <summary>
        /// Neither address code is assigned in the shown constructor, so both stay 0.
        /// </summary>
        public int COD_ENDERECO { get; }
        public int COD_ENDERECO_COB { get; }

        /// <summary>
        /// Set inside the row loop of the constructor. It stays null when the header query returns
        /// no row.
        /// </summary>
        public UpPedItens Ped_Itens { get; }

        public UpPedMestre() { }

        /// <summary>
        /// If the procedure returns no row, every property keeps its default and Ped_Itens stays
        /// null. If it returns several rows, the last row's values win and the items are reloaded
        /// once per row. The item query uses the constructor arguments, not the values read from
        /// the row.
        /// </summary>
        public UpPedMestre(int pCOD_EMP, int pCOD_DIV, int pID_PEDIDO, string pORDER_KEY)
        {
            try
            {
                foreach (DataRow row in GetWooPedMestre(pCOD_EMP, pCOD_DIV, pID_PEDIDO, pORDER_KEY).Tables[0].Rows)
                {
                    this.COD_EMP = (int)Converter.DataValueToVar(row["COD_EMP"], DbType.Int32);
                    this.COD_DIV = (int)Converter.DataValueToVar(row["COD_DIV"], DbType.Int32);
                    this.ORDER_KEY = (string)Converter.DataValueToVar(row["ORDER_KEY"], DbType.String);
                    this.ID_PEDIDO = (int)Converter.DataValueToVar(row["ID_PEDIDO"], DbType.Int32);
                    this.COD_CLI = (int)Converter.DataValueToVar(row["COD_CLI"], DbType.Int32);
                    this.COD_PAGTO = (int)Converter.DataValueToVar(row["COD_PAGTO"], DbType.Int32);
                    this.COD_VEND = (int)Converter.DataValueToVar(row["COD_VEND"], DbType.Int32);
                    this.COD_LSTPRC = (string)Converter.DataValueToVar(row["COD_LSTPRC"], DbType.String);
                    this.STATUS = (string)Converter.DataValueToVar(row["STATUS"], DbType.String);
                    this.VLR_TOTBRUTO = (decimal)Converter.DataValueToVar(row["VLR_TOTBRUTO"], DbType.Decimal);
                    this.VLR_TOTDESC = (decimal)Converter.DataValueToVar(row["VLR_TOTDESC"], DbType.Decimal);
                    this.VLR_TOTLIQ = (decimal)Converter.DataValueToVar(row["VLR_TOTLIQ"], DbType.Decimal);
                    this.GERADO_SYNC = (string)Converter.DataValueToVar(row["GERADO_SYNC"], DbType.String);
                    this.DATA_VENDA = (DateTime)Converter.DataValueToVar(row["DATA_VENDA"], DbType.DateTime);
                    this.HORA_CAD = (DateTime)Converter.DataValueToVar(row["HORA_CAD"], DbType.DateTime);
                    this.DATA_SINC = (DateTime)Converter.DataValueToVar(row["DATA_SINC"], DbType.DateTime);
                    this.HORA_SINC = (DateTime)Converter.DataValueToVar(row["HORA_SINC"], DbType.DateTime);
                    this.S_DATA_ENTREGA = (DateTime)Converter.DataValueToVar(row["S_DATA_ENTREGA"], DbType.DateTime);
                    this.S_DATA_SINC = (DateTime)Converter.DataValueToVar(row["S_DATA_SINC"], DbType.DateTime);
                    this.COD_TIPO_OP = (int)Converter.DataValueToVar(row["COD_TIPO_OP"], DbType.Int32);
                    this.VLR_TOTVERBA = (decimal)Converter.DataValueToVar(row["VLR_TOTVERBA"], DbType.Decimal);
                    // The freight amount comes from a column named FRETE, not EC_VLR_TOT_FRETE.
                    this.EC_VLR_TOT_FRETE = (decimal)Converter.DataValueToVar(row["FRETE"], DbType.Decimal);

                    this.Ped_Itens = new UpPedItens(pCOD_EMP, pCOD_DIV, pID_PEDIDO, pORDER_KEY);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Erro Construtor Woo UpPedMestre: " + e.Message);
            }
        }

        /// <summary>
        /// Runs PRC_WOO_GET_PEDIDOMESTRE_CAPTURA with the same four keys as the item query. Any
        /// failure is swallowed, and a new DataSet with no tables is returned in its place.
        /// </summary>
        private DataSet GetWooPedMestre(int pCOD_EMP, int pCOD_DIV, int pID_PEDIDO, string pORDER_KEY)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando stp = new Comando(conn, "PRC_WOO_GET_PEDIDOMESTRE_CAPTURA");

                    stp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    stp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    stp.AddParametro("@PID_PEDIDO", pID_PEDIDO);
                    stp.AddParametro("@PORDER_KEY", pORDER_KEY, false, 100);

                    return (DataSet)stp.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                return new DataSet();
            }
        }

    }

}
