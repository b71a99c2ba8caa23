/*
 * Maps a PrestaShop product to editable properties and back, with UpProdutos as the matching list
 * type. Load reads texts through Translate(..., 1) and ConvertLineBreakToText, flags through
 * ConvertBool, and dates with a fixed pattern. It keeps the non-default categories and the first
 * stock entry id in private fields. GetAsEntity reverses this: it writes texts through
 * ConvertLineBreakToHtml and Translate for qtdLinguagem, rebuilds the category set without repeats
 * and attaches one stock entry. InicializarPropriedades sets the values a new product starts from.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpProdutos : UpListaEntidadeImg<Bukimedia.PrestaSharp.Entities.product, UpProduto>
    {

        public UpProdutos(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
    }

    public class UpProduto : UpEntidadeImg<Bukimedia.PrestaSharp.Entities.product>
    {

        #region Propriedades
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        private long _IdEstoque;
        private long _PackStockType;
        private string _Type;
        private long _State;
        private string _Visibility;
        private string _RedirectType;
        private int _Low_stock_alert;
        private long? _Low_stock_threshold;
        /// <summary>
        /// Holds the categories other than the default one; it starts empty so GetAsEntity also
        /// works on a product that was never loaded.
        /// </summary>
        private List<Bukimedia.PrestaSharp.Entities.AuxEntities.category> _Categorias = new List<Bukimedia.PrestaSharp.Entities.AuxEntities.category>();

        public DateTime DataCriacao { get { return _DataCriacao; } }

        public DateTime DataAlteracao { get { return _DataAlteracao; } }

        public long IdEstoque { get { return _IdEstoque; } }

        public long IdMarca { get; set; }

        public long IdLoja { get; set; }

        public long QtdMinimaCompra { get; set; }

        public bool DisponivelParaCompra { get; set; }

        public long IdCategoria { get; set; }

        public long IdCategoriaInicio { get; set; }

        public bool EmPromocao { get; set; }

        public string Nome { get; set; }

        public string Referencia { get; set; }

        public string Detalhamento { get; set; }

        public string Descricao { get; set; }

        public decimal Preco { get; set; }

        public bool ExibirPreco { get; set; }

        public bool Ativo { get; set; }

        public string Ean13 { get; set; }

        public CondicaoProduto Condicao { get; set; }

        public bool ExibirCondicao { get; set; }

        public enum CondicaoProduto { Novo = 1, Usado = 2, Recondicionado = 3 };

        /// <summary>
        /// Each read calls GetImage and stores its result in _Imagem, replacing any value given
        /// through the setter.
        /// </summary>
        public Bitmap Imagem
        {
            get
            {
                _Imagem = GetImage();
                return _Imagem;

            }
            set
            {
                _Imagem = value;
            }

        }

        /// <summary>
        /// Passed to Translate for every text GetAsEntity writes; neither Load nor
        /// InicializarPropriedades sets it.
        /// </summary>
        public int qtdLinguagem { get; set; }


        #endregion

        public UpProduto(string ApiUrl, string ApiToken, Bukimedia.PrestaSharp.Factories.ProductFactory Api = null) : base(ApiUrl, ApiToken, Api, true) { }

        public override bool Load(Bukimedia.PrestaSharp.Entities.product Produto)
        {
            bool retorno = false;

            if (Produto != null)
            {
                // The id, manufacturer and default category are read with .Value, so a product
                // lacking any of them throws InvalidOperationException.
                _Id = Produto.id.Value;
                IdMarca = Produto.id_manufacturer.Value;
                Referencia = Produto.reference;
                Nome = UpApiHelpers.Translate(Produto.name, 1);
                Detalhamento = UpApiHelpers.ConvertLineBreakToText(
                    UpApiHelpers.Translate(Produto.description, 1));
                Descricao = UpApiHelpers.ConvertLineBreakToText(
                    UpApiHelpers.Translate(Produto.description_short, 1));
                _Type = Produto.type;
                IdLoja = Produto.id_shop_default;
                _State = Produto.state;
                QtdMinimaCompra = Produto.minimal_quantity;
                _RedirectType = Produto.redirect_type;
                DisponivelParaCompra = UpApiHelpers.ConvertBool(Produto.available_for_order);
                ExibirCondicao = UpApiHelpers.ConvertBool(Produto.show_condition);
                Condicao = UpApiHelpers.ConvertCondition(Produto.condition);
                ExibirPreco = UpApiHelpers.ConvertBool(Produto.show_price);
                _Visibility = Produto.visibility;
                Preco = Produto.price;
                EmPromocao = UpApiHelpers.ConvertBool(Produto.on_sale);
                // Active is read by comparing with 1, but it is written back through ConvertBool.
                Ativo = Produto.active == 1;
                Ean13 = Produto.ean13;
                IdCategoria = Produto.id_category_default.Value;
                _DataCriacao = UpApiHelpers.ConvertDateTime(Produto.date_add, "yyyy-MM-dd HH:mm:ss");
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Produto.date_upd, "yyyy-MM-dd HH:mm:ss");
                _PackStockType = Produto.pack_stock_type;
                _Low_stock_alert = Produto.low_stock_alert;
                _Low_stock_threshold = Produto.low_stock_threshold;
                // The association list is copied and then the default category is removed from the
                // copy. Changing IdCategoria before GetAsEntity therefore swaps the default
                // instead of keeping the old one as well. For example, categories 2, 5, 7 with
                // default 5 leave 2 and 7 here.
                _Categorias = new List<Bukimedia.PrestaSharp.Entities.AuxEntities.category>(Produto.associations.categories);
                _Categorias.RemoveAll(c => c.id == IdCategoria);


                // Only the first stock entry's id is kept; with no entries it stays 0.
                _IdEstoque = 0;

                if (Produto.associations.stock_availables.Count > 0)
                {
                    _IdEstoque = Produto.associations.stock_availables[0].id;
                }


                retorno = true;

            }

            return retorno;


        }

        /// <summary>
        /// Start values for a new product. Both category ids start at 2, so GetAsEntity adds that
        /// category just once, and IdCategoriaInicio keeps this value because Load never sets it.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0;
            IdMarca = 0;
            Referencia = "";
            Nome = "";
            Detalhamento = "";
            Descricao = "";
            _Type = "simple";
            IdLoja = 1;
            _State = 1;
            QtdMinimaCompra = 1;
            _RedirectType = "404";
            DisponivelParaCompra = true;
            ExibirCondicao = false;
            Condicao = CondicaoProduto.Novo;
            ExibirPreco = true;
            _Visibility = "both";
            Preco = 0;
            EmPromocao = false;
            Ativo = true;
            Ean13 = "";
            IdCategoria = 2;
            IdCategoriaInicio = 2;
            _DataCriacao = DateTime.MinValue;
            _DataAlteracao = DateTime.MinValue;
            _PackStockType = 3;
            _Low_stock_alert = 0;
            _Low_stock_threshold = 0;
            _Categorias = new List<Bukimedia.PrestaSharp.Entities.AuxEntities.category>();

            _IdEstoque = 0;
        }

        protected override Bukimedia.PrestaSharp.Entities.product GetAsEntity()
        {
            // The local Nome hides the property: the slug goes to link_rewrite, while name is
            // built from this.Nome.
            string Nome = UpApiHelpers.Slugfy(this.Nome);


            Bukimedia.PrestaSharp.Entities.product Produto = new Bukimedia.PrestaSharp.Entities.product();

            Produto.id = Id;
            Produto.id_manufacturer = IdMarca;
            Produto.reference = Referencia;
            Produto.name = UpApiHelpers.Translate(this.Nome, qtdLinguagem);
            Produto.description = UpApiHelpers.Translate(UpApiHelpers.ConvertLineBreakToHtml(Detalhamento), qtdLinguagem);
            Produto.description_short = UpApiHelpers.Translate(UpApiHelpers.ConvertLineBreakToHtml(Descricao), qtdLinguagem);
            Produto.type = _Type;
            Produto.id_shop_default = IdLoja;
            Produto.state = _State;
            Produto.minimal_quantity = QtdMinimaCompra;
            Produto.redirect_type = _RedirectType;
            Produto.available_for_order = UpApiHelpers.ConvertBool(DisponivelParaCompra);
            Produto.show_condition = UpApiHelpers.ConvertBool(ExibirCondicao);
            Produto.condition = UpApiHelpers.ConvertCondition(Condicao);
            Produto.show_price = UpApiHelpers.ConvertBool(ExibirPreco);
            Produto.visibility = _Visibility;
            Produto.price = Preco;
            Produto.on_sale = UpApiHelpers.ConvertBool(EmPromocao);
            Produto.active = UpApiHelpers.ConvertBool(Ativo);
            Produto.ean13 = Ean13;
            Produto.id_category_default = IdCategoria;
            // Only the creation date is written; DataAlteracao has no counterpart in the built
            // entity.
            Produto.date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss");
            Produto.pack_stock_type = _PackStockType;
            Produto.low_stock_alert = _Low_stock_alert;
            Produto.low_stock_threshold = _Low_stock_threshold;


            // Adds the loaded categories, IdCategoriaInicio and IdCategoria, each category once.
            foreach (Bukimedia.PrestaSharp.Entities.AuxEntities.category Categoria in _Categorias)
            {
                AdicionarCategoria(Produto, Categoria.id);
            }
            // Continuing the Load example with IdCategoriaInicio 2: 2 and 7 come from _Categorias,
            // 2 is then skipped as already present, and 5 is added last, giving 2, 7, 5.
            AdicionarCategoria(Produto, IdCategoriaInicio);
            AdicionarCategoria(Produto, IdCategoria);
            Produto.link_rewrite = UpApiHelpers.Translate(Nome, qtdLinguagem);

            // One stock entry is always attached. It carries the stored id only when one was
            // loaded; otherwise its id keeps the default the stock_available constructor gives it.
            Bukimedia.PrestaSharp.Entities.AuxEntities.stock_available StockAvailable = new Bukimedia.PrestaSharp.Entities.AuxEntities.stock_available();
            if (IdEstoque > 0)
            {
                StockAvailable.id = IdEstoque;
            }
            Produto.associations.stock_availables.Add(StockAvailable);

            return Produto;
        }

        /// <summary>
        /// Linear check over the categories already on the product; an id that is already there is
        /// ignored.
        /// </summary>
        private static void AdicionarCategoria(Bukimedia.PrestaSharp.Entities.product Produto, long IdCat)
        {
            foreach (Bukimedia.PrestaSharp.Entities.AuxEntities.category Categoria in Produto.associations.categories)
            {
                if (Categoria.id == IdCat)
                {
                    return;
                }
            }
            Produto.associations.categories.Add(new Bukimedia.PrestaSharp.Entities.AuxEntities.category(IdCat));
        }

    }
}
