/*
 * Converts PrestaShop group records to and from a class and declares the matching list type. Load
 * copies a fetched group and maps its price display method to the nested TipoExibicaoPrecos enum.
 * InicializarPropriedades sets defaults for a new group, and GetAsEntity builds a group object,
 * mapping the enum back.
 */
using System;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpGrupos : UpListaEntidade<group, UpGrupo>
    {
        #region "Construtores"
        public UpGrupos(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpGrupo : UpEntidade<group>
    {
        #region "Variaveis Privadas"
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        #endregion

        #region "Propriedades"
        public string Nome { get; set; }
        public decimal Desconto { get; set; }
        public Boolean MostrarPrecos { get; set; }
        public TipoExibicaoPrecos TipoPreco { get; set; }
        public Int32 qtdLinguagem { get; set; }
        /// <summary>
        /// The underlying values are 0 and 1; UpApiHelpers.ConvertPriceType maps between them and
        /// the record's price display method in both directions.
        /// </summary>
        public enum TipoExibicaoPrecos : int 
        { 
            PrecoComImpostos = 0, 
            PrecoSemImpostos = 1 
        }
        public DateTime DataCriacao { get { return _DataCriacao; } }
        public DateTime DataAlteracao { get { return _DataAlteracao; } }
        #endregion

        #region "Construtores"
        public UpGrupo(string ApiUrl, string ApiToken, GroupFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Métodos Sobrepostos"
        public override Boolean Load(group Grupo)
        {
            if (Grupo != null)
            {
                _Id = Grupo.id.Value;
                // Load passes the fixed value 1 to Translate, while GetAsEntity passes
                // qtdLinguagem, which nothing here assigns.
                Nome = UpApiHelpers.Translate(Grupo.name,1);
                Desconto = Grupo.reduction;
                TipoPreco = UpApiHelpers.ConvertPriceType(Grupo.price_display_method);
                MostrarPrecos = UpApiHelpers.ConvertBool(Grupo.show_prices);
                _DataCriacao = UpApiHelpers.ConvertDateTime(Grupo.date_add, "yyyy-MM-dd HH:mm:ss");
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Grupo.date_upd, "yyyy-MM-dd HH:mm:ss");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The dates are not assigned here; as fields they start at default(DateTime), equal to
        /// DateTime.MinValue, until Load sets them.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0L;
            Nome = "";
            Desconto = Decimal.Zero;
            // A new group starts with PrecoComImpostos, a zero reduction and MostrarPrecos true.
            TipoPreco = TipoExibicaoPrecos.PrecoComImpostos;
            MostrarPrecos = true;
        }
        /// <summary>
        /// Builds the group in one object initializer from the current values, converting
        /// MostrarPrecos with ConvertBool and TipoPreco with ConvertPriceType.
        /// </summary>
        protected override group GetAsEntity()
        {
            group oGrupo = new group()
            {
                id = Id,
                name =  UpApiHelpers.Translate(Nome, qtdLinguagem),
                reduction = Desconto,
                price_display_method = UpApiHelpers.ConvertPriceType(TipoPreco),
                show_prices = UpApiHelpers.ConvertBool(MostrarPrecos),
                date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss")
            };

            return oGrupo;
        }
        #endregion

    }
}
