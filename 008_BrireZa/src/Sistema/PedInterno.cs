/*
 * Reads an order XML document from a sales device or an integration and writes each order header,
 * item and pronta-entrega payment through stored procedures on the caller's connection. Inserir
 * calls LerXML, which walks the Pedidos element with one XmlNodeReader. The current header, item
 * and payment values are kept in instance fields, which the insert methods read. A header is
 * written when the next COD_PED or the first PedInternoItem arrives, and it may be split into
 * several PV_PEDIDO rows by payment condition and by SEQ_PED. The hashtables and lists filled at
 * that point send later items to the right row. Static helpers update integration flags, build
 * return files and check staging tables.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Data;
using System.IO;

namespace BrireZa.Sistema
{
    /// <summary>
    /// One instance holds the parse state of one file at a time. LerXML re-creates the collections
    /// on each call, but most scalar fields carry over from the previous file. Sharing one instance
    /// between concurrent calls would mix these fields.
    /// </summary>
    public class PedInterno
    {
        /// <summary>
        /// _job supplies ID_JOB for every log entry and finalize call. Both constructors set it,
        /// and no method here checks it for null.
        /// </summary>
        private BrireZa.Servico.Jobs _job;
        /// <summary>
        /// _processcarga is set only by the first constructor and _integracao only by the second.
        /// _InserirMestrePedido and _InserirMestrePedidoItem choose their insert path from
        /// whichever of the two is non-null.
        /// </summary>
        private BrireZa.Servico.ProcessoCarga _processcarga;
        private BrireZa.Servico.Integracao _integracao;
        private ParamVD_PARAMETRO _vdparam;

        /// <summary>
        /// _COD_EMP starts at 1 and no method in this class assigns it again. Every procedure
        /// therefore receives company 1, and PDAsConfig.IntegracaoSAP(_COD_EMP) asks the same
        /// question as the calls written as IntegracaoSAP(1).
        /// </summary>
        private int _COD_EMP = 1;
        private string _NOME_VENDEDOR = "";

        /// <summary>
        /// Item number sent with each item insert. It is overwritten either by
        /// _RetornaProdutoPorQuebraSeq, which gives the position within a split header, or by the
        /// per-order counter in _hitenspedido for unsplit orders.
        /// </summary>
        private int _ITEM_SEQ = 1;

        /// <summary>
        /// Maps the PDA order number (COD_PED in the XML) to the PV_PEDIDO code returned by the
        /// insert procedure. The value is a 0 placeholder from the moment the header's COD_PED is
        /// read, and only an unsplit insert replaces it. Split orders keep the 0. _PesqPedRepetido
        /// removes refused repeats. LerXML returns the Count of this table.
        /// </summary>
        private Hashtable _hpedidos;
        /// <summary>
        /// Maps each PV_PEDIDO code created by a split (by condition or by sequence) back to its
        /// PDA order number. _FinalizaPedidoUP walks its keys before it walks the values of
        /// _hpedidos.
        /// </summary>
        private Hashtable _hpedidosquebracpg;
        /// <summary>
        /// Per PDA order number, holds the last item number given to an item of an unsplit order.
        /// The count starts at 0 when the header's COD_PED is read, so the first item gets number
        /// 1.
        /// </summary>
        private Hashtable _hitenspedido;

        /// <summary>
        /// One pipe-separated entry per split header: PDA order|PV_PEDIDO code|payment condition|S
        /// or N|sequence. S marks a split by payment condition, and N marks a split by SEQ_PED
        /// only.
        /// </summary>
        private ArrayList _pedCPG;
        /// <summary>
        /// One entry per product registered for a split header: PDA order|PV_PEDIDO
        /// code|condition|COD_PROD|sequence|position. _RetornaProdutoPorQuebraSeq returns field 1
        /// as the target order and field 5 as the item number.
        /// </summary>
        private ArrayList _itensporQuebra;

        /// <summary>
        /// List and order document numbers of the current item. They are reset after each item and
        /// sent only with the integration item row.
        /// </summary>
        private string _DOCITM_LST = "";
        private string _DOCITM_PED = "";

        /// <summary>
        /// Holds the COD_CONDPAGTO nodes of the current order's items whose condition differs from
        /// the header's. It is assigned only in the integration branch of the COD_PAGTO field.
        /// _ExecutaQuebras reads it after the main headers, to write one more header per distinct
        /// condition.
        /// </summary>
        private XmlNodeList _nlist = null;

        /// <summary>
        /// _quebraporcpg is set when the header's COD_PAGTO is read, and _quebraporseqpedido at the
        /// start of _ExecutaQuebras. Both stay as they are until the next order recomputes them.
        /// While either is true, the header fields are not cleared after an insert.
        /// </summary>
        private bool _quebraporcpg = false;
        private bool _quebraporseqpedido = false;

        /// <summary>
        /// App version from the AFV block. It is cleared when that block starts and is filled only
        /// for type P.
        /// </summary>
        private string _VERSAO_PDADROID;
        /// <summary>
        /// True while the current header may be inserted. _SetInicialValuesPedido sets it to true,
        /// and _InserirMestrePedidoUP replaces it with the answer of _PesqPedRepetido before any
        /// write.
        /// </summary>
        private bool _controle_ped_repetido;
        private int _COD_VEND;
        /// <summary>
        /// Order number as written in the XML header, not the database key. The key returns from
        /// the insert procedure into _COD_PED_INTEGRADO_PV_PEDIDO.
        /// </summary>
        private int _COD_PED;
        private int _COD_CLI;
        /// <summary>
        /// Dates are kept as the first 10 characters of the XML text and reach the procedures as
        /// text of that length.
        /// </summary>
        private string _DATA_VENDA;
        private string _DATA_ENTREGA;
        private string _OBS;
        private int _COD_PAGTO;
        private string _STATUS;
        private decimal _VLR_TOTBRUTO;
        private decimal _VLR_TOTDESC;
        private decimal _VLR_TOTLIQ;
        private string _GERADO_SYNC;
        private string _HORA_CAD;
        private string _DATA_SINC;
        private string _HORA_SINC;
        private string _CODIGOINTEGRACAOUP;
        private decimal _VLR_TOTVERBA;
        private int _COD_FIL;
        private string _DATA_FECHTO;
        private string _HORA_FECHTO;
        private int _COD_TIPO_OP;
        private string _COD_PED_SAP;
        /// <summary>
        /// Origin code of the order. Every header that passes through the AFV block gets the text
        /// 2.
        /// </summary>
        private string _ORIGEM_PED;
        private string _ID_PDA;
        private decimal _VR_COMISSAO;
        private decimal _PERC_DESC_CLI;
        private string _PRONTA_ENTREGA;
        private int _ID_CARREG_PE;
        private string _PAGO_PE;
        /// <summary>
        /// GPS texts default to "0.0" for both coordinates and empty for the address. Those exact
        /// defaults decide whether the geolocation update runs.
        /// </summary>
        private string _GPS_LATITUDE;
        private string _GPS_LONGITUDE;
        private string _GPS_ENDERECO;
        private string _PDA_MODELO_HDW;
        private string _PDA_NOME_ORIG;
        private string _PDA_FABRICANTE;
        private string _PDA_VERSAO_SO;
        private string _PDA_VERSAO_SDK;
        private string _PDA_CPU;
        private string _PDA_RAM;
        /// <summary>
        /// One-letter or three-letter code derived from the AFV TIPO element: W, E, N, B, WOO or P.
        /// The insert code branches on it in many places, including the order user, the value sent
        /// and the extra tables.
        /// </summary>
        private string _TIPO_PED_SAP;
        private string _COD_FORMA_PAGTO;
        private int _COD_END_ENTREGA;
        private string _COD_LSTPRC_SAP;
        private string _TIPO_FRETE;
        private string _NUM_PED_CLIENTE;
        private string _COD_CANAL_DISTRIB;
        private int _COD_TIPO_CENTRO;
        private string _COTACAO;
        private string _COD_TIPO_OP_SAP;
        private string _COD_TIPO_OP_SAP_ASC;
        private int _COD_PED_INTEGRADO_PV_PEDIDO;
        private string _VERSAO_PDADROID_SAP;
        /// <summary>
        /// File name and the sync and capture web services recorded with the integration header.
        /// They are filled while the AFV VERSAO element is read.
        /// </summary>
        private string _NOME_ARQUIVO_XML;
        private string _WEBSERVICE_SINC;
        private string _WEBSERVICE_CAP;
        private string _EPP_ME;
        private string _EPP_ME_INTEGRACAO;
        private string _EC_OBS_LOJA;
        private string _EC_OBS_FRETE;
        private string _EC_CODRASTREAMENTO;
        private string _EC_CUPOMDESC_ID;
        private decimal _EC_VLR_CUPOMDESC;
        private decimal _EC_VLR_TOT_FRETE;
        private decimal _EC_VLR_IMPACRESC;
        /// <summary>
        /// Order number carried by the current item. _InserirMestrePedidoItemUP writes nothing
        /// while it is 0, which is its value after every item reset.
        /// </summary>
        private int _COD_PED_IT;
        private int _COD_PROD;
        private string _UNID;
        private decimal _QTD;
        private decimal _VLR_UNID;
        private decimal _VLR_TOTAL;
        private decimal _VLR_DESCONTO;
        private string _STATUS_IT;
        private string _COD_LSTPRC;
        private decimal _VLR_VENDA_ORIG;
        private string _TIPO_OPER;
        private int _SENHA_NEGOC_ESPECIFICA;
        private decimal _DESCONTO;
        private decimal _BONIFICACAO;
        private decimal _VLR_VERBA;
        private decimal _QTD_BONIFICACAO;
        private decimal _COMISSAO;
        private decimal _COMISSAODIFVDRPRD;
        private string _OBS_ITEM;
        private decimal _VLR_FRETE_PROD;
        private int _COD_SERV;
        private decimal _VLR_SERV;
        /// <summary>
        /// Condition and sequence of the item are kept as text. They are compared as strings with
        /// the fields stored in _pedCPG and _itensporQuebra.
        /// </summary>
        private string _COD_CONDPAGTO;
        private string _SEQ_PEDIDO;
        private decimal _PERC_COMISSAO;
        private decimal _PERC_DESCONTO;
        private decimal _PERC_ICMS;
        private decimal _PERC_BC_ICMS;
        private decimal _PERC_PIS;
        private decimal _PERC_COFINS;
        private decimal _PERC_IPI;
        private decimal _PERC_BASE_IPI;
        private decimal _PERC_MVA;
        private decimal _PERC_RED_BASE_ST;
        private decimal _PERC_RED_BASE_ICMS;
        private decimal _VLR_DE_PAUTA;
        private decimal _VLR_SUBST_TRIBUTARIA;
        /// <summary>
        /// Tax values of the item. They reach only the integration item row; the UP item row gets
        /// zero tax and cost.
        /// </summary>
        private decimal _VLR_PROD_IMPOSTO;
        private decimal _VLR_REGESP_ST_LST;
        private decimal _VLR_REGESP_ST_PED;
        private decimal _VLR_UNID_COM_IMPOSTO;
        private decimal _VLR_TOTAL_ITEM_COM_IMPOSTO;
        /// <summary>
        /// _PERC_COMISSAO_UTI receives the same PERC_COMISSAO text as _PERC_COMISSAO and goes to
        /// the integration item row.
        /// </summary>
        private decimal _PERC_COMISSAO_UTI;
        private decimal _PERC_COMISSAO_DEB;
        private decimal _PERC_COMISSAO_LIQ;
        private decimal _PERC_COMISSAO_RET;
        private decimal _PERC_COMISSAO_PDR;

        /// <summary>
        /// Fields of the current PedInternoPagto block. TITULO carries a PDA order number, which is
        /// looked up in _hpedidos to find the database order.
        /// </summary>
        private int _TITULO_PE;
        private int _PARCELA_PE;
        private int _COD_FIL_PE;
        private decimal _VALOR_PAGO_PE;
        private decimal _VALOR_PRC_PE;
        private string _DATA_PAGTO_PE;
        private int _COD_FORMA_PE;

        /// <summary>
        /// Identifiers of the source order for B2B and WOO headers. The finalize methods match the
        /// staging row on them, so they must come from the header that was just inserted.
        /// </summary>
        private int _B2B_COD_DIV;
        private int _B2B_ID_LOJA;
        private int _B2B_ID_PEDIDO;
        private string _B2B_REFERENCIA_PD;
        private int _B2B_ID_ENDERECO_ENT;
        private int _B2B_ID_ENDERECO_COB;

        private int _WOO_COD_DIV;
        private int _WOO_ID_PEDIDO;
        private string _WOO_ORDER_KEY;

        /// <summary>
        /// Read-only view of the current header values. They reflect whichever order was parsed
        /// last, and after an unsplit insert they show the reset values.
        /// </summary>
        public int COD_EMP { get { return _COD_EMP; } }
        public int COD_VEND { get { return _COD_VEND; } }
        public int COD_PED { get { return _COD_PED; } }
        public int COD_CLI { get { return _COD_CLI; } }
        public string DATA_VENDA { get { return _DATA_VENDA; } }
        public string DATA_ENTREGA { get { return _DATA_ENTREGA; } }
        public string OBS { get { return _OBS; } }
        public int COD_PAGTO { get { return _COD_PAGTO; } }
        public string STATUS { get { return _STATUS; } }
        public decimal VLR_TOTBRUTO { get { return _VLR_TOTBRUTO; } }
        public decimal VLR_TOTDESC { get { return _VLR_TOTDESC; } }
        public decimal VLR_TOTLIQ { get { return _VLR_TOTLIQ; } }
        public string GERADO_SYNC { get { return _GERADO_SYNC; } }
        public string HORA_CAD { get { return _HORA_CAD; } }
        public string DATA_SINC { get { return _DATA_SINC; } }
        public string HORA_SINC { get { return _HORA_SINC; } }
        public string CODIGOINTEGRACAOUP { get { return _CODIGOINTEGRACAOUP; } }
        public decimal VLR_TOTVERBA { get { return _VLR_TOTVERBA; } }
        public int COD_FIL { get { return _COD_FIL; } }
        public string DATA_FECHTO { get { return _DATA_FECHTO; } }
        public string HORA_FECHTO { get { return _HORA_FECHTO; } }
        public int COD_TIPO_OP { get { return _COD_TIPO_OP; } }
        public string COD_PED_SAP { get { return _COD_PED_SAP; } }
        public string NOME_VENDEDOR { get { return _NOME_VENDEDOR; } }
        public string ORIGEM_PED { get { return _ORIGEM_PED; } }
        public string ID_PDA { get { return _ID_PDA; } }
        public decimal VR_COMISSAO { get { return _VR_COMISSAO; } }
        public decimal PERC_DESC_CLI { get { return _PERC_DESC_CLI; } }

        /// <summary>
        /// Used by load processes. With _processcarga set, the dataset type SQL takes the full UP
        /// path. The type SAP writes only the integration header and item rows.
        /// </summary>
        public PedInterno(BrireZa.Servico.Jobs job, BrireZa.Servico.ProcessoCarga processcarga, string _nomeVendedor)
        {
            _job = job;
            _processcarga = processcarga;
            _NOME_VENDEDOR = _nomeVendedor;
        }

        /// <summary>
        /// Used by external integrations. With _integracao set, the dataset types Ecommerce, B2B_UP
        /// and Woocomerce take the UP path and every other type writes nothing. The vendor name
        /// stays empty.
        /// </summary>
        public PedInterno(BrireZa.Servico.Jobs job, BrireZa.Servico.Integracao integracao)
        {
            _job = job;
            _integracao = integracao;
        }

        /// <summary>
        /// Returns the number of PDA order numbers left in _hpedidos, which is the orders read
        /// minus those refused as repeats. LerXML commits each pass itself and only counts failed
        /// passes. When errors were counted, this method raises one exception after finalizing and
        /// pronta-entrega processing have run, so committed orders stay committed. Every exception
        /// is logged once with type E and rethrown with the logged text.
        /// </summary>
        public int Inserir(CAD_MSSQL.Conexao conexaoDB, string ID_PDA, string NomeXML, XmlDocument xmldoc, string WebServCaptura)
        {
            int qtd_registros = 0;
            int qtd_erros = 0;

            try
            {
                // All passes use the caller's connection; LerXML begins, commits and rolls back
                // transactions on it.
                qtd_registros = this.LerXML(conexaoDB, _job.ID_JOB, ID_PDA, NomeXML, xmldoc, out qtd_erros, WebServCaptura);

                //atualiza o registro do pedido de venda para indicar que já foi integrado para o SAP
                if (qtd_registros > 0)
                    if (PDAsConfig.IntegracaoSAP(1))
                        _FinalizaPedidoUP(conexaoDB, ID_PDA, _job.ID_JOB);

                // Runs for every file, even one with no orders or with failed passes. It logs its
                // own failures and never throws.
                _ProcessaProntaEntrega();

                // Raised after the work above so that work still happens. The catch below wraps
                // this message once more, so the logged text is the catch's prefix followed by
                // this message.
                if (qtd_erros > 0)
                    throw new Exception("ERRO - Método .Inserir() Pedido Interno PDA " + ID_PDA + " : Arquivo " + NomeXML);
            }
            catch (Exception ex)
            {
                // Log entries carry the job, the device, type E for errors (A is used for notices
                // elsewhere) and the duration text 0.
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = _job.ID_JOB;
                log.TEXTO_LOG = "ERRO - Método .Inserir() do pedido interno : " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();

                // Only the message text is carried into the new exception; the original exception
                // is not attached.
                throw new Exception(log.TEXTO_LOG);
            }

            return qtd_registros;
        }

        /// <summary>
        /// Walks the Pedidos element node by node. Each outer pass begins a transaction, tries four
        /// blocks in order (AFV, PedInterno, PedInternoItem, PedInternoPagto) and commits. A block
        /// runs only when the reader stands on its start element, and each of the first three stops
        /// on the next block's start. With all headers before all items and payments, the whole
        /// file is written in one pass and one transaction. Any exception rolls back that pass,
        /// adds one error and is logged.
        /// </summary>
        private int LerXML(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, string ID_PDA, string NomeXML, XmlDocument xmldoc, out int qtd_erros, string WsCaptura)
        {
            int QtdErros = 0;
            // New collections for every file, so routing data from an earlier file never reaches
            // this one. Scalar fields are not cleared here.
            _hpedidos = new Hashtable();
            _hitenspedido = new Hashtable();
            _hpedidosquebracpg = new Hashtable();
            _pedCPG = new ArrayList();
            _itensporQuebra = new ArrayList();
            
            // Used only for ID_AUTENTICACAO_CLI when VLR_VENDA_ORIG is read.
            PDAsConfig cfg = new PDAsConfig(_COD_EMP);
            // Set by the TIPO text. When true, COD_PAGTO, the header COD_FIL and the item
            // COD_CONDPAGTO are translated by lookups, and the payment-condition split is not
            // computed.
            bool ehDraveLio = false;

            // Without any PedInterno element nothing is read and no transaction starts. The method
            // then returns 0 with no errors.
            if (xmldoc["Pedidos"].GetElementsByTagName("PedInterno").Count > 0)
            {
                // The reader covers only the Pedidos subtree. Its first Read lands on Pedidos
                // itself, which matches no block, so the first pass only opens and commits an
                // empty transaction.
                XmlNodeReader reader = new XmlNodeReader(xmldoc["Pedidos"]);

                while (reader.Read())
                {
                    try
                    {
                        // A rollback undoes every header, item and payment written in this pass on
                        // this connection. It does not undo writes made on separately opened
                        // connections: version, hardware, bonus deletion, and the lookups of
                        // vendor and branch.
                        conexaoDB.BeginTransacao();

                        // Header fields are cleared at the start of a pass unless both split flags
                        // are still true from the previous order.
                        if (!_quebraporcpg || !_quebraporseqpedido)
                        {
                            _SetInicialValuesPedido();
                        }


                        #region AFV

                        // Reads device and vendor data until the first PedInterno element. AFV
                        // element names are compared in upper case, so their letter case does not
                        // matter; header and item names must match exactly.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "AFV")
                        {

                            // Cleared so that the version update at VENDEDOR happens only when
                            // VERSAO (type P) was read before VENDEDOR. That requires the order
                            // TIPO, then VERSAO, then VENDEDOR.
                            _VERSAO_PDADROID = "";

                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "VENDEDOR")
                                {
                                    // Pattern used for every field. For an element with text, Read
                                    // moves onto the text node, so Value is the text. For <X/> the
                                    // reader stays on the element, and for <X></X> it moves to the
                                    // end tag; both give an empty Value. int.Parse and
                                    // decimal.Parse then throw, failing the whole pass, while
                                    // string fields just become empty.
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _COD_VEND = int.Parse(reader.Value);

                                    // The device id comes from the caller, not from the XML. It
                                    // keys the repeated-order search, the hardware update and the
                                    // logs.
                                    _ID_PDA = ID_PDA;

                                    // The update uses its own connection and logs its failures
                                    // rather than throwing, so it never stops the import.
                                    if (_VERSAO_PDADROID.Trim().Length > 0)
                                        this._UpdateVersaoPDA(_COD_EMP, ID_PDA, _COD_VEND, _VERSAO_PDADROID);

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "TIPO")
                                {
                                    // Any TIPO text other than the five listed ends up as P. The
                                    // DraveLio text also turns on ehDraveLio.
                                    if (!reader.IsEmptyElement) reader.Read();
                                    if (reader.Value.ToString() == "WebVendedor")
                                    {
                                        _TIPO_PED_SAP = "W";
                                    }
                                    else if (reader.Value.ToString() == "ECommerce")
                                    {
                                        _TIPO_PED_SAP = "E";
                                    }
                                    else if (reader.Value.ToString() == "NeoGrid")
                                    {
                                        _TIPO_PED_SAP = "N";
                                    }
                                    else if (reader.Value.ToString() == "B2B")
                                    {
                                        _TIPO_PED_SAP = "B";
                                    }
                                    else if (reader.Value.ToString() == "WOO")
                                    {
                                        _TIPO_PED_SAP = "WOO";
                                    }
                                    else
                                    {
                                        if (reader.Value.ToString() == "DraveLio") ehDraveLio = true;
                                        _TIPO_PED_SAP = "P";
                                    }
                                    _ORIGEM_PED = "2";

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "VERSAO")
                                {
                                    // VERSAO is taken only for type P, so TIPO must precede VERSAO
                                    // for the version to be recorded.
                                    if (_TIPO_PED_SAP == "P")
                                    {
                                        if (!reader.IsEmptyElement) reader.Read();
                                        _VERSAO_PDADROID = reader.Value;
                                        _VERSAO_PDADROID_SAP =_VERSAO_PDADROID;
                                    }

                                    // The file-name checks run for every VERSAO element. The tail
                                    // starting at the upper-case XMLPED must be exactly 30
                                    // characters long. Then the character just before .XML picks
                                    // URL_WEBSERVICE1, 2 or 3; for example, a tail ending in 2.XML
                                    // gives URL_WEBSERVICE2. A name without XMLPED makes IndexOf
                                    // return -1 and Substring throw, failing the pass. A non-digit
                                    // in that position makes int.Parse throw.
                                    _NOME_ARQUIVO_XML = NomeXML;
                                    if (_NOME_ARQUIVO_XML.ToUpper().Substring(_NOME_ARQUIVO_XML.IndexOf("XMLPED"),
                                                 _NOME_ARQUIVO_XML.Trim().Length - _NOME_ARQUIVO_XML.IndexOf("XMLPED")).Length == 30)
                                    {
                                        _WEBSERVICE_SINC = _RetornaWebServicePorIndice(ID_JOB, int.Parse(NomeXML.Substring(NomeXML.IndexOf(".XML") - 1, 1)));
                                        // The capture service is recorded only together with a
                                        // resolved sync service.
                                        _WEBSERVICE_CAP = WsCaptura;
                                    }

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "MODELO")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_MODELO_HDW = reader.Value;

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "NOME_ORIG")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_NOME_ORIG = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "FABRICANTE")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_FABRICANTE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "VERSAO_ANDROID")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_VERSAO_SO = reader.Value;

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "VERSAO_SDK")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_VERSAO_SDK = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "CPU")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_CPU = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "RAM")
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PDA_RAM = reader.Value;
                                }
                                // This test is a separate if, not part of the else chain, so it
                                // runs after every node. Hardware data is written only when MODELO
                                // produced a non-empty text.
                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInterno"))
                                {
                                    if (_PDA_MODELO_HDW.Length > 0)
                                        _UpdateDadosHDW();
                                    // The loop leaves the reader on the PedInterno start element,
                                    // where the header block begins.
                                    break;
                                }


                            }
                        }

                        #endregion

                        #region PEDIDO

                        // Reads all PedInterno headers in one loop. The values of one order gather
                        // in the instance fields. The arrival of the next order's COD_PED, or of
                        // the first PedInternoItem, writes the gathered order through
                        // _ExecutaQuebras. COD_PED must therefore be the first child of every
                        // PedInterno, with every other header field after it.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInterno"))
                        {
                            while (reader.Read())
                            {
                                // The flush test runs before the node is read as a field, so the
                                // values still belong to the previous order. With no order
                                // registered yet, the first COD_PED is only stored.
                                if (_hpedidos.Count > 0)
                                {
                                    if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PED")) || (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoItem")))
                                    {
                                        // Writes the gathered order using the field values as they
                                        // stand at this moment, including its _COD_PED.
                                        _ExecutaQuebras(ID_PDA, conexaoDB, xmldoc);
                                        if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoItem")))
                                        {
                                            // Leaves the reader on the first PedInternoItem for
                                            // the item block. With no PedInternoItem in the file,
                                            // this loop reads to the end without flushing the last
                                            // order.
                                            break;
                                        }

                                    }
                                }

                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PED"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Also registers the number in both hashtables with 0
                                    // placeholders. A second order with the same number makes
                                    // Hashtable.Add throw ArgumentException, and the pass rolls
                                    // back.
                                    _COD_PED = int.Parse(reader.Value);
                                    _hpedidos.Add(_COD_PED, 0);
                                    _hitenspedido.Add(_COD_PED, 0);

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_CLI"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The client code takes part in the repeated-order search and
                                    // the branch decision.
                                    _COD_CLI = int.Parse(reader.Value);
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_VENDA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Keeps the first 10 characters, the date part of a longer
                                    // date-time text. A shorter text makes Substring throw.
                                    _DATA_VENDA = reader.Value.Substring(0, 10);
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_ENTREGA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Same 10-character cut as the sale date.
                                    _DATA_ENTREGA = reader.Value.Substring(0, 10);
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("OBS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();

                                    _OBS = reader.Value;

                                    // Angle brackets are removed from the observation before it is
                                    // stored.
                                    _OBS = _OBS.Replace("<", "").Replace(">", "");

                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PAGTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();

                                    // With ehDraveLio, the text is translated by
                                    // CondPagto.GetCondPagto, and the result must parse as an int.
                                    if (ehDraveLio)
                                        _COD_PAGTO = int.Parse(CondPagto.GetCondPagto(ID_JOB , COD_EMP, reader.Value));
                                    else
                                        _COD_PAGTO = int.Parse(reader.Value);
                                    
                                    if (PDAsConfig.IntegracaoSAP(_COD_EMP) && !ehDraveLio)
                                    {
                                        // For SAP without DraveLio, the order is split by payment
                                        // condition when any of its items uses a condition
                                        // different from the header's.
                                        _nlist = xmldoc.SelectNodes("/Pedidos/PedInternoItem/COD_CONDPAGTO[../COD_PED = " + _COD_PED.ToString() + " and ../COD_CONDPAGTO != " + _COD_PAGTO.ToString() + "]");
                                        // Any item with a different condition turns the split on
                                        // for this order, and none turns it off. In this branch
                                        // the flag is never left over from the previous order. The
                                        // XPath filters on _COD_PED, so COD_PED must come before
                                        // COD_PAGTO in the header.
                                        if (_nlist.Count > 0)
                                        { _quebraporcpg = true; }
                                        else
                                        { _quebraporcpg = false; }
                                    }

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("STATUS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _STATUS = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTBRUTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // decimal.Parse uses the current culture. Swapping the dot for
                                    // a comma expects a culture whose decimal separator is the
                                    // comma: the text 1234.56 becomes 1234,56 and parses as
                                    // 1234.56. Every decimal field below uses the same conversion.
                                    _VLR_TOTBRUTO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTLIQ"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_TOTLIQ = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTDESC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_TOTDESC = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("GERADO_SYNC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _GERADO_SYNC = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("HORA_CAD"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _HORA_CAD = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_SINC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The sync date is cut to 10 characters like the other dates.
                                    // It is later joined with HORA_SINC for
                                    // @PDT_SINCRONIZACAO_PDA.
                                    _DATA_SINC = reader.Value.Substring(0, 10);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("HORA_SINC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _HORA_SINC = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("CODIGOINTEGRACAOUP"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _CODIGOINTEGRACAOUP = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FIL"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // With ehDraveLio the branch code is resolved through
                                    // Filiais.RetornaCodFilialUp. Otherwise the text must be an
                                    // integer. Either value may still be replaced by
                                    // _GetFilialPedidoConfParams.
                                    if (ehDraveLio)
                                        _COD_FIL = Filiais.RetornaCodFilialUp(ID_JOB, COD_EMP, reader.Value);
                                    else
                                        _COD_FIL = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_FECHTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();

                                    // An empty closing date is stored as null rather than as an
                                    // empty string.
                                    if (reader.Value.Length > 0)
                                    {
                                        _DATA_FECHTO = reader.Value.Substring(0, 10);
                                    }
                                    else
                                    {
                                        _DATA_FECHTO =  null;
                                    }
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("HORA_FECHTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _HORA_FECHTO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_TIPO_OP"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();

                                    // With the integration on, the raw text is kept for the
                                    // integration header. The numeric type is the text itself when
                                    // it parses as an integer; otherwise
                                    // TipoMovimento.RetornaCodTipoMovtoUP maps the text. Without
                                    // the integration, the text must be an integer.
                                    if (PDAsConfig.IntegracaoSAP(_COD_EMP))
                                    {
                                        _COD_TIPO_OP_SAP = reader.Value;

                                        try
                                        { _COD_TIPO_OP = int.Parse(_COD_TIPO_OP_SAP); }
                                        catch
                                        { _COD_TIPO_OP = TipoMovimento.RetornaCodTipoMovtoUP(_COD_EMP, _COD_TIPO_OP_SAP); }
                                    }
                                    else
                                        _COD_TIPO_OP = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_TIPOMOVTO_SAP"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Kept apart from COD_TIPO_OP. _InserirMestrePedidoSAP sends
                                    // it in place of the COD_TIPO_OP text only for type W.
                                    _COD_TIPO_OP_SAP_ASC = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTVERBA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_TOTVERBA = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FORMA_PAGTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Payment form code sent to the integration header as a
                                    // 1-character text.
                                    _COD_FORMA_PAGTO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_ENDERECO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Delivery address code for the integration header. It must be
                                    // an integer.
                                    _COD_END_ENTREGA = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("FRETE"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _TIPO_FRETE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_CANAL"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _COD_CANAL_DISTRIB = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("NUM_ORDEM_PED"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _NUM_PED_CLIENTE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COTACAO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _COTACAO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_LSTPRC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The header's COD_LSTPRC fills _COD_LSTPRC_SAP. The item loop
                                    // has its own COD_LSTPRC branch that fills _COD_LSTPRC; the
                                    // two loops are separate, so the same element name does not
                                    // clash.
                                    _COD_LSTPRC_SAP = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EPP_ME"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EPP_ME = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EPP_ME_INTEGRACAO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EPP_ME_INTEGRACAO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_OBS_LOJA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_OBS_LOJA = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_OBS_FRETE"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_OBS_FRETE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_CODRASTREAMENTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_CODRASTREAMENTO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_CUPOMDESC_ID"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_CUPOMDESC_ID = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_VLRTOT_CUPOMDESC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_VLR_CUPOMDESC = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_VLRTOT_FRETE"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_VLR_TOT_FRETE = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_VLRTOT_IMPACRESCFPG"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _EC_VLR_IMPACRESC = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                // produtos utilizados para entrega imediata
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PRONTA_ENTREGA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Only the exact value S is passed on later. Any other text,
                                    // including empty, is sent as N.
                                    _PRONTA_ENTREGA = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("ID_CARREGAMENTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Loading id for pronta entrega. It must be an integer when
                                    // the element is present, and it stays 0 after a reset.
                                    _ID_CARREG_PE = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PAGO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PAGO_PE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("GPS_LATITUDE"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Latitude, longitude and address are stored as text. The
                                    // geolocation update runs when any of them differs from its
                                    // reset default.
                                    _GPS_LATITUDE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("GPS_LONGITUDE"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _GPS_LONGITUDE = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("GPS_ENDERECO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _GPS_ENDERECO = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_COD_DIV"))
                                {                                
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The B2B identifiers must be integers, except the reference.
                                    // The finalize step matches the staging row on all of them.
                                    _B2B_COD_DIV = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_ID_LOJA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _B2B_ID_LOJA = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_ID_PEDIDO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _B2B_ID_PEDIDO = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_REFERENCIA_PD"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _B2B_REFERENCIA_PD = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_ID_ENDERECO_ENT"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _B2B_ID_ENDERECO_ENT =  int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("B2B_ID_ENDERECO_COB"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _B2B_ID_ENDERECO_COB = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("WOO_COD_DIV"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // WOO identifiers: division and order id must be integers,
                                    // while the order key is text.
                                    _WOO_COD_DIV = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("WOO_ID_PEDIDO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _WOO_ID_PEDIDO = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("WOO_ORDER_KEY"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _WOO_ORDER_KEY = reader.Value;
                                }
                            }
                        }

                        #endregion

                        #region ITEM_PEDIDO

                        // True only until the first node after PedInternoItem has been read, so
                        // the first COD_PED does not flush an empty item.
                        bool item_seq_primeiro = true;

                        // Reads every item of every order in one loop. Each COD_PED after the
                        // first flushes the item gathered so far. The first PedInternoPagto
                        // flushes the last item and stops. COD_PED must be the first child of each
                        // PedInternoItem.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoItem")) 
                        {
                            while (reader.Read())
                            {
                                if (!item_seq_primeiro)
                                {
                                    if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PED")) ||
                                        (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoPagto")))
                                    {
                                        //Se houver mais de um combo de produtos deve inserir
                                        _InserirMestrePedidoItem(conexaoDB, 0);

                                        if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoPagto")))
                                            break;
                                    }
                                }

                                item_seq_primeiro = false;

                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PED"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Item order number. It must match a header read earlier for
                                    // the item to find a target row.
                                    _COD_PED_IT = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_PROD"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The product code is compared as text with the products
                                    // registered for split headers.
                                    _COD_PROD = int.Parse(reader.Value);
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("UNID"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _UNID = reader.Value;
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("QTD"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The quantity is sent both as @PQTD and as @PQTD_SOLIC.
                                    _QTD = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_UNID"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_UNID = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTAL"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_TOTAL = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_DESCONTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_DESCONTO = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_LSTPRC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _COD_LSTPRC = reader.Value;
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_VENDA_ORIG"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // For the client id equal to the literal, the original sale
                                    // price is the unit price already read, so VLR_UNID must come
                                    // before VLR_VENDA_ORIG in the item. For any other client the
                                    // element's own value is used.
                                    if (cfg.ID_AUTENTICACAO_CLI == "00989003")
                                        _VLR_VENDA_ORIG = _VLR_UNID;
                                    else
                                        _VLR_VENDA_ORIG = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("SENHA_NEGOC_ESPECIFICA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Special negotiation password. It must be an integer.
                                    _SENHA_NEGOC_ESPECIFICA = int.Parse(reader.Value);

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DESCONTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _DESCONTO = decimal.Parse(reader.Value.Replace(".", ","));                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("BONIFICACAO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _BONIFICACAO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_VERBA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_VERBA = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_COMISSAO"))
                                {
                                    
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // PERC_COMISSAO fills both the commission of the UP item row
                                    // and the commission sent to the integration item row.
                                    _PERC_COMISSAO = decimal.Parse(reader.Value.Replace(".", ","));
                                    _PERC_COMISSAO_UTI = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_DESCONTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_DESCONTO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_CONDPAGTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Kept as text. With ehDraveLio it is translated like the
                                    // header's COD_PAGTO. Routing compares it as a string with the
                                    // condition stored for split headers, so text such as 010
                                    // would not match a stored 10.
                                    if (ehDraveLio)
                                        _COD_CONDPAGTO = CondPagto.GetCondPagto(ID_JOB, COD_EMP, reader.Value);
                                    else
                                        _COD_CONDPAGTO = reader.Value;
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("SEQ_PED"))
                                {                                    
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Compared with the sequence field of _itensporQuebra, which
                                    // holds 1 or 2.
                                    _SEQ_PEDIDO = reader.Value;                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_ICMS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_ICMS = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_BC_ICMS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_BC_ICMS = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_PIS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_PIS = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_COFINS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_COFINS = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_IPI"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_IPI = decimal.Parse(reader.Value.Replace(".", ","));                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_BASE_IPI"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_BASE_IPI = decimal.Parse(reader.Value.Replace(".", ","));                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_MVA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_MVA = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_RED_BASE_ST"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_RED_BASE_ST = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PERC_RED_BASE_ICMS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PERC_RED_BASE_ICMS = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_DE_PAUTA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_DE_PAUTA = decimal.Parse(reader.Value.Replace(".", ","));

                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_SUBST_TRIBUTARIA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_SUBST_TRIBUTARIA = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_PROD_IMPOSTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_PROD_IMPOSTO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("STATUS"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The item STATUS goes to its own field. The header loop has
                                    // its own STATUS branch, and the two loops never see each
                                    // other's nodes.
                                    _STATUS_IT = reader.Value;                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TIPO_OPER"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _TIPO_OPER = reader.Value;                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("QTD_BONIFICACAO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _QTD_BONIFICACAO = decimal.Parse(reader.Value.Replace(".", ","));
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("OBS_ITEM"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _OBS_ITEM = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DOCITM_LST"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // List and order document numbers. Both are sent with the
                                    // integration item row as text of size 20.
                                    _DOCITM_LST = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DOCITM_PED"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _DOCITM_PED = reader.Value;
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_REGESP_ST_PED"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_REGESP_ST_PED = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_UNID_COM_IMPOSTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_UNID_COM_IMPOSTO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_TOTAL_ITEM_COM_IMPOSTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_TOTAL_ITEM_COM_IMPOSTO = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("EC_VLR_FRETE_PROP"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // The element is named EC_VLR_FRETE_PROP but fills
                                    // _VLR_FRETE_PROD, which is sent as @PVLR_FRETE_PROD.
                                    _VLR_FRETE_PROD = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_SERV"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Service code and value of the item, sent with the UP item
                                    // row.
                                    _COD_SERV = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VLR_SERV"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VLR_SERV = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                            }

                            // If the loop ran to the end of the document instead of breaking on
                            // PedInternoPagto, the last item is still pending and is written here.
                            // After a break, the item fields were already reset, so on the UP path
                            // the zero _COD_PED_IT makes this call write nothing.
                            if (!item_seq_primeiro)
                            {
                                _InserirMestrePedidoItem(conexaoDB, 2);
                            }

                        }

                        #endregion

                        #region PRONTA ENTREGA PAGTOS

                        // Reads PedInternoPagto blocks until the end of the document. Each closing
                        // PedInternoPagto writes the gathered payment and clears the fields. The
                        // reader already stands on the first start element, so its children are
                        // read from the first Read on.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PedInternoPagto"))
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("PedInternoPagto"))
                                {
                                    _InserirMestrePedidoPEPagto(conexaoDB);
                                    _SetInicialValuesPagtosPE();
                                }

                                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TITULO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // TITULO holds the PDA order number that the payment belongs
                                    // to; _InserirMestrePedidoPEPagto resolves it through
                                    // _hpedidos.
                                    _TITULO_PE = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PARCELA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _PARCELA_PE = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FIL"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // This COD_FIL fills _COD_FIL_PE. The loop is separate from
                                    // the header loop, so it never changes the header branch.
                                    _COD_FIL_PE = int.Parse(reader.Value);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VALOR_PAGO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VALOR_PAGO_PE = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VALOR_PRC"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _VALOR_PRC_PE = decimal.Parse(reader.Value.Replace(".", ","));
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_PAGTO"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    // Cut to 10 characters. An empty or short text makes Substring
                                    // throw and fails the pass.
                                    _DATA_PAGTO_PE = reader.Value.Substring(0, 10);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FORMA"))
                                {
                                    if (!reader.IsEmptyElement) reader.Read();
                                    _COD_FORMA_PE = int.Parse(reader.Value);
                                }
                            }
                        }

                        #endregion

                        // Without the integration, finalizing runs inside this pass, so it commits
                        // or rolls back with the orders. With the integration on, Inserir
                        // finalizes after all passes have run.
                        if (_hpedidos.Count > 0)
                            if (!PDAsConfig.IntegracaoSAP(_COD_EMP))
                                _FinalizaPedidoUP(conexaoDB, ID_PDA, _job.ID_JOB);

                        conexaoDB.CommitTransacao();
                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes this pass on the connection only. _hpedidos and the
                        // other collections keep whatever was added before the failure.
                        conexaoDB.RollbackTransacao();
                        QtdErros++;

                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        // The message carries file, device and vendor code along with the original
                        // error text.
                        log.TEXTO_LOG = "Erro ao Ler Arquivo de Pedido " + NomeXML + "- PDA " + ID_PDA + " - Vendedor : " + _COD_VEND.ToString() + ". Msg. Original : " + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }

            qtd_erros = QtdErros;

            // Count of PDA order numbers still registered; repeats refused by _PesqPedRepetido are
            // not included.
            return this._hpedidos.Count;

        }

        /// <summary>
        /// Clears the header fields before a new order. The vendor, the device id, TIPO, the
        /// integration fields and the B2B and WOO identifiers are not touched and keep their last
        /// values.
        /// </summary>
        private void _SetInicialValuesPedido()
        {
            this._COD_PED = 0;
            this._COD_CLI = 0;
            this._DATA_VENDA = "";
            this._DATA_ENTREGA = "";
            this._OBS = "";
            this._COD_PAGTO = 0;
            this._STATUS = "";
            this._VLR_TOTBRUTO = 0;
            this._VLR_TOTDESC = 0;
            this._VLR_TOTLIQ = 0;
            this._GERADO_SYNC = "";
            this._HORA_CAD = "";
            this._DATA_SINC = "";
            this._HORA_SINC = "";
            this._CODIGOINTEGRACAOUP = "";
            this._VLR_TOTVERBA = 0;
            this._COD_FIL = 0;
            this._DATA_FECHTO = "";
            this._HORA_FECHTO = "";
            this._COD_TIPO_OP = 0;
            // Set to true so a header counts as insertable until _PesqPedRepetido decides
            // otherwise.
            this._controle_ped_repetido = true;
            this._PERC_DESC_CLI = 0;
            this._EC_CODRASTREAMENTO = "";
            this._EC_CUPOMDESC_ID = "";
            this._EC_OBS_FRETE = "";
            this._EC_OBS_LOJA = "";
            this._EC_VLR_CUPOMDESC = 0;
            this._EC_VLR_IMPACRESC = 0;
            this._EC_VLR_TOT_FRETE = 0;
            this._PDA_CPU = "";
            this._PDA_FABRICANTE = "";
            this._PDA_MODELO_HDW = "";
            this._PDA_NOME_ORIG = "";
            this._PDA_RAM = "";
            this._PDA_VERSAO_SDK = "";
            this._PDA_VERSAO_SO = "";
            //pronta entrega
            this._PRONTA_ENTREGA = "N";
            this._ID_CARREG_PE = 0;
            this._PAGO_PE = "N";
            // These exact texts are the defaults that _InserirMestrePedidoUP compares against
            // before writing geolocation.
            this._GPS_LATITUDE = "0.0";
            this._GPS_LONGITUDE = "0.0";
            this._GPS_ENDERECO = "";
        }
        /// <summary>
        /// Clears the integration header fields. The distribution channel defaults to the text 0
        /// and the center type to 1.
        /// </summary>
        private void _SetInicialValuesPedidoSAP()
        {
            this._COD_FORMA_PAGTO = "";
            this._TIPO_PED_SAP = "";
            this._COD_END_ENTREGA = 0;
            this._COD_LSTPRC_SAP = "";
            this._TIPO_FRETE = "";
            this._NUM_PED_CLIENTE = "";
            this._COD_CANAL_DISTRIB = "0";
            this._COD_TIPO_CENTRO = 1;
            this._COTACAO = "";
            this._VERSAO_PDADROID_SAP = "";
            this._NOME_ARQUIVO_XML = "";
            this._WEBSERVICE_SINC = "";
            this._WEBSERVICE_CAP = "";
            this._COD_TIPO_OP_SAP_ASC = "";
        }
        /// <summary>
        /// Clears the per-item fields after each insert. PERC_COMISSAO, the tax percentages,
        /// COD_CONDPAGTO, SEQ_PED, OBS_ITEM, COD_SERV, VLR_SERV and the freight share are not
        /// cleared. An item that omits any of these inherits the value of the previous item.
        /// </summary>
        private void _SetInicialValuesItensPedido()
        {
            this._COD_PED_IT = 0;
            this._COD_PROD = 0;
            // Unit and price list are reset to null rather than to empty text.
            this._UNID = null;
            this._QTD = 0;
            this._VLR_UNID = 0;
            this._VLR_TOTAL = 0;
            this._VLR_DESCONTO = 0;
            this._STATUS_IT = "";
            this._COD_LSTPRC = null;
            this._VLR_VENDA_ORIG = 0;
            this._TIPO_OPER = "";
            this._SENHA_NEGOC_ESPECIFICA = 0;
            this._DESCONTO = 0;
            this._BONIFICACAO = 0;
            this._VLR_VERBA = 0;
            this._QTD_BONIFICACAO = 0;
            _DOCITM_LST = "";
            _DOCITM_PED = "";
            _VLR_REGESP_ST_LST = 0;
            _VLR_REGESP_ST_PED = 0;
            _VLR_UNID_COM_IMPOSTO = 0;
            _VLR_TOTAL_ITEM_COM_IMPOSTO = 0;
        }
        /// <summary>
        /// Clears the payment fields after each PedInternoPagto has been written.
        /// </summary>
        private void _SetInicialValuesPagtosPE()
        {
            this._TITULO_PE = 0;
            this._PARCELA_PE = 0;
            this._COD_FIL_PE = 0;
            this._VALOR_PAGO_PE = 0;
            this._VALOR_PRC_PE = 0;
            this._DATA_PAGTO_PE = "";
            this._COD_FORMA_PE = 0;
        }

        /// <summary>
        /// Writes one header with the current field values. quebraporseqpedido is the sequence of
        /// this part: 0 for an unsplit order, and 1 or 2 for a split part. _InserirMestrePedidoUP
        /// uses it to decide which items it registers for the header. The path follows
        /// TIPO_DATASETEXTERNO of whichever of _processcarga or _integracao is set.
        /// </summary>
        private void _InserirMestrePedido(CAD_MSSQL.Conexao conexaodb, bool quebraporcpg, int quebraporseqpedido, XmlDocument xmldoc, XmlNodeList _nlistseqpedido)
        {
            try
            {
                if (_processcarga != null)
                {
                    switch (_processcarga.TIPO_DATASETEXTERNO)
                    {
                        case (int)BrireZa.Servico.tipoDatasetExterno.SQL:
                            this._InserirMestrePedidoUP(conexaodb, quebraporseqpedido, xmldoc, _nlistseqpedido);
                            break;
                        // The integration load path writes only the integration header. It does
                        // not run PV_PEDIDO, _PesqPedRepetido or the routing entries.
                        case (int)BrireZa.Servico.tipoDatasetExterno.SAP:
                            this._InserirMestrePedidoSAP(conexaodb);
                            break;
                    }
                }

                if (_integracao != null)
                {
                    switch (_integracao.TIPO_DATASETEXTERNO)
                    {
                        case (int)BrireZa.Servico.tipoDatasetExterno.Ecommerce:
                        case (int)BrireZa.Servico.tipoDatasetExterno.B2B_UP:
                        case (int)BrireZa.Servico.tipoDatasetExterno.Woocomerce:
                            this._InserirMestrePedidoUP(conexaodb, quebraporseqpedido, xmldoc, _nlistseqpedido);
                            break;
                    }
                }

                // Fields are cleared only when no split is active. A split calls this method
                // several times for one order, changing only the totals and COD_PAGTO between
                // calls, and it needs the other values kept. The first flag is the parameter and
                // the second is the field.
                if (!quebraporcpg && !_quebraporseqpedido)
                {
                    _SetInicialValuesPedido();
                }
            }
            catch (Exception ex)
            {
                // Rethrown with the message only; the caller's pass then rolls back.
                throw new Exception(ex.Message.ToString());
            }

        }

        /// <summary>
        /// Writes the PV_PEDIDO row for the current header and registers where its items go. It
        /// then adds the dependent rows: integration header, geolocation, status or limit control,
        /// and the per-type tables and finalize steps. cont numbers the products registered for
        /// this header, starting from 1.
        /// </summary>
        private void _InserirMestrePedidoUP(CAD_MSSQL.Conexao conexaoDB, int quebraporseqpedido, XmlDocument xmldoc, XmlNodeList _nlistseqpedido)
        {
            int cont = 1;

            // Runs on the transaction's connection. It may delete an earlier copy of this order
            // and return true, or refuse the order, return false and remove it from _hpedidos.
            // Every write guarded by the flag is then skipped.
            this._controle_ped_repetido = this._PesqPedRepetido(conexaoDB, this._COD_EMP, this._ID_PDA, this._COD_PED, this._COD_CLI, this._DATA_VENDA);

            try
            {
                if (this._controle_ped_repetido)
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PV_PEDIDO");
                    cmd.AddParametro("@PDATA", this._DATA_VENDA, 10);
                    cmd.AddParametro("@PDT_ENTREGA", this._DATA_ENTREGA, 10);
                    cmd.AddParametro("@PCOD_EMP", this._COD_EMP);

                    // A missing branch becomes 1 before the parameter-based override, so the
                    // override starts from a usable code. The result also goes to the items as
                    // @PCOD_FIL_EST_FISICO and to _FinalizaPedidoEC.
                    if (_COD_FIL == 0)
                    {
                        _COD_FIL = 1;
                    }
                    //Avalia se precisa substituir o código da filial atual, para a filial do local de entrega do cliente ou da própria cliente
                    this._COD_FIL = this._GetFilialPedidoConfParams(this._COD_FIL, this._COD_CLI);

                    // The division code sent is the branch after the override.
                    cmd.AddParametro("@PCOD_DIV", this._COD_FIL);

                    cmd.AddParametro("@PCOD_CLI", this._COD_CLI);
                    cmd.AddParametro("@PCOD_VEND", this._COD_VEND);

                    // For types E and N the PDA order number is not stored here, and 0 is sent
                    // instead. Type N passes it in @PCOD_PED_NEOGRID, and type E keeps it only in
                    // its e-commerce row.
                    if (this._TIPO_PED_SAP != "E" && _TIPO_PED_SAP != "N")
                        cmd.AddParametro("@PCOD_PEDIDO_PDA", this._COD_PED);
                    else
                        cmd.AddParametro("@PCOD_PEDIDO_PDA", 0);

                    // New orders start with situation A and flag N. A is the situation that
                    // _PesqPedRepetido treats as replaceable.
                    cmd.AddParametro("@PSITUACAO", "A", 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PFLAG", "N", 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@POBS", this._OBS, 200, CSB.TamanhoString.Minimo);

                    // Type E orders are recorded under the fixed user AFVService. The registering
                    // user is the vendor name for every type.
                    if (this._TIPO_PED_SAP != "E")
                        cmd.AddParametro("@PUSUARIO", this._NOME_VENDEDOR, 40, CSB.TamanhoString.Minimo);
                    else
                        cmd.AddParametro("@PUSUARIO", "AFVService", 40, CSB.TamanhoString.Minimo);

                    cmd.AddParametro("@PUSUARIO_CADASTRO", this._NOME_VENDEDOR, 40, CSB.TamanhoString.Minimo);

                    // Date and time are joined into 16 characters: a 10-character date, a space
                    // and a 5-character HH:MM time.
                    cmd.AddParametro("@PDATA_HORA_CADASTRO", this._DATA_VENDA + " " + this._HORA_CAD, 16);
                    // The sync moment is built the same way from DATA_SINC and HORA_SINC.
                    cmd.AddParametro("@PDT_SINCRONIZACAO_PDA", this._DATA_SINC + " " + this._HORA_SINC, 16);
                    // A closing date that was empty in the XML is null at this point.
                    cmd.AddParametro("@PDT_FECHTO", this._DATA_FECHTO, 10);
                    cmd.AddParametro("@PHORA_FECHTO", this._HORA_FECHTO, 5, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PCOD_PAGTO", this._COD_PAGTO);

                    // Order value is the gross total for every type except E, which sends the net
                    // total. After a split, both totals hold the sums for that part's items only.
                    if (this._TIPO_PED_SAP != "E")
                        cmd.AddParametro("@PVR_PEDIDO", this._VLR_TOTBRUTO);
                    else
                        cmd.AddParametro("@PVR_PEDIDO", this._VLR_TOTLIQ);

                    cmd.AddParametro("@PVR_DESC", this._VLR_TOTDESC);
                    cmd.AddParametro("@PTIPO_MOVTO", this._COD_TIPO_OP);
                    // The budget total is sent as 0 here, whatever VLR_TOTVERBA holds.
                    cmd.AddParametro("@PVLR_TOTVERBA", 0);
                    cmd.AddParametro("@PORIGEM_PED", this._ORIGEM_PED, 2);
                    // The device id goes in as the 5-character @PID_PDA.
                    cmd.AddParametro("@PID_PDA", this._ID_PDA, 5);

                    // Freight total from the e-commerce fields; it stays 0 after a reset for types
                    // that do not send it.
                    cmd.AddParametro("@PVLR_FRETE", this._EC_VLR_TOT_FRETE);

                    // Only the exact value S passes through; anything else becomes N.
                    if (_PRONTA_ENTREGA == "S")
                        cmd.AddParametro("@PPRONTA_ENTREGA", this._PRONTA_ENTREGA, 1);
                    else
                        cmd.AddParametro("@PPRONTA_ENTREGA", "N", 1);

                    // Loading id of a pronta-entrega order, or 0.
                    cmd.AddParametro("@PID_CARREGAMENTO_PE", _ID_CARREG_PE);

                    // Types E and WOO get S; every other type gets N.
                    if (_TIPO_PED_SAP == "E" || _TIPO_PED_SAP == "WOO")
                        cmd.AddParametro("@PFLAG_EC", "S", 1);
                    else
                        cmd.AddParametro("@PFLAG_EC", "N", 1);


                    // Only type N stores the PDA order number as the external order number.
                    if (this._TIPO_PED_SAP == "N")
                        cmd.AddParametro("@PCOD_PED_NEOGRID", this._COD_PED);
                    else
                        cmd.AddParametro("@PCOD_PED_NEOGRID", 0);


                    // Output parameter; the procedure returns the new order code in it.
                    cmd.AddParametro("@PCOD_PED", 0, ParameterDirection.Output);
                    
                    // Runs within the pass transaction on the caller's connection, so a later
                    // failure in the pass removes this row again.
                    cmd.ExecutaStoredProc();

                    // The output value must come back as an Int32 for this cast to succeed.
                    this._COD_PED_INTEGRADO_PV_PEDIDO = (int)cmd.GetParametro("@PCOD_PED");


                    // Split by payment condition. The products of this order with this condition
                    // and this sequence are registered for the new header. Example: PDA order 57,
                    // condition 10, sequence 1, products 100 and 200, new code 9001 give
                    // 57|9001|10|100|1|1 and 57|9001|10|200|1|2, plus 57|9001|10|S|1 in _pedCPG.
                    // Without a sequence split the caller passes 1, so the items must carry
                    // SEQ_PED 1.
                    if (this._quebraporcpg)
                    {
                        _nlistseqpedido = xmldoc.SelectNodes("/Pedidos/PedInternoItem/COD_PROD[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = " + quebraporseqpedido.ToString() + "]");
                        foreach (XmlNode node in _nlistseqpedido)
                        {
                            // The sixth field is the position within this header and becomes the
                            // item number of the matching item.
                            _itensporQuebra.Add(this._COD_PED.ToString() + "|" + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + "|" + this._COD_PAGTO.ToString() + "|" + node.InnerText.ToString() + "|" + quebraporseqpedido.ToString() + "|" + cont.ToString());
                            cont++;
                        }

                        // The S flag and the sequence are what _InserirMestrePedidoItemUP reads
                        // from this entry.
                        _pedCPG.Add(this._COD_PED.ToString() + "|" + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + "|" + this._COD_PAGTO.ToString() + "|S|" + quebraporseqpedido.ToString());

                        // The new code maps back to the PDA order number for _FinalizaPedidoUP.
                        _hpedidosquebracpg.Add(_COD_PED_INTEGRADO_PV_PEDIDO, _COD_PED);

                    }
                    else if (quebraporseqpedido > 0)
                    {
                        // Split by sequence only. Products are chosen by order and SEQ_PED,
                        // whatever their condition, and the entry is flagged N. Without any split,
                        // the new code replaces the 0 placeholder in _hpedidos instead, which is
                        // how the items of an unsplit order find their header.
                        _nlistseqpedido = xmldoc.SelectNodes("/Pedidos/PedInternoItem/COD_PROD[../COD_PED = " + this._COD_PED.ToString() + " and ../SEQ_PED = " + quebraporseqpedido.ToString() + "]");
                        foreach (XmlNode node in _nlistseqpedido)
                        {
                            _itensporQuebra.Add(this._COD_PED.ToString() + "|" + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + "|" + this._COD_PAGTO.ToString() + "|" + node.InnerText.ToString() + "|" + quebraporseqpedido.ToString() + "|" + cont.ToString());
                            cont++;
                        }

                        _pedCPG.Add(this._COD_PED.ToString() + "|" + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + "|" + this._COD_PAGTO.ToString() + "|N|" + quebraporseqpedido.ToString());

                        // Registered the same way as a condition split, so _FinalizaPedidoUP also
                        // finalizes this code.
                        _hpedidosquebracpg.Add(_COD_PED_INTEGRADO_PV_PEDIDO, _COD_PED);
                        
                    }
                    else
                        this._hpedidos[this._COD_PED] = this._COD_PED_INTEGRADO_PV_PEDIDO;
                }
            }
            catch (Exception ex)
            {
                // Any failure of the insert or the registration is rethrown with its message; the
                // pass rolls back.
                throw new Exception("Erro ao inserir o mestre do pedido de venda " + ex.Message.ToString());
            }

            //inserir os dados do pedido sap
            if (this._controle_ped_repetido)
                this._InserirMestrePedidoSAP(conexaoDB);


            //inserir os dados da geolocalização do pedido
            if (this._controle_ped_repetido && ((_GPS_LATITUDE != "0.0" || _GPS_LONGITUDE != "0.0") || _GPS_ENDERECO != ""))
                _UpdateLatLongObrigPedAFV(conexaoDB);

            // Without the integration, each new header gets a status row.
            if (!PDAsConfig.IntegracaoSAP(1) && this._controle_ped_repetido)
                this._InserirPV_Pedido_StatusPed(conexaoDB);


            //Insere linha com informações do limite de vendas para controle das variações
            if (PDAsConfig.IntegracaoSAP(1) && this._controle_ped_repetido)
            {
                // With the integration on, a limit-control row is added instead, only when the
                // insert returned a positive code. The Limite_Vda_Controle call receives the job,
                // device and company along with that code.
                if (_COD_PED_INTEGRADO_PV_PEDIDO > 0)
                {
                    Limite_Vda_Controle limvctrl = new Limite_Vda_Controle();
                    limvctrl.InserirPedidoLimVda(_job.ID_JOB, _ID_PDA, _COD_EMP, _COD_PED_INTEGRADO_PV_PEDIDO);
                }
            }

            // Per-type extra steps. For types E, B and WOO the extra tables are written only for a
            // new insert. The finalize step of E, N, B and WOO runs even for a refused repeat, so
            // the source staging rows are marked in both cases.
            if (this._TIPO_PED_SAP == "E")
            {
                if (this._controle_ped_repetido)
                {
                    _InserirMestrePedidoEC(conexaoDB);
                    _InserirMestrePedidoEnderecoEC(conexaoDB);
                }
                // The source order is identified by the header's COD_PED and by the current
                // branch.
                _FinalizaPedidoEC(conexaoDB, _job.ID_JOB, _COD_EMP, _COD_FIL, _COD_PED);
            }
            else if (this._TIPO_PED_SAP == "N")
                _FinalizaPedidoNeoGrid(conexaoDB, _job.ID_JOB, _COD_EMP, _COD_PED);
            else if (this._TIPO_PED_SAP == "B")
            {
                try
                {
                    if (this._controle_ped_repetido)
                    {
                        _InserirMestrePedidoB2B(conexaoDB);
                        _InserirMestrePedidoEnderecoB2B(conexaoDB);
                    }
                    // On success the B2B source row is marked I; any failure in the B2B steps
                    // marks it E before the error is rethrown.
                    _FinalizaPedidoB2B(conexaoDB, _job.ID_JOB, _COD_EMP, true);
                }
                catch (Exception ex)
                {
                    _FinalizaPedidoB2B(conexaoDB, _job.ID_JOB, _COD_EMP, false);
                    throw new Exception("Erro processar pedido B2B: " + ex.Message);
                }
            }
            else if (this._TIPO_PED_SAP == "WOO")
            {
                try
                {
                    if (this._controle_ped_repetido)
                    {
                        _InserirMestrePedidoWoo(conexaoDB);
                        _InserirMestrePedidoEnderecoWoo(conexaoDB);
                    }
                    _FinalizaPedidoWoo(conexaoDB, _job.ID_JOB, _COD_EMP);
                }
                catch (Exception ex)
                {
                    // WOO failures are rethrown with a WOOB2C prefix and no status change on the
                    // source row.
                    throw new Exception("Erro processar pedido WOOB2C: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Writes the integration header for the code in _COD_PED_INTEGRADO_PV_PEDIDO. It is marked
        /// not integrated (N), carries an empty return text and a freshly built key. It does
        /// nothing when the integration is off for the company.
        /// </summary>
        private void _InserirMestrePedidoSAP(CAD_MSSQL.Conexao conexaoDB)
        {
            // somente se integração sap estiver habilitada
            if (BrireZa.Sistema.PDAsConfig.IntegracaoSAP(_COD_EMP))
            {
                try
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PV_PEDIDO_SAP");
                    cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                    cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);
                    cmd.AddParametro("@PINTEGRADO_SAP", "N", 1, CSB.TamanhoString.Igual);

                    // The key is built once per header and kept in _COD_PED_SAP, which the
                    // COD_PED_SAP property exposes.
                    this._COD_PED_SAP = this._MontaPedidoSAP();
                    cmd.AddParametro("@PCOD_PED_SAP", this._COD_PED_SAP, 30, CSB.TamanhoString.Igual);

                    cmd.AddParametro("@PRETORNO_SAP", "", 500, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PCOD_FORMA_PAGTO", this._COD_FORMA_PAGTO, 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PTIPO_PED_SAP", this._TIPO_PED_SAP, 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PCOD_END_ENTREGA", this._COD_END_ENTREGA);
                    cmd.AddParametro("@PCOD_LSTPRC", this._COD_LSTPRC_SAP, 10, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PTIPO_FRETE", this._TIPO_FRETE, 3, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PNUM_PED_CLIENTE", this._NUM_PED_CLIENTE, 50, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PCOD_CANAL_DISTRIB", this._COD_CANAL_DISTRIB, 20);
                    cmd.AddParametro("@PCOD_TIPO_CENTRO", this._COD_TIPO_CENTRO);

                    // Type W sends the COD_TIPOMOVTO_SAP text; every other type sends the raw
                    // COD_TIPO_OP text.
                    if (this._TIPO_PED_SAP == "W")
                        cmd.AddParametro("@PCOD_TIPO_MOVTO", _COD_TIPO_OP_SAP_ASC, 10, CSB.TamanhoString.Igual);
                    else
                        cmd.AddParametro("@PCOD_TIPO_MOVTO", _COD_TIPO_OP_SAP, 10, CSB.TamanhoString.Igual);

                    // The version, file name and web services come from the AFV block and are
                    // empty when that block did not fill them.
                    cmd.AddParametro("@PVERSAO_AFV", this._VERSAO_PDADROID_SAP, 20);
                    cmd.AddParametro("@PNOME_ARQ_CAPTURA", this._NOME_ARQUIVO_XML, 255);
                    cmd.AddParametro("@PWEBSERVICE_SINC", this._WEBSERVICE_SINC, 255);
                    cmd.AddParametro("@PWEBSERVICE_CAPTURA", this._WEBSERVICE_CAP, 255);
                    // Small-company flag and its integration code, sent as read from the header.
                    cmd.AddParametro("@PEPP_ME", this._EPP_ME, 1);
                    cmd.AddParametro("@PEPP_ME_INTEGRACAO", this._EPP_ME_INTEGRACAO, 10);

                    cmd.ExecutaStoredProc();

                }
                catch (Exception ex)
                {
                    // Rethrown with the message; because the caller is inside the pass, the pass
                    // rolls back.
                    throw new Exception("Erro ao inserir o mestre do pedido de venda sap" + ex.Message.ToString());
                }
            }

        }
        /// <summary>
        /// Adds the e-commerce details of a type E header, keyed by the new order code and the
        /// current branch. These details are the observations, shipping type, tracking, coupon and
        /// totals.
        /// </summary>
        private void _InserirMestrePedidoEC(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PVPEDIDOEC");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);
                cmd.AddParametro("@PCOD_DIV", this._COD_FIL);
                cmd.AddParametro("@POBS_LOJA", this._EC_OBS_LOJA, 200);
                cmd.AddParametro("@POBS_CLIENTE", this._OBS, 200);
                cmd.AddParametro("@POBS_FRETE", this._EC_OBS_FRETE, 200);
                // The source order id is the header's COD_PED, sent as text.
                cmd.AddParametro("@PID_PEDIDO", this._COD_PED.ToString(), 100);
                cmd.AddParametro("@PFRETE", this._TIPO_FRETE, 50);
                cmd.AddParametro("@PCODRASTREAMENTO", this._EC_CODRASTREAMENTO, 200);
                cmd.AddParametro("@PCUPOMDESC_ID", this._EC_CUPOMDESC_ID, 100);
                // After a split these totals are the part's sums, not the totals from the XML
                // header.
                cmd.AddParametro("@PVLR_TOT_PRODS", this._VLR_TOTBRUTO);
                cmd.AddParametro("@PVLR_TOT_DESC", this._VLR_TOTDESC);
                cmd.AddParametro("@PVLR_CUPOMDESC", this._EC_VLR_CUPOMDESC);
                cmd.AddParametro("@PVLR_TOT_FRETE", this._EC_VLR_TOT_FRETE);
                cmd.AddParametro("@PVLR_IMPACRESC", this._EC_VLR_IMPACRESC);

                cmd.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir o mestre do pedido de dados ECommerce " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Runs right after _InserirMestrePedidoEC for type E and only for new inserts. A failure
        /// is rethrown with the new order code.
        /// </summary>
        private void _InserirMestrePedidoEnderecoEC(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_ECTRAY_INSERE_PVPEDIDOENDERECO");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);

                cmd.ExecutaStoredProc();

            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir os dados de endereço do pedido " + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + ". Msg. Orig.: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Links the new order to its B2B source: division, store, source order id, reference,
        /// client, and delivery and billing address ids, all read from the header.
        /// </summary>
        private void _InserirMestrePedidoB2B(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PVPEDIDOB2B");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);
                cmd.AddParametro("@PCOD_DIV", this._B2B_COD_DIV);
                cmd.AddParametro("@PID_LOJA", this._B2B_ID_LOJA);
                cmd.AddParametro("@PID_PEDIDO", this._B2B_ID_PEDIDO);
                cmd.AddParametro("@PPEDIDO_REF", this._B2B_REFERENCIA_PD, 9);
                cmd.AddParametro("@PCOD_CLI", this._COD_CLI);
                cmd.AddParametro("@PID_ENDERECO_ENT_B2B", this._B2B_ID_ENDERECO_ENT);
                cmd.AddParametro("@PID_ENDERECO_COB_B2B", this._B2B_ID_ENDERECO_COB);

                cmd.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir o mestre do pedido de dados B2B " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Links the new order to its WOO source: division, source order id and order key.
        /// </summary>
        private void _InserirMestrePedidoWoo(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PVPEDIDOWOOB2C");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);
                cmd.AddParametro("@PCOD_DIV", this._WOO_COD_DIV);
                cmd.AddParametro("@PID_PEDIDO", this._WOO_ID_PEDIDO);
                cmd.AddParametro("@PORDER_KEY", this._WOO_ORDER_KEY, false, 100);

                cmd.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir o mestre do pedido de dados WOOB2C " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Runs right after _InserirMestrePedidoB2B and only for new inserts. The procedure
        /// receives only the company and the new order code.
        /// </summary>
        private void _InserirMestrePedidoEnderecoB2B(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_B2B_INSERE_PVPEDIDOENDERECO");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);

                cmd.ExecutaStoredProc();

            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir os dados de endereço do pedido B2B " + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + ". Msg. Orig.: " + ex.Message);
            }
        }
        /// <summary>
        /// WOO counterpart of the B2B address step. A failure is rethrown with the new order code.
        /// </summary>
        private void _InserirMestrePedidoEnderecoWoo(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_WOOB2C_INSERE_PVPEDIDOENDERECO");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);

                cmd.ExecutaStoredProc();

            }
            catch (Exception ex)
            {
                throw new Exception("Erro processo pedido endereço WOOB2C " + this._COD_PED_INTEGRADO_PV_PEDIDO.ToString() + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the current item using the same dispatch as the header, then clears the item
        /// fields. codped is used only on the integration load path, where it goes in directly as
        /// the order code.
        /// </summary>
        private void _InserirMestrePedidoItem(CAD_MSSQL.Conexao conexaodb, int codped)
        {
            try
            {
                if (_processcarga != null)
                {
                    switch (_processcarga.TIPO_DATASETEXTERNO)
                    {
                        case (int)BrireZa.Servico.tipoDatasetExterno.SQL:
                            _InserirMestrePedidoItemUP(conexaodb);
                            break;
                        case (int)BrireZa.Servico.tipoDatasetExterno.SAP:
                            _InserirMestrePedidoItemSAP(conexaodb, codped);
                            break;
                    }
                }

                if (_integracao != null)
                {
                    switch (_integracao.TIPO_DATASETEXTERNO)
                    {
                        case (int)BrireZa.Servico.tipoDatasetExterno.Ecommerce:
                        case (int)BrireZa.Servico.tipoDatasetExterno.B2B_UP:
                        case (int)BrireZa.Servico.tipoDatasetExterno.Woocomerce:
                            _InserirMestrePedidoItemUP(conexaodb);
                            break;
                    }
                }

                // The reset also zeroes _COD_PED_IT, so a second call before another COD_PED
                // writes nothing on the UP path.
                _SetInicialValuesItensPedido();
            }
            catch (Exception ex)
            {
                throw new Exception("_InserirMestrePedidoItem" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Finds the PV_PEDIDO code for the item, sends it with an item number, then adds the
        /// integration row. Nothing is written before any header was read or when the item has no
        /// order number.
        /// </summary>
        private void _InserirMestrePedidoItemUP(CAD_MSSQL.Conexao conexaoDB)
        {
            if (_hitenspedido.Count > 0 && _COD_PED_IT > 0)
            {
                int _codped = 0;

                try
                {
                    // Scans the split headers. The first entry with sequence 1 stops the scan, and
                    // the item is looked up by its own order, condition, product and SEQ_PED,
                    // whichever order that entry belongs to. An entry with sequence 2 is used only
                    // when its order and condition match the item's. A failed lookup leaves
                    // _codped at 0.
                    foreach (String cpg in _pedCPG)
                    {
                        if (cpg.Split('|')[3] == "S" && cpg.Split('|')[4] == "1")
                        {
                            _codped = _RetornaProdutoPorQuebraSeq(this._COD_PED_IT, this._COD_CONDPAGTO, this._COD_PROD.ToString(), this._SEQ_PEDIDO, out _ITEM_SEQ);
                            break;
                        }
                        else if (cpg.Split('|')[3] == "N" && cpg.Split('|')[4] == "1")
                        {
                            _codped = _RetornaProdutoPorQuebraSeq(this._COD_PED_IT, this._COD_CONDPAGTO, this._COD_PROD.ToString(), this._SEQ_PEDIDO, out _ITEM_SEQ);
                            break;
                        }
                        else if (cpg.Split('|')[3] == "S" && cpg.Split('|')[4] == "2")
                        {
                            if (cpg.Split('|')[0] == _COD_PED_IT.ToString() && cpg.Split('|')[2] == this._COD_CONDPAGTO)
                            {
                                _codped = _RetornaProdutoPorQuebraSeq(this._COD_PED_IT, this._COD_CONDPAGTO, this._COD_PROD.ToString(), this._SEQ_PEDIDO, out _ITEM_SEQ);
                                break;
                            }
                        }
                        else if (cpg.Split('|')[3] == "N" && cpg.Split('|')[4] == "2")
                        {
                            if (cpg.Split('|')[0] == _COD_PED_IT.ToString() && cpg.Split('|')[2] == this._COD_CONDPAGTO)
                            {
                                _codped = _RetornaProdutoPorQuebraSeq(this._COD_PED_IT, this._COD_CONDPAGTO, this._COD_PROD.ToString(), this._SEQ_PEDIDO, out _ITEM_SEQ);
                                break;
                            }
                        }
                    }

                    // Fallback for unsplit orders: the item takes the next number from its order's
                    // counter and the code stored in _hpedidos. Example: the first and second
                    // items of order 57 get numbers 1 and 2. A refused repeat has no entry, and a
                    // split order still holds 0, so such items are not written.
                    if (_codped == 0)
                    {
                        if (_hpedidos.ContainsKey(_COD_PED_IT))
                        {
                            // Unboxes the stored counter; the counter values are always stored as
                            // int.
                            _ITEM_SEQ = (int)_hitenspedido[this._COD_PED_IT];
                            _ITEM_SEQ++;
                            _hitenspedido[this._COD_PED_IT] = this._ITEM_SEQ;
                            _codped = (int)_hpedidos[this._COD_PED_IT];
                        }
                    }


                    if (_codped > 0)
                    {
                        // Runs on the caller's connection inside the pass transaction.
                        CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PV_PED_ITEM");
                        cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                        cmd.AddParametro("@PCOD_PED", _codped);
                        cmd.AddParametro("@PITEM", this._ITEM_SEQ);
                        cmd.AddParametro("@PCOD_PROD", this._COD_PROD);
                        cmd.AddParametro("@PQTD", this._QTD);
                        cmd.AddParametro("@PSENHA_NEGOC_ESPECIFICA", this._SENHA_NEGOC_ESPECIFICA);

                        cmd.AddParametro("@PVR_UNIT", this._VLR_UNID);
                        cmd.AddParametro("@PCOMISSAO", this._PERC_COMISSAO);
                        cmd.AddParametro("@PUNID", this._UNID, 5);
                        cmd.AddParametro("@PQTD_SOLIC", this._QTD);
                        // Tax, cost and factor fields are sent as zero or empty. The tax
                        // percentages read from the item go only to the integration row.
                        cmd.AddParametro("@PPERC_ICMS", 0d);
                        cmd.AddParametro("@PSIT_TRIB", string.Empty, 0);
                        cmd.AddParametro("@PCANCELADO", "N", 1);
                        cmd.AddParametro("@PCOD_LSTPRC", this._COD_LSTPRC, 5);
                        cmd.AddParametro("@PVR_CUSTO", 0d);
                        // The same DESCONTO value is sent as @PDESCONTO and as
                        // @PPERC_DESCONTO_INTDUAL.
                        cmd.AddParametro("@PDESCONTO", this._DESCONTO);
                        cmd.AddParametro("@PVR_TOTAL", this._VLR_TOTAL);

                        cmd.AddParametro("@PVR_VENDA_ORIG", this._VLR_VENDA_ORIG);

                        cmd.AddParametro("@PTIPO_OPER", this._TIPO_OPER, 2);
                        // The branch of the physical stock is the header's branch after the
                        // override.
                        cmd.AddParametro("@PCOD_FIL_EST_FISICO", this._COD_FIL);
                        // Item observation, sent with size 40.
                        cmd.AddParametro("@POBS", this._OBS_ITEM, 40);
                        cmd.AddParametro("@PFATOR_QTD", 0d);
                        cmd.AddParametro("@PFATOR_UND", string.Empty, 0);
                        cmd.AddParametro("@PPE_QTD", 0d);
                        cmd.AddParametro("@PPE_UND", string.Empty, 0);

                        //INTDUAL
                        cmd.AddParametro("@PPERC_DESCONTO_INTDUAL", this._DESCONTO);
                        cmd.AddParametro("@PVLR_DESCONTO_INTDUAL", this._VLR_DESCONTO);

                        cmd.AddParametro("@PPERC_BONIFICACAO_INTDUAL", this._BONIFICACAO);
                        cmd.AddParametro("@PQTD_BONIFICACAO_INTDUAL", this._QTD_BONIFICACAO);
                        // A budget value whose text is longer than 8 characters is cut to its
                        // first 7 characters and parsed again. For example, 12345.678 (9
                        // characters) is sent as 12345.6. The text follows the current culture, as
                        // does the parse.
                        if (this._VLR_VERBA.ToString().Length > 8)
                            cmd.AddParametro("@PVLR_VERBA", Decimal.Parse(this._VLR_VERBA.ToString().Substring(0, 7)));
                        else
                            cmd.AddParametro("@PVLR_VERBA", this._VLR_VERBA);

                        // Freight share of the item, filled from EC_VLR_FRETE_PROP.
                        cmd.AddParametro("@PVLR_FRETE_PROD", this._VLR_FRETE_PROD);

                        cmd.AddParametro("@PCOD_SERV", this._COD_SERV);
                        cmd.AddParametro("@PVLR_SERV", this._VLR_SERV);

                        cmd.ExecutaStoredProc();
                    }

                }
                catch (Exception ex)
                {
                    throw new Exception("Erro ao inserir o item do pedido de venda " + ex.Message.ToString());
                }

                //inserir o item do pedido sap
                if (_codped > 0)
                {
                    // The integration item row is added only after the UP row succeeded. It uses
                    // the same resolved code and item number.
                    if (PDAsConfig.IntegracaoSAP(_COD_EMP)) this._InserirMestrePedidoItemSAP(conexaoDB, _codped);
                }
            }

        }
        /// <summary>
        /// Adds the item's integration row, marked not integrated (N), with an empty key and return
        /// text. It carries the taxes, commission and document numbers read from the XML. _ITEM_SEQ
        /// must already hold the number given to the UP item. It does nothing when the integration
        /// is off.
        /// </summary>
        private void _InserirMestrePedidoItemSAP(CAD_MSSQL.Conexao conexaoDB, int codped)
        {
            // somente se integração sap estiver habilitada
            if (BrireZa.Sistema.PDAsConfig.IntegracaoSAP(_COD_EMP))
            {
                try
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PV_PED_ITEM_SAP");
                    cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                    cmd.AddParametro("@PCOD_PED", codped);                    

                    cmd.AddParametro("@PCOD_PROD", this._COD_PROD);
                    cmd.AddParametro("@PITEM", this._ITEM_SEQ);
                    // The item condition is sent as text, so it appears as translated when
                    // ehDraveLio was on.
                    cmd.AddParametro("@PCOD_PAGTO", this._COD_CONDPAGTO, 10, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PINTEGRADO_SAP", "N", 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PCOD_PED_SAP", "", 30, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PRETORNO_SAP", "", 500, CSB.TamanhoString.Igual);
                    // The sequence is sent as a single character, so SEQ_PED is expected to be 1
                    // or 2.
                    cmd.AddParametro("@PSEQ_PEDIDO", this._SEQ_PEDIDO, 1, CSB.TamanhoString.Igual);
                    cmd.AddParametro("@PPERC_DESCONTO", this._PERC_DESCONTO);
                    cmd.AddParametro("@PPERC_ICMS", this._PERC_ICMS);
                    cmd.AddParametro("@PBASE_ICMS", this._PERC_BC_ICMS);
                    cmd.AddParametro("@PPIS", this._PERC_PIS);
                    cmd.AddParametro("@PCOFINS", this._PERC_COFINS);
                    cmd.AddParametro("@PPERC_IPI", this._PERC_IPI);
                    cmd.AddParametro("@PPERC_BASE_IPI", this._PERC_BASE_IPI);
                    cmd.AddParametro("@PPERC_MVA", this._PERC_MVA);
                    cmd.AddParametro("@PRED_ST", this._PERC_RED_BASE_ST);
                    cmd.AddParametro("@PRED_ICMS", this._PERC_RED_BASE_ICMS);
                    cmd.AddParametro("@PVR_PAUTA", this._VLR_DE_PAUTA);
                    // Substitution-tax routing. With VLR_REGESP_ST_PED at zero, the tax goes to
                    // @PVR_ST and @PVLR_REGESP_ST_LST is 0. With it non-zero, @PVR_ST is 0 and the
                    // same tax goes to @PVLR_REGESP_ST_LST. Example: a tax of 12.5 with a special
                    // value of 0 sends 12.5 and 0; with a special value of 3 it sends 0 and 12.5.
                    if (this._VLR_REGESP_ST_PED == 0)
                        cmd.AddParametro("@PVR_ST", this._VLR_SUBST_TRIBUTARIA);
                    else
                        cmd.AddParametro("@PVR_ST", 0);

                    cmd.AddParametro("@PDOCITM_LST", _DOCITM_LST, 20);
                    cmd.AddParametro("@PDOCITM_PED", _DOCITM_PED, 20);
                    if (this._VLR_REGESP_ST_PED == 0)
                        cmd.AddParametro("@PVLR_REGESP_ST_LST", 0d);
                    else
                        cmd.AddParametro("@PVLR_REGESP_ST_LST", this._VLR_SUBST_TRIBUTARIA);
                    cmd.AddParametro("@PVLR_REGESP_ST_PED", this._VLR_REGESP_ST_PED);
                    cmd.AddParametro("@PVLR_UNIT_COM_IMPOSTO", _VLR_UNID_COM_IMPOSTO);
                    cmd.AddParametro("@PVLR_TOTAL_COM_IMPOSTO", _VLR_TOTAL_ITEM_COM_IMPOSTO);
                    // The commission actually used, filled from the item's PERC_COMISSAO.
                    cmd.AddParametro("@PPERC_COMISSAO_UTI", _PERC_COMISSAO_UTI);
                    cmd.AddParametro("@PCOD_LSTPRC", this._COD_LSTPRC, 10);
                    cmd.AddParametro("@PVLR_PROD_IMPOSTO", this._VLR_PROD_IMPOSTO);
                    cmd.ExecutaStoredProc();
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro ao inserir o item do pedido de venda sap" + ex.Message.ToString());
                }
            }
        }
        /// <summary>
        /// Writes one pronta-entrega payment for the order whose PDA number is in TITULO. The
        /// PV_PEDIDO code from _hpedidos serves as both order and title, with company 1 and
        /// installment 1 fixed. A TITULO missing from _hpedidos makes the indexer return null and
        /// ToString throw; a split order's placeholder gives 0. Failures are rethrown and the pass
        /// rolls back.
        /// </summary>
        private void _InserirMestrePedidoPEPagto(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_INSERE_PVPEDIDOPE_PAGTO");
                cmd.AddParametro("@PCOD_EMP", 1);
                cmd.AddParametro("@PCOD_PED", int.Parse(this._hpedidos[this._TITULO_PE].ToString()));
                cmd.AddParametro("@PCOD_TITULO", int.Parse(this._hpedidos[this._TITULO_PE].ToString()));
                cmd.AddParametro("@PPARCELA", 1);
                cmd.AddParametro("@PCOD_FIL", this._COD_FIL_PE);
                cmd.AddParametro("@PCOD_FORMA", this._COD_FORMA_PE);
                // The PDA order number itself is kept as @PCOD_PEDIDO_PDA.
                cmd.AddParametro("@PCOD_PEDIDO_PDA", this._TITULO_PE);
                cmd.AddParametro("@PVALOR_PAGO", this._VALOR_PAGO_PE);
                cmd.AddParametro("@PVALOR_PRC", this._VALOR_PRC_PE);
                // The date was already cut to 10 characters when read, so this second cut needs at
                // least those 10 characters.
                cmd.AddParametro("@PDATA_PAGTO", this._DATA_PAGTO_PE.ToString().Substring(0, 10), 10);

                cmd.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao inserir o mestre do pedido de Pronta Entrega Pagamento " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Finalizes every PV_PEDIDO code produced for this file: first the codes of split headers,
        /// then every value in _hpedidos. With the integration on, the _SAP procedure receives the
        /// company and the code. Otherwise the _UP procedure also receives the device and the job.
        /// Split orders still hold 0 in _hpedidos, so 0 is passed as a code too. Each failure is
        /// logged and the loop continues.
        /// </summary>
        private void _FinalizaPedidoUP(CAD_MSSQL.Conexao conexaoDB, string ID_PDA, int ID_JOB)
        {
            try
            {
                //atualiza o registro do pedido de venda para indicar que já foi integrado para o SAP
                //necessário para evitar o invalidamento da ação em caso de falha de integração entre o DraveLio e o SAP

                CAD_MSSQL.Comando cmd;

                foreach (object apedbonif in _hpedidosquebracpg.Keys)
                {
                    try
                    {
                            
                        // The integration check is repeated for each code, with the same company
                        // every time.
                        if (PDAsConfig.IntegracaoSAP(_COD_EMP))
                            cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_FINALIZAPEDIDO_SAP");
                        else
                        {
                            cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_FINALIZAPEDIDO_UP");

                            cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                            cmd.AddParametro("@PID_JOB", ID_JOB);
                        }
                        cmd.AddParametro("@PCOD_EMP", _COD_EMP);
                        // Unboxes the key; the keys were added as int codes returned by the
                        // insert.
                        cmd.AddParametro("@PCOD_PED", (int)apedbonif);
                        cmd.ExecutaStoredProc();
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "ERRO ao realizar ações para finalizar o pedido " + apedbonif.ToString() + " : " + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }

                foreach (object apedbonif in _hpedidos.Values)
                {
                    
                    try
                    {
                        if (PDAsConfig.IntegracaoSAP(_COD_EMP))
                            cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_FINALIZAPEDIDO_SAP");
                        else
                        {
                            cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_FINALIZAPEDIDO_UP");

                            cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                            cmd.AddParametro("@PID_JOB", ID_JOB);
                        }
                        cmd.AddParametro("@PCOD_EMP", _COD_EMP);
                        // Values are the codes stored by unsplit inserts or the 0 placeholders,
                        // all stored as int.
                        cmd.AddParametro("@PCOD_PED", (int)apedbonif);
                        cmd.ExecutaStoredProc();
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "ERRO ao realizar ações para finalizar o pedido " + apedbonif.ToString() + " : " + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Reached only for errors outside the per-order blocks, such as a failure while
                // walking the collections.
                throw new Exception("Erro ao finalizar o pedido de venda " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Stamps the server's current time on the four staging tables of this source order. Only
        /// rows already registered in UP (DATA_CADASTRO_UP set) and flagged finished
        /// (REGISTRO_FINALIZADO S) are stamped; rows without that flag stay unstamped. It runs on
        /// the pass connection, so it commits or rolls back with the order.
        /// </summary>
        private void _FinalizaPedidoEC(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, int COD_EMP, int COD_DIV, int ID_PEDIDO)
        {
            string soql = "UPDATE EC_PEDIDO_PREINTEGRACAO   SET DATA_INTEGRACAO_UP = GETDATE()  WHERE COD_EMP = @PCOD_EMP   AND COD_DIV = @PCOD_DIV   AND ID_PEDIDO = @PID_PEDIDO   AND DATA_CADASTRO_UP IS NOT NULL  AND ISNULL(REGISTRO_FINALIZADO,'N') = 'S';  UPDATE EC_PEDITEM_PREINTEGRACAO   SET DATA_INTEGRACAO_UP = GETDATE()  WHERE COD_EMP = @PCOD_EMP   AND COD_DIV = @PCOD_DIV   AND ID_PEDIDO = @PID_PEDIDO   AND DATA_CADASTRO_UP IS NOT NULL  AND ISNULL(REGISTRO_FINALIZADO,'N') = 'S';   UPDATE EC_PEDPARC_PREINTEGRACAO   SET DATA_INTEGRACAO_UP = GETDATE() WHERE COD_EMP = @PCOD_EMP   AND COD_DIV = @PCOD_DIV   AND ID_PEDIDO = @PID_PEDIDO   AND DATA_CADASTRO_UP IS NOT NULL  AND ISNULL(REGISTRO_FINALIZADO,'N') = 'S';  UPDATE EC_CLIENTE_PREINTEGRACAO  SET DATA_INTEGRACAO_UP = GETDATE()  WHERE COD_EMP = @PCOD_EMP   AND COD_DIV = @PCOD_DIV   AND ID_PEDIDO = @PID_PEDIDO   AND DATA_CADASTRO_UP IS NOT NULL  AND ISNULL(REGISTRO_FINALIZADO,'N') = 'S';";

            try
            {
                CAD_MSSQL.Comando Cmd = new CAD_MSSQL.Comando(conexaoDB, soql);
                Cmd.AddParametro("@PCOD_EMP", COD_EMP);
                Cmd.AddParametro("@PCOD_DIV", COD_DIV);
                Cmd.AddParametro("@PID_PEDIDO", ID_PEDIDO);
                Cmd.ExecutaNonQuery();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao Finalizar Pedido ECommerce. Msg.Orig.: " + erro.Message);
            }
        }
        private void _FinalizaPedidoB2B(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, int COD_EMP, bool StatusIntegDraveLio)
        {
            string soql = "UPDATE B2B_PRESTASHOP_INTEGRACAO_PED_MESTRE SET UP_STATUS_INTEGRACAO = @PUP_STATUS_INTG, UP_DT_INTEGRACAO = GETDATE() WHERE COD_EMP = @PCOD_EMP  AND COD_DIV = @PCOD_DIV  AND ID_LOJA = @PID_LOJA  AND ID_PEDIDO = @PID_PEDIDO  AND PS_REFERENCIA_PD = @PREFERENCIA_PED ";


            try
            {
                CAD_MSSQL.Comando Cmd = new CAD_MSSQL.Comando(conexaoDB, soql);
                Cmd.AddParametro("@PCOD_EMP", COD_EMP);
                Cmd.AddParametro("@PCOD_DIV", this._B2B_COD_DIV);
                Cmd.AddParametro("@PID_LOJA", this._B2B_ID_LOJA);
                Cmd.AddParametro("@PID_PEDIDO", this._B2B_ID_PEDIDO);
                Cmd.AddParametro("@PREFERENCIA_PED", this._B2B_REFERENCIA_PD, 9);

                // The status is a single character, chosen only by the flag passed in.
                if (StatusIntegDraveLio == true)
                    Cmd.AddParametro("@PUP_STATUS_INTG", "I", 1); 
                else
                    Cmd.AddParametro("@PUP_STATUS_INTG", "E", 1);

                Cmd.ExecutaNonQuery();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao Finalizar Pedido ECommerce. Msg.Orig.: " + erro.Message);
            }
        }
        /// <summary>
        /// Passes the WOO source order (division, order id and order key) to the finalize procedure
        /// on the pass connection.
        /// </summary>
        private void _FinalizaPedidoWoo(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, int COD_EMP)
        {
            try
            {
                CAD_MSSQL.Comando Cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_ECWOO_EXEC_FINA_EXPORT_PED_DRAVELIO");
                Cmd.AddParametro("@PCOD_EMP", COD_EMP);
                Cmd.AddParametro("@PCOD_DIV", this._WOO_COD_DIV);
                Cmd.AddParametro("@PID_PEDIDO", this._WOO_ID_PEDIDO);
                Cmd.AddParametro("@PORDER_KEY", this._WOO_ORDER_KEY, false, 100);
                Cmd.ExecutaStoredProc();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao Finalizar Pedido WOOB2B. Msg.Orig.: " + erro.Message);
            }
        }
        /// <summary>
        /// Marks the five staging tables of a type N source order as integrated. The value is the
        /// local clock of this process, formatted as yyyy-MM-dd HH:mm:ss text, not the database
        /// server's time.
        /// </summary>
        private void _FinalizaPedidoNeoGrid(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, int COD_EMP, int ID_PEDIDO)
        {
            string soql = "UPDATE VD_PDNEOGRID_CABECALHO SET INTEGRADO_UP = @PDATA WHERE COD_EMP = @PCOD_EMP AND COD_PED_NEOGRID = @PCOD_PED_NEOGRID;" +
                          "UPDATE VD_PDNEOGRID_PAGAMENTO SET INTEGRADO_UP = @PDATA WHERE COD_EMP = @PCOD_EMP AND COD_PED_NEOGRID = @PCOD_PED_NEOGRID;" +
                          "UPDATE VD_PDNEOGRID_DESC_ENC  SET INTEGRADO_UP = @PDATA WHERE COD_EMP = @PCOD_EMP AND COD_PED_NEOGRID = @PCOD_PED_NEOGRID;" +
                          "UPDATE VD_PDNEOGRID_ITEM      SET INTEGRADO_UP = @PDATA WHERE COD_EMP = @PCOD_EMP AND COD_PED_NEOGRID = @PCOD_PED_NEOGRID;" +
                          "UPDATE VD_PDNEOGRID_SUMARIO   SET INTEGRADO_UP = @PDATA WHERE COD_EMP = @PCOD_EMP AND COD_PED_NEOGRID = @PCOD_PED_NEOGRID;";

            try
            {
                CAD_MSSQL.Comando Cmd = new CAD_MSSQL.Comando(conexaoDB, soql);
                Cmd.AddParametro("@PCOD_EMP", COD_EMP);
                Cmd.AddParametro("@PCOD_PED_NEOGRID", ID_PEDIDO);
                // The text is 19 characters long, within the size 20 given to the parameter.
                Cmd.AddParametro("@PDATA", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 20);
                Cmd.ExecutaNonQuery();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao Finalizar Pedido NeoGrid" + ID_PEDIDO.ToString() + ". Msg.Orig.: " + erro.Message);
            }

        }

        private string _MontaPedidoSAP()
        {
            try
            {
                // Random.Next(n) returns a value from 0 to n-1; the time and random pieces vary
                // the key between calls for the same order.
                Random rndm = new Random();
                return CSB.Formatar.StrZero(_RetornaVendedorSAP(this._COD_EMP, this._COD_VEND), 8) +
                       CSB.Formatar.StrEspaco(this._TIPO_PED_SAP, 1, true) +
                       CSB.Formatar.StrZero(this._COD_PED, 4) +
                       CSB.Formatar.StrZero(System.DateTime.Now.ToString("ff"), 2).ToString() +
                       CSB.Formatar.StrZero(rndm.Next(9), 1).ToString() +
                       CSB.Formatar.StrZero(this._DATA_VENDA.Replace("/", "").Replace("-", ""), 8) +
                       CSB.Formatar.StrEspaco(this._HORA_CAD.Replace(":", ""), 4, true) +
                       CSB.Formatar.StrZero(rndm.Next(99), 2).ToString();
            }
            catch (Exception ex)
            {
                // A failure here, for example in a formatter, is rethrown with its message and
                // aborts the integration header.
                throw new Exception("Erro ao montar o pedido de venda para a rfc" + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns the first column of the first row from PRC_AFVC_GETCODVEND_SUPERIORPREPOSTO.
        /// When there is no row or any error occurs, COD_VEND is returned unchanged. It opens its
        /// own connection, so it runs outside the import transaction.
        /// </summary>
        private int _RetornaVendedorSAP(int COD_EMP, int COD_VEND)
        {
            int cod = COD_VEND;

            try
            {
                using (CAD_MSSQL.Conexao conexaoDB = new CAD_MSSQL.Conexao())
                {

                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_AFVC_GETCODVEND_SUPERIORPREPOSTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);

                    // Only the first row is read, and its value replaces the vendor code in the
                    // key.
                    IDataReader reader = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.IDataReader);
                    if (reader.Read())
                    {
                        cod = (int)CSB.Converter.DataReaderToVar(reader, 0, DbType.Int32);
                    }

                }

            }
            catch { }

            return cod;
        }

        /// <summary>
        /// Writes the headers for the order just read, splitting it by condition and by SEQ_PED.
        /// Each part's totals are XPath sums over the order's items that replace the header totals,
        /// and a part is written only when its gross sum is above 0. Example: condition 10 on the
        /// header, with items A (10, seq 1, 100), B (10, seq 2, 50) and C (20, seq 1, 30), gives
        /// headers 10/seq 1 = 100, 10/seq 2 = 50 and, from _nlist, 20 = 30.
        /// </summary>
        private void _ExecutaQuebras(string ID_PDA, CAD_MSSQL.Conexao conexaoDB, XmlDocument xmldoc)
        {
            try
            {
                // An XPathDocument built from the Pedidos subtree, so the absolute paths in the
                // sum expressions resolve; SelectNodes on xmldoc is used for node lists.
                XPathDocument docXPath = new XPathDocument(new XmlNodeReader(xmldoc["Pedidos"]));
                XPathNavigator xpath;
                xpath = docXPath.CreateNavigator();

                //Verifica se deve quebrar pedido por sequencia de pedido
                string valXpath;
                // The sequence split is on when an item of this order with the header condition
                // has SEQ_PED 2. The test filters on the condition even when no condition split is
                // active.
                XmlNodeList _nlistseqpedido = xmldoc.SelectNodes("/Pedidos/PedInternoItem/COD_PROD[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 2]");
                if (_nlistseqpedido.Count > 0)
                    _quebraporseqpedido = true;
                else
                    _quebraporseqpedido = false;

                // Expressions are assembled as sum(/Pedidos/PedInternoItem/FIELD followed by the
                // filter, and the filter closes the parenthesis.
                string strxpath = "sum(/Pedidos/PedInternoItem/";
                string strxpathend = "";

                // Four cases follow: condition and sequence, condition only, sequence only, and
                // none. Only the last keeps the totals read from the header.
                if (_quebraporcpg == true)
                {
                    if (_quebraporseqpedido)
                    {
                        strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 1])";

                        // For sum, Evaluate returns a double, and its ToString uses the current
                        // culture, as decimal.Parse does. decimal.Parse with default styles
                        // rejects exponent notation, so when the text contains E- only the part
                        // before it is parsed.
                        valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                        }

                        valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath);
                        }

                        // The net total is recomputed for the part: gross 100 minus discount 5
                        // gives 95.
                        this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                        
                        // The budget sum is kept in VLR_TOTVERBA for the part, although the header
                        // insert sends 0 for it.
                        valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath);
                        }

                        // A part whose items sum to 0 or less gets no header. Its items then find
                        // no routing entry and a 0 placeholder, so they are not written.
                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 1, xmldoc, _nlistseqpedido);

                        // Second part of the same condition: the items with SEQ_PED 2.
                        strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 2])";

                        valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                        }

                        valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath);
                        }

                        this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                        
                        valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath);
                        }

                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 2, xmldoc, _nlistseqpedido);
                    }
                    else
                    {
                        // Condition split without sequence split: one header for the items with
                        // the header condition, passed sequence 1.
                        strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + "])";

                        valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                        }

                        valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath);
                        }

                        this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                        
                        valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath);
                        }

                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 1, xmldoc, _nlistseqpedido);

                    }
                }
                else
                {
                    if (_quebraporseqpedido)
                    {
                        // Sequence split without condition split: each part sums its sequence
                        // across every condition of the order.
                        strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../SEQ_PED = 1])";

                        valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                        }

                        valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath);
                        }

                        this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                        
                        valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath);
                        }

                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 1, xmldoc, _nlistseqpedido);


                        strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../SEQ_PED = 2])";

                        valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                        }

                        valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTDESC = decimal.Parse(valXpath);
                        }

                        this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                        
                        valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                        if (valXpath.Contains("E-"))
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                        }
                        else
                        {
                            this._VLR_TOTVERBA = decimal.Parse(valXpath);
                        }

                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 2, xmldoc, _nlistseqpedido);
                    }
                    else
                    {
                        // Unsplit order: the totals read from the header are kept, and one header
                        // is written with sequence 0 when the gross total is above 0.
                        if (this._VLR_TOTBRUTO > 0)
                            _InserirMestrePedido(conexaoDB, _quebraporcpg, 0, xmldoc, _nlistseqpedido);
                    }

                }



                // Extra headers for every item condition that differs from the header's.
                // _COD_PAGTO is switched to each condition in turn, so after the loop it holds the
                // last condition processed, while _COD_PED stays the same.
                if (_nlist != null)
                {
                    // Conditions already turned into headers for this order.
                    List<int> _cpgprocessadas = new List<int>();
                    foreach (XmlNode nn in _nlist)
                    {
                        // Each condition is processed only once, even when it appears again
                        // after a different one.
                        if (_COD_PAGTO != int.Parse(nn.InnerText.ToString()) && !_cpgprocessadas.Contains(int.Parse(nn.InnerText.ToString())))
                        {
                            _COD_PAGTO = int.Parse(nn.InnerText.ToString());
                            _cpgprocessadas.Add(_COD_PAGTO);
                            // Each condition gets its own sequence check, independent of the check
                            // made for the header condition.
                            _nlistseqpedido = xmldoc.SelectNodes("/Pedidos/PedInternoItem/COD_PROD[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 2]");

                            if (_nlistseqpedido.Count > 0)
                            {

                                strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 1])";

                                valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                                }

                                valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath);
                                }

                                this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                                
                                valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath);
                                }

                                // The part of this condition with sequence 1, passed sequence 1 so
                                // its SEQ_PED 1 items are registered.
                                if (this._VLR_TOTBRUTO > 0)
                                    _InserirMestrePedido(conexaoDB, _quebraporcpg, 1, xmldoc, _nlistseqpedido);


                                strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + " and ../SEQ_PED = 2])";

                                valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                                }

                                valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath);
                                }

                                this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                                
                                valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath);
                                }

                                if (this._VLR_TOTBRUTO > 0)
                                    _InserirMestrePedido(conexaoDB, _quebraporcpg, 2, xmldoc, _nlistseqpedido);
                            }
                            else
                            {
                                // No sequence 2 for this condition: one header, passed sequence 1,
                                // so its items need SEQ_PED 1 to be registered.
                                strxpathend = "[../COD_PED = " + this._COD_PED.ToString() + " and ../COD_CONDPAGTO = " + this._COD_PAGTO.ToString() + "])";

                                valXpath = xpath.Evaluate(strxpath + "VLR_TOTAL" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTBRUTO = decimal.Parse(valXpath);
                                }

                                valXpath = xpath.Evaluate(strxpath + "VLR_DESCONTO" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTDESC = decimal.Parse(valXpath);
                                }

                                this._VLR_TOTLIQ = this._VLR_TOTBRUTO - this._VLR_TOTDESC;
                                
                                valXpath = xpath.Evaluate(strxpath + "VLR_VERBA" + strxpathend).ToString();
                                if (valXpath.Contains("E-"))
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath.Substring(0, valXpath.IndexOf("E-")));
                                }
                                else
                                {
                                    this._VLR_TOTVERBA = decimal.Parse(valXpath);
                                }

                                if (this._VLR_TOTBRUTO > 0)
                                    _InserirMestrePedido(conexaoDB, _quebraporcpg, 1, xmldoc, _nlistseqpedido);
                            }


                        }
                    }
                }

                

            }
            catch (Exception ex)
            {
                // Any failure, including a parse of the sums, is rethrown with its message and
                // fails the pass.
                throw new Exception(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Finds the routing entry for an item. It returns the entry's PV_PEDIDO code (field 1) and
        /// its position (field 5) as the item number, or 0 and 0 when nothing matches. A condition
        /// text of 0 matches any condition. Example: with 57|9001|10|100|1|1 and
        /// 57|9001|10|200|1|2, an item of order 57, condition 10, product 200 and SEQ_PED 1 returns
        /// 9001 with item number 2.
        /// </summary>
        private int _RetornaProdutoPorQuebraSeq(int codped, string cod_condpagto, string cod_prod, string seq_pedido, out int item_seq_quebra)
        {
            foreach (string its in _itensporQuebra)
            {
                // All comparisons are string comparisons of the split fields, so the item texts
                // must equal exactly what was stored.
                if (cod_condpagto == "0")
                {
                    if ((its.Split('|')[0] == codped.ToString()) 
                        && its.Split('|')[3] == cod_prod 
                        && its.Split('|')[4] == seq_pedido)
                    {
                        item_seq_quebra = int.Parse(its.Split('|')[5]);
                        return int.Parse(its.Split('|')[1]);
                    }
                }
                else
                {
                    if ((its.Split('|')[0] == codped.ToString()) 
                        && its.Split('|')[2] == cod_condpagto
                        && its.Split('|')[3] == cod_prod 
                        && its.Split('|')[4] == seq_pedido)
                    {
                        item_seq_quebra = int.Parse(its.Split('|')[5]);
                        return int.Parse(its.Split('|')[1]);
                    } 
                }
            }
            // No match: both results are 0, which sends the caller to its unsplit fallback.
            item_seq_quebra = 0;
            return 0;
        }

        /// <summary>
        /// Sets the integration flag on the integration header of one order. It uses a new
        /// connection, outside any caller transaction. A null status is sent as empty text.
        /// </summary>
        public static void updatePedidoSAP(int _codPed, string _status)
        {
            using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "UPDATE PV_PEDIDO_SAP SET INTEGRADO_SAP = @PINTEGRADO_SAP WHERE COD_PED = @PCOD_PED");
                cmd.AddParametro("@PINTEGRADO_SAP", _status ?? "", 1);
                cmd.AddParametro("@PCOD_PED", _codPed);
                cmd.ExecutaNonQuery();
            }
        }

        /// <summary>
        /// Same as updatePedidoSAP for the integration item rows; every item of the order gets the
        /// same flag.
        /// </summary>
        public static void updatePedItemSAP(int _codPed, string _status)
        {
            using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "UPDATE PV_PED_ITEM_SAP SET INTEGRADO_SAP = @PINTEGRADO_SAP WHERE COD_PED = @PCOD_PED");
                cmd.AddParametro("@PINTEGRADO_SAP", _status ?? "", 1);
                cmd.AddParametro("@PCOD_PED", _codPed);
                cmd.ExecutaNonQuery();
            }
        }

        /// <summary>
        /// Runs the two budget procedures for one order in their own transaction on a new
        /// connection: the include procedure first, then the exclude procedure. Both use the branch
        /// code resolved from COD_DIV_INTEGRACAO. A branch code of 0 or less skips everything.
        /// Failures roll back both, are logged without a device id and are not rethrown.
        /// </summary>
        public static void ControleVerba(int ID_JOB, int COD_EMP, int COD_PED, string COD_DIV_INTEGRACAO)
        {
            int cod_filial_up = Filiais.RetornaCodFilialUp(ID_JOB, COD_EMP, COD_DIV_INTEGRACAO);

            if (cod_filial_up > 0)
            {
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {
                    
                    try
                    {
                        conn.BeginTransacao();

                        // Order matters: both calls share one transaction, so the second only
                        // commits together with the first.
                        CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "SP_ERP_INCVBEXTRATO_PEDVDA_SAP");
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd.AddParametro("@PCOD_PED", COD_PED);
                        cmd.AddParametro("@PCOD_FIL", cod_filial_up);
                        cmd.ExecutaStoredProc();

                        CAD_MSSQL.Comando cmd2 = new CAD_MSSQL.Comando(conn, "SP_ERP_EXCVBEXTRATO_DEDTPMOVPEDVDA_SAP");
                        cmd2.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd2.AddParametro("@PCOD_PED", COD_PED);
                        cmd2.AddParametro("@PCOD_FIL", cod_filial_up);
                        cmd2.ExecutaStoredProc();

                        conn.CommitTransacao();
                    }
                    catch (Exception ex)
                    {
                        conn.RollbackTransacao();

                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "ERRO ao realizar controle de Verba Pedido: " + COD_PED.ToString() + " : " + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = null;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }

        }



        /// <summary>
        /// Builds a small return XML for one order, saves it in the device's temporary return
        /// folder, and sends it compressed to a web service, trying up to three URLs in turn. The
        /// device is found through the vendor. With no device row or a blank folder nothing
        /// happens. A failed file write is logged and the sending still goes on.
        /// </summary>
        public static void GeraArqRetornoIntegracaoSAP(int ID_JOB, int COD_EMP, string COD_VEND, string NUM_PED_CHAVE, string DATA_HORA, string COD_CLI, string COD_DIV, string COD_PED_PDA, string COD_PED_UP)
        {
            // Configuration of company 1 is loaded, whatever COD_EMP is passed; COD_EMP is used
            // only in the device query.
            PDAsConfig _pdasprms = new PDAsConfig(1);

            string NomeArqGer, DirArqGer;
            string ID_PDA = "";
            string DIR_TEMP_RETORNO = "";
            string FTP_SINC_PDA = "";

            using (CAD_MSSQL.Conexao objConn = new CAD_MSSQL.Conexao())
            {
                // The subquery maps the vendor to its device, and the outer query reads that
                // device's folder, id and sync value.
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(objConn, "SELECT * FROM PDAS_PDA WHERE COD_EMP = @PCOD_EMP AND ID_PDA = (SELECT ID_PDA FROM VD_VENDEDOR WHERE COD_EMP = @PCOD_EMP AND COD_VEND = @PCOD_VEND)");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_VEND", COD_VEND, 20);

                IDataReader reader = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);
                if (reader.Read())
                {
                    DIR_TEMP_RETORNO = reader["DIRTEMPDOWNLOADPDB"].ToString();
                    ID_PDA = reader["ID_PDA"].ToString();
                    FTP_SINC_PDA = reader["FTP_SINCRON"].ToString();
                }
            }

            // The folder is joined directly to the file name, so the stored folder must end with a
            // directory separator.
            if (DIR_TEMP_RETORNO.Trim().Length > 0)
            {
                using (MemoryStream ms = new MemoryStream())
                using (XmlTextWriter writer = new XmlTextWriter(ms, new UTF8Encoding(false)) { Formatting = Formatting.Indented })
                {
                    // Keys containing an upper-case W get the XMLWEBRETORNOPED_ prefix. The name
                    // carries the time down to milliseconds.
                    if (NUM_PED_CHAVE.Contains("W"))
                        NomeArqGer = "XMLWEBRETORNOPED_" + CSB.Converter.DateTimeToString(DateTime.Now, "ddMMyy_HHmm_ssfff") + ".XML";
                    else
                        NomeArqGer = "XMLRETORNOPED_" + CSB.Converter.DateTimeToString(DateTime.Now, "ddMMyy_HHmm_ssfff") + ".XML";

                    DirArqGer = DIR_TEMP_RETORNO + NomeArqGer;

                    // The document is DataSet > DataSetRetornoPed with seven text elements, in the
                    // order the mobile side receives them.
                    writer.WriteStartDocument();
                    writer.WriteStartElement("DataSet");
                    writer.WriteStartElement("DataSetRetornoPed");
                    writer.WriteElementString("COD_VEND", COD_VEND);
                    writer.WriteElementString("NUM_PED_CHAVE", NUM_PED_CHAVE);
                    writer.WriteElementString("DATA", DATA_HORA);
                    writer.WriteElementString("COD_CLI", COD_CLI);
                    writer.WriteElementString("COD_DIV", COD_DIV);
                    writer.WriteElementString("COD_PED_PDA", COD_PED_PDA);
                    writer.WriteElementString("COD_PED_UP", COD_PED_UP);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    // Close also closes the MemoryStream, but ToArray still returns its bytes
                    // afterwards. The encoder was created without a byte-order mark, so the text
                    // that is sent has none. The file written through Encoding.UTF8 starts with a
                    // byte-order mark and ends with a line break.
                    writer.Flush();
                    writer.Close();

                    BrireZa.wspdamobile.WSPDAMobile wspdamobile;

                    try
                    {
                        StreamWriter sw = new StreamWriter(DirArqGer, false, Encoding.UTF8);
                        sw.WriteLine(Encoding.UTF8.GetString(ms.ToArray()));
                        sw.AutoFlush = true;
                        sw.Close();
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Erro - Geração do arquivo " + DirArqGer.ToString() + " PDA " + ID_PDA + "." + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();
                    }

                    wspdamobile = new BrireZa.wspdamobile.WSPDAMobile();

                    try
                    {
                        // HAB_WS_INTERNO_AFVSERVICE set to S selects the internal URL set; any
                        // other value selects the external set.
                        if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                            wspdamobile.Url = _pdasprms.URL_WEBService1;
                        else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                            wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO1;

                        // Sends the document text compressed by CSB.Zip.CompactarString, together
                        // with the client id, the device's FTP_SINCRON value and the file name.
                        string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                   FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArqGer);
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArqGer + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();

                        //try para os outros webservices.
                        try
                        {
                            // The second URL is tried only after the first call threw. The third
                            // follows in the same way after the second fails.
                            if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                                wspdamobile.Url = _pdasprms.URL_WEBService2;
                            else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                                wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO2;

                            string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                       FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArqGer);
                        }
                        catch (Exception ex1)
                        {

                            log = new BrireZa.Servico.JobLog();
                            log.ID_JOB = ID_JOB;
                            log.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArqGer + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex1.Message.ToString();
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = ID_PDA;
                            log.TIPO = "E";
                            log.Inserir();

                            //try para os outros webservices.
                            try
                            {
                                if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    wspdamobile.Url = _pdasprms.URL_WEBService3;
                                else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                                    wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO3;

                                string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                           FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArqGer);
                            }
                            catch (Exception ex2)
                            {
                                log = new BrireZa.Servico.JobLog();
                                log.ID_JOB = ID_JOB;
                                log.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArqGer + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex2.Message.ToString();
                                log.TEMPO_DURACAO = "0";
                                log.ID_PDA = ID_PDA;
                                log.TIPO = "E";
                                log.Inserir();

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as GeraArqRetornoIntegracaoSAP, with a processed-order payload (order, client,
        /// acceptance flag, product, observation and integration key) and a single file-name
        /// prefix.
        /// </summary>
        public static void GerarArqRetPedSAP(int ID_JOB, int COD_EMP, string COD_VEND, string COD_PED, string COD_CLI, string DATA, string FLAG_ACEITACAO, string COD_PROD, string OBS, string COD_PED_SAP)
        {
            // Company 1 configuration supplies the client id and the URLs, whatever COD_EMP is
            // passed.
            PDAsConfig _pdasprms = new PDAsConfig(1);
            

            string DIR_TEMP_RETORNO = "";
            string ID_PDA = "";
            string FTP_SINC_PDA = "";

            using (CAD_MSSQL.Conexao objConn = new CAD_MSSQL.Conexao())
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(objConn, "SELECT * FROM PDAS_PDA WHERE COD_EMP = @PCOD_EMP AND ID_PDA = (SELECT ID_PDA FROM VD_VENDEDOR WHERE COD_EMP = @PCOD_EMP AND COD_VEND = @PCOD_VEND)");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_VEND", COD_VEND, 20);
                IDataReader reader = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);
                if (reader.Read())
                {
                    DIR_TEMP_RETORNO = reader["DIRTEMPDOWNLOADPDB"].ToString();
                    ID_PDA = reader["ID_PDA"].ToString();
                    FTP_SINC_PDA = reader["FTP_SINCRON"].ToString();
                }
            }

            // With no device row, or a blank folder, neither the file nor the web-service call is
            // produced.
            if (DIR_TEMP_RETORNO.Trim().Length > 0)
            {
                StreamWriter sw = null;
                using (MemoryStream ms = new MemoryStream())
                using (XmlTextWriter writer = new XmlTextWriter(ms, new UTF8Encoding(false)))
                {
                    writer.Formatting = Formatting.Indented;

                    // The name's millisecond timestamp separates files generated close together.
                    string NomeArquivo = "XMLRETORNOPEDPROCESSADO_" + CSB.Converter.DateTimeToString(DateTime.Now, "ddMMyy_HHmm_ssfff") + ".XML";
                    string DirArquivo = DIR_TEMP_RETORNO + NomeArquivo;

                    writer.WriteStartDocument();
                    writer.WriteStartElement("DataSet");
                    writer.WriteStartElement("DataSetRetornoPedProcessado");
                    writer.WriteElementString("COD_PED", COD_PED);
                    writer.WriteElementString("COD_CLI", COD_CLI);
                    writer.WriteElementString("DATA", DATA);
                    writer.WriteElementString("FLAG_ACEITACAO", FLAG_ACEITACAO);
                    writer.WriteElementString("COD_PROD", COD_PROD);
                    writer.WriteElementString("OBS", OBS);
                    writer.WriteElementString("COD_PED_SAP", COD_PED_SAP);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                    writer.Close();

                    BrireZa.wspdamobile.WSPDAMobile wspdamobile;

                    try
                    {
                        sw = new StreamWriter(DirArquivo, false, Encoding.UTF8);
                        sw.WriteLine(Encoding.UTF8.GetString(ms.ToArray()));
                        sw.AutoFlush = true;
                        sw.Close();
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Erro - Geração do arquivo " + DirArquivo.ToString() + " PDA " + ID_PDA + "." + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();
                    }

                    wspdamobile = new BrireZa.wspdamobile.WSPDAMobile();

                    try
                    {
                        // Same URL selection and three-step fallback as the other return file,
                        // with one log entry per failed attempt.
                        if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                            wspdamobile.Url = _pdasprms.URL_WEBService1;
                        else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                            wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO1;

                        string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                   FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArquivo);
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArquivo + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex.Message.ToString();
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = ID_PDA;
                        log.TIPO = "E";
                        log.Inserir();

                        //try para os outros webservices.
                        try
                        {
                            if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                                wspdamobile.Url = _pdasprms.URL_WEBService2;
                            else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                                wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO2;

                            string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                       FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArquivo);
                        }
                        catch (Exception ex2)
                        {
                            BrireZa.Servico.JobLog log2 = new BrireZa.Servico.JobLog();
                            log2.ID_JOB = ID_JOB;
                            log2.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArquivo + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex2.Message.ToString();
                            log2.TEMPO_DURACAO = "0";
                            log2.ID_PDA = ID_PDA;
                            log2.TIPO = "E";
                            log2.Inserir();

                            //try para os outros webservices.
                            try
                            {
                                if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    wspdamobile.Url = _pdasprms.URL_WEBService3;
                                else if (_pdasprms.HAB_WS_INTERNO_AFVSERVICE == "S")
                                    wspdamobile.Url = _pdasprms.URL_WEBSERVICE_INTERNO3;

                                string sRetorno = wspdamobile.PutXMLFilesFromMonitor(_pdasprms.ID_AUTENTICACAO_CLI,
                                                           FTP_SINC_PDA, CSB.Zip.CompactarString(Encoding.UTF8.GetString(ms.ToArray())), NomeArquivo);
                            }
                            catch (Exception ex3)
                            {
                                BrireZa.Servico.JobLog log3 = new BrireZa.Servico.JobLog();
                                log3.ID_JOB = ID_JOB;
                                log3.TEXTO_LOG = "ERRO - Envio do arquivo " + DirArquivo + " para o WebService" + wspdamobile.Url + " PDA " + ID_PDA + "." + ex3.Message.ToString();
                                log3.TEMPO_DURACAO = "0";
                                log3.ID_PDA = ID_PDA;
                                log3.TIPO = "E";
                                log3.Inserir();

                            }
                        }
                    }

                }

            }

        }
        
        /// <summary>
        /// Stores the app version on the device row of the vendor. It uses its own connection, so
        /// the update stays even if the order pass later rolls back. Errors are logged with the
        /// current job.
        /// </summary>
        private void _UpdateVersaoPDA(int COD_EMP, string ID_PDA, int COD_VEND, string VERSAO_AFV)
        {
            try
            {
                using (CAD_MSSQL.Conexao objConn = new CAD_MSSQL.Conexao())
                {
                    // verificação realizada pois não deve travar a integração, porque é uma atualização simples

                    CAD_MSSQL.Comando upcmd = new CAD_MSSQL.Comando(objConn, " UPDATE PDAS_PDA SET VERSAO_AFV = @PVERSAO_AFV WHERE COD_EMP = @PCOD_EMP  AND ID_PDA = (SELECT ID_PDA FROM VD_VENDEDOR WHERE COD_EMP = @PCOD_EMP AND COD_VEND = @PCOD_VEND)");
                    upcmd.AddParametro("@PCOD_EMP", COD_EMP);
                    upcmd.AddParametro("@PCOD_VEND", COD_VEND);
                    upcmd.AddParametro("@PVERSAO_AFV", VERSAO_AFV, 20);
                    upcmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = _job.ID_JOB;
                log.TEXTO_LOG = "Update : Erro Atualização de Versão do PDA " + ID_PDA + " - Vendedor: " + COD_VEND.ToString() + ". Msg. Orig.:" + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Looks for earlier copies of the order by device, PDA order number, client and date, and
        /// decides whether the new copy may be inserted. No row means true. For each row: status A
        /// with integration N deletes the old copy and its bonus order and keeps true. Any other
        /// combination logs the reason, sets false and removes the PDA number from _hpedidos.
        /// Errors on a row set false. An error in the search itself is logged and leaves true.
        /// </summary>
        private bool _PesqPedRepetido(CAD_MSSQL.Conexao conexao, int COD_EMP, string ID_PDA, int COD_PEDIDO_PDA, int COD_CLI, string DATA)
        {
            bool retorno = true;
            System.Data.DataSet dts = null;
            bool INTEGRACAO_SAP = PDAsConfig.IntegracaoSAP(COD_EMP);

            try
            {
                string _status, _statusintegracao;
                int _codped;

                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, "PRC_AFVC_PESQUISA_PED_REPETIDO");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                cmd.AddParametro("@PCOD_PED", COD_PEDIDO_PDA);
                cmd.AddParametro("@PCOD_CLI", COD_CLI);
                cmd.AddParametro("@PDATA", DATA, 10);

                // The procedure is told whether the integration is on for this company.
                if (INTEGRACAO_SAP)
                    cmd.AddParametro("@PINTEGRACAO_SAP", "S", 1);
                else
                    cmd.AddParametro("@PINTEGRACAO_SAP", "N", 1);

                dts = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);


                // With several rows, the last row that sets the result decides it.
                if (dts.Tables.Count > 0)
                {
                    foreach (DataRow ped in dts.Tables[0].Rows)
                    {
                        try
                        {
                            // Columns are read by position: 2 is the existing order code, 3 its
                            // status, and 7 its integration status. Column 7 is read only with the
                            // integration on; without it the status is taken as N.
                            _status = (string)CSB.Converter.DataValueToVar(ped[3], DbType.String);

                            if (INTEGRACAO_SAP)
                                _statusintegracao = (string)CSB.Converter.DataValueToVar(ped[7], DbType.String);
                            else
                                _statusintegracao = "N";

                            _codped = (int)CSB.Converter.DataValueToVar(ped[2], DbType.Int32);

                            try
                            {
                                if (_status == "A" && _statusintegracao == "N")
                                {
                                    // Replacement happens only when the earlier copy is still open
                                    // (A) and not integrated (N). The delete runs on the pass
                                    // connection, while the bonus deletion opens its own.
                                    if (this._DeletePedUPRepetido(conexao, COD_EMP, ID_PDA, _codped, COD_PEDIDO_PDA, COD_CLI, DATA, INTEGRACAO_SAP))
                                    {
                                        this._DeletePedBonif(COD_EMP, ID_PDA, _codped);

                                        retorno = true;
                                        // Logged as type A, a notice rather than an error.
                                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                        log.ID_JOB = _job.ID_JOB;
                                        log.TEXTO_LOG = "Pedido de Venda já existente na base de dados. Executada a substituição do PED. " + _codped.ToString() + " / PDA: " + ID_PDA + ", PED. " + COD_PEDIDO_PDA.ToString() + " - " + COD_CLI.ToString();
                                        log.TEMPO_DURACAO = "0";
                                        log.ID_PDA = ID_PDA;
                                        log.TIPO = "A";
                                        log.Inserir();
                                    }
                                }
                                else
                                {

                                    // Already integrated: the capture is ignored, and the log says
                                    // so.
                                    if (INTEGRACAO_SAP && _statusintegracao == "S")
                                    {
                                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                        log.ID_JOB = _job.ID_JOB;
                                        log.TEXTO_LOG = "Captura ignorada pedido já integrado ao SAP. PED. " + _codped.ToString() + " / PDA: " + ID_PDA + ", PED. " + COD_PEDIDO_PDA.ToString();
                                        log.TEMPO_DURACAO = "0";
                                        log.ID_PDA = ID_PDA;
                                        log.TIPO = "A";
                                        log.Inserir();
                                    }
                                    else
                                    {
                                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                        log.ID_JOB = _job.ID_JOB;
                                        // The remaining cases are logged either as included but
                                        // not yet integrated (integration on), or as simply
                                        // already present.
                                        if (INTEGRACAO_SAP && _statusintegracao == "N")
                                            log.TEXTO_LOG = "Captura ignorada : pedido incluído no banco de dados, porém ainda não integrado ao SAP. PED. " + _codped.ToString() + " / PDA: " + ID_PDA + ", PED. " + COD_PEDIDO_PDA.ToString();
                                        else
                                            log.TEXTO_LOG = "Captura ignorada, pedido já existente PED. " + _codped.ToString() + " / PDA: " + ID_PDA + ", PED. " + COD_PEDIDO_PDA.ToString() + " - " + COD_CLI.ToString();
                                        log.TEMPO_DURACAO = "0";
                                        log.ID_PDA = ID_PDA;
                                        log.TIPO = "A";
                                        log.Inserir();
                                    }

                                    retorno = false;
                                    // Removing the PDA number makes the item fallback find no
                                    // header, so this order's items are skipped, and LerXML's
                                    // count no longer includes it.
                                    this._hpedidos.Remove(COD_PEDIDO_PDA);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while deleting, including the bonus delete, refuses
                                // the new copy and is logged as an error.
                                retorno = false;
                                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                log.ID_JOB = _job.ID_JOB;
                                log.TEXTO_LOG = "Delete : Erro para Controle de Deleção do Ped. " + _codped.ToString() + " - Cód. Ped. PDA: " + COD_PEDIDO_PDA.ToString() + " - Cód. Cli.: " + COD_CLI.ToString() + " - Data : " + DATA + ". Msg. Orig.:" + ex.Message.ToString();
                                log.TEMPO_DURACAO = "0";
                                log.ID_PDA = ID_PDA;
                                log.TIPO = "E";
                                log.Inserir();
                            }
                        }
                        catch (Exception ex)
                        {
                            retorno = false;
                            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                            log.ID_JOB = _job.ID_JOB;
                            log.TEXTO_LOG = "Get: Erro na Obtenção dos Status do Pedido PED. PDA " + COD_PEDIDO_PDA.ToString() + " - Cód. Cli.: " + COD_CLI.ToString() + " - Data : " + DATA + ". Msg. Orig.:" + ex.Message.ToString();
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = ID_PDA;
                            log.TIPO = "E";
                            log.Inserir();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The search itself failed; the result stays true and the header is inserted.
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = _job.ID_JOB;
                log.TEXTO_LOG = "Get: Erro de busca Controle Pedidos Repetidos: ID PDA " + ID_PDA + " - CÓD. PED. PDA " + COD_PEDIDO_PDA.ToString() + " - CÓD. CLI. " + COD_CLI.ToString() + " - DATA " + DATA + ". MSG. ORIG.:" + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }

            return retorno;
        }
        /// <summary>
        /// Deletes PV_PEDIDO rows with the same device, PDA order, client and date whose situation
        /// is A, S or P. With the integration on, it then deletes the integration header of the
        /// code that was found. It returns true on success, and a failure of the first delete is
        /// rethrown with the keys.
        /// </summary>
        private bool _DeletePedUPRepetido(CAD_MSSQL.Conexao conexao, int COD_EMP, string ID_PDA, int COD_PED, int COD_PEDIDO_PDA, int COD_CLI, string DATA, bool INTEGRA_SAP)
        {
            bool retorno = false;

            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, "DELETE FROM PV_PEDIDO WHERE COD_EMP = @PCOD_EMP AND ID_PDA = @PID_PDA AND COD_PEDIDO_PDA = @PCOD_PEDIDO_PDA AND COD_CLI = @PCOD_CLI AND DATA = @PDATA AND SITUACAO IN ('A','S','P')");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                cmd.AddParametro("@PCOD_PEDIDO_PDA", COD_PEDIDO_PDA);
                cmd.AddParametro("@PCOD_CLI", COD_CLI);
                cmd.AddParametro("@PDATA", DATA, 10);

                cmd.ExecutaNonQuery();

                // The result of the integration delete is not needed here, since it never throws.
                if (INTEGRA_SAP)
                {
                    this._DeletePedSAPRepetido(conexao, COD_EMP, ID_PDA, COD_PED);
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Delete : ERRO ao deletar Pedido Repetivo PV_PEDIDO COD.PED.PDA.: " + COD_PEDIDO_PDA.ToString() + " PDA: " + ID_PDA + " Cliente: " + COD_CLI.ToString() + " DATA: " + DATA + ". Msg. Orig. " + ex.Message.ToString());
            }

            return retorno;
        }
        private bool _DeletePedSAPRepetido(CAD_MSSQL.Conexao conexaoDB, int COD_EMP, string ID_PDA, int COD_PED)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "DELETE FROM PV_PEDIDO_SAP WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_PED", COD_PED);

                cmd.ExecutaNonQuery();
                return true;
            }
            catch (Exception)
            {
                // não interromper o processo de sincronização, o delete no pedido de venda já deve ter eliminado o registro associado
                return false;
            }
        }
        /// <summary>
        /// Deletes the bonus order linked to the old code (COD_PED_BON) only when
        /// VD_PARAMETRO.HAB_TIPO_BONIFICACAO is 1. A missing row or a read error counts as 0, and
        /// nothing is deleted. Both steps open their own connections outside the import
        /// transaction. A failed delete is rethrown; _PesqPedRepetido then logs it and returns
        /// false.
        /// </summary>
        private void _DeletePedBonif(int COD_EMP, string ID_PDA, int COD_PED)
        {
            System.Data.IDataReader reader;

            //Busca Parâmetro Tipo de Bonificação
            
            int tipo_bonif = 0;

            try
            {
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {

                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "SELECT HAB_TIPO_BONIFICACAO FROM VD_PARAMETRO WHERE COD_EMP = @PCOD_EMP");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);

                    reader = (System.Data.IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);
                    if (reader.Read())
                        tipo_bonif = (int)CSB.Converter.DataReaderToVar(reader, 0, System.Data.DbType.Int32);
                    else
                        tipo_bonif = 0;
                }
            }
            catch 
            {
                tipo_bonif = 0;
            }



            // Only the parameter value 1 leads to deletion; any other value leaves bonus orders
            // alone.
            if (tipo_bonif == 1)
            {
                try
                {
                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                    {
                        CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, "DELETE FROM PV_PEDIDO_BONIF WHERE COD_EMP = @PCOD_EMP AND COD_PED_BON = @PCOD_PED");
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd.AddParametro("@PCOD_PED", COD_PED);

                        cmd.ExecutaNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro ao deletar pedido de bonificação Cód.: " + COD_PED.ToString() + ". Msg Orig.: " + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Returns URL_WEBSERVICE1, 2 or 3 of PDAS_CONFIG for index 1, 2 or 3 by reading column
        /// index minus 1. With several config rows, the last one read wins; with none, the result
        /// is empty. Any exception gives an empty result and a log entry.
        /// </summary>
        private string _RetornaWebServicePorIndice(int ID_JOB, int INDICE_WEBSERVICE)
        {
            System.Data.IDataReader reader;
            string _webservice = "";
            try
            {
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando compdas = new CAD_MSSQL.Comando(conn, "SELECT URL_WEBSERVICE1 AS '1',URL_WEBSERVICE2 AS '2',URL_WEBSERVICE3 AS '3' FROM PDAS_CONFIG");

                    reader = (System.Data.IDataReader)compdas.ExecutaQuery(CSB.ReturnType.IDataReader);
                    while (reader.Read())
                    {
                        // The aliases 1, 2 and 3 line up with column positions 0, 1 and 2.
                        _webservice = (string)CSB.Converter.DataReaderToVar(reader, INDICE_WEBSERVICE - 1, System.Data.DbType.String);
                    }
                }
            }
            catch (Exception ex)
            {
                _webservice = "";

                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get: Erro da Obtenção dos WebServices de Sincronização indice " + INDICE_WEBSERVICE.ToString() + ". Msg. Orig.:" + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "";
                log.TIPO = "E";
                log.Inserir();
            }

            return _webservice;
        }

        /// <summary>
        /// Loads the client's DESCONTO into _PERC_DESC_CLI on its own connection. It leaves 0 when
        /// the client is not found or an error occurs, and errors are logged with the current
        /// device id.
        /// </summary>
        private void _GetPercDescCli(int ID_JOB, int COD_EMP)
        {
            this._PERC_DESC_CLI = 0;
            try
            {
                System.Data.IDataReader reader;
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "SELECT DESCONTO FROM TCLIENTES WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_CLI", this._COD_CLI);
                    reader = (System.Data.IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);
                    if (reader.Read())
                        this._PERC_DESC_CLI = (decimal)CSB.Converter.DataReaderToVar(reader, 0, System.Data.DbType.Decimal);
                    else
                        this._PERC_DESC_CLI = 0;
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = this._ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get : Erro Percentual Desconto Cliente: Cliente: " + this._COD_CLI.ToString() + " - PDA: " + this._ID_PDA + ". Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// True when the e-commerce staging header for this division, order and client exists. The
        /// ISNULL wrapper returns the row's COD_EMP or 0, so the test is COD_EMP &gt; 0. If the
        /// subquery matched several rows, SQL Server raises an error, which is caught, logged and
        /// gives false. The query runs on a new connection.
        /// </summary>
        public static bool VerifPDExistsPreIntEC(CAD_MSSQL.Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, int ID_PEDIDO, int ID_CLIENTE)
        {
            int retorno = 0;

            try
            {
                using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, @"SELECT ISNULL((SELECT COD_EMP FROM EC_PEDIDO_PREINTEGRACAO WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_PEDIDO = @PID_PEDIDO AND ID_CLIENTE = @PID_CLIENTE),0) AS COD_EMP");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PID_PEDIDO", ID_PEDIDO);
                    cmd.AddParametro("@PID_CLIENTE", ID_CLIENTE);
                    retorno = (int)cmd.ExecutaExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                retorno = 0;

                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Não foi possível verificar os dados de pedido e-commerce " + ID_PEDIDO.ToString() + ". operação continua! Msg. Orig.: " + ex.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }

            if (retorno > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same check as VerifPDExistsPreIntEC for one product of the staging items, read
        /// WITH(NOLOCK). Errors give false and are logged with the order id.
        /// </summary>
        public static bool VerifITPDExistsPreIntEC(CAD_MSSQL.Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, int ID_PEDIDO, int ID_PRODUTO)
        {
            int retorno = 0;

            try
            {
                using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, @"SELECT ISNULL((SELECT COD_EMP FROM EC_PEDITEM_PREINTEGRACAO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_PEDIDO = @PID_PEDIDO AND ID_PRODUTO = @PID_PRODUTO),0) AS COD_EMP");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PID_PEDIDO", ID_PEDIDO);
                    cmd.AddParametro("@PID_PRODUTO", ID_PRODUTO);
                    retorno = (int)cmd.ExecutaExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                retorno = 0;

                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Não foi possível verificar os dados de item do pedido e-commerce " + ID_PEDIDO.ToString() + ". operação continua! Msg. Orig.: " + ex.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }

            if (retorno > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same check for one installment of the staging order. Errors give false and are logged.
        /// </summary>
        public static bool VerifParcPDExistsPreIntEC(CAD_MSSQL.Conexao ObjCon, int ID_JOB, int COD_EMP, int COD_DIV, int ID_PEDIDO, int ID_PARCELA)
        {
            int retorno = 0;

            try
            {
                using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexao, @"SELECT ISNULL((SELECT COD_EMP FROM EC_PEDPARC_PREINTEGRACAO WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_PEDIDO = @PID_PEDIDO AND ID_PARCELA = @PID_PARCELA),0) AS COD_EMP");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PID_PEDIDO", ID_PEDIDO);
                    cmd.AddParametro("@PID_PARCELA", ID_PARCELA);
                    retorno = (int)cmd.ExecutaExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                retorno = 0;

                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Não foi possível verificar os dados de parcelas do pedido e-commerce " + ID_PEDIDO.ToString() + ". operação continua! Msg. Orig.: " + ex.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }

            if (retorno > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Writes one audit row for an order on the caller's connection. The id comes from
        /// CAD_MSSQL.ConsultaDB.MaxCodTabela for PV_PEDIDO_AUDITORIA.ID_ALT. The movement flags
        /// come from TipoMovimento, loaded for COD_TPMOVTO, which is sent as both the old and the
        /// new type. The user is fixed, the lot and window fields are empty, and the date comes
        /// from the server.
        /// </summary>
        public static void IncluiAuditoriaPed(CAD_MSSQL.Conexao ObjCon, int COD_EMP, int COD_PED, int COD_PAGTO, int COD_VEND, string DT_ENTREGA,
                                              int QTD_ITENS, double VR_PEDIDO, int COD_TPMOVTO, string ACAO)
        {
            long nSeqID = 0;
            TipoMovimento obTpMovto = new TipoMovimento(COD_EMP, COD_TPMOVTO);

            try
            {
                nSeqID = CAD_MSSQL.ConsultaDB.MaxCodTabela("PV_PEDIDO_AUDITORIA", "ID_ALT");
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(ObjCon, "SP_ERP_INSERE_PV_PEDIDO_AUDITORIA");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PID_ALT", nSeqID);
                cmd.AddParametro("@PCOD_PED", COD_PED);
                cmd.AddParametro("@PCOD_PAGTO", COD_PAGTO);
                cmd.AddParametro("@PCOD_VEND", COD_VEND);
                // DT_ENTREGA must be DD/MM/YYYY. Characters 6-9, 3-4 and 0-1 are rearranged into
                // YYYY-MM-DD. A shorter text makes Substring throw, and the error is rethrown.
                cmd.AddParametro("@PDT_ENTREGA", DT_ENTREGA.Substring(6, 4) + "-" + DT_ENTREGA.Substring(3, 2) + "-" + DT_ENTREGA.Substring(0, 2), 10);
                cmd.AddParametro("@PQTD_ITENS", 0);
                cmd.AddParametro("@PVR_PEDIDO", VR_PEDIDO);
                cmd.AddParametro("@PTIPO_MOVTO_ANT", COD_TPMOVTO);
                cmd.AddParametro("@PTIPO_MOVTO_NOVO", COD_TPMOVTO);
                cmd.AddParametro("@PACAO", ACAO, 20);
                cmd.AddParametro("@PUSUARIO", "CAPTURA AUTOMÁTICA", 30);
                cmd.AddParametro("@PDATA", CAD_MSSQL.ConsultaDB.ConsGetDateSQLServer());
                cmd.AddParametro("@PMOVTO_TIPO", obTpMovto.TIPO, 1);
                cmd.AddParametro("@PMOVTO_HAB_VENDA", obTpMovto.HAB_VENDA, 1);
                cmd.AddParametro("@PMOVTO_HAB_ESTOQUE", obTpMovto.HAB_ESTOQUE, 1);
                cmd.AddParametro("@PMOVTO_HAB_FINANCEIRO", obTpMovto.HAB_FINANCEIRO, 1);
                cmd.AddParametro("@PMOVTO_DEVOLUCAO", obTpMovto.DEVOLUCAO, 1);
                cmd.AddParametro("@PMOVTO_DESCONTO", obTpMovto.DESCONTO, 1);
                cmd.AddParametro("@PMOVTO_EXIGE_LIB_FAT", obTpMovto.EXIGE_LIB_FAT, 1);
                cmd.AddParametro("@PMOVTO_COD_TRAT_FISC_EST", obTpMovto.COD_TRAT_FISC_EST);
                cmd.AddParametro("@PMOVTO_COD_TRAT_FISC_FORA", obTpMovto.COD_TRAT_FISC_FORA);
                cmd.AddParametro("@PCOD_LOTE_ATUAL", 0);
                cmd.AddParametro("@PCOD_LOTE_ANT", 0);
                cmd.AddParametro("@PDT_ENT_LOTE", "", 10);
                cmd.AddParametro("@PUSUARIO_ENT_LOTE", "", 40);
                cmd.AddParametro("@PDT_SAIDA_LOTE", "", 10);
                cmd.AddParametro("@PUSUARIO_SAIDA_LOTE", "", 40);
                cmd.AddParametro("@PJANELA_ENTRADA", "", 100);
                cmd.AddParametro("@PJANELA_SAIDA", "", 100);
                cmd.AddParametro("@PSEQ_ENTREGA", 0);

                cmd.ExecutaStoredProc();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro incluir auditoria. Msg.Orig.: " + erro.Message);
            }
        }
        /// <summary>
        /// Stores the device hardware data on its PDAS_PDA row, for type P only, on a separate
        /// connection. Every error is ignored, so a failure never affects the import.
        /// </summary>
        private void _UpdateDadosHDW()
        {
            if (this._TIPO_PED_SAP == "P")
            {
                try
                {
                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                    {
                        CAD_MSSQL.Comando cmd1 = new CAD_MSSQL.Comando(conexao, @"UPDATE PDAS_PDA SET HDW_MODELO = @PHDW_MODELO, HDW_NOME_ORIG = @PHDW_NOME_ORIG, HDW_FABRICANTE = @PHDW_FABRICANTE, HDW_VERSAO_SO = @PHDW_VERSAO_SO, HDW_VERSAO_SDK = @PHDW_VERSAO_SDK, HDW_CPU = @PHDW_CPU, HDW_RAM = @PHDW_RAM WHERE COD_EMP = @PCOD_EMP AND ID_PDA = @PID_PDA");
                        cmd1.AddParametro("@PHDW_MODELO", this._PDA_MODELO_HDW, 30);
                        cmd1.AddParametro("@PHDW_NOME_ORIG", this._PDA_NOME_ORIG, 30);
                        cmd1.AddParametro("@PHDW_FABRICANTE", this._PDA_FABRICANTE, 30);
                        cmd1.AddParametro("@PHDW_VERSAO_SO", this._PDA_VERSAO_SO, 20);
                        cmd1.AddParametro("@PHDW_VERSAO_SDK", this._PDA_VERSAO_SDK, 20);
                        cmd1.AddParametro("@PHDW_CPU", this._PDA_CPU, 20);
                        cmd1.AddParametro("@PHDW_RAM", this._PDA_RAM, 20);
                        cmd1.AddParametro("@PCOD_EMP", this._COD_EMP);
                        cmd1.AddParametro("@PID_PDA", this._ID_PDA, 5);

                        cmd1.ExecutaNonQuery();
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Finalizes the orders listed by the PV_PEDIDO table object for this job. ExecFinalizaPD
        /// is called for each one; when it returns true and the order's movement type has TIPO_FISC
        /// 1, invoice generation starts. A failure for one order blocks that order and is logged,
        /// and the loop goes on. If blocking itself throws, the outer catch logs it and the
        /// remaining orders are skipped.
        /// </summary>
        private void _ProcessaProntaEntrega()
        {
            //caso tenha gerado pedidos de Pronta Entrega chama a função para geração do pedido de venda ou nota fiscal nesta integração.
            try
            {
                BrabeRio.Objetos.Tabelas.PV_PEDIDO vpedido = new BrabeRio.Objetos.Tabelas.PV_PEDIDO(_job.ID_JOB, 1, "S");
                if (vpedido._dtsPedido.Tables.Count > 0)
                {
                    foreach (System.Data.DataRow idrow in vpedido._dtsPedido.Tables[0].Rows)
                    {
                        try
                        {
                            if (BrabeRio.Modulos.ProntaEntrega.ExecFinalizaPD(int.Parse(idrow["COD_EMP"].ToString()), int.Parse(idrow["COD_PED"].ToString())))
                            {
                                //caso o tipo de movimento faturar automaticamente gera a nota fiscal.
                                TipoMovimento tipomoviment = new TipoMovimento(int.Parse(idrow["COD_EMP"].ToString()), int.Parse(idrow["TIPO_MOVTO"].ToString()));
                                // Only movement types with TIPO_FISC 1 generate the invoice here;
                                // other types end after finalizing.
                                if (tipomoviment.TIPO_FISC == 1)
                                {
                                    BrabeRio.Modulos.NFe.GeraNFe.ProcessaPedidoPEparaNFe(_job.ID_JOB, int.Parse(idrow["COD_EMP"].ToString()), int.Parse(idrow["COD_PED"].ToString()));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            BrabeRio.Modulos.ProntaEntrega.BloqPedProntaEntrega(int.Parse(idrow["COD_EMP"].ToString()), int.Parse(idrow["COD_PED"].ToString()));
                            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                            log.ID_JOB = _job.ID_JOB;
                            // ID_PDA here is the class property, that is, the device id stored
                            // when VENDEDOR was read.
                            log.ID_PDA = ID_PDA;
                            log.TEMPO_DURACAO = "0";
                            log.TEXTO_LOG = "Erro ao executar dados de _ProcessaProntaEntrega. Msg. Orig.: " + ex.Message;
                            log.TIPO = "E";
                            log.Inserir();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = this._job.ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro ao executar _ProcessaProntaEntrega. Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
            }

        }

        /// <summary>
        /// Runs without the integration, for each newly inserted header, using the new code. A
        /// failure is rethrown and the pass rolls back.
        /// </summary>
        private void _InserirPV_Pedido_StatusPed(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, "PRC_INSERT_PV_PEDIDO_STATUS_PED");

                cmd.AddParametro("@PCOD_EMP", this._COD_EMP);
                cmd.AddParametro("@PCOD_PED", this._COD_PED_INTEGRADO_PV_PEDIDO);
               
                cmd.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception("_InserirPV_Pedido_StatusPed() - Erro ao inserir o Status do Pedido - " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Copies the GPS texts into the order's address row. An UPDATE that matches no row changes
        /// nothing and raises no error.
        /// </summary>
        private void _UpdateLatLongObrigPedAFV(CAD_MSSQL.Conexao conexaoDB)
        {
            try
            {
                CAD_MSSQL.Comando Cmd = new CAD_MSSQL.Comando(conexaoDB, "UPDATE PV_PEDIDO_ENDERECO SET LATITUDE = @PGPS_LATITUDE, LONGITUDE = @PGPS_LONGITUDE, ENDERECO_GPS = @PGPS_ENDERECO  WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED");

                Cmd.AddParametro("@PCOD_EMP", _COD_EMP);
                Cmd.AddParametro("@PCOD_PED", _COD_PED_INTEGRADO_PV_PEDIDO);

                Cmd.AddParametro("@PGPS_LATITUDE", _GPS_LATITUDE, 30);
                Cmd.AddParametro("@PGPS_LONGITUDE", _GPS_LONGITUDE, 30);
                Cmd.AddParametro("@PGPS_ENDERECO", _GPS_ENDERECO, 200);
                Cmd.ExecutaNonQuery();
            }
            catch (Exception ex)
            {
                throw new Exception("_UpdateLatLongObrigPedAFV() - Erro ao inserir GeoLocalização do Pedido - " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Decides the order's branch from the client row. When PDAS_CONFIG enables client branch
        /// capture (S), the client's FILGERNF is used. When VD_PARAMETRO.FILIAL_ITINERARIO is S,
        /// the branch of the client's itinerary is used and overrides the first. Example: current
        /// 1, client 3, itinerary 5 gives 3 with capture only, 5 with both and 1 with neither. An
        /// enabled option with a missing value yields 0. No client row or any error keeps the
        /// current branch.
        /// </summary>
        private int _GetFilialPedidoConfParams(int pCodFilAtual, int pCodCli)
        {
            try
            {
                using (CAD_MSSQL.Conexao conexaoDB = new CAD_MSSQL.Conexao())
                {
                    // Each setting is wrapped in ISNULL, so N or 0 comes back when a table has no
                    // matching row.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conexaoDB, @"SELECT ISNULL((SELECT TOP 1 FILIAL_ITINERARIO FROM VD_PARAMETRO),'N') FILIAL_ITINERARIO, 
                                                                                    ISNULL((SELECT COD_DIV FROM LG_ITINERARIO WHERE COD_EMP = CLI.COD_EMP AND ITNCOD = CLI.ITNCOD),0) ITN_CLI_FILIAL, 
                                                                                    ISNULL((SELECT HAB_CAPTURA_FILIAL_PDR_PD_CLI FROM PDAS_CONFIG WHERE COD_EMP = CLI.COD_EMP),'N') HAB_CAPTURA_CLI_FILIAL, 
                                                                                    ISNULL(CLI.FILGERNF, 0) CLIENTE_FILIAL 
                                                                                FROM TCLIENTES CLI  WITH(NOLOCK)
                                                                                WHERE CLI.COD_EMP = @PCOD_EMP  
                                                                                AND CLI.COD_CLI = @PCOD_CLI");

                    cmd.AddParametro("@PCOD_EMP", _COD_EMP);
                    cmd.AddParametro("@PCOD_CLI", pCodCli);
                    
                    System.Data.IDataReader drparams =(System.Data.IDataReader) cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                    // A client that is not found keeps the branch passed in.
                    if (drparams.Read())
                    {
                        int vCodFilRetorno = pCodFilAtual;

                        //Avalia a opção de itinerário do cliente
                        if ((string)CSB.Converter.DataReaderToVar(drparams, 2, System.Data.DbType.String) == "S")
                            vCodFilRetorno = (int)CSB.Converter.DataReaderToVar(drparams, 3, System.Data.DbType.Int32);

                        //Avalia a opção de itinerário do parâmetro (sobrescreve o do cliente)
                        if ((string)CSB.Converter.DataReaderToVar(drparams, 0, System.Data.DbType.String) == "S")
                            vCodFilRetorno = (int)CSB.Converter.DataReaderToVar(drparams, 1, System.Data.DbType.Int32);  
                        
                        return vCodFilRetorno;
                    }
                    else
                    {
                        return pCodFilAtual;
                    }
                }
            }
            catch (Exception)
            {
                return pCodFilAtual;
            }
        }

}

}
