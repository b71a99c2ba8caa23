using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.AuxEntities;

namespace UpApiPrestashop
{
    /// <summary>
    /// Classe mestre de pedidos
    /// </summary>
    public class UpPedidoMestres : UpListaEntidade<order, UpPedidoMestre>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="LoadData">Indica se já executa auto o carregamento dos dados na construção da classe</param>
        public UpPedidoMestres(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {

        }
    }

    /// <summary>
    /// Classe mestre de pedidos
    /// </summary>
    public class UpPedidoMestre : UpEntidade<order>
    {
        #region "Campos Private"

        /// <summary>
        /// These fields are read-only to callers and are only filled by Load or the reset.
        /// GetAsEntity still sends them, so a round trip keeps the shop's invoice, delivery and
        /// date values.
        /// </summary>
        private long? _id_cart;
        private long? _id_currency;
        private long? _id_lang;
        private long _invoice_number;
        private string _invoice_date;
        private long _delivery_number;
        private string _delivery_date;
        private int _valid;
        private long _id_shop_group;
        private string _DataCriacao;
        private string _DataAtualizacao;
        private int _recyclable;
        private int _gift;
        private string _gift_message;
        private int _mobile_theme;
        private decimal _carrier_tax_rate;
        private decimal _total_wrapping;
        private decimal _total_wrapping_tax_incl;
        private decimal _total_wrapping_tax_excl;
        private string _shipping_number;
        /// <summary>
        /// The associations object holds the order's related rows. It is kept by reference from the
        /// loaded record.
        /// </summary>
        private AssociationsOrder _associations;

        #endregion

        #region "Propriedades"

        /// <summary>
        /// Referência do pedido
        /// </summary>
        public string ReferenciaPD { get; set; }
        /// <summary>
        /// ID da loja
        /// </summary>
        public long IdLoja { get; set; }
        /// <summary>
        /// ID da transportadora
        /// </summary>
        public long? IdTransportadora { get; set; }
        /// <summary>
        /// ID do cliente
        /// </summary>
        public long? IdCliente { get; set; }
        /// <summary>
        /// ID do destino para entrega
        /// </summary>
        public long? IdEnderecoEntrega { get; set; }
        /// <summary>
        /// ID do destino para cobrança
        /// </summary>
        public long? IdEnderecoCobranca { get; set; }
        /// <summary>
        /// Status atual do pedido
        /// </summary>
        public long? EstadoAtualPD { get; set; }
        /// <summary>
        /// Chave segura do pedido (identificador)
        /// </summary>
        public string ChaveSegura { get; set; }
        /// <summary>
        /// Método de pagamento do pedido
        /// </summary>
        public string Pagamento { get; set; }
        /// <summary>
        /// Taxa de conversão de moeda
        /// </summary>
        public decimal TaxaConversao { get; set; }
        /// <summary>
        /// Módulo de pagamento utilizado
        /// </summary>
        public string ModuloPagto { get; set; }
        /// <summary>
        /// Total de descontos
        /// </summary>
        public decimal TotalDescontos { get; set; }
        /// <summary>
        /// Total de descontos (impostos inclusos)
        /// </summary>
        public decimal TotalDescontosImpIncl { get; set; }
        /// <summary>
        /// Total de descontos (impostos exclusos)
        /// </summary>
        public decimal TotalDescontosImpExcl { get; set; }
        /// <summary>
        /// Total pago
        /// </summary>
        public decimal TotalPago { get; set; }
        /// <summary>
        /// Total pago (impostos inclusos)
        /// </summary>
        public decimal TotalPagoImpIncl { get; set; }
        /// <summary>
        /// Total pago (impostos exclusos)
        /// </summary>
        public decimal TotalPagoImpExcl { get; set; }
        /// <summary>
        /// Total pago real
        /// </summary>
        public decimal TotalPagoReal { get; set; }
        /// <summary>
        /// Total de produtos
        /// </summary>
        public decimal TotalProdutos { get; set; }
        /// <summary>
        /// Total de produtos com taxa
        /// </summary>
        public decimal TotalProdutosWT { get; set; }
        /// <summary>
        /// Total de frete
        /// </summary>
        public decimal TotalFrete { get; set; }
        /// <summary>
        /// Total de frete (impostos inclusos)
        /// </summary>
        public decimal TotalFreteImpIncl { get; set; }
        /// <summary>
        /// Total de frete (impostos exclusos)
        /// </summary>
        public decimal TotalFreteImpExcl { get; set; }
        /// <summary>
        /// ID do carrinho
        /// </summary>
        public long? IdCart { get { return _id_cart; } }
        /// <summary>
        /// ID da moeda
        /// </summary>
        public long? IdCurrency { get { return _id_currency; } }
        /// <summary>
        /// ID do idioma
        /// </summary>
        public long? IdLang { get { return _id_lang; } }
        /// <summary>
        /// Número da fatura do pedido
        /// </summary>
        public long InvoiceNumber { get { return _invoice_number; } }
        /// <summary>
        /// Data da fatura
        /// </summary>
        public string InvoiceDate { get { return _invoice_date; } }
        /// <summary>
        /// Id da guia de entrega no caso de pedidos com status "Preparação em curso", caso contrário valor é 0.
        /// </summary>
        public long DeliveryNumber { get { return _delivery_number; } }
        /// <summary>
        /// Data da guia de entrega.
        /// </summary>
        public string DeliveryDate { get { return _delivery_date; } }
        /// <summary>
        /// ‘1’ se o pedido foi validado, ‘0’ caso contrário.
        /// </summary>
        public int Valid { get { return _valid; } }
        /// <summary>
        /// ID do grupo de lojas em que a ordem foi feita
        /// </summary>
        public long IdShopGroup { get { return _id_shop_group; } }
        /// <summary>
        /// Data de criação
        /// </summary>
        public string DataCriacao { get { return _DataCriacao; } }
        /// <summary>
        /// Data da última alteração
        /// </summary>
        public string DataAtualizacao { get { return _DataAtualizacao; } }
        /// <summary>
        /// '1' se o pedido permite a reciclagem, '0' caso contrário
        /// </summary>
        public int Recyclable { get { return _recyclable; } }
        /// <summary>
        /// ‘1’ se o pedido é um presente, ‘0’ se não (se ‘1’, você pode inserir uma nota no campo« gift_message »)
        /// </summary>
        public int Gift { get { return _gift; } }
        /// <summary>
        /// Nota que foi adicionada quando o pedido foi feito (se « gift » é ‘1’)
        /// </summary>
        public string GiftMessage { get { return _gift_message; } }
        /// <summary>
        /// '1' se o cliente usa um tema disponível em celulares (a funcionalidade deve estar ativada em Preferências> Temas. Ver referência de serviço)
        /// </summary>
        public int MobileTheme { get { return _mobile_theme; } }
        /// <summary>
        /// Imposto a ser aplicado à transportadora
        /// </summary>
        public decimal CarrierTaxRate { get { return _carrier_tax_rate; } }
        /// <summary>
        /// Total embalagem
        /// </summary>
        public decimal TotalWrapping { get { return _total_wrapping; } }
        /// <summary>
        /// ''Total de embalagem, inclui os impostos'
        /// </summary>
        public decimal TotalWrappingTaxIncl { get { return _total_wrapping_tax_incl; } }
        /// <summary>
        /// Total de embalagem, não includos os impostos
        /// </summary>
        public decimal TotalWrappingTaxExcl { get { return _total_wrapping_tax_excl; } }
        /// <summary>
        /// Número de rastreio da Order
        /// </summary>
        public string ShippingNumber { get { return _shipping_number; } }

        /// <summary>
        /// associations
        /// </summary>
        public AssociationsOrder Associations { get { return _associations; } }

        #endregion

        #region "Métodos"

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="Api">API Prestashop</param>
        public UpPedidoMestre(string ApiUrl, string ApiToken, OrderFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        /// <summary>
        /// Carrega os dados de uma entidade em campos
        /// </summary>
        /// <param name="Pedido">Entidade</param>
        /// <returns>Indica se conseguiu carregar a entidade</returns>
        public override bool Load(order Pedido)
        {
            // Returns false on null and leaves every field as it was.
            if (Pedido != null)
            {
                // The cast from long? throws InvalidOperationException when the order has no id.
                _Id = (long)Pedido.id;

                // The values from here up to the shipping totals go into settable properties that
                // callers may change. For example, EstadoAtualPD can be set before the order is
                // sent back.
                ReferenciaPD = Pedido.reference;
                IdLoja = Pedido.id_shop;
                IdTransportadora = Pedido.id_carrier;
                IdCliente = Pedido.id_customer;
                IdEnderecoEntrega = Pedido.id_address_delivery;
                IdEnderecoCobranca = Pedido.id_address_invoice;
                EstadoAtualPD = Pedido.current_state;
                ChaveSegura = Pedido.secure_key;
                Pagamento = Pedido.payment;
                TaxaConversao = Pedido.conversion_rate;
                ModuloPagto = Pedido.module;
                TotalDescontos = Pedido.total_discounts;
                TotalDescontosImpIncl = Pedido.total_discounts_tax_incl;
                TotalDescontosImpExcl = Pedido.total_discounts_tax_excl;
                TotalPago = Pedido.total_paid;
                TotalPagoImpIncl = Pedido.total_paid_tax_incl;
                TotalPagoImpExcl = Pedido.total_paid_tax_excl;
                // The paid totals are copied as they are and not checked against each other.
                // Tax-inclusive 110 with tax-exclusive 100 stays exactly so even after other
                // fields change.
                TotalPagoReal = Pedido.total_paid_real;
                TotalProdutos = Pedido.total_products;
                TotalProdutosWT = Pedido.total_products_wt;
                TotalFrete = Pedido.total_shipping;
                TotalFreteImpIncl = Pedido.total_shipping_tax_incl;
                TotalFreteImpExcl = Pedido.total_shipping_tax_excl;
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

                // This is the same associations instance as the loaded record, so changes made
                // through either object show in both.
                _associations = Pedido.associations;

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Inicializa os campos
        /// </summary>
        protected override void InicializarPropriedades()
        {
            // Resets every value. Numbers and nullable ids become 0, text becomes empty, and dates
            // become the zero date string.
            _Id = 0;

            ReferenciaPD = "";
            IdLoja = 0;
            IdTransportadora = 0;
            IdCliente = 0;
            IdEnderecoEntrega = 0;
            IdEnderecoCobranca = 0;
            EstadoAtualPD = 0;
            ChaveSegura = "";
            Pagamento = "";
            TaxaConversao = 0;
            ModuloPagto = "";
            TotalDescontos = 0;
            TotalDescontosImpIncl = 0;
            TotalDescontosImpExcl = 0;
            TotalPago = 0;
            TotalPagoImpIncl = 0;
            TotalPagoImpExcl = 0;
            TotalPagoReal = 0;
            TotalProdutos = 0;
            TotalProdutosWT = 0;
            TotalFrete = 0;
            TotalFreteImpIncl = 0;
            TotalFreteImpExcl = 0;
            _id_cart = 0;
            _id_currency = 0;
            _id_lang = 0;
            _invoice_number = 0;
            // The invoice, delivery, creation and update dates all reset to the same zero date
            // string, and GetAsEntity sends that text back as it is.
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

            // Associations is the only field reset to null, so callers must check it before
            // reading related rows.
            _associations = null;

        }
        /// <summary>
        /// Retorna a entidade com base nos campos
        /// </summary>
        /// <returns></returns>
        protected override order GetAsEntity()
        {
            // Builds a new order from all the fields, both settable and read-only, so every value
            // held is sent back. After a reset this means zeros, empty text and zero dates.
            order e = new order();

            e.id = Id;
            e.reference = ReferenciaPD;
            e.id_shop = IdLoja;
            e.id_carrier = IdTransportadora;
            e.id_customer = IdCliente;
            e.id_address_delivery = IdEnderecoEntrega;
            e.id_address_invoice = IdEnderecoCobranca;
            e.current_state = EstadoAtualPD;
            e.secure_key = ChaveSegura;
            e.payment = Pagamento;
            e.conversion_rate = TaxaConversao;
            e.module = ModuloPagto;
            e.total_discounts = TotalDescontos;
            e.total_discounts_tax_incl = TotalDescontosImpIncl;
            e.total_discounts_tax_excl = TotalDescontosImpExcl;
            e.total_paid = TotalPago;
            e.total_paid_tax_incl = TotalPagoImpIncl;
            e.total_paid_tax_excl = TotalPagoImpExcl;
            e.total_paid_real = TotalPagoReal;
            e.total_products = TotalProdutos;
            e.total_products_wt = TotalProdutosWT;
            e.total_shipping = TotalFrete;
            e.total_shipping_tax_incl = TotalFreteImpIncl;
            e.total_shipping_tax_excl = TotalFreteImpExcl;
            e.mobile_theme = MobileTheme;
            e.carrier_tax_rate = CarrierTaxRate;
            e.total_wrapping = TotalWrapping;
            e.total_wrapping_tax_incl = TotalWrappingTaxIncl;
            e.total_wrapping_tax_excl = TotalWrappingTaxExcl;
            e.shipping_number = ShippingNumber;
            e.gift_message = GiftMessage;
            e.gift = Gift;
            e.recyclable = Recyclable;
            e.id_cart = IdCart;
            e.id_currency = IdCurrency;
            e.id_lang = IdLang;
            e.delivery_number = DeliveryNumber;
            e.delivery_date = DeliveryDate;
            e.valid = Valid;
            e.date_add = DataCriacao;
            // The update date is sent as it was loaded, not set to the current time here.
            e.date_upd = DataAtualizacao;
            e.id_shop_group = IdShopGroup;
            e.invoice_number = InvoiceNumber;
            e.invoice_date = InvoiceDate;

            // The associations object is passed by reference, so the built order shares it with
            // this object.
            e.associations = Associations;

            return e;
        }
        #endregion
    }
}
