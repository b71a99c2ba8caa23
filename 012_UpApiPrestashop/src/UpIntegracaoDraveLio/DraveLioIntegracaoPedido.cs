/*
 * Imports a store's pending B2B orders into the internal order system by way of an XML document.
 * The constructor loads the store's parameters, and GetPedidosDraveLio uses them to list the
 * orders waiting for import. ProcessaPedidosPendentes first builds a DraveLioB2BPedMestre for each
 * listed order, logging and skipping any that fail. For each built order, EscreveXML then writes a
 * Pedidos document with an AFV block, a PedInterno header and one PedInternoItem per line item,
 * and the loaded document is passed to PedInterno.Inserir. Per-order errors go to the job log, so
 * the remaining orders still run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

using BrireZa.Sistema;
using CAD_MSSQL;

namespace UpIntegracaoDraveLio
{
    public class DraveLioIntegracaoPedido
    {

        public int ID_JOB { get; }

        /// <summary>
        /// Loaded once in the constructor; supplies the company, division and store keys for the
        /// pending-order query and the job id for log entries.
        /// </summary>
        public DraveLioB2BParametros _ParamsB2B;
        /// <summary>
        /// Created only in the constructor and never cleared, so each call to
        /// ProcessaPedidosPendentes appends to the orders already held and sends all of them
        /// through the XML step again.
        /// </summary>
        public List<DraveLioB2BPedMestre> _PedidosB2B;

        public DraveLioIntegracaoPedido(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pID_LOJA)
        {
            // A failure loading the parameters is rethrown with this class's prefix, so no
            // instance is produced when the store settings cannot be read.
            try
            {
                // [1] Obter dados do JOB.
                ID_JOB = pID_JOB;
                // [2] Obtem os parametros do B2B.
                _ParamsB2B = new DraveLioB2BParametros(pID_JOB, pCOD_EMP, pCOD_DIV, pID_LOJA);
                // [3] Dimensiona a lista de pedidos B2B.
                _PedidosB2B = new List<DraveLioB2BPedMestre>();
            }
            catch (Exception Exc)
            {
                throw new Exception("Erro Construtor DraveLioIntegracaoPedido: " + Exc.Message);
            }

        }

        /// <summary>
        /// Obtem os pedidos do B2B que devem ser importados no DraveLio.
        /// </summary>
        private DataSet GetPedidosDraveLio()
        {
            try
            {
                using (CAD_MSSQL.Conexao Conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando Comm = new CAD_MSSQL.Comando(Conn,
                        "PRC_B2B_GET_PEDIDOS_PARA_DRAVELIO");
                    Comm.AddParametro("@PCOD_EMP", _ParamsB2B.COD_EMP);
                    Comm.AddParametro("@PCOD_DIV", _ParamsB2B.COD_DIV);
                    Comm.AddParametro("@PID_LOJA", _ParamsB2B.ID_LOJA);
                    return (DataSet)Comm.ExecutaStoredProc(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                // Every exception is swallowed here, and the caller receives a DataSet with no
                // tables.
                return new DataSet();
            }
        }

        public void ProcessaPedidosPendentes()
        {

            string Msg = "";
            XmlDocument doc;
            // Indexing Tables[0] sits outside any try, so a failed query (no tables) ends the
            // whole call with an exception, while an empty table just processes nothing.
            foreach (DataRow Linha in GetPedidosDraveLio().Tables[0].Rows)
            {
                try
                {
                    // [1] Pedidos B2B
                    DraveLioB2BPedMestre b2BPedido = new DraveLioB2BPedMestre(_ParamsB2B.ID_JOB
                                        , int.Parse(Linha["COD_EMP"].ToString())
                                        , int.Parse(Linha["COD_DIV"].ToString())
                                        , int.Parse(Linha["ID_LOJA"].ToString())
                                        , int.Parse(Linha["ID_PEDIDO"].ToString())
                                        , Linha["PS_REFERENCIA_PD"].ToString()
                    );
                    // Only orders whose construction succeeded are queued; a failing one is logged
                    // below and skipped without stopping the loop.
                    _PedidosB2B.Add(b2BPedido);
                }
                catch (Exception Exc)
                {
                    BrireZa.Servico.JobLog gJobsLog = new BrireZa.Servico.JobLog
                    {
                        ID_JOB = _ParamsB2B.ID_JOB,
                        ENVIA_EMAIL = false,
                        ID_PDA = "",
                        TEMPO_DURACAO = "0",
                        TIPO = "A",
                        TEXTO_LOG = "Erro ProcessaPedidosPendentes.DraveLioB2BPedMestre.Add: " + Exc.Message
                    };
                    gJobsLog.Inserir();
                }
            }

            // Jobs and Integracao are loaded once, only when at least one order was queued, and
            // are shared by every order's PedInterno.
            if (_PedidosB2B.Count > 0)
            {
                BrireZa.Servico.Jobs lJobs = new BrireZa.Servico.Jobs(ID_JOB);
                BrireZa.Servico.Integracao gIntegracao = new BrireZa.Servico.Integracao(ID_JOB, lJobs.ID_INTEGRACAO);
                foreach (DraveLioB2BPedMestre PedidoB2b in _PedidosB2B)
                {
                    try
                    {
                        // [2] Gera o XML.
                        doc = new XmlDocument();
                        // EscreveXML either returns true or throws, so any XML failure reaches the
                        // catch below; the Length check keeps an empty string away from LoadXml.
                        if (EscreveXML(PedidoB2b, out Msg))
                        {
                            if (Msg.Length > 0)
                            {
                                doc.LoadXml(Msg);
                                // Each order gets its own connection, opened after the XML has
                                // parsed and disposed right after the insert.
                                using (Conexao db = new Conexao())
                                {
                                    //[3] Importa Pedido do B2B
                                    PedInterno Pedido = new PedInterno(lJobs, gIntegracao);
                                    Pedido.Inserir(db, "", "", doc, "");
                                }
                            }
                        }
                    }
                    catch (Exception Exc)
                    {
                        // Errors while writing, parsing or inserting one order are logged with
                        // type E, and the loop continues with the next order.
                        BrireZa.Servico.JobLog gJobsLog = new BrireZa.Servico.JobLog
                        {
                            ID_JOB = ID_JOB,
                            ID_PDA = "",
                            TEMPO_DURACAO = "0",
                            TIPO = "E",
                            TEXTO_LOG = "Erro EscreveXML: " + Exc.Message
                        };
                        gJobsLog.Inserir();
                    }
                }
            }

        }

        /// <summary>
        /// Serialises one order into an indented XML string: the Pedidos root holds the AFV block,
        /// then the PedInterno header, then one PedInternoItem per line item, in that order.
        /// xmlString is filled only on success; on failure it is emptied and the exception is
        /// rethrown with the division, store, order and client, so the caller's log names the
        /// order.
        /// </summary>
        public bool EscreveXML(DraveLioB2BPedMestre pPedAFV, out string xmlString)
        {

            string LogProc = "";
            bool lRetorno = false;
            try
            {
                LogProc = " Fil.: " + pPedAFV.COD_DIV.ToString() + " Loja: " + pPedAFV.ID_LOJA.ToString() + " Ped.: " + pPedAFV.ID_PEDIDO.ToString() + " Cli.: " + pPedAFV.COD_CLI.ToString();

                using (StringWriter sw = new StringWriter())
                using (XmlTextWriter ArqXMLCaptura = new XmlTextWriter(sw))
                {
                    ArqXMLCaptura.Formatting = Formatting.Indented;
                    // Passing true writes standalone="yes" into the XML declaration.
                    ArqXMLCaptura.WriteStartDocument(true);

                    ArqXMLCaptura.WriteStartElement("Pedidos");

                    // [1] Elemento AFV
                    EscreveElementoAFV(ArqXMLCaptura, pPedAFV);

                    // [2] Elemento PedInterno
                    EscreveElementoPedInterno(ArqXMLCaptura, pPedAFV);

                    // [3] Elementos PedInternoItem
                    EscreveElementoPedInternoItem(ArqXMLCaptura, pPedAFV);

                    ArqXMLCaptura.WriteEndElement();
                    ArqXMLCaptura.WriteEndDocument();
                    // Read before the writers are disposed and after WriteEndDocument has closed
                    // any element still open.
                    xmlString = sw.ToString();
                }
                lRetorno = true;
            }
            catch (Exception Exc)
            {
                xmlString = "";
                lRetorno = false;
                throw new Exception("Erro EscreveXML " + LogProc + ". Msg. Orig.:" + Exc.Message);
            }
            return lRetorno;
        }


        /// <summary>
        /// Writes the AFV block with the fixed type B2B and the seller code; it returns the writer
        /// it was given, which the caller ignores.
        /// </summary>
        private XmlTextWriter EscreveElementoAFV(XmlTextWriter pArqXMLCaptura, DraveLioB2BPedMestre pPedAFV)
        {
            try
            {
                pArqXMLCaptura.WriteStartElement("AFV");
                pArqXMLCaptura.WriteElementString("TIPO", "B2B");
                pArqXMLCaptura.WriteElementString("VENDEDOR", pPedAFV.COD_VEND.ToString());
                pArqXMLCaptura.WriteEndElement();
            }
            catch (Exception Exc)
            {
                throw new Exception("Erro Elemento PedInterno Msg. Orig.: " + Exc.Message);
            }

            return pArqXMLCaptura;
        }

        private XmlTextWriter EscreveElementoPedInterno(XmlTextWriter pArqXMLCaptura, DraveLioB2BPedMestre pPedAFV)
        {

            string LogProc = "";
            try
            {
                LogProc = " Fil.: " + pPedAFV.COD_DIV.ToString() + " Loja: " + pPedAFV.ID_LOJA.ToString() + " Ped.: " + pPedAFV.ID_PEDIDO.ToString() + " Cli.: " + pPedAFV.COD_CLI.ToString();

                pArqXMLCaptura.WriteStartElement("PedInterno");
                // COD_PED carries the B2B order id, the same value written as COD_PED in every
                // PedInternoItem, which ties the items to this header.
                pArqXMLCaptura.WriteElementString("COD_PED", pPedAFV.ID_PEDIDO.ToString());
                pArqXMLCaptura.WriteElementString("COD_CLI", pPedAFV.COD_CLI.ToString());
                // Dates are written as the calendar date plus a fixed midnight time and -02:00
                // offset, whatever the source time; the time of day goes separately into HORA_CAD,
                // and DATA_SINC likewise feeds DATA_SINC, HORA_SINC, DATA_FECHTO and HORA_FECHTO.
                pArqXMLCaptura.WriteElementString("DATA_VENDA", pPedAFV.DATA_VENDA.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                pArqXMLCaptura.WriteElementString("DATA_ENTREGA", pPedAFV.S_DATA_ENTREGA.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                pArqXMLCaptura.WriteElementString("OBS", " ");
                pArqXMLCaptura.WriteElementString("COD_PAGTO", pPedAFV.COD_PAGTO.ToString());
                pArqXMLCaptura.WriteElementString("STATUS", "F");
                // Decimal.ToString follows the current culture, so under a comma-decimal culture
                // 1234,5 comes out as "1234,5" and the Replace makes it "1234.5"; the default
                // format has no group separators, so any comma is the decimal separator.
                pArqXMLCaptura.WriteElementString("VLR_TOTBRUTO", pPedAFV.VLR_TOTBRUTO.ToString().Replace(",", "."));
                pArqXMLCaptura.WriteElementString("VLR_TOTDESC", pPedAFV.VLR_TOTDESC.ToString().Replace(",", "."));
                pArqXMLCaptura.WriteElementString("VLR_TOTLIQ", pPedAFV.VLR_TOTLIQ.ToString().Replace(",", "."));
                pArqXMLCaptura.WriteElementString("GERADO_SYNC", "S");
                pArqXMLCaptura.WriteElementString("HORA_CAD", pPedAFV.DATA_VENDA.ToString("HH:mm"));
                pArqXMLCaptura.WriteElementString("DATA_SINC", pPedAFV.DATA_SINC.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                pArqXMLCaptura.WriteElementString("HORA_SINC", pPedAFV.DATA_SINC.ToString("HH:mm"));
                pArqXMLCaptura.WriteElementString("COD_FIL", pPedAFV.COD_DIV.ToString());
                pArqXMLCaptura.WriteElementString("DATA_FECHTO", pPedAFV.DATA_SINC.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                pArqXMLCaptura.WriteElementString("HORA_FECHTO", pPedAFV.DATA_SINC.ToString("HH:mm"));
                pArqXMLCaptura.WriteElementString("COD_TIPO_OP", pPedAFV.COD_TIPO_OP.ToString());
                pArqXMLCaptura.WriteElementString("VLR_TOTVERBA", "0.0");
                pArqXMLCaptura.WriteElementString("EC_VLRTOT_FRETE", pPedAFV.EC_VLR_TOT_FRETE.ToString().Replace(",", "."));
                pArqXMLCaptura.WriteElementString("COD_ENDERECO", "0");
                pArqXMLCaptura.WriteElementString("COD_LSTPRC", pPedAFV.COD_LSTPRC.ToString());
                // The B2B_ fields carry the order's original keys and address ids next to the
                // mapped header values.
                pArqXMLCaptura.WriteElementString("B2B_COD_DIV", pPedAFV.COD_DIV.ToString());
                pArqXMLCaptura.WriteElementString("B2B_ID_LOJA", pPedAFV.ID_LOJA.ToString());
                pArqXMLCaptura.WriteElementString("B2B_ID_PEDIDO", pPedAFV.ID_PEDIDO.ToString());
                pArqXMLCaptura.WriteElementString("B2B_REFERENCIA_PD", pPedAFV.PS_REFERENCIA_PD.ToString());
                pArqXMLCaptura.WriteElementString("B2B_ID_ENDERECO_ENT", pPedAFV.COD_ENDERECO.ToString());
                pArqXMLCaptura.WriteElementString("B2B_ID_ENDERECO_COB", pPedAFV.COD_ENDERECO_COB.ToString());
                pArqXMLCaptura.WriteEndElement();
            }
            catch (Exception Exc)
            {
                throw new Exception("Erro Elemento PedInterno " + LogProc + ". Msg. Orig.: " + Exc.Message);
            }

            return pArqXMLCaptura;
        }

        private XmlTextWriter EscreveElementoPedInternoItem(XmlTextWriter pArqXMLCaptura, DraveLioB2BPedMestre pPedAFV)
        {
            string LogProc = "";
            try
            {
                // Items are written in the order the detail query returned them.
                foreach (DraveLioB2BPedDetalhe.PedDetalhe Itens in pPedAFV.Ped_Itens.Itens)
                {
                    // Updated for each item so an error message names the item that was being
                    // written.
                    LogProc = " Item " + Itens.ID_PEDIDO_DETALHE.ToString() + " Prod.: " + Itens.COD_PROD.ToString();
                    pArqXMLCaptura.WriteStartElement("PedInternoItem");
                    pArqXMLCaptura.WriteElementString("COD_PED", Itens.ID_PEDIDO.ToString());
                    pArqXMLCaptura.WriteElementString("COD_PROD", Itens.COD_PROD.ToString());
                    pArqXMLCaptura.WriteElementString("UNID", Itens.UNID.ToString());
                    pArqXMLCaptura.WriteElementString("QTD", Itens.QTD.ToString().Replace(",", "."));
                    pArqXMLCaptura.WriteElementString("VLR_UNID", Itens.VLR_UNID.ToString().Replace(",", "."));
                    pArqXMLCaptura.WriteElementString("VLR_TOTAL", Itens.VLR_TOTAL.ToString().Replace(",", "."));
                    pArqXMLCaptura.WriteElementString("VLR_DESCONTO", "0.0");
                    pArqXMLCaptura.WriteElementString("COD_LSTPRC", pPedAFV.COD_LSTPRC.ToString());
                    pArqXMLCaptura.WriteElementString("VLR_VENDA_ORIG", Itens.VLR_UNID.ToString().Replace(",", "."));
                    pArqXMLCaptura.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");
                    pArqXMLCaptura.WriteElementString("DESCONTO", Itens.DESCONTO.ToString().Replace(",", "."));
                    pArqXMLCaptura.WriteElementString("BONIFICACAO", "0");
                    pArqXMLCaptura.WriteElementString("VLR_VERBA", "0.0");
                    pArqXMLCaptura.WriteElementString("QTD_BONIFICACAO", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_COMISSAO", "0");
                    pArqXMLCaptura.WriteElementString("PERC_DESCONTO", "0");
                    pArqXMLCaptura.WriteElementString("SEQ_PED", "1");

                    pArqXMLCaptura.WriteElementString("PERC_ICMS", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_BC_ICMS", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_PIS", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_COFINS", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_IPI", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_BASE_IPI", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_MVA", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_RED_BASE_ST", "0.0");
                    pArqXMLCaptura.WriteElementString("PERC_RED_BASE_ICMS", "0.0");
                    pArqXMLCaptura.WriteElementString("VLR_DE_PAUTA", "0.0");
                    pArqXMLCaptura.WriteElementString("VLR_SUBST_TRIBUTARIA", "0.0");
                    pArqXMLCaptura.WriteElementString("VLR_PROD_IMPOSTO", "0.0");
                    pArqXMLCaptura.WriteElementString("VLR_UNID_COM_IMPOSTO", "0.0");
                    pArqXMLCaptura.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", "0.0");
                    // Spreads the order freight over the items: the base is VLR_TOTLIQ minus
                    // freight and header discount, each item's share follows its VLR_TOTAL, and
                    // the result is per unit of QTD.
                    pArqXMLCaptura.WriteElementString("EC_VLR_FRETE_PROP", ApuraValorProp(pPedAFV.VLR_TOTLIQ - (pPedAFV.EC_VLR_TOT_FRETE + pPedAFV.VLR_TOTDESC), pPedAFV.EC_VLR_TOT_FRETE, Itens.VLR_TOTAL, Itens.QTD).ToString().Replace(",", ".")); ;
                    pArqXMLCaptura.WriteElementString("OBS_ITEM", " ");
                    pArqXMLCaptura.WriteEndElement();
                }
            }
            catch (Exception Exc)
            {
                throw new Exception("Erro Elemento PedInternoItem " + LogProc + ". Msg. Orig.: " + Exc.Message);
            }

            return pArqXMLCaptura;
        }

        /// <summary>
        /// Works out an item's per-unit share of a total. Example: TotalPD 100, VlrToTotalPD 10,
        /// VlrTotalItem 25, QTD 5 gives PercVlrItem 0.25, VlrProp 10 × 0.25 = 2.5, then 2.5 / 5 =
        /// 0.5. The ×100 and ÷100 leave the ratio unchanged apart from rounding to 6 places; a
        /// TotalPD of 0 raises DivideByZeroException, which the item writer rewraps.
        /// </summary>
        private static decimal ApuraValorProp(decimal TotalPD, decimal VlrToTotalPD, decimal VlrTotalItem, decimal QTD)
        {
            decimal VlrProp;
            decimal PercVlrItem = Math.Round(((VlrTotalItem * 100) / TotalPD) / 100, 6);
            VlrProp = Math.Round(Math.Round(VlrToTotalPD * PercVlrItem, 6), 4);
            // With a QTD of 0 or below, the item's whole share is returned instead of a per-unit
            // value.
            if (QTD > 0) VlrProp = Math.Round((VlrProp / QTD), 4);
            return VlrProp;
        }
    }
}
