/*
 * Converts PrestaShop stock_available records to and from a class and declares the matching list
 * type. Product, quantity and shop are public and writable. Product attribute, shop group,
 * depends-on-stock flag and out-of-stock value are private, so they pass from Load, or from the
 * defaults in InicializarPropriedades, into GetAsEntity unchanged.
 */
using System;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpEstoques : UpListaEntidade<stock_available, UpEstoque>
    {
        #region "Construtores"
        public UpEstoques(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpEstoque : UpEntidade<stock_available>
    {
        #region "Variaveis Privadas"
        private long _ProductAttribute;
        private long _IdShopGroup;
        private Boolean _DependsOnStock;
        private int _OutOfStock;
        private String _Location;
        #endregion

        #region "Propriedades"
        public long IdProduto { get; set; }
        public int Quantidade { get; set; }
        public long IdLoja { get; set; }
        #endregion

        #region "Construtores"
        public UpEstoque(string ApiUrl, string ApiToken, StockAvailableFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// Returns false on a null record; otherwise id, product, product attribute, shop and shop
        /// group are read through Value, so a record missing any of them throws.
        /// </summary>
        public override Boolean Load(stock_available Estoque)
        {
            if(Estoque!=null)
            {
                _Id = Estoque.id.Value;
                IdProduto = Estoque.id_product.Value;
                Quantidade = Estoque.quantity;
                _ProductAttribute = Estoque.id_product_attribute.Value;
                IdLoja = Estoque.id_shop.Value;
                _IdShopGroup = Estoque.id_shop_group.Value;
                // The flag is converted with ConvertBool here and back the same way in
                // GetAsEntity.
                _DependsOnStock = UpApiHelpers.ConvertBool(Estoque.depends_on_stock);
                _OutOfStock = Estoque.out_of_stock;
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void InicializarPropriedades()
        {
            _Id = 0L;
            IdProduto = 0L;
            Quantidade = 0;
            _ProductAttribute = 0L;
            // A new stock record defaults to shop 1 while its shop group starts at 0.
            IdLoja = 1L;
            _IdShopGroup = 0L;
            _DependsOnStock = false;
            _OutOfStock = 0;
            _Location = "";
        }
        /// <summary>
        /// Builds a new stock_available from the current values; the private fields supply
        /// attribute, shop group and stock flags.
        /// </summary>
        protected override stock_available GetAsEntity()
        {
            stock_available oStock = new stock_available();
            oStock.id = Id;
            oStock.id_product = IdProduto;
            oStock.id_product_attribute = _ProductAttribute;
            oStock.id_shop = IdLoja;
            oStock.id_shop_group = _IdShopGroup;
            oStock.quantity = Quantidade;
            oStock.depends_on_stock = UpApiHelpers.ConvertBool(_DependsOnStock);
            oStock.out_of_stock = _OutOfStock;
            return oStock;
        }
        #endregion

    }
}
