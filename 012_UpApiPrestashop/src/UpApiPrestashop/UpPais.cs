/*
 * UpPais mirrors a PrestaSharp country entity as an object with read-only properties. Load copies
 * a country's fields into private fields, InicializarPropriedades resets them to zero or empty
 * defaults, and GetAsEntity builds a new country from the current values. Each of these three is
 * an override of UpEntidade<country>, so the base class decides when they run.
 */
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using System.Collections.Generic;

namespace UpApiPrestashop
{
    public class UpPais : UpEntidade<country>
    {
        private long? _IdZone;
        private long? _IdCurrency;
        private int? _CallPrefix;
        private string _IsoCode;
        private int _Active;
        private int _ContainsStates;
        private int _NeedIdentificationNumber;
        private int _NeedZipCode;
        private string _ZipCodeFormat;
        private int _DisplayTaxLabel;
        /// <summary>
        /// Load stores the entity's own list reference here, so the wrapper and that country share
        /// one list and changes through either are visible in both.
        /// </summary>
        private List<language> _NameLang;

        public long? IdZone
        {
            get { return _IdZone; }
        }
        public long? IdCurrency
        {
            get { return _IdCurrency; }
        }
        public int? CallPrefix
        {
            get { return _CallPrefix; }
        }
        public string IsoCode
        {
            get { return _IsoCode; }
        }
        public int Active
        {
            get { return _Active; }
        }
        public int ContainsStates
        {
            get { return _ContainsStates; }
        }
        public int NeedIdentificationNumber
        {
            get { return _NeedIdentificationNumber; }
        }
        public int NeedZipCode
        {
            get { return _NeedZipCode; }
        }
        public string ZipCodeFormat
        {
            get { return _ZipCodeFormat; }
        }
        public int DisplayTaxLabel
        {
            get { return _DisplayTaxLabel; }
        }
        public List<language> NameLang
        {
            get { return _NameLang; }
        }

        /// <summary>
        /// The optional factory is handed unchanged to the base constructor along with the URL and
        /// token.
        /// </summary>
        public UpPais(string ApiUrl, string ApiToken, CountryFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        public override bool Load(country Pais)
        {
            // A null country returns false and leaves every field as it was, so a failed load does
            // not clear earlier data.
            if (Pais != null)
            {
                // Reading id.Value requires a country whose id is set; a null id throws here
                // before any other field is copied.
                _Id = Pais.id.Value;
                _IdZone = Pais.id_zone;
                _IdCurrency = Pais.id_currency;
                _CallPrefix = Pais.call_prefix;
                _IsoCode = Pais.iso_code;
                _Active = Pais.active;
                _ContainsStates = Pais.contains_states;
                _NeedIdentificationNumber = Pais.need_identification_number;
                _NeedZipCode = Pais.need_zip_code;
                _ZipCodeFormat = Pais.zip_code_format;
                _DisplayTaxLabel = Pais.display_tax_label;
                _NameLang = Pais.name;

                return true;
            }
            else
            {
                return false;
            }
        }
        protected override void InicializarPropriedades()
        {
            // _Id belongs to the base class; resetting it here keeps Id in step with the other
            // defaults.
            _Id = 0;
            _IdZone = 0;
            _IdCurrency = 0;
            _CallPrefix = 0;
            _IsoCode = "";
            _Active = 0;
            _ContainsStates = 0;
            _NeedIdentificationNumber = 0;
            _NeedZipCode = 0;
            _ZipCodeFormat = "";
            _DisplayTaxLabel = 0;
            // Unlike the other fields, the name list defaults to null, so GetAsEntity on a reset
            // object gives a country whose name is null.
            _NameLang = null;

        }
        protected override country GetAsEntity()
        {
            country e = new country();

            // Id comes from the base class's property, while the other values come from this
            // class's getters.
            e.id = Id;
            e.id_zone = IdZone;
            e.id_currency = IdCurrency;
            e.call_prefix = CallPrefix;
            e.iso_code = IsoCode;
            e.active = Active;
            e.contains_states = ContainsStates;
            e.need_identification_number = NeedIdentificationNumber;
            e.need_zip_code = NeedZipCode;
            e.zip_code_format = ZipCodeFormat;
            e.display_tax_label = DisplayTaxLabel;
            e.name = NameLang;

            return e;
        }
    }
}
