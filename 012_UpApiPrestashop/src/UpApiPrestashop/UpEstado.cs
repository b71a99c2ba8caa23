/*
 * Converts PrestaShop state records to and from a class and declares the matching list type. All
 * values sit in private fields behind getters. Only Load, which copies a fetched state, and
 * InicializarPropriedades, which resets the values to zero or empty strings, change them.
 * GetAsEntity writes the same values back into a new state object.
 */
using System;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpEstados : UpListaEntidade<state, UpEstado>
    {
        #region "Construtores"
        public UpEstados(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpEstado : UpEntidade<state>
    {
        #region "Variaveis Privadas"
        /// <summary>
        /// These null initializers are replaced whenever InicializarPropriedades runs, which sets
        /// zero ids and empty strings instead.
        /// </summary>
        private long? _IdZone = null;
        private long? _IdCountry = null;
        private string _IsoCode = null;
        private string _Name = null;
        private int _Active = 0;
        #endregion

        #region "Propriedades"
        public long? IdZone { get { return _IdZone; } }
        public long? IdCountry { get { return _IdCountry; } }
        public string IsoCode { get { return _IsoCode; } }
        public string Name { get { return _Name; } }
        public int Active { get { return _Active; } }
        #endregion

        #region "Construtores"
        public UpEstado(string ApiUrl, string ApiToken, StateFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// Returns false on a null record; otherwise id.Value throws if the record has no id.
        /// </summary>
        public override Boolean Load(state Estado)
        {
            if (Estado != null)
            {
                _Id = Estado.id.Value;
                _IdCountry = Estado.id_country;
                _IdZone = Estado.id_zone;
                _IsoCode = Estado.iso_code;
                _Name = Estado.name;
                _Active = Estado.active;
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
            _IdCountry = 0L;
            _IdZone = 0L;
            _IsoCode = "";
            _Name = "";
            _Active = 0;
        }
        protected override state GetAsEntity()
        {
            state oEstado = new state();
            oEstado.id = Id;
            // The active value is copied as an int in both directions, without ConvertBool.
            oEstado.active = _Active;
            oEstado.id_country = _IdCountry;
            oEstado.id_zone = _IdZone;
            oEstado.iso_code = _IsoCode;
            oEstado.name = _Name;
            return oEstado;
        }
        #endregion

    }
}
