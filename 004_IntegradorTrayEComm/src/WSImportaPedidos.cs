/*
 * Pulls e-commerce orders from a SOAP web service into staging tables, then turns the staged
 * orders into internal orders. ImportaPedidos runs two phases in order. In the first,
 * ImportaPDPreIntegracao fetches the order headers, then the items and instalments of each order.
 * It upserts them through stored procedures inside one transaction per order, and commits only
 * after the service confirms the order left its pending list. In the second, IntegraPDTrayParaUp
 * reads the staged orders that pass the item, client and payment checks. It builds one XML
 * document per order with PDPreIntegTrayParaXML and ApuraValorProp, and hands it to
 * PedInterno.Inserir. Every failure is written to JobLog with the job id, and processing moves on
 * to the next order.
 */
using System;
using System.Xml;


using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;
using CSB;

using System.Data;


namespace Integrador_TrayEComm
{
    namespace WS
    {
        /// <summary>
        /// Stateless: there are no fields, only ImportaPedidos is public, and every value moves
        /// through parameters, the staging tables and the service calls.
        /// </summary>
        public class WSImportaPedidos
        {
            #region Procedimentos de Pré Integração e Pdv_Movto

            /// <summary>
            /// Upserts one order header into the staging table on the caller's connection. It
            /// returns false instead of throwing, so the caller can roll back its transaction.
            /// </summary>
            private static bool ExecPDTrayPreIntegracao(Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, 
                                Integrador_TrayEComm.TrayECommWS.Pedido ped, bool bAtualiza)
            {
                bool retExec = false;
                // The insert procedure is the default. bAtualiza comes from the caller's existence
                // check and switches to the update procedure, which takes the same parameter list.
                string proc = "PRC_ECTRAY_INSERE_PEDPREINTEGRA";
                

                if (bAtualiza)
                    proc = "PRC_ECTRAY_UPDATE_PEDPREINTEGRA";

                Comando comando;
                JobLog logErro;

                try
                {
                    comando = new Comando(ObjCon, proc);

                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.AddParametro("@PCOD_DIV", config.COD_DIV);

                    // The service sends ids and amounts as text. int.Parse throws on an empty or
                    // non-numeric id, which lands in the catch below and yields false.
                    comando.AddParametro("@PID_PEDIDO", int.Parse(ped.id_pedido));
                    comando.AddParametro("@PFRETE", Converter.CnvStringWS(ped.frete, true), 50);
                    comando.AddParametro("@PID_CLIENTE", int.Parse(ped.id_cliente));
                    comando.AddParametro("@PDATA_PEDIDO", ped.data_pedido, 10);
                    comando.AddParametro("@PHORA_PEDIDO", ped.hora_pedido, 4);

                    comando.AddParametro("@PDATA_ENVIO", ped.data_envio, 10);
                    comando.AddParametro("@PIP_ORIGEM", ped.ip_origem, 15);
                    // Replacing the dot with a comma turns the service's dot-decimal text into
                    // comma form, so decimal.Parse must run under a culture whose decimal
                    // separator is a comma. For example, "123.45" becomes "123,45" before parsing.
                    comando.AddParametro("@PTOTAL", decimal.Parse(ped.total.Replace(".",",")));
                    comando.AddParametro("@PDESCONTO", decimal.Parse(ped.desconto.Replace(".", ",")));
                    comando.AddParametro("@PVALOR_CUPOM", decimal.Parse(ped.valor_cupom.Replace(".", ",")));
                    comando.AddParametro("@PCOMISSAO", decimal.Parse(ped.comissao.Replace(".", ",")));
                    comando.AddParametro("@PVALOR_FRETE", decimal.Parse(ped.valor_frete.Replace(".", ",")));
                    comando.AddParametro("@PCOD_RASTREAMENTO", ped.cod_rastreamento, 200);
                    comando.AddParametro("@POBS_LOJA", Converter.CnvStringWS(ped.obs_loja, true), 200);
                    comando.AddParametro("@POBS_CLIENTE", Converter.CnvStringWS(ped.obs_cliente, true), 200);
                    comando.AddParametro("@POBS_FRETE", Converter.CnvStringWS(ped.obs_frete, true), 200);
                    comando.AddParametro("@PVALOR_IMPOSTO", decimal.Parse(ped.valor_imposto.Replace(".", ",")));
                    comando.AddParametro("@PLOCAL_VENDA", Converter.CnvStringWS(ped.local_venda, true), 100);
                    comando.AddParametro("@PNRO_CUPOM", ped.nro_cupom, 100);
                    comando.AddParametro("@PPARCEIRO", ped.parceiro, 200);

                    comando.AddParametro("@PSTATUS_PEDIDO", Converter.CnvStringWS(ped.status, true), 100);
                    // The finalize flag is "S" only when the normalized status text equals the
                    // configured finalizing status exactly. Any other status, including an empty
                    // one, sends "N".
                    if (Converter.CnvStringWS(ped.status, true) == config.STATUS_FINALIZA_PD)
                        comando.AddParametro("@PFINALIZA", "S", 1);
                    else
                        comando.AddParametro("@PFINALIZA", "N", 1);

                    // The command is built on ObjCon, so it runs inside whatever transaction the
                    // caller has opened on that connection.
                    comando.ExecutaStoredProc();

                    retExec = true;

                }
                catch (Exception err)
                {
                    retExec = false;

                    // The failure is logged here, and the caller only sees false. This is why the
                    // caller's else branches roll back without writing a second log.
                    logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro : Erro ao executar importação de dados de pedido(" + ped.id_pedido + ") junto ao e-Commerce. Msg. Orig.:" + err.Message.ToString();
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }

                return retExec;
            }

            /// <summary>
            /// Upserts every item of one order into staging, deciding insert or update per item. It
            /// returns false on the first failure.
            /// </summary>
            private static bool ExecItensPDPreIntegracao(Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, 
                                            Integrador_TrayEComm.TrayECommWS.Item_pedido[] pedItem)
            {
                bool retExec = false;
                Comando comando;

                JobLog logErro;

                try
                {
                    // The whole loop shares one try. An exception on any item skips the rest, and
                    // the items already executed stay in the caller's open transaction until the
                    // caller rolls back.
                    foreach (Integrador_TrayEComm.TrayECommWS.Item_pedido item in pedItem)
                    {

                        // The existence check is keyed on order id plus product id. The same
                        // product sent twice in one order therefore hits the insert procedure
                        // first and the update procedure second.
                        if (PedInterno.VerifITPDExistsPreIntEC(ObjCon, ID_JOB, COD_EMP, COD_DIV, 
                                                        int.Parse(item.id_pedido), 
                                                        int.Parse(item.id_produto)))                         
                            comando = new Comando(ObjCon, "PRC_ECTRAY_UPDATEITEM_PREINTEGRACAO");
                        else
                            comando = new Comando(ObjCon, "PRC_ECTRAY_INSEREITEM_PREINTEGRACAO");



                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.AddParametro("@PCOD_DIV", COD_DIV);
                        comando.AddParametro("@PID_PEDIDO", int.Parse(item.id_pedido));
                        comando.AddParametro("@PID_PRODUTO", int.Parse(item.id_produto));
                        comando.AddParametro("@PVLR_VENDA", decimal.Parse(item.preco.Replace(".", ",")));
                        comando.AddParametro("@PVLR_CUSTO", decimal.Parse(item.custo.Replace(".", ",")));
                        comando.AddParametro("@PCOMISSAO", decimal.Parse(item.comissao.Replace(".", ",")));
                        comando.AddParametro("@PQTD", int.Parse(item.quantidade));
                        comando.AddParametro("@PSTATUS_PED", Converter.CnvStringWS(item.status, true), 100);

                        if (Converter.CnvStringWS(item.status, true) == config.STATUS_FINALIZA_PD)
                            comando.AddParametro("@PFINALIZA", "S", 1);
                        else
                            comando.AddParametro("@PFINALIZA", "N", 1);


                        comando.ExecutaStoredProc();

                    }



                    retExec = true;

                }
                catch (Exception err)
                {
                    retExec = false;

                    logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    // The log names the order through the first element of the array. All items of
                    // one call come from the same order request.
                    logErro.TEXTO_LOG = "Erro : Erro ao executar importação de dados de Itens do pedido(" + pedItem[0].id_pedido + ") junto ao e-Commerce. Msg. Orig.:" + err.Message.ToString();
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }

                return retExec;
            }

            /// <summary>
            /// Upserts the payment instalments of one order, with the same per-row insert-or-update
            /// choice and the same false-on-failure contract as the items.
            /// </summary>
            private static bool ExecParcelasPDPreIntegracao(Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, 
                                                                                Integrador_TrayEComm.TrayECommWS.Parcela_pedido[] pedParc)
            {
                bool retExec = false;
                Comando comando;

                JobLog logErro;

                try
                {
                    foreach (Integrador_TrayEComm.TrayECommWS.Parcela_pedido parc in pedParc)
                    {

                        // Rows are identified by order id plus instalment id.
                        if (PedInterno.VerifParcPDExistsPreIntEC(ObjCon, ID_JOB, COD_EMP, COD_DIV, 
                                                        int.Parse(parc.id_pedido), 
                                                        int.Parse(parc.id_parcela)) )                         
                            comando = new Comando(ObjCon, "PRC_ECTRAY_UPDATEPARC_PREINTEGRACAO");
                        else
                            comando = new Comando(ObjCon, "PRC_ECTRAY_INSEREPARC_PREINTEGRACAO");



                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.AddParametro("@PCOD_DIV", COD_DIV);

                        comando.AddParametro("@PID_PARCELA", int.Parse(parc.id_parcela));
                        comando.AddParametro("@PID_PEDIDO", int.Parse(parc.id_pedido));
                        comando.AddParametro("@PFRM_PAGTO", Converter.CnvStringWS(parc.forma_pagamento, true), 150);
                        // The due, payment and confirmation dates are passed as the raw text from
                        // the service, with no size argument. Any date conversion is left to the
                        // stored procedure.
                        comando.AddParametro("@PDATA_VENC", parc.data_vencimento);
                        comando.AddParametro("@PVALOR", decimal.Parse(parc.valor.Replace(".", ",")));
                        comando.AddParametro("@PDATA_PAGTO", parc.data_pagamento);
                        comando.AddParametro("@PDATA_CONF", parc.data_confirmacao);
                        comando.AddParametro("@PVALOR_PAGO", decimal.Parse(parc.valor_pago.Replace(".", ",")));
                        comando.AddParametro("@PLOCAL_PAGTO", Converter.CnvStringWS(parc.local_pagamento, true), 150);
                        comando.AddParametro("@POBS_PAGTO", Converter.CnvStringWS(parc.observacao, true), 200);
                        comando.AddParametro("@PID_FPECOMM", int.Parse(parc.id_forma_pagamento));
                        comando.AddParametro("@PQTD_PARC", int.Parse(parc.qt_parcelas));
                        comando.AddParametro("@PSTATUS_PED", Converter.CnvStringWS(parc.status, true), 100);

                        

                        // This flag uses the same rule as the header and the items: "S" only on an
                        // exact match with config.STATUS_FINALIZA_PD.
                        if (Converter.CnvStringWS(parc.status, true) == config.STATUS_FINALIZA_PD)
                            comando.AddParametro("@PFINALIZA", "S", 1);
                        else
                            comando.AddParametro("@PFINALIZA", "N", 1);


                        comando.ExecutaStoredProc();

                    }



                    retExec = true;

                }
                catch (Exception err)
                {
                    retExec = false;

                    logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro : Erro ao executar importação de dados de Parcelas do pedido(" + pedParc[0].id_pedido + ") junto ao e-Commerce. Msg. Orig.:" + err.Message.ToString();
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }

                return retExec;
            }

            /// <summary>
            /// Asks the web service to drop one order from its pending list of orders. It returns
            /// true only when the service answers "ok".
            /// </summary>
            private static bool RemovePedidoListToDo(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, string ID_Entidade)
            {
                bool ret = false;
                string IDPedido = ID_Entidade;
                string retWS= "";

                try
                {
                    // A new service proxy is built for this call, pointed at the configured host.
                    // It is separate from the proxy used by the import loop.
                    Integrador_TrayEComm.TrayECommWS.TrayWebServicewsdl integ = new Integrador_TrayEComm.TrayECommWS.TrayWebServicewsdl();
                    integ.Url = config.WS_HOST;

                    // The id is passed by ref, so the service may rewrite IDPedido. The error
                    // message below prints the value as it is after the call.
                    retWS = integ.fWSAtualizaListaToDo(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, "pedidos", 
                                                                                                                                        ref IDPedido);

                    // Any reply other than exactly "ok", case included, counts as failure. No log
                    // is written in that case, only false is returned.
                    if (retWS == "ok")
                        ret = true;
                    else
                        ret = false;

                }
                catch (Exception err)
                {
                    ret = false;
                    JobLog logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro: Não foi possível remover pedido " + IDPedido + "da lista de sincronização pendente. Operação continua! Msg. Orig.: " + err.Message;
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();

                }


                return ret;
            }


            #endregion



            #region Procedimentos de Apuração Up

            /// <summary>
            /// Reads the staged orders of one company and division as a DataSet. On any failure it
            /// logs and returns null, so callers must check for null.
            /// </summary>
            private static DataSet BuscaPedsParaIntegrarUP(int ID_JOB, int COD_EMP, int COD_DIV)
            {
                DataSet retDataSet = null;


                try
                {
                    // This opens its own connection, separate from the one used during the import
                    // phase, and disposes it once the DataSet is filled.
                    using (Conexao con = new Conexao())
                    {

                        Comando comando = new Comando(con, "PRC_ECTRAY_GETPREINTEGRACAOPED");

                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.AddParametro("@PCOD_DIV", COD_DIV);

                        retDataSet = (DataSet)comando.ExecutaStoredProc(ReturnType.DataSet);
                        

                    }

                    
                }
                catch (Exception err)
                {

                    retDataSet = null;

                    JobLog logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro : Não foi possível buscar por pedidos de pré integração e-Commerce. Msg. Orig.: " + err.Message;
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }

                return retDataSet;

            }

            /// <summary>
            /// Reads the staged items of one order. Like the order query, it logs and returns null
            /// on failure.
            /// </summary>
            private static DataSet BuscaItensParaIntegrarUP(int ID_JOB, int COD_EMP, int COD_DIV, int ID_PEDIDO)
            {
                DataSet retDataSet = null;


                try
                {
                    using (Conexao con = new Conexao())
                    {

                        Comando comando = new Comando(con, "PRC_ECTRAY_GETPREINTEGRACAOITENS");

                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.AddParametro("@PCOD_DIV", COD_DIV);
                        comando.AddParametro("@PID_PEDIDO", ID_PEDIDO);

                        retDataSet = (DataSet)comando.ExecutaStoredProc(ReturnType.DataSet);


                    }


                }
                catch (Exception err)
                {

                    retDataSet = null;

                    JobLog logErro = new JobLog();

                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro : Não foi possível buscar por itens de pedidos de pré integração e-Commerce. Msg. Orig.: " + err.Message;
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }

                return retDataSet;
            }

            /// <summary>
            /// Spreads an order-level amount over one item in proportion to the item's share of the
            /// order total. The share is rounded per unit when a quantity is given. For example,
            /// TotalPD 200, VlrToTotalPD 20, VlrTotalItem 50 and QTD 5 give a share of 0.25, an
            /// item amount of 5.0000, and 1.0000 per unit.
            /// </summary>
            private static decimal ApuraValorProp(decimal TotalPD, decimal VlrToTotalPD, decimal VlrTotalItem, decimal QTD)
            {
                decimal retValor;

                // Multiplying by 100 and dividing by 100 again leaves the plain ratio item/total,
                // kept to 6 decimals. A TotalPD of zero makes the decimal division throw
                // DivideByZeroException.
                decimal PercItem = Math.Round((VlrTotalItem * 100) / TotalPD / 100, 6);

                // The amount is rounded to 6 decimals and then to 4. A share of 0.333333 of 10,
                // for example, gives 3.33333 and then 3.3333.
                retValor = Math.Round(Math.Round(VlrToTotalPD * PercItem, 6), 4);

                // A QTD of zero or less returns the whole item share instead of a per-unit value.
                // The freight call relies on this by passing 0.
                if (QTD > 0)
                    retValor = Math.Round(retValor / QTD, 4);

                return retValor;
            }

            /// <summary>
            /// Builds the XML that PedInterno.Inserir takes, from one staged order row and its item
            /// rows. It reads columns by position, so the column order returned by the staging
            /// procedures must stay as it is.
            /// </summary>
            private static string PDPreIntegTrayParaXML(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, 
                                                                                DataRow Ped, DataSet Itens)
            {
                string xml = "";

                try
                {
                    decimal subTot;
                    decimal byDesc;
                    decimal vlrDesc;

                    decimal itemVlrUnid;
                    decimal itemVlrDesc;

                    decimal vlrFreteItem;

                    // Column 20 holds the payment condition. Zero falls back to the configured
                    // default, and the result is written both on the header and on every item.
                    int CodPDN = int.Parse(Ped[20].ToString());

                    if (CodPDN == 0)
                        CodPDN = config.COD_CPG_PDR;


                    // Column 7 is used as the gross total and column 8 as the discount. Both are
                    // parsed with the same dot-to-comma step as the import.
                    subTot = decimal.Parse(Ped[7].ToString().Replace(".", ","));
                    byDesc = decimal.Parse(Ped[8].ToString().Replace(".", ","));
                    // The net total is gross minus discount. For example, 200 minus 20 gives 180
                    // for VLR_TOTLIQ.
                    vlrDesc = subTot - byDesc;


                    using (System.IO.StringWriter stringWrite = new System.IO.StringWriter())
                    {
                        // The writer targets a StringWriter, so the whole document stays in memory
                        // and is returned as a string. Indented formatting only affects
                        // whitespace.
                        XmlTextWriter XmlWriter = new XmlTextWriter(stringWrite);

                        XmlWriter.Formatting = Formatting.Indented;

                        XmlWriter.WriteStartDocument(true);
                        // The document has one root with an AFV block, one PedInterno header and
                        // one PedInternoItem per staged item row.
                        XmlWriter.WriteStartElement("Pedidos");

                        XmlWriter.WriteStartElement("AFV");
                        XmlWriter.WriteElementString("TIPO", "ECommerce");
                        XmlWriter.WriteElementString("VENDEDOR", config.COD_VEND_PDR.ToString());
                        XmlWriter.WriteEndElement();


                        XmlWriter.WriteStartElement("PedInterno");

                        // Column 2 is the order code. The same column 2 of the item rows is
                        // written as COD_PED on each item.
                        XmlWriter.WriteElementString("COD_PED", Ped[2].ToString());
                        XmlWriter.WriteElementString("COD_CLI", Ped[4].ToString());
                        // The sale date and the delivery date both come from column 5. Each gets
                        // the same fixed time and offset suffix.
                        XmlWriter.WriteElementString("DATA_VENDA", Ped[5].ToString() + "T00:00:00-02:00");
                        XmlWriter.WriteElementString("DATA_ENTREGA", Ped[5].ToString() + "T00:00:00-02:00");
                        // An empty note goes as a blank: PedInterno.LerXML reads an empty <OBS /> into COD_PAGTO.
                        XmlWriter.WriteElementString("OBS", Ped[12].ToString() == "" ? " " : Ped[12].ToString());
                        XmlWriter.WriteElementString("COD_PAGTO", CodPDN.ToString());
                        // Every generated header is marked with status "F" and GERADO_SYNC "S",
                        // whatever its status in the store.
                        XmlWriter.WriteElementString("STATUS", "F");
                        // Decimals are written with a dot whatever the current culture, because
                        // the comma produced by ToString is swapped back.
                        XmlWriter.WriteElementString("VLR_TOTBRUTO", subTot.ToString().Replace(",", "."));
                        XmlWriter.WriteElementString("VLR_TOTDESC", byDesc.ToString().Replace(",", "."));
                        XmlWriter.WriteElementString("VLR_TOTLIQ", vlrDesc.ToString().Replace(",", "."));

                        XmlWriter.WriteElementString("GERADO_SYNC", "S");
                        // Column 6 must hold at least four characters of hour and minute, with no
                        // separator. For example, "0930" becomes "09:30". Shorter text makes
                        // Substring throw.
                        XmlWriter.WriteElementString("HORA_CAD", Ped[6].ToString().Substring(0, 2) + ":" + Ped[6].ToString().Substring(2, 2));
                        // Column 21 is read as text with the date in its first 10 characters and
                        // the time in characters 11 to 15. It feeds both the sync and the closing
                        // fields, and shorter text throws.
                        XmlWriter.WriteElementString("DATA_SINC", Ped[21].ToString().Substring(0, 10) + "T00:00:00-02:00");
                        XmlWriter.WriteElementString("HORA_SINC", Ped[21].ToString().Substring(11, 5));
                        XmlWriter.WriteElementString("COD_FIL", config.COD_DIV.ToString());
                        XmlWriter.WriteElementString("DATA_FECHTO", Ped[21].ToString().Substring(0, 10) + "T00:00:00-02:00");
                        XmlWriter.WriteElementString("HORA_FECHTO", Ped[21].ToString().Substring(11, 5));
                        XmlWriter.WriteElementString("COD_TIPO_OP", config.COD_TPMOVTO_PDR.ToString());
                        XmlWriter.WriteElementString("VLR_TOTVERBA", "0.0");
                        XmlWriter.WriteElementString("FRETE", Ped[3].ToString()); 
                        XmlWriter.WriteElementString("COD_ENDERECO", "0");
                        XmlWriter.WriteElementString("COD_LSTPRC", config.COD_LSTPRC_PDR.ToString());
                        // Literal "<BR />" markers are removed from the store note. XmlTextWriter
                        // escapes any other markup left in the text.
                        XmlWriter.WriteElementString("EC_OBS_LOJA", Ped[23].ToString().Replace("<BR />", ""));
                        XmlWriter.WriteElementString("EC_OBS_FRETE", Ped[13].ToString());
                        XmlWriter.WriteElementString("EC_CODRASTREAMENTO", Ped[11].ToString());
                        XmlWriter.WriteElementString("EC_CUPOMDESC_ID", Ped[15].ToString());
                        XmlWriter.WriteElementString("EC_VLRTOT_CUPOMDESC", Ped[9].ToString().Replace(",", "."));
                        XmlWriter.WriteElementString("EC_VLRTOT_FRETE", Ped[10].ToString().Replace(",", "."));
                        XmlWriter.WriteElementString("EC_VLRTOT_IMPACRESCFPG", Ped[14].ToString().Replace(",", "."));

                        XmlWriter.WriteEndElement();

                        // Only the first table of the items DataSet is read. The caller has
                        // already checked that it has rows.
                        foreach (DataRow dr in Itens.Tables[0].Rows)
                        {
                            itemVlrUnid = 0;
                            itemVlrDesc = 0;

                            // The unit price is the item total (column 4) divided by the quantity
                            // (column 7), rounded to 2 decimals. For example, 50 over 3 gives
                            // 16.67. A quantity of zero throws.
                            itemVlrUnid = Math.Round(decimal.Parse(dr[4].ToString().Replace(".", ",")) /
                                                            decimal.Parse(dr[7].ToString().Replace(".", ",")), 2);

                            // The order discount is spread onto this item per unit. Column 4 is
                            // parsed here without the dot-to-comma step used for the other values.
                            itemVlrDesc = ApuraValorProp(decimal.Parse(Ped[7].ToString().Replace(".", ",")),
                                                            byDesc, decimal.Parse(dr[4].ToString()),
                                                            decimal.Parse(dr[7].ToString().Replace(".", ",")));

                            // Freight is spread as a whole item share by passing QTD 0. For
                            // example, freight 30 on an item worth 50 of a 200 order gives 7.5.
                            vlrFreteItem = ApuraValorProp(decimal.Parse(Ped[7].ToString().Replace(".", ",")),
                                                            decimal.Parse(Ped[10].ToString().Replace(".", ",")),
                                                            decimal.Parse(dr[4].ToString()), 0);

                            XmlWriter.WriteStartElement("PedInternoItem");

                            XmlWriter.WriteElementString("COD_PED", dr[2].ToString());
                            XmlWriter.WriteElementString("COD_PROD", dr[3].ToString());
                            XmlWriter.WriteElementString("UNID", dr[6].ToString());
                            XmlWriter.WriteElementString("QTD", dr[7].ToString().Replace(",", "."));
                            // VLR_UNID and VLR_VENDA_ORIG carry the same computed unit price.
                            // VLR_DESCONTO stays 0.0, and the spread discount goes into DESCONTO.
                            XmlWriter.WriteElementString("VLR_UNID", itemVlrUnid.ToString().Replace(",", "."));
                            XmlWriter.WriteElementString("VLR_TOTAL", dr[4].ToString().Replace(",", "."));
                            XmlWriter.WriteElementString("VLR_DESCONTO", "0.0");
                            XmlWriter.WriteElementString("COD_LSTPRC", config.COD_LSTPRC_PDR.ToString());
                            XmlWriter.WriteElementString("VLR_VENDA_ORIG", itemVlrUnid.ToString().Replace(",", "."));
                            XmlWriter.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");
                            XmlWriter.WriteElementString("DESCONTO", itemVlrDesc.ToString().Replace(",", "."));
                            XmlWriter.WriteElementString("BONIFICACAO", "0");
                            XmlWriter.WriteElementString("VLR_VERBA", "0.0");
                            XmlWriter.WriteElementString("QTD_BONIFICACAO", "0.0");
                            // From here to the weight fields, every tax, commission and weight
                            // field is sent as a fixed zero. None is taken from the staged data.
                            XmlWriter.WriteElementString("PERC_COMISSAO", "0");
                            XmlWriter.WriteElementString("PERC_DESCONTO", "0");
                            XmlWriter.WriteElementString("COD_CONDPAGTO", CodPDN.ToString());
                            XmlWriter.WriteElementString("SEQ_PED", "1");
                            XmlWriter.WriteElementString("PERC_ICMS", "0.0");
                            XmlWriter.WriteElementString("PERC_BC_ICMS", "0.0");
                            XmlWriter.WriteElementString("PERC_PIS", "0.0");
                            XmlWriter.WriteElementString("PERC_COFINS", "0.0");
                            XmlWriter.WriteElementString("PERC_IPI", "0.0");
                            XmlWriter.WriteElementString("PERC_BASE_IPI", "0.0");
                            XmlWriter.WriteElementString("PERC_MVA", "0.0");
                            XmlWriter.WriteElementString("PERC_RED_BASE_ST", "0.0");
                            XmlWriter.WriteElementString("PERC_RED_BASE_ICMS", "0.0");
                            XmlWriter.WriteElementString("VLR_DE_PAUTA", "0.0");
                            XmlWriter.WriteElementString("VLR_SUBST_TRIBUTARIA", "0.0");
                            XmlWriter.WriteElementString("VLR_PROD_IMPOSTO", "0.0");
                            XmlWriter.WriteElementString("VLR_UNID_COM_IMPOSTO", "0.0");
                            XmlWriter.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", "0.0");
                            XmlWriter.WriteElementString("VLR_REGESP_ST_PED", "0.0");
                            XmlWriter.WriteElementString("PESO_BRT", "0.0");
                            XmlWriter.WriteElementString("VLR_PESO_BRT", "0.0");
                            // This is the freight share computed above, kept to 4 decimals by
                            // ApuraValorProp.
                            XmlWriter.WriteElementString("EC_VLR_FRETE_PROP", vlrFreteItem.ToString().Replace(",", "."));
                            XmlWriter.WriteElementString("OBS_ITEM", " ");



                            XmlWriter.WriteEndElement();
                        }

                        XmlWriter.WriteEndElement();

                        XmlWriter.WriteEndDocument();

                        // The string is read before the using block disposes the StringWriter.
                        xml = stringWrite.ToString();
                    }

                
                }
                catch (Exception err)
                {
                    xml = "";
                    // The error is rethrown with context instead of being logged.
                    // IntegraPDTrayParaUp's per-order catch writes it to the job log.
                    throw new Exception("Erro na conversão de dados(xml) para integração do pedido e-Commerce. Msg. Orig.: " + err.Message);

                }


                return xml;

            }



            #endregion

            /// <summary>
            /// Phase one: stages every order the service returns. Each order gets its own
            /// transaction on one shared connection, so a failure in one order never undoes
            /// another.
            /// </summary>
            private static void ImportaPDPreIntegracao(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, int ID_INTEGRACAO)
            {

                try
                {
                    Integrador_TrayEComm.TrayECommWS.TrayWebServicewsdl integ = new Integrador_TrayEComm.TrayECommWS.TrayWebServicewsdl();
                    integ.Url = config.WS_HOST;

                    // One call returns the order headers. The items and instalments are fetched
                    // per order inside the loop below.
                    Integrador_TrayEComm.TrayECommWS.Pedido[] retPedido = integ.fWSImportaPedidos(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR,
                                                                                                                                    "", "", "", "", "");
            
                   
                    // A null array means there is nothing to import and is logged as an alert. An
                    // empty array just skips the loop.
                    if (retPedido != null)
                    {
                        JobLog logErro;

                        // The connection lives for the whole loop. Every branch below ends its
                        // order's transaction with either a commit or a rollback before the next
                        // order begins the next one.
                        using (Conexao con = new Conexao())
                        {


                            foreach (Integrador_TrayEComm.TrayECommWS.Pedido ped in retPedido)
                            {
                                Integrador_TrayEComm.TrayECommWS.Item_pedido[] itenspedido = null;
                                Integrador_TrayEComm.TrayECommWS.Parcela_pedido[] parcPedido = null;

                                try
                                {

                                    // The transaction starts before the header write, so the
                                    // header, its items and its instalments are committed or
                                    // discarded together.
                                    con.BeginTransacao();

                                    // The existence check on order id and client id picks update
                                    // or insert for the header. The header helper returns false
                                    // after logging its own error.
                                    if (ExecPDTrayPreIntegracao(con, ID_JOB, COD_EMP, COD_DIV, config, ped,
                                                                                                        PedInterno.VerifPDExistsPreIntEC(con, ID_JOB, COD_EMP, COD_DIV,
                                                                                                                                        int.Parse(ped.id_pedido),
                                                                                                                                        int.Parse(ped.id_cliente))))
                                    {
                                        #region Busca itens e parcelas

                                        try
                                        {
                                            // The items are requested by order id only after the
                                            // header has been written.
                                            itenspedido = integ.fWSImportaItensPedidoPorId(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, 
                                                                                                                config.SENHA_PROVEDOR, 
                                                                                                                ped.id_pedido);

                                            // A null item array means the store returned no items.
                                            // The staged header is rolled back and the order is
                                            // logged as an alert.
                                            if (itenspedido != null)
                                            {

                                                // False here means the items helper has already
                                                // logged. Only a rollback is left to do, in the else
                                                // branch.
                                                if (ExecItensPDPreIntegracao(con, ID_JOB, COD_EMP, COD_DIV, config, itenspedido))
                                                {

                                                    try
                                                    {
                                                        // The instalments are fetched only after every item
                                                        // has been staged.
                                                        parcPedido = integ.fWSImportaParcelasPedidoPorId(config.ID_PROVEDOR, config.LOGIN_PROVEDOR,
                                                                                                                                config.SENHA_PROVEDOR, ped.id_pedido);

                                                        // A null instalment array is treated as an order
                                                        // without payment. The whole order is rolled back
                                                        // and logged as an alert instead of an error.
                                                        if (parcPedido != null)
                                                        {
                                                            if (ExecParcelasPDPreIntegracao(con, ID_JOB, COD_EMP, COD_DIV, config,
                                                                                                                            parcPedido))
                                                            {
                                                                // The order is removed from the service's pending
                                                                // list before the commit. If the removal fails, the
                                                                // rollback leaves nothing staged while the order
                                                                // stays pending, so the next run fetches it again.
                                                                if (RemovePedidoListToDo(ID_JOB, COD_EMP, COD_DIV, config,
                                                                                                        ped.id_pedido))
                                                                {
                                                                    // This is the only commit in the loop. Reaching it
                                                                    // means the header, the items and the instalments
                                                                    // all succeeded and the service accepted the
                                                                    // removal.
                                                                    con.CommitTransacao();

                                                                    logErro = new JobLog();

                                                                    logErro.ID_JOB = ID_JOB;
                                                                    logErro.TEXTO_LOG = "Sucesso : Pedido EC " + ped.id_pedido
                                                                            + " integrado com sucesso ao DraveLio.";
                                                                    logErro.TEMPO_DURACAO = "0";
                                                                    logErro.ID_PDA = "0";
                                                                    logErro.TIPO = "S";

                                                                    logErro.Inserir();
                                                                }
                                                                else
                                                                {
                                                                    // RemovePedidoListToDo has already logged any
                                                                    // exception. A plain non-"ok" reply rolls back with
                                                                    // no log entry.
                                                                    con.RollbackTransacao();

                                                                }


                                                            }
                                                            else
                                                            {
                                                                con.RollbackTransacao();

                                                            }
                                                        }
                                                        else
                                                        {
                                                            con.RollbackTransacao();

                                                            logErro = new JobLog();

                                                            logErro.ID_JOB = ID_JOB;
                                                            logErro.TEXTO_LOG = "Alerta : Pedido " + ped.id_pedido + " sem informação de pagamento. Integração não foi "
                                                                                + "realizada! Apenas pedidos com pagamento confirmado serão integrados ao DraveLio";
                                                            logErro.TEMPO_DURACAO = "0";
                                                            logErro.ID_PDA = "0";
                                                            logErro.TIPO = "A";

                                                            logErro.Inserir();
                                                        }
                                                    }
                                                    catch (Exception errParc)
                                                    {
                                                        // This catch covers exceptions from the instalment
                                                        // fetch and the removal call. Both helper methods
                                                        // catch their own database errors.
                                                        con.RollbackTransacao();

                                                        logErro = new JobLog();

                                                        logErro.ID_JOB = ID_JOB;
                                                        logErro.TEXTO_LOG = "Erro: Erro ao executar integração de parcelas do pedido " + ped.id_pedido
                                                            + "O pedido pode estar sem pagamento ou houve erro na integração da informação. "
                                                            + "Msg. Orig.: " + errParc.Message;
                                                        logErro.TEMPO_DURACAO = "0";
                                                        logErro.ID_PDA = "0";
                                                        logErro.TIPO = "E";

                                                        logErro.Inserir();

                                                    }
                                                }
                                                else
                                                {
                                                    con.RollbackTransacao();

                                                }

                                            }
                                            else
                                            {
                                                con.RollbackTransacao();

                                                logErro = new JobLog();

                                                logErro.ID_JOB = ID_JOB;
                                                logErro.TEXTO_LOG = "Alerta : Pedido " + ped.id_pedido + " sem itens no e-Commerce. Integração não foi "
                                                                    + "realizada! Apenas pedidos com itens são integrados ao DraveLio";
                                                logErro.TEMPO_DURACAO = "0";
                                                logErro.ID_PDA = "0";
                                                logErro.TIPO = "A";

                                                logErro.Inserir();

                                            }


                                        }
                                        catch (Exception errItens)
                                        {
                                            // An exception while fetching the items, for example
                                            // an unreachable host, rolls back the header and logs
                                            // the service URL.
                                            con.RollbackTransacao();

                                            logErro = new JobLog();

                                            logErro.ID_JOB = ID_JOB;
                                            logErro.TEXTO_LOG = "Erro : Pedido " + ped.id_pedido + " não obteve retorno de itens no e-Commerce."
                                                        + "."
                                                        + " Retorno do integrador "
                                                        + "não foi válido. Verifique junto ao seu provedor se o serviço está online. "
                                                        + "Função: fWSImportaItensPedidoPorId - Url: " + config.WS_HOST
                                                        + ". Msg. Orig.: " + errItens.Message;

                                            logErro.TEMPO_DURACAO = "0";
                                            logErro.ID_PDA = "0";
                                            logErro.TIPO = "E";

                                            logErro.Inserir();
                                        }


                                        #endregion

                                    }
                                    else
                                    {
                                        // The header helper has already logged why it returned
                                        // false.
                                        con.RollbackTransacao();
                                    }

                                }
                                catch (Exception err)
                                {
                                    // This catches failures around the header step for this order,
                                    // such as int.Parse on a bad id in the existence check. The
                                    // loop continues with the next order.
                                    con.RollbackTransacao();

                                    logErro = new JobLog();

                                    logErro.ID_JOB = ID_JOB;
                                    logErro.TEXTO_LOG = "Erro : Erro ao executar integração do pedido e-commerce " + ped.id_pedido 
                                                            + ". Msg. Orig.: " 
                                                            + err.Message;
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";

                                    logErro.Inserir();

                                }

                            }

                        }

                    }
                    else
                    {

                        JobLog logErro = new JobLog();


                        logErro.ID_JOB = ID_JOB;
                        logErro.TEXTO_LOG = "Alerta : Não existem dados de Pedidos para importação do e-Commerce!";
                        logErro.TEMPO_DURACAO = "0";
                        logErro.ID_PDA = "0";
                        logErro.TIPO = "A";

                        logErro.Inserir();

                    }

                }
                catch (Exception err)
                {
                    // Failures outside the per-order handling end up here, such as the header
                    // fetch itself or opening the connection. The rest of this phase is skipped.
                    JobLog logErro = new JobLog();


                    logErro.ID_JOB = ID_JOB;
                    logErro.TEXTO_LOG = "Erro: Erro na execução da importação de pedidos e-commerce. Msg. Orig.: " + err.Message;
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "E";

                    logErro.Inserir();
                }


            }

            /// <summary>
            /// Phase two: turns the staged orders that are ready into internal orders. Each order
            /// is handled in its own try, so one bad row does not stop the others.
            /// </summary>
            private static void IntegraPDTrayParaUp(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, int ID_INTEGRACAO )
            {
                DataSet dbPedidos = null;
                DataSet dbItens = null;

                // One XmlDocument is reused for every order. LoadXml replaces its whole content
                // each time.
                System.Xml.XmlDocument XMLPedido = new System.Xml.XmlDocument();

                string XMLPed = "";

                int retInteg = 0;


                dbPedidos = BuscaPedsParaIntegrarUP(ID_JOB, COD_EMP, COD_DIV);

                // A null DataSet here means the query already logged its failure, so nothing else
                // is logged.
                if (dbPedidos != null && dbPedidos.Tables.Count > 0)
                {


                    foreach (DataRow drPed in dbPedidos.Tables[0].Rows)
                    {
                        try
                        {

                            // An order goes through only with at least one staged item, client
                            // data flagged "S" and a payment confirmation count above zero.
                            // Otherwise the else-if chain logs a single alert, with the client
                            // check tested first, then the items, then the payment. A client flag
                            // other than "S" or "N" that fails only this test is skipped with no
                            // log.
                            if (int.Parse(drPed["QTD_ITENS"].ToString()) > 0 &&
                                    drPed["CLIPEDFIN"].ToString() == "S" &&
                                    int.Parse(drPed["CONF_PGT_EC"].ToString()) > 0)
                            {
                                // If this returns null, reading Tables below throws, and the
                                // per-order catch logs it.
                                dbItens = BuscaItensParaIntegrarUP(ID_JOB, COD_EMP, COD_DIV, int.Parse(drPed["ID_PEDIDO"].ToString()));


                                if (dbItens.Tables[0].Rows.Count > 0)
                                {
                                    // PDPreIntegTrayParaXML throws instead of returning empty on
                                    // its own failures. The empty-string branch below therefore
                                    // only catches a builder that wrote nothing.
                                    XMLPed = PDPreIntegTrayParaXML(ID_JOB, COD_EMP, COD_DIV, config, drPed, dbItens);

                                    if (XMLPed.Length > 0)
                                    {
                                        XMLPedido.LoadXml(XMLPed);

                                        // Jobs, Integracao and PedInterno are built per order from
                                        // the job and integration ids. PedInterno.Inserir gets a
                                        // fresh connection that is disposed right after the call.
                                        Jobs jobGrava = new Jobs(ID_JOB);
                                        Integracao integGrava = new Integracao(ID_JOB, ID_INTEGRACAO);

                                        using (Conexao con = new Conexao())
                                        {
                                            BrireZa.Sistema.PedInterno pInterno = new PedInterno(jobGrava, integGrava);

                                            retInteg = pInterno.Inserir(con, "", "", XMLPedido, "");
                                        }
                                    }
                                    else
                                    { 
                                        JobLog logErro = new JobLog();

                                        logErro.ID_JOB = ID_JOB;
                                        logErro.TEXTO_LOG = "Erro : Erro ao processar dados do pedido " + drPed["ID_PEDIDO"].ToString();
                                        logErro.TEMPO_DURACAO = "0";
                                        logErro.ID_PDA = "0";
                                        logErro.TIPO = "E";

                                        logErro.Inserir();

                                    }

                                }
                                else
                                {
                                    // Staged rows can report items while the items query returns
                                    // none. The order is then logged as an error and skipped.
                                    JobLog logErro = new JobLog();

                                    logErro.ID_JOB = ID_JOB;
                                    logErro.TEXTO_LOG = "Erro : Não foi encontrado nenhum item para o Pedido " 
                                                            + drPed["ID_PEDIDO"].ToString() + ", que não será integrado.";
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";

                                    logErro.Inserir();


                                }
                            }
                            else if (drPed["CLIPEDFIN"].ToString() == "N")
                            {
                                //Mensagem : Dados de cliente para o pedido NúmeroPedido não estão acessíveis para 
                                //integração e este não será integrado ao DraveLio.

                                JobLog logErro = new JobLog();

                                logErro.ID_JOB = ID_JOB;
                                logErro.TEXTO_LOG = "Alerta : Dados de cliente para o pedido " + drPed["ID_PEDIDO"].ToString()
                                                        + "não estão acessíveis para integração e este não será integrado ao DraveLio.";
                                logErro.TEMPO_DURACAO = "0";
                                logErro.ID_PDA = "0";
                                logErro.TIPO = "A";

                                logErro.Inserir();

                            }
                            else if (int.Parse(drPed["QTD_ITENS"].ToString()) == 0)
                            {
                                //Mensagem : Pedido NúmeroPedido foi finalizado sem itens. Integração ao DraveLio não ocorrerá!

                                JobLog logErro = new JobLog();

                                // Reached only when the client flag is not "N" and the item count
                                // is zero.
                                logErro.ID_JOB = ID_JOB;
                                logErro.TEXTO_LOG = "Alerta : Pedido " + drPed["ID_PEDIDO"].ToString()
                                                        + " foi finalizado sem itens. Integração ao DraveLio não ocorrerá!";
                                logErro.TEMPO_DURACAO = "0";
                                logErro.ID_PDA = "0";
                                logErro.TIPO = "A";

                                logErro.Inserir();


                            }
                            else if (int.Parse(drPed["CONF_PGT_EC"].ToString()) == 0)
                            {
                                //Mensagem : Pedido NúmeroPedido foi finalizado sem dados de pagamento. 
                                //Integração ao DraveLio não ocorrerá!

                                JobLog logErro = new JobLog();

                                // Reached only when the client and item checks did not trigger
                                // first, but no payment confirmation is staged.
                                logErro.ID_JOB = ID_JOB;
                                logErro.TEXTO_LOG = "Alerta : Pedido " + drPed["ID_PEDIDO"].ToString()
                                                        + " foi finalizado sem dados de pagamento. Integração ao DraveLio não ocorrerá!";
                                logErro.TEMPO_DURACAO = "0";
                                logErro.ID_PDA = "0";
                                logErro.TIPO = "A";

                                logErro.Inserir();

                            }
                            
                        }
                        catch (Exception err)
                        {
                            // This catches int.Parse on the count columns, a null items DataSet,
                            // the rethrown XML builder error and any exception from
                            // PedInterno.Inserir. Each is logged against this order's id.
                            JobLog logErro = new JobLog();

                            logErro.ID_JOB = ID_JOB;
                            logErro.TEXTO_LOG = "Erro : Erro ao processar pedido e-commerce " + drPed["ID_PEDIDO"].ToString()
                                                        + ". Msg. Orig.: " 
                                                        +  err.Message;
                            logErro.TEMPO_DURACAO = "0";
                            logErro.ID_PDA = "0";
                            logErro.TIPO = "E";

                            logErro.Inserir();

                        }


                    }

                }




            }


            /// <summary>
            /// Entry point for one job run: it stages the service's orders first, then converts the
            /// staged orders.
            /// </summary>
            public static void ImportaPedidos(int ID_JOB, int COD_EMP, int COD_DIV, 
                                                ECommConfig config, int ID_INTEGRACAO)
            {
                // This phase runs first so that orders staged in this run are present when the
                // second phase reads the staging tables.
                ImportaPDPreIntegracao(ID_JOB, COD_EMP, COD_DIV, config, ID_INTEGRACAO);

                // This phase reads only the staging tables. It does not depend on whether the
                // import phase succeeded, so orders staged by earlier runs are also converted.
                IntegraPDTrayParaUp(ID_JOB, COD_EMP, COD_DIV, config, ID_INTEGRACAO);
                
            }
        }
    }
}
