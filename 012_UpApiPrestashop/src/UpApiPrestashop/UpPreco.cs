/*
 * Wraps one PrestaShop specific_price record with settable properties for the shop, product,
 * currency, country, group and customer ids, the price, the starting quantity, the reduction and
 * the validity bounds. Load copies a fetched record into these properties. InicializarPropriedades
 * sets the values a new price starts from, and GetAsEntity builds the record to send from the
 * current values.
 */
using UpApiPrestashop;

namespace UpApiPrestashop
{
    public class UpPreco : UpEntidade<Bukimedia.PrestaSharp.Entities.specific_price>
    {


        #region Propriedades

        private int _id_cart;

        public int IdLoja { get; set; }

        public int IdProduto { get; set; }

        public int IdMoeda { get; set; }

        public int IdPais { get; set; }

        public int IdGrupo { get; set; }

        public int IdCliente { get; set; }

        public decimal PrecoVenda { get; set; }

        public int QtdInicial { get; set; }

        public decimal Desconto { get; set; }
        public string TipoDesconto { get; set; }
        public int DescontoImposto { get; set; }
        /// <summary>
        /// Validity bounds are plain strings, passed through unchanged in both directions; a new
        /// price uses the all-zero date text for both.
        /// </summary>
        public string DtIniVig { get; set; }
        public string DtFimVig { get; set; }

        #endregion

        public int id_cart { get { return _id_cart; } }

        private int _id_product_attribute;

        public int id_product_attribute { get { return _id_product_attribute; } }

        private int _id_shop_group;

        public int id_shop_group { get { return _id_shop_group; } }

        private int _id_specific_price_rule;

        public int id_specific_price_rule { get { return _id_specific_price_rule; } }




        public UpPreco(string ApiUrl, string ApiToken, Bukimedia.PrestaSharp.Factories.SpecificPriceFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {



        }

        /// <summary>
        /// Returns false for null. Every nullable id is read with .Value, so a record lacking any
        /// of them throws InvalidOperationException, and the ids are narrowed to int by explicit
        /// cast.
        /// </summary>
        public override bool Load(Bukimedia.PrestaSharp.Entities.specific_price Preco)
        {
            bool retorno = false;

            if (Preco != null)
            {

                _Id = Preco.id.Value;
                IdLoja = (int)Preco.id_shop.Value;
                IdProduto = (int)Preco.id_product.Value;
                IdMoeda = (int)Preco.id_currency.Value;
                IdPais = (int)Preco.id_country.Value;
                IdGrupo = (int)Preco.id_group.Value;
                IdCliente = (int)Preco.id_customer.Value;
                PrecoVenda = Preco.price;
                QtdInicial = Preco.from_quantity;
                Desconto = Preco.reduction;
                TipoDesconto = Preco.reduction_type;
                DescontoImposto = Preco.reduction_tax;
                DtIniVig = Preco.from;
                DtFimVig = Preco.to;

                retorno = true;

            }
            return retorno;
        }

        /// <summary>
        /// Start values for a new price: every id is 0, price 0, starting quantity 1, a reduction
        /// of 0 with type "amount", and reduction_tax taken from ConvertBool(false).
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0;
            IdLoja = 0;
            IdProduto = 0;
            IdMoeda = 0;
            IdPais = 0;
            IdGrupo = 0;
            IdCliente = 0;
            PrecoVenda = 0;
            QtdInicial = 1;
            Desconto = 0;
            TipoDesconto = "amount";
            DescontoImposto = UpApiHelpers.ConvertBool(false);
            DtIniVig = "0000-00-00 00:00:00";
            DtFimVig = "0000-00-00 00:00:00";


        }

        /// <summary>
        /// reduction_type and reduction_tax are sent from TipoDesconto and DescontoImposto,
        /// and id_cart is always 0.
        /// </summary>
        protected override Bukimedia.PrestaSharp.Entities.specific_price GetAsEntity()
        {


            // Each property goes back to the field Load read it from, so Load followed by
            // GetAsEntity returns the values that were read.
            Bukimedia.PrestaSharp.Entities.specific_price Preco = new Bukimedia.PrestaSharp.Entities.specific_price()
            {
                id = Id,
                id_cart = 0,
                id_shop = IdLoja,
                id_product = IdProduto,
                id_currency = IdMoeda,
                id_country = IdPais,
                id_group = IdGrupo,
                id_customer = IdCliente,
                price = PrecoVenda,
                from_quantity = QtdInicial,
                reduction = Desconto,
                reduction_type = TipoDesconto,
                reduction_tax = DescontoImposto,
                from = DtIniVig,
                to = DtFimVig
            };

            return Preco;
        }


    }
}
