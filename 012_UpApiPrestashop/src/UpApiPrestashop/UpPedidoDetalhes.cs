using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    /// <summary>
    /// Classe de detalhes de produtos dos pedidos
    /// </summary>
    public class UpPedidoDetalhes : UpListaEntidade<order_detail, UpPedidoDetalhe>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="LoadData">Indica se já executa auto o carregamento dos dados na construção da classe</param>
        public UpPedidoDetalhes(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
    }

    /// <summary>
    /// Classe de detalhes de produtos do pedido
    /// </summary>
    public class UpPedidoDetalhe : UpEntidade<order_detail>
    {

        #region "Campos Private"

        private long? _IdAtributoProduto;
        private int _QtdProdReinjetada;
        private decimal _GrupoDesconto;
        private int _DescontoQtdAplicado;
        private string _HashDownload;
        private string _DownloadDeadline;
        private long? _IdOrderNF;
        private long? _IdWarehouse;
        private int _QtdProdEmEstoque;
        private int _QtdProdutoRetornada;
        private int _QtdProdutoDevolvida;
        private decimal _DescontoPercentual;
        private decimal _DescontoMontante;
        private decimal _DescontoMontanteImpostosIncl;
        private decimal _DescontoMontanteImpostosExcl;
        private decimal _QtdProdutoDesconto;
        private string _ProdutoUPC;
        private string _ReferenciaProdutoFornecedor;
        private decimal _PesoProduto;
        private int _MetodoCalcImpostos;
        private int _IdRegraImpostosGrupo;
        private decimal _EcoTaxa;
        private decimal _EcoTaxaAliq;
        private int _DownloadNB;
        private decimal _TotalFreteImpExcl;
        private decimal _TotalFreteImpIncl;
        private decimal _PrecoCompraFornecedor;
        private decimal _PrecoOriginalAtacado;

        #endregion

        #region "Propriedades"

        /// <summary>
        /// Id do Pedido
        /// </summary>
        public long? IdPedido { get; set; }
        /// <summary>
        /// Id da loja
        /// </summary>
        public long? IdLoja { get; set; }
        /// <summary>
        /// Id do produto
        /// </summary>
        public long? IdProduto { get; set; }
        /// <summary>
        /// Nome do produto
        /// </summary>
        public string NomeProduto { get; set; }
        /// <summary>
        /// Quantidade do produto
        /// </summary>
        public int QtdProduto { get; set; }
        /// <summary>
        /// Preço unitário do produto
        /// </summary>
        public decimal PrecoProduto { get; set; }
        /// <summary>
        /// Referência EAN-13 do produto
        /// </summary>
        public string Ean13Produto { get; set; }
        /// <summary>
        /// Referência do produto
        /// </summary>
        public string ReferenciaProduto { get; set; }
        /// <summary>
        /// Preço total (impostos incl)
        /// </summary>
        public decimal PrecoTotalImpIncl { get; set; }
        /// <summary>
        /// Preço total (impostos excl)
        /// </summary>
        public decimal PrecoTotalImpExcl { get; set; }
        /// <summary>
        /// Preço unitário (impostos incl)
        /// </summary>
        public decimal PrecoUnitImpIncl { get; set; }
        /// <summary>
        /// Preço unitário (impostos excl)
        /// </summary>
        public decimal PrecoUnitImpExcl { get; set; }
        /// <summary>
        /// Preço original do produto
        /// </summary>
        public decimal PrecoProdutoOriginal { get; set; }
         /// <summary>
        /// Id do atributo de produto
        /// </summary>
        public long? IdAtributoProduto { get { return _IdAtributoProduto; } }
        /// <summary>
        /// Produto reinjetado
        /// </summary>
        public int QtdProdReinjetada { get { return _QtdProdReinjetada; } }
        /// <summary>
        /// Redução de preço para Down Payment in %
        /// </summary>
        public decimal GrupoDesconto { get { return _GrupoDesconto; } }
        /// <summary>
        /// Quantidade de desconto aplicado
        /// </summary>
        public int DescontoQtdAplicado { get { return _DescontoQtdAplicado; } }
        /// <summary>
        /// Hash de download do produto
        /// </summary>
        public string HashDownload { get { return _HashDownload; } }
        /// <summary>
        /// Prazo para download do produto
        /// </summary>
        public string DownloadDeadline { get { return _DownloadDeadline; } }
        /// <summary>
        /// Id da Nota Fiscal
        /// </summary>
        public long? IdOrderNF { get { return _IdOrderNF; } }
        /// <summary>
        /// Id do depósito
        /// </summary>
        public long? IdWarehouse { get { return _IdWarehouse; } }
        /// <summary>
        /// Qtd do produto em estoque no momento do pedido (gestão stock avançada requerido)
        /// </summary>
        public int QtdProdEmEstoque { get { return _QtdProdEmEstoque; } } 
        /// <summary>
        /// Qtd de produtos retornadas
        /// </summary>
        public int QtdProdutoRetornada { get { return _QtdProdutoRetornada; } }
        /// <summary>
        /// Qtd de produtos devolvidos (por reembolso)
        /// </summary>
        public int QtdProdutoDevolvida { get { return _QtdProdutoDevolvida; }}
        /// <summary>
        /// Porcentagem de desconto aplicado
        /// </summary>
        public decimal DescontoPercentual { get { return _DescontoPercentual; } }
        /// <summary>
        /// Montante do desconto aplicado
        /// </summary>
        public decimal DescontoMontante { get { return _DescontoMontante; } }
        /// <summary>
        /// Montante do desconto aplicado (impostos incl)
        /// </summary>
        public decimal DescontoMontanteImpostosIncl { get { return _DescontoMontanteImpostosIncl; } }
        /// <summary>
        /// Montante do desconto aplicado (impostos excl)
        /// </summary>
        public decimal DescontoMontanteImpostosExcl { get { return _DescontoMontanteImpostosExcl; } }
        /// <summary>
        /// Quantidade de produtos descontados
        /// </summary>
        public decimal QtdProdutoDesconto { get { return _QtdProdutoDesconto; } }
        /// <summary>
        /// UPC do produto
        /// </summary>
        public string ProdutoUPC { get { return _ProdutoUPC; } }
        /// <summary>
        /// Referência do produto com o fornecedor
        /// </summary>
        public string ReferenciaProdutoFornecedor { get { return _ReferenciaProdutoFornecedor; } }
        /// <summary>
        /// Peso do produto
        /// </summary>
        public decimal PesoProduto { get { return _PesoProduto; } }
        /// <summary>
        /// Método de cálculo de imposto a ser usado
        /// </summary>
        public int MetodoCalcImpostos { get { return _MetodoCalcImpostos; } }
        /// <summary>
        /// Id da regra de imposto a ser usada
        /// </summary>
        public int IdRegraImpostosGrupo { get { return _IdRegraImpostosGrupo; } }
        /// <summary>
        /// Ecotaxa do produto
        /// </summary>
        public decimal EcoTaxa { get { return _EcoTaxa; } }
        /// <summary>
        /// Alíquota de Ecotaxa do produto
        /// </summary>
        public decimal EcoTaxaAliq { get { return _EcoTaxaAliq; } }
        /// <summary>
        /// Indica o número de downloads restantes do produto
        /// </summary>
        public int DownloadNB { get { return _DownloadNB; } }
        /// <summary>
        /// Montante total do frete (impostos excl)
        /// </summary>
        public decimal TotalFreteImpExcl { get { return _TotalFreteImpExcl; } }
        /// <summary>
        /// Montante total do frete (impostos incl)
        /// </summary>
        public decimal TotalFreteImpIncl { get { return _TotalFreteImpIncl; } }
        /// <summary>
        /// Valor de compra do produto pelo fornecedor
        /// </summary>
        public decimal PrecoCompraFornecedor { get { return _PrecoCompraFornecedor; } }
        /// <summary>
        /// Preço de atacado original do produto
        /// </summary>
        public decimal PrecoOriginalAtacado { get { return _PrecoOriginalAtacado; } }

        #endregion

        #region "Métodos"

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="Api">API Prestashop</param>
        public UpPedidoDetalhe(string ApiUrl, string ApiToken, OrderDetailFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        /// <summary>
        /// Carrega os dados de uma entidade em campos
        /// </summary>
        /// <param name="Detalhe">Entidade</param>
        /// <returns>Indica se conseguiu carregar a entidade</returns>
        public override bool Load(order_detail Detalhe)
        {
            // On null the method returns false and leaves the fields unchanged, so a failed load
            // does not clear data from an earlier one.
            if (Detalhe != null)
            {
                // The cast from long? throws InvalidOperationException when id is null, so a
                // detail without an id fails here before any field is copied.
                _Id = (long)Detalhe.id;

                // These first fields are public settable properties, so callers can edit them
                // before GetAsEntity. The later ones go into private fields and can only come from
                // a load or a reset.
                IdLoja = Detalhe.id_shop;
                IdPedido = Detalhe.id_order;
                IdProduto = Detalhe.product_id;
                NomeProduto = Detalhe.product_name;
                Ean13Produto = Detalhe.product_ean13;
                ReferenciaProduto = Detalhe.product_reference;
                // The unit price and the tax-inclusive and tax-exclusive unit and total prices are
                // copied as they are and never recalculated. Changing QtdProduto does not update
                // any total.
                PrecoProduto = Detalhe.product_price;
                PrecoProdutoOriginal = Detalhe.original_product_price;
                QtdProduto = Detalhe.product_quantity;
                PrecoUnitImpExcl = Detalhe.unit_price_tax_excl;
                PrecoUnitImpIncl = Detalhe.unit_price_tax_incl;
                PrecoTotalImpExcl = Detalhe.total_price_tax_excl;
                PrecoTotalImpIncl = Detalhe.total_price_tax_incl;
                // The private fields that follow are read-only to callers. They go back unchanged
                // in GetAsEntity, so a round trip keeps the stock, refund and discount values the
                // shop sent.
                _IdOrderNF = Detalhe.id_order_invoice;
                _EcoTaxa = Detalhe.ecotax;
                _EcoTaxaAliq = Detalhe.ecotax_tax_rate;
                _GrupoDesconto = Detalhe.group_reduction;
                _HashDownload = Detalhe.download_hash;
                _IdAtributoProduto = Detalhe.product_attribute_id;
                _DescontoMontante = Detalhe.reduction_amount;
                _DescontoMontanteImpostosExcl = Detalhe.reduction_amount_tax_excl;
                _DescontoMontanteImpostosIncl = Detalhe.reduction_amount_tax_incl;
                _DescontoPercentual = Detalhe.reduction_percent;
                _DescontoQtdAplicado = Detalhe.discount_quantity_applied;
                _DownloadDeadline = Detalhe.download_deadline;
                _DownloadNB = Detalhe.download_nb;
                _IdRegraImpostosGrupo = Detalhe.id_tax_rules_group;
                _IdWarehouse = Detalhe.id_warehouse;
                _MetodoCalcImpostos = Detalhe.tax_computation_method;
                _PesoProduto = Detalhe.product_weight;
                _PrecoCompraFornecedor = Detalhe.purchase_supplier_price;
                _PrecoOriginalAtacado = Detalhe.original_wholesale_price;
                _ProdutoUPC = Detalhe.product_upc;
                _QtdProdEmEstoque = Detalhe.product_quantity_in_stock;
                _QtdProdReinjetada = Detalhe.product_quantity_reinjected;
                // The discount quantity is kept as decimal while the other quantities are int,
                // matching the record's field types.
                _QtdProdutoDesconto = Detalhe.product_quantity_discount;
                _QtdProdutoDevolvida = Detalhe.product_quantity_refunded;
                _QtdProdutoRetornada = Detalhe.product_quantity_return;
                _ReferenciaProdutoFornecedor = Detalhe.product_supplier_reference;
                _TotalFreteImpExcl = Detalhe.total_shipping_price_tax_excl;
                _TotalFreteImpIncl = Detalhe.total_shipping_price_tax_incl;
                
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
            // Resets to neutral values: 0 for numbers and for the nullable ids, and empty text for
            // strings. Nothing is left null, so GetAsEntity after a reset sends 0 or empty text
            // instead of omitting a field.
            _Id = 0;

            IdLoja = 0;
            IdPedido = 0;
            IdProduto = 0;
            NomeProduto = "";
            Ean13Produto = "";
            ReferenciaProduto = "";
            PrecoProduto = 0;
            PrecoProdutoOriginal = 0;
            QtdProduto = 0;
            PrecoUnitImpExcl = 0;
            PrecoUnitImpIncl = 0;
            PrecoTotalImpExcl = 0;
            PrecoTotalImpIncl = 0;
            _IdOrderNF = 0;
            _EcoTaxa = 0;
            _EcoTaxaAliq = 0;
            _GrupoDesconto = 0;
            _HashDownload = "";
            // The product attribute, invoice and warehouse ids become 0, not null, even though
            // their types allow null.
            _IdAtributoProduto = 0;
            _DescontoMontante = 0;
            _DescontoMontanteImpostosExcl = 0;
            _DescontoMontanteImpostosIncl = 0;
            _DescontoPercentual = 0;
            _DescontoQtdAplicado = 0;
            // The download deadline is reset to empty text, unlike the date fields in the carrier
            // and order classes, which use the zero date string.
            _DownloadDeadline = "";
            _DownloadNB = 0;
            _IdRegraImpostosGrupo = 0;
            _IdWarehouse = 0;
            _MetodoCalcImpostos = 0;
            _PesoProduto = 0;
            _PrecoCompraFornecedor = 0;
            _PrecoOriginalAtacado = 0;
            _ProdutoUPC = "";
            _QtdProdEmEstoque = 0;
            _QtdProdReinjetada = 0;
            _QtdProdutoDesconto = 0;
            _QtdProdutoDevolvida = 0;
            _QtdProdutoRetornada = 0;
            _ReferenciaProdutoFornecedor = "";
            _TotalFreteImpExcl = 0;
            _TotalFreteImpIncl = 0;
        }
        /// <summary>
        /// Retorna a entidade com base nos campos
        /// </summary>
        /// <returns></returns>
        protected override order_detail GetAsEntity()
        {
            // Builds a new record with every mapped field, both the settable ones and the
            // read-only ones. The order of assignments does not matter because each one is
            // independent.
            order_detail e = new order_detail();

            // Id comes from the base property that Load and the reset fill through _Id.
            e.id = Id;
            e.discount_quantity_applied = DescontoQtdAplicado;
            e.download_deadline = DownloadDeadline;
            e.download_hash = HashDownload;
            e.download_nb = DownloadNB;
            e.ecotax = EcoTaxa;
            e.ecotax_tax_rate = EcoTaxaAliq;
            e.group_reduction = GrupoDesconto;
            e.id_order = IdPedido;
            e.id_order_invoice = IdOrderNF;
            e.id_shop = IdLoja;
            e.id_tax_rules_group = IdRegraImpostosGrupo;
            e.id_warehouse = IdWarehouse;
            e.original_product_price = PrecoProdutoOriginal;
            e.original_wholesale_price = PrecoOriginalAtacado;
            e.product_attribute_id = IdAtributoProduto;
            e.product_ean13 = Ean13Produto;
            e.product_id = IdProduto;
            e.product_name = NomeProduto;
            e.product_price = PrecoProduto;
            // The quantity and price fields are sent exactly as held, with no check that total
            // equals unit price times quantity. For example, quantity 3 with unit price 10 and
            // total 25 goes out unchanged.
            e.product_quantity = QtdProduto;
            e.product_quantity_discount = QtdProdutoDesconto;
            e.product_quantity_in_stock = QtdProdEmEstoque;
            e.product_quantity_refunded = QtdProdutoDevolvida;
            e.product_quantity_reinjected = QtdProdReinjetada;
            e.product_quantity_return = QtdProdutoRetornada;
            e.product_reference = ReferenciaProduto;
            e.product_supplier_reference = ReferenciaProdutoFornecedor;
            e.product_upc = ProdutoUPC;
            e.product_weight = PesoProduto;
            e.purchase_supplier_price = PrecoCompraFornecedor;
            e.reduction_amount = DescontoMontante;
            e.reduction_amount_tax_excl = DescontoMontanteImpostosExcl;
            e.reduction_amount_tax_incl = DescontoMontanteImpostosIncl;
            e.reduction_percent = DescontoPercentual;
            e.tax_computation_method = MetodoCalcImpostos;
            e.total_price_tax_excl = PrecoTotalImpExcl;
            e.total_price_tax_incl = PrecoTotalImpIncl;
            e.total_shipping_price_tax_excl = TotalFreteImpExcl;
            e.total_shipping_price_tax_incl = TotalFreteImpIncl;
            e.unit_price_tax_excl = PrecoUnitImpExcl;
            e.unit_price_tax_incl = PrecoUnitImpIncl;

            return e;
        }
        #endregion
    }
}
