/*
 * Converts PrestaShop manufacturer records to and from a class with Portuguese-named properties
 * and declares the matching list type. Load copies id, active flag, name and both dates from a
 * fetched record. InicializarPropriedades sets an active, unnamed default, and GetAsEntity builds
 * a manufacturer object from the current values.
 */
using System;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpMarcas : UpListaEntidade<manufacturer, UpMarca>
    {
        #region "Construtores"
        public UpMarcas(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpMarca : UpEntidade<manufacturer>
    {
        #region "Variaveis Privadas"
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        #endregion

        #region "Propriedades"
        public string Nome { get; set; }
        public Boolean Ativo { get; set; }
        public DateTime DataCriacao { get { return _DataCriacao; } }
        public DateTime DataAlteracao { get { return _DataAlteracao; } }
        #endregion

        #region "Construtores"
        public UpMarca(string ApiUrl, string ApiToken, ManufacturerFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// The name is assigned as a plain string without Translate, unlike category and group
        /// names; the active flag goes through ConvertBool.
        /// </summary>
        protected override manufacturer GetAsEntity()
        {
            manufacturer oMarca = new manufacturer();
            oMarca.id = Id;
            oMarca.active = UpApiHelpers.ConvertBool(Ativo);
            oMarca.name = Nome;
            oMarca.date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss");
            return oMarca;
        }

        /// <summary>
        /// Dates start at DateTime.MinValue, which GetAsEntity passes to ConvertDateTime for
        /// date_add.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0L;
            Ativo = true;
            Nome = "";
            _DataCriacao = DateTime.MinValue;
            _DataAlteracao = DateTime.MinValue;
        }

        /// <summary>
        /// Returns false on a null record; otherwise id.Value throws if the record carries no id.
        /// Dates are parsed with the same pattern GetAsEntity formats with.
        /// </summary>
        public override bool Load(manufacturer Marca)
        {
            if(Marca != null)
            {
                _Id = Marca.id.Value;
                Ativo = UpApiHelpers.ConvertBool(Marca.active);
                Nome = Marca.name;
                _DataCriacao = UpApiHelpers.ConvertDateTime(Marca.date_add,"yyyy-MM-dd HH:mm:ss");
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Marca.date_upd, "yyyy-MM-dd HH:mm:ss");
                return true;
            }
            else
                return false;
        }
        #endregion

    }
}
