/*
 * Converts PrestaShop address records to and from a class with Portuguese-named properties, and
 * declares the matching list type. Load copies a fetched address into the fields,
 * InicializarPropriedades sets empty values for a new one, and GetAsEntity builds an address
 * object from the current values. Customer, country and state ids are kept as int, so Load
 * converts the record's nullable ids and GetAsEntity assigns them back. Manufacturer, supplier,
 * warehouse, deletion flag, dates, mobile phone, other and dni are private and pass from Load to
 * GetAsEntity unchanged.
 */
using System;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpEnderecos : UpListaEntidade<address, UpEndereco>
    {
        #region "Construtores"
        public UpEnderecos(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpEndereco : UpEntidade<address>
    {
        #region "Variaveis Privadas"
        private long? _IdManufacturer;
        private long? _IdSupplier;
        private long? _IdWareHouse;
        private Boolean _Deleted;
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        private String _PhoneMobile;
        private String _Other;
        private String _Dni;
        #endregion

        #region "Construtores"
        public UpEndereco(string ApiUrl, string ApiToken, AddressFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Propriedades"
        /// <summary>
        /// Held as int, while Load reads the record's nullable id and converts it; IdPais and
        /// IdEstado are handled the same way.
        /// </summary>
        public int IdCliente { get; set; }
        public string PrimeiroNome { get; set; }
        public string UltimoNome { get; set; }
        public string NomeFantasia { get; set; }
        public string ApelidoEndereco { get; set; }
        public string Endereco1 { get; set; }
        public string Endereco2 { get; set; }
        public string Numero { get; set; }
        public string CEP { get; set; }
        public string Telefone { get; set; }
        public string Cidade { get; set; }
        public int IdEstado{ get; set; }
        public int IdPais{ get; set; }
        public int Ativo{ get; set; }
        public long? IdManufacturer { get { return _IdManufacturer; } }
        public long? IdSupplier { get { return _IdSupplier; } }
        public long? IdWareHouse { get { return _IdWareHouse; } }
        public bool Deleted { get { return _Deleted; } }
        public DateTime DataCriacao { get { return _DataCriacao; } }
        public DateTime DataAlteracao { get { return _DataAlteracao; } }
        public String PhoneMobile { get { return _PhoneMobile; } }
        public String Other { get { return _Other; } }
        public String Dni { get { return _Dni; } }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// Returns false and changes nothing on a null record; otherwise the id and the customer,
        /// country and state ids must all be present, since each is read through a cast or Value
        /// that throws on null.
        /// </summary>
        public override Boolean Load(address Endereco)
        {
            if(Endereco != null)
            {
                _Id = (long)Endereco.id;
                // The nullable id goes through its string form into Int32.Parse, so a missing
                // value throws InvalidOperationException and one above Int32.MaxValue, such as
                // 3000000000, throws OverflowException.
                this.IdCliente = Int32.Parse(Endereco.id_customer.Value.ToString());
                this.IdPais = Int32.Parse(Endereco.id_country.Value.ToString());
                this.IdEstado = Int32.Parse(Endereco.id_state.Value.ToString());
                ApelidoEndereco = Endereco.alias;
                PrimeiroNome = Endereco.firstname;
                UltimoNome = Endereco.lastname;
                NomeFantasia = Endereco.company;
                // Numero is read from vat_number and written back to it in GetAsEntity.
                Numero = Endereco.vat_number;
                Endereco1 = Endereco.address1;
                Endereco2 = Endereco.address2;
                CEP = Endereco.postcode;
                Cidade = Endereco.city;
                Telefone = Endereco.phone;
                _IdManufacturer = Endereco.id_manufacturer;
                _IdSupplier = Endereco.id_supplier;
                _IdWareHouse = Endereco.id_warehouse;
                // The deletion flag goes through ConvertBool in both directions.
                _Deleted = UpApiHelpers.ConvertBool(Endereco.deleted);
                _DataCriacao = UpApiHelpers.ConvertDateTime(Endereco.date_add, "yyyy-MM-dd HH:mm:ss");
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Endereco.date_upd, "yyyy-MM-dd HH:mm:ss");
                _Other = Endereco.other;
                _PhoneMobile = Endereco.phone_mobile;
                _Dni = Endereco.dni;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Text fields start empty and ids at 0; the nullable manufacturer, supplier and warehouse
        /// ids are set to 0, not null.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0L;
            this.IdCliente = 0;
            this.IdPais = 0;
            this.IdEstado = 0;
            ApelidoEndereco = "";
            NomeFantasia = "";
             PrimeiroNome = "";
             UltimoNome = "";
             Numero = "";
             Endereco1 = "";
             Endereco2 = "";
             CEP = "";
             Cidade = "";
             Telefone = "";
             Ativo = 0;
            _IdManufacturer = 0;
            _IdSupplier = 0;
            _IdWareHouse = 0;
            _Deleted = false;
            _DataCriacao = DateTime.MinValue;
            _DataAlteracao = DateTime.MinValue;
            _Other = "";
            _PhoneMobile = "";
            _Dni = "";
        }
        /// <summary>
        /// Builds a new address from the current values, including the read-only fields, which
        /// still hold what Load or InicializarPropriedades set.
        /// </summary>
        protected override address GetAsEntity()
        {
            address oEndereco = new address();

            oEndereco.id = Id;
            oEndereco.deleted = UpApiHelpers.ConvertBool(this.Deleted);
            oEndereco.dni = Dni;
            oEndereco.phone_mobile = PhoneMobile;
            oEndereco.phone = Telefone;
            oEndereco.other = Other;
            oEndereco.city = Cidade;
            oEndereco.postcode = CEP;
            oEndereco.address1 = Endereco1;
            oEndereco.address2 = Endereco2;
            oEndereco.vat_number = Numero;
            oEndereco.firstname = PrimeiroNome;
            oEndereco.lastname = UltimoNome;
            oEndereco.company = NomeFantasia;
            oEndereco.alias = ApelidoEndereco;
            oEndereco.id_state = IdEstado;
            oEndereco.id_country = IdPais;
            oEndereco.id_warehouse = IdWareHouse;
            oEndereco.id_supplier = IdSupplier;
            oEndereco.id_manufacturer = IdManufacturer;
            oEndereco.id_customer = IdCliente;
            // Dates are formatted with the same yyyy-MM-dd HH:mm:ss pattern that Load parses.
            oEndereco.date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss");
            oEndereco.date_upd = UpApiHelpers.ConvertDateTime(DataAlteracao, "yyyy-MM-dd HH:mm:ss");
            return oEndereco;
        }
        #endregion

    }
}
