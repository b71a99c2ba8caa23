using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    /// <summary>
    /// Classe de detalhes de frete dos pedidos
    /// </summary>
    public class UpPedidoFretes : UpListaEntidade<order_carrier, UpPedidoFrete>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="LoadData">Indica se já executa auto o carregamento dos dados na construção da classe</param>
        public UpPedidoFretes(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
    }

    /// <summary>
    /// Classe de detalhes de frete do pedido
    /// </summary>
    public class UpPedidoFrete : UpEntidade<order_carrier>
    {

        #region "Campos Private"

        /// <summary>
        /// Order, carrier and invoice ids and the creation date are read-only. Only the weight,
        /// shipping costs and tracking number can be changed by callers before the record is sent
        /// back.
        /// </summary>
        private long? _id_order;
        private long? _id_carrier;
        private long? _id_order_invoice;
        private string _date_add;

        #endregion

        #region "Propriedades"

        /// <summary>
        /// ID da ordem
        /// </summary>
        public long? Id_order
        {
            get { return _id_order; }
        }
        /// <summary>
        /// ID da transportadora
        /// </summary>
        public long? Id_carrier
        {
            get { return _id_carrier; }
        }
        /// <summary>
        /// ID da fatura
        /// </summary>
        public long? Id_order_invoice
        {
            get { return _id_order_invoice; }
        }
        /// <summary>
        /// Peso total do transporte
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// Custo de envio, sem taxa de imposto
        /// </summary>
        public decimal Shipping_cost_tax_excl { get; set; }
        /// <summary>
        /// Custo de envio, com taxa de imposto
        /// </summary>
        public decimal Shipping_cost_tax_incl { get; set; }
        /// <summary>
        /// Número de rastreio da Order
        /// </summary>
        public string Tracking_number { get; set; }
        /// <summary>
        /// Data de criação
        /// </summary>
        public string Date_add { get { return _date_add; } }

        #endregion

        #region "Métodos"

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="Api">API Prestashop</param>
        public UpPedidoFrete(string ApiUrl, string ApiToken, OrderCarrierFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        /// <summary>
        /// Carrega os dados de uma entidade em campos
        /// </summary>
        /// <param name="FretePed">Entidade</param>
        /// <returns>Indica se conseguiu carregar a entidade</returns>
        public override bool Load(order_carrier FretePed)
        {
            // Returns false on null and keeps the current values.
            if (FretePed != null)
            {
                // The cast throws InvalidOperationException when the record id is null.
                _Id = (long)FretePed.id;

                _id_order = FretePed.id_order;
                _id_carrier = FretePed.id_carrier;
                _id_order_invoice = FretePed.id_order_invoice;
                Weight = FretePed.weight;
                Shipping_cost_tax_excl = FretePed.shipping_cost_tax_excl;
                Shipping_cost_tax_incl = FretePed.shipping_cost_tax_incl;
                Tracking_number = FretePed.tracking_number;
                _date_add = FretePed.date_add;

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
            // The ids are reset to 0 instead of null.
            _Id = 0;

            _id_order = 0;
            _id_carrier = 0;
            _id_order_invoice = 0;
            Weight = 0;
            Shipping_cost_tax_excl = 0;
            Shipping_cost_tax_incl = 0;
            Tracking_number = "";
            // The creation date is reset to the literal zero date string, and GetAsEntity sends
            // that text as date_add after a reset.
            _date_add = "0000-00-00 00:00:00";
        }
        /// <summary>
        /// Retorna a entidade com base nos campos
        /// </summary>
        /// <returns></returns>
        protected override order_carrier GetAsEntity()
        {
            // Builds a new carrier record from the current values, including the read-only ids and
            // the date kept from the load.
            order_carrier e = new order_carrier();

            e.id = Id;
            e.id_order = Id_order;
            e.id_carrier = Id_carrier;
            e.id_order_invoice = Id_order_invoice;
            e.weight = Weight;
            e.shipping_cost_tax_excl = Shipping_cost_tax_excl;
            e.shipping_cost_tax_incl = Shipping_cost_tax_incl;
            // The tracking number is sent as held. An empty string after a reset is sent as empty
            // text, not omitted.
            e.tracking_number = Tracking_number;
            e.date_add = Date_add;

            return e;
        }
        #endregion
    }
}
