/*
 * Reads PrestaShop orders into wrappers that are read-only except for the current state, with
 * UpStatusProcPedidos as the list that loads them. Load copies every field of an order into
 * private fields, from customer, carrier and address ids and payment data to totals, numbers,
 * dates and associations. InicializarPropriedades resets those fields to zeros, empty text, the
 * all-zero date text or null. GetAsEntity writes every one of them into a new order. Only
 * EstadoAtualPD has a setter, so Load followed by GetAsEntity gives back the same order with, at
 * most, a different current state.
 */
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using UpApiPrestashop;

namespace UpApiPrestashop
{


    /// <summary>
    /// List of order wrappers; loading, lookup and deletion come from UpListaEntidade.
    /// </summary>
    public class UpStatusProcPedidos : UpListaEntidade<Bukimedia.PrestaSharp.Entities.order, UpStatusProcPedido>
    {

        public UpStatusProcPedidos(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
    }


    public class UpStatusProcPedido : UpEntidade<Bukimedia.PrestaSharp.Entities.order>
    {

        #region Propriedades


        /// <summary>
        /// The only settable value. It goes to current_state in GetAsEntity, so it is the one field
        /// a caller can change between Load and GetAsEntity.
        /// </summary>
        public long? EstadoAtualPD { get; set; }

        private string _ReferenciaPD;

        public string ReferenciaPD { get { return _ReferenciaPD; } }

        private long _IdLoja;

        public long IdLoja { get { return _IdLoja; } }

        /// <summary>
        /// Nullable ids stay null when the order has none, but a reset sets them to 0 rather than
        /// null.
        /// </summary>
        private long? _IdTransportadora;

        public long? IdTransportadora { get { return _IdTransportadora; } }

        private long? _IdCliente;

        public long? IdCliente { get { return _IdCliente; } }

        private long? _IdEnderecoEntrega;

        public long? IdEnderecoEntrega { get { return _IdEnderecoEntrega; } }

        private long? _IdEnderecoCobranca;

        public long? IdEnderecoCobranca { get { return _IdEnderecoCobranca; } }

        /// <summary>
        /// Read-only copies of the order's secure key, payment text, conversion rate and module,
        /// passed back exactly as loaded.
        /// </summary>
        private string _ChaveSegura;

        public string ChaveSegura { get { return _ChaveSegura; } }

        private string _Pagamento;

        public string Pagamento { get { return _Pagamento; } }

        private decimal _TaxaConversao;

        public decimal TaxaConversao { get { return _TaxaConversao; } }

        private string _ModuloPagto;

        public string ModuloPagto { get { return _ModuloPagto; } }

        /// <summary>
        /// Totals come in groups of a plain amount plus tax-included and tax-excluded forms. Each
        /// is copied from its matching total_* field with no recomputation, and nothing here checks
        /// that the three agree.
        /// </summary>
        private decimal _TotalDescontos;

        public decimal TotalDescontos { get { return _TotalDescontos; } }

        private decimal _TotalDescontosImpIncl;

        public decimal TotalDescontosImpIncl { get { return _TotalDescontosImpIncl; } }

        private decimal _TotalDescontosImpExcl;

        public decimal TotalDescontosImpExcl { get { return _TotalDescontosImpExcl; } }

        private decimal _TotalPago;

        public decimal TotalPago { get { return _TotalPago; } }

        private decimal _TotalPagoImpIncl;

        public decimal TotalPagoImpIncl { get { return _TotalPagoImpIncl; } }

        private decimal _TotalPagoImpExcl;

        public decimal TotalPagoImpExcl { get { return _TotalPagoImpExcl; } }

        /// <summary>
        /// Copied from total_paid_real; TotalProdutosWT below comes from total_products_wt.
        /// </summary>
        private decimal _TotalPagoReal;

        public decimal TotalPagoReal { get { return _TotalPagoReal; } }

        private decimal _TotalProdutos;

        public decimal TotalProdutos { get { return _TotalProdutos; } }

        private decimal _TotalProdutosWT;

        public decimal TotalProdutosWT { get { return _TotalProdutosWT; } }

        private decimal _TotalFrete;

        public decimal TotalFrete { get { return _TotalFrete; } }

        private decimal _TotalFreteImpIncl;

        public decimal TotalFreteImpIncl { get { return _TotalFreteImpIncl; } }

        private decimal _TotalFreteImpExcl;

        public decimal TotalFreteImpExcl { get { return _TotalFreteImpExcl; } }

        /// <summary>
        /// From here on, backing fields keep the entity's own field names.
        /// </summary>
        private long? _id_cart;

        public long? IdCart { get { return _id_cart; } }

        private long? _id_currency;

        public long? IdCurrency { get { return _id_currency; } }

        private long? _id_lang;

        public long? IdLang { get { return _id_lang; } }

        /// <summary>
        /// Invoice and delivery numbers are longs. Their dates, like the creation and update dates
        /// below, stay as the strings the order carries, with no parsing.
        /// </summary>
        private long _invoice_number;

        public long InvoiceNumber { get { return _invoice_number; } }

        private string _invoice_date;

        public string InvoiceDate { get { return _invoice_date; } }

        private long _delivery_number;

        public long DeliveryNumber { get { return _delivery_number; } }

        private string _delivery_date;

        public string DeliveryDate { get { return _delivery_date; } }

        /// <summary>
        /// This and the other int values such as recyclable, gift and mobile_theme are copied as
        /// given, with no conversion.
        /// </summary>
        private int _valid;

        public int Valid { get { return _valid; } }

        private long _id_shop_group;

        public long IdShopGroup { get { return _id_shop_group; } }

        private string _DataCriacao;

        public string DataCriacao { get { return _DataCriacao; } }

        private string _DataAtualizacao;

        public string DataAtualizacao { get { return _DataAtualizacao; } }

        private int _recyclable;

        public int Recyclable { get { return _recyclable; } }

        private int _gift;

        public int Gift { get { return _gift; } }

        private string _gift_message;

        public string GiftMessage { get { return _gift_message; } }

        private int _mobile_theme;

        public int MobileTheme { get { return _mobile_theme; } }

        private decimal _carrier_tax_rate;

        public decimal CarrierTaxRate { get { return _carrier_tax_rate; } }

        private decimal _total_wrapping;

        public decimal TotalWrapping { get { return _total_wrapping; } }

        private decimal _total_wrapping_tax_incl;

        public decimal TotalWrappingTaxIncl { get { return _total_wrapping_tax_incl; } }

        private decimal _total_wrapping_tax_excl;

        public decimal TotalWrappingTaxExcl { get { return _total_wrapping_tax_excl; } }

        private string _shipping_number;

        public string ShippingNumber { get { return _shipping_number; } }

        /// <summary>
        /// Taken from the order as it is, and null after a reset, so an order built from a fresh
        /// wrapper carries no associations.
        /// </summary>
        private AssociationsOrder _associations;

        public AssociationsOrder Associations { get { return _associations; } }

        #endregion


        public UpStatusProcPedido(string ApiUrl, string ApiToken, Bukimedia.PrestaSharp.Factories.OrderFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        /// <summary>
        /// Returns false for null. The id is read with .Value and throws InvalidOperationException
        /// when absent, while every other field is copied as it is, nulls included.
        /// </summary>
        public override bool Load(Bukimedia.PrestaSharp.Entities.order Pedido)
        {
            bool retorno = false;

            if (Pedido != null)
            {
                _Id = Pedido.id.Value;
                EstadoAtualPD = Pedido.current_state;
                _ReferenciaPD = Pedido.reference;
                _IdLoja = Pedido.id_shop;
                _IdTransportadora = Pedido.id_carrier;
                _IdCliente = Pedido.id_customer;
                _IdEnderecoEntrega = Pedido.id_address_delivery;
                _IdEnderecoCobranca = Pedido.id_address_invoice;
                _ChaveSegura = Pedido.secure_key;
                _Pagamento = Pedido.payment;
                _TaxaConversao = Pedido.conversion_rate;
                _ModuloPagto = Pedido.module;
                _TotalDescontos = Pedido.total_discounts;
                _TotalDescontosImpIncl = Pedido.total_discounts_tax_incl;
                _TotalDescontosImpExcl = Pedido.total_discounts_tax_excl;
                _TotalPago = Pedido.total_paid;
                _TotalPagoImpIncl = Pedido.total_paid_tax_incl;
                _TotalPagoImpExcl = Pedido.total_paid_tax_excl;
                _TotalPagoReal = Pedido.total_paid_real;
                _TotalProdutos = Pedido.total_products;
                _TotalProdutosWT = Pedido.total_products_wt;
                _TotalFrete = Pedido.total_shipping;
                _TotalFreteImpIncl = Pedido.total_shipping_tax_incl;
                _TotalFreteImpExcl = Pedido.total_shipping_tax_excl;
                _id_cart = Pedido.id_cart;
                _id_currency = Pedido.id_currency;
                _id_lang = Pedido.id_lang;


                _invoice_number = Pedido.invoice_number;
                _invoice_date = Pedido.invoice_date;
                _delivery_number = Pedido.delivery_number;
                _delivery_date = Pedido.delivery_date;
                _valid = Pedido.valid;

                _id_shop_group = Pedido.id_shop_group;
                _DataCriacao = Pedido.date_add;
                _DataAtualizacao = Pedido.date_upd;
                _recyclable = Pedido.recyclable;
                _gift = Pedido.gift;
                _gift_message = Pedido.gift_message;
                _mobile_theme = Pedido.mobile_theme;
                _carrier_tax_rate = Pedido.carrier_tax_rate;
                _total_wrapping = Pedido.total_wrapping;
                _total_wrapping_tax_incl = Pedido.total_wrapping_tax_incl;
                _total_wrapping_tax_excl = Pedido.total_wrapping_tax_excl;
                _shipping_number = Pedido.shipping_number;
                _associations = Pedido.associations;



                retorno = true;

            }

            return retorno;


        }

        /// <summary>
        /// EstadoAtualPD and every nullable id start at 0 rather than null, and every date string
        /// starts at the all-zero text, so an order built from a fresh wrapper sends those values.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0;
            EstadoAtualPD = 0;
            _ReferenciaPD = "";
            _IdLoja = 0;
            _IdTransportadora = 0;
            _IdCliente = 0;
            _IdEnderecoEntrega = 0;
            _IdEnderecoCobranca = 0;
            _ChaveSegura = "";
            _Pagamento = "";
            _TaxaConversao = 0;
            _ModuloPagto = "";
            _TotalDescontos = 0;
            _TotalDescontosImpIncl = 0;
            _TotalDescontosImpExcl = 0;
            _TotalPago = 0;
            _TotalPagoImpIncl = 0;
            _TotalPagoImpExcl = 0;
            _TotalPagoReal = 0;
            _TotalProdutos = 0;
            _TotalProdutosWT = 0;
            _TotalFrete = 0;
            _TotalFreteImpIncl = 0;
            _TotalFreteImpExcl = 0;
            _id_cart = 0;
            _id_currency = 0;
            _id_lang = 0;


            _invoice_number = 0;
            _invoice_date = "0000-00-00 00:00:00";
            _delivery_number = 0;
            _delivery_date = "0000-00-00 00:00:00";
            _valid = 0;

            _id_shop_group = 0;
            _DataCriacao = "0000-00-00 00:00:00";
            _DataAtualizacao = "0000-00-00 00:00:00";
            _recyclable = 0;
            _gift = 0;
            _gift_message = "";
            _mobile_theme = 0;
            _carrier_tax_rate = 0;
            _total_wrapping = 0;
            _total_wrapping_tax_incl = 0;
            _total_wrapping_tax_excl = 0;
            _shipping_number = "";
            _associations = null;


        }

        /// <summary>
        /// Writes back every field Load reads, though in a different order.
        /// </summary>
        protected override Bukimedia.PrestaSharp.Entities.order GetAsEntity()
        {
            Bukimedia.PrestaSharp.Entities.order Pedido = new Bukimedia.PrestaSharp.Entities.order();


            Pedido.id = Id;
            // current_state is the only value here that a caller may have changed since Load.
            Pedido.current_state = EstadoAtualPD;
            Pedido.reference = ReferenciaPD;
            Pedido.id_shop = IdLoja;
            Pedido.id_carrier = IdTransportadora;
            Pedido.id_customer = IdCliente;
            Pedido.id_address_delivery = IdEnderecoEntrega;
            Pedido.id_address_invoice = IdEnderecoCobranca;
            Pedido.secure_key = ChaveSegura;
            Pedido.payment = Pagamento;
            Pedido.conversion_rate = TaxaConversao;
            Pedido.module = ModuloPagto;
            Pedido.total_discounts = TotalDescontos;
            Pedido.total_discounts_tax_incl = TotalDescontosImpIncl;
            Pedido.total_discounts_tax_excl = TotalDescontosImpExcl;
            Pedido.total_paid = TotalPago;
            Pedido.total_paid_tax_incl = TotalPagoImpIncl;
            Pedido.total_paid_tax_excl = TotalPagoImpExcl;
            Pedido.total_paid_real = TotalPagoReal;
            Pedido.total_products = TotalProdutos;
            Pedido.total_products_wt = TotalProdutosWT;
            Pedido.total_shipping = TotalFrete;
            Pedido.total_shipping_tax_incl = TotalFreteImpIncl;
            Pedido.total_shipping_tax_excl = TotalFreteImpExcl;

            // Wrapping totals, gift data and the cart, currency and language ids go back as
            // loaded.
            Pedido.mobile_theme = MobileTheme;
            Pedido.carrier_tax_rate = CarrierTaxRate;
            Pedido.total_wrapping = TotalWrapping;
            Pedido.total_wrapping_tax_incl = TotalWrappingTaxIncl;
            Pedido.total_wrapping_tax_excl = TotalWrappingTaxExcl;
            Pedido.shipping_number = ShippingNumber;
            Pedido.gift_message = GiftMessage;
            Pedido.gift = Gift;
            Pedido.recyclable = Recyclable;
            Pedido.id_cart = IdCart;
            Pedido.id_currency = IdCurrency;
            Pedido.id_lang = IdLang;


            // Delivery, creation, update and invoice dates are passed through as text, unchanged.
            Pedido.delivery_number = DeliveryNumber;
            Pedido.delivery_date = DeliveryDate;
            Pedido.valid = Valid;
            Pedido.date_add = DataCriacao;
            Pedido.date_upd = DataAtualizacao;

            Pedido.id_shop_group = IdShopGroup;
            Pedido.invoice_number = InvoiceNumber;
            Pedido.invoice_date = InvoiceDate;

            Pedido.associations = Associations;



            return Pedido;
        }


    }
}
