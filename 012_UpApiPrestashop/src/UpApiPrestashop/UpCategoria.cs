/*
 * Converts PrestaShop category records, as PrestaSharp models them, to and from a class with
 * Portuguese-named properties, and declares the matching list type. Load copies a fetched category
 * into the fields, InicializarPropriedades sets the values for a new category, and GetAsEntity
 * builds a category object from the current values. Position and the two dates sit in private
 * fields, so only Load and InicializarPropriedades change them. The pair derives from the
 * image-aware bases, and the localized texts pass through UpApiHelpers.Translate in both
 * directions.
 */
using System;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;
using System.Drawing;

namespace UpApiPrestashop
{
    /// <summary>
    /// Adds nothing of its own; URL, token and LoadData go unchanged to the image-aware list base.
    /// </summary>
    public class UpCategorias : UpListaEntidadeImg<category, UpCategoria>
    {
        #region "Construtores"
        public UpCategorias(string ApiUrl, string ApiToken, bool LoadData = false):base(ApiUrl,  ApiToken,  LoadData)
        {
        }
        #endregion
    }
    public class UpCategoria : UpEntidadeImg<category>
    {
        #region "Variaveis Privadas"
        private Int64 _Posicao;
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        #endregion

        #region "Construtores"
        public UpCategoria(string ApiUrl, string ApiToken, CategoryFactory Api = null) : base(ApiUrl, ApiToken, Api, true)
        {
        }
        #endregion

        #region "Propriedades"
        public Int64 Posicao
        {
            get {return _Posicao; }
        }
        public DateTime DataCriacao
        {
            get { return _DataCriacao; }
        }
        public DateTime DataAlteracao
        {
            get { return _DataAlteracao; }
        }
        public Int64 IdLoja{ get; set; }
        public Int64 IdCategoriaPai{ get; set; }
        public Boolean Ativo{ get; set; }
        public Boolean CategoriaRaiz{ get; set; }
        public String Nome{ get; set; }
        public String Descricao { get; set; }
        public String MetaTitulo { get; set; }
        public String MetaDescricao { get; set; }
        public String MetaPalavrasChave { get; set; }
        /// <summary>
        /// Each read calls GetImage and stores the result in _Imagem before returning it, so the
        /// getter reports what GetImage yields rather than the last value set.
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
        /// GetAsEntity passes this to Translate; neither Load nor InicializarPropriedades assigns
        /// it, so it stays 0 unless a caller sets it.
        /// </summary>
        public Int32 qtdLinguagem { get; set; }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// Returns false and changes nothing when the record is null; otherwise id and id_parent
        /// are read through Value, which throws if either is missing.
        /// </summary>
        public override Boolean Load(category Categoria)
        {
            if (Categoria != null)
            {
                _Id = Categoria.id.Value;
                IdLoja = Categoria.id_shop_default;
                _DataCriacao = UpApiHelpers.ConvertDateTime(Categoria.date_add, "yyyy-MM-dd HH:mm:ss");
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Categoria.date_upd, "yyyy-MM-dd HH:mm:ss");
                IdCategoriaPai = Categoria.id_parent.Value;
                Ativo = (Categoria.active == 1);
                CategoriaRaiz = (Categoria.is_root_category == 1);
                _Posicao = Categoria.position;
                // Load passes the fixed value 1 to Translate, while GetAsEntity passes
                // qtdLinguagem.
                Nome = UpApiHelpers.Translate(Categoria.name,1);
                Descricao = UpApiHelpers.Translate(Categoria.description, 1);
                MetaTitulo = UpApiHelpers.Translate(Categoria.meta_title, 1);
                MetaDescricao = UpApiHelpers.Translate(Categoria.meta_description, 1);
                MetaPalavrasChave = UpApiHelpers.Translate(Categoria.meta_keywords, 1);
                return true;
            }
            else
                return false;
        }
        protected override void InicializarPropriedades()
        {
            _Id = 0;
            IdLoja = 1;
            _DataCriacao = DateTime.MinValue;
            _DataAlteracao = DateTime.MinValue;
            IdCategoriaPai = 2;
            Ativo = true;
            CategoriaRaiz = false;
            _Posicao = 0;
            Nome = "";
            Descricao = "";
            MetaTitulo = "";
            MetaDescricao = "";
            MetaPalavrasChave = "";
        }
        /// <summary>
        /// The permalink is derived from Nome with Slugfy and stored as link_rewrite, so renaming a
        /// category also changes its link_rewrite the next time this runs.
        /// </summary>
        protected override category GetAsEntity()
        {
            category oCategoria = new category();
            var lcPermalinkTraduzido = UpApiHelpers.Slugfy(Nome);
            oCategoria.id = Id;
            oCategoria.id_shop_default = IdLoja;
            oCategoria.date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss");
            oCategoria.id_parent = IdCategoriaPai;
            oCategoria.active = (Ativo ? 1 : 0);
            oCategoria.is_root_category = (CategoriaRaiz ? 1 : 0);
            oCategoria.position = Posicao;
            oCategoria.name = UpApiHelpers.Translate(Nome, qtdLinguagem);
            // Line breaks in Descricao are converted to HTML before translation; Load does not
            // convert them back.
            oCategoria.description = UpApiHelpers.Translate(UpApiHelpers.ConvertLineBreakToHtml(Descricao), qtdLinguagem);
            oCategoria.meta_title = UpApiHelpers.Translate(MetaTitulo, qtdLinguagem);
            oCategoria.meta_description = UpApiHelpers.Translate(MetaDescricao, qtdLinguagem);
            oCategoria.meta_keywords = UpApiHelpers.Translate(MetaPalavrasChave, qtdLinguagem);
            oCategoria.link_rewrite = UpApiHelpers.Translate(lcPermalinkTraduzido, qtdLinguagem);
            return oCategoria;
        }

        #endregion

    }
}
