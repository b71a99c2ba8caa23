/*
 * Converts PrestaShop customer records to and from a class with Portuguese-named properties, and
 * declares the matching list type. Load copies a fetched customer and keeps its group associations
 * minus the default group. InicializarPropriedades sets the values for a new customer, including
 * the password from GeraSenhaRandomica. GetAsEntity rebuilds a customer object from the current
 * values. Many record fields, such as password, secure key and dates, are only readable from
 * outside, so they pass from Load or the defaults into GetAsEntity unchanged. GetAsEntity also
 * rebuilds the group associations from padding groups, the default group and the stored
 * associations.
 */
using System;
using System.Linq;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    /// <summary>
    /// Adds nothing of its own; URL, token and LoadData go unchanged to the list base.
    /// </summary>
    public class UpClientes : UpListaEntidade<customer, UpCliente>
    {
        #region "Construtores"
        public UpClientes(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
    public class UpCliente : UpEntidade<customer>
    {
        #region "Variaveis Privadas"
        private long? _IdLinguagem;
        private DateTime _DataCriacao;
        private DateTime _DataAlteracao;
        private String _Senha;
        private String _ChaveSegura;
        private String _WebSite;
        private String _Siret;
        private String _Ape;
        private String _Ip_registration_newsletter;
        private decimal _Outstanding_allow_amount;
        /// <summary>
        /// Public, unlike most fields here, so callers can assign it directly although
        /// Max_payment_days has only a getter; the same holds for _Id_risk and _Id_shop_group.
        /// </summary>
        public Int64 _Max_payment_days;
        private String _Note;
        private Int32 _Optin;
        public Int64? _Id_risk;
        public Int64? _Id_shop_group;
        private Int32 _Is_guest;
        private Int32 _Show_public_prices;
        private String _Newsletter_date_add;
        private String _Last_passwd_gen;
        #endregion

        #region "Construtores"
        public UpCliente(string ApiUrl, string ApiToken, CustomerFactory Api = null) : base(ApiUrl, ApiToken, Api)
        {
        }
        #endregion

        #region "Propriedades"
        public Int32 IdLoja { get; set; }
        public string Nome { get; set; }
        public string Sobrenome { get; set; }
        public string Email { get; set; }
        public int Genero { get; set; }
        public Boolean Deletado { get; set; }
        public Boolean Ativo { get; set; }
        /// <summary>
        /// Nullable; Load copies it as is, and GetAsEntity adds it as a group only when it exceeds
        /// 3.
        /// </summary>
        public long? IdGrupoDefault { get; set; }
        public Boolean NewsLetter { get; set; }
        public string Empresa { get; set; }
        public string DtNascimento { get; set; }
        /// <summary>
        /// Holds the group associations read by Load; GetAsEntity adds these groups to the ones it
        /// builds from IdGrupoDefault.
        /// </summary>
        public AssociationsCustomer Associations { get; set; }
        public long? IdLinguagem 
        {
            get { return _IdLinguagem; } 
        }
        public DateTime DataCriacao 
        { 
            get { return _DataCriacao; } 
        }
        public DateTime DataAlteracao
        {
            get { return _DataAlteracao; }
        }
        public String Senha 
        {
            get { return _Senha; }
        }
        public String ChaveSegura
        {
            get { return _ChaveSegura; }
        }
        public String WebSite
        {
            get { return _WebSite; }
        }
        public String Siret
        {
            get { return _Siret; }
        }
        public String Ape
        {
            get { return _Ape; }
        }
        public String Ip_registration_newsletter
        {
            get { return _Ip_registration_newsletter; }
        }
        public decimal Outstanding_allow_amount
        {
            get { return _Outstanding_allow_amount; }
        }
        public Int64 Max_payment_days
        {
            get { return _Max_payment_days; }
        }
        public String Note
        {
            get { return _Note; }
        }
        public Int32 Optin
        {
            get { return _Optin; }
        }
        public Int64? Id_risk
        {
            get { return _Id_risk; }
        }
        public Int64? Id_shop_group
        {
            get { return _Id_shop_group; }
        }
        public Int32 Is_guest
        {
            get { return _Is_guest; }
        }
        public Int32 Show_public_prices
        {
            get { return _Show_public_prices; }
        }
        public String Newsletter_date_add
        {
            get { return _Newsletter_date_add; }
        }
        public String Last_passwd_gen
        {
            get { return _Last_passwd_gen; }
        }
        #endregion

        #region "Métodos Sobrepostos"
        /// <summary>
        /// Returns false on null input. Ativo is read from the record's active flag.
        /// </summary>
        public override Boolean Load(customer Cliente)
        {
            if (Cliente !=null)
            {
                // Value throws if the record has no id, so Load needs a record that carries one.
                _Id = Cliente.id.Value;
                Nome = Cliente.firstname;
                Sobrenome = Cliente.lastname;
                // The record's flag fields go through ConvertBool here and are converted back the
                // same way in GetAsEntity.
                Deletado = UpApiHelpers.ConvertBool(Cliente.deleted);
                Ativo = UpApiHelpers.ConvertBool(Cliente.active);
                DtNascimento = Cliente.birthday;
                Email = Cliente.email;
                Empresa = Cliente.company;
                Genero = (int)Cliente.id_gender;
                IdGrupoDefault = Cliente.id_default_group;
                IdLoja = (int) Cliente.id_shop;
                NewsLetter = UpApiHelpers.ConvertBool(Cliente.newsletter);
                // Both dates are parsed with the pattern yyyy-MM-dd HH:mm:ss and formatted back
                // with the same pattern in GetAsEntity.
                _DataAlteracao = UpApiHelpers.ConvertDateTime(Cliente.date_upd, "yyyy-MM-dd HH:mm:ss");
                _DataCriacao = UpApiHelpers.ConvertDateTime(Cliente.date_add, "yyyy-MM-dd HH:mm:ss");
                _IdLinguagem = Cliente.id_lang;
                // The stored password value is kept as read and written back unchanged by
                // GetAsEntity.
                _Senha = Cliente.passwd;
                this.Associations = Cliente.associations;
                // The null-conditional chain skips this when associations or their group list are
                // null. Example: default group 3 with groups 3 and 4 leaves only 4 here, and
                // GetAsEntity then yields 1, 2, 3, 4.
                Associations?.groups?.RemoveAll(g => g.id == Cliente.id_default_group);
                _ChaveSegura = Cliente.secure_key;
                _Ape = Cliente.ape;
                _Id_risk = Cliente.id_risk;
                _Id_shop_group = Cliente.id_shop_group;
                _Ip_registration_newsletter = Cliente.ip_registration_newsletter;
                _Is_guest = Cliente.is_guest;
                _Last_passwd_gen = Cliente.last_passwd_gen;
                _Max_payment_days = Cliente.max_payment_days;
                _Newsletter_date_add = Cliente.newsletter_date_add;
                _Note = Cliente.note;
                _Optin = Cliente.optin;
                _Outstanding_allow_amount = Cliente.outstanding_allow_amount;
                _Show_public_prices = Cliente.show_public_prices;
                _Siret = Cliente.siret;
                _WebSite = Cliente.website;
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
            IdLoja = 1;
            Nome = "";
            Sobrenome = "";
            Email = "";
            Genero = 2;
            Deletado = false;
            Ativo = true;
            // Group 3 lies within ids 1 to 3 that GetAsEntity pads in from an empty list, so a new
            // customer gets no extra default-group entry.
            IdGrupoDefault = 3;
            NewsLetter = false;
            Empresa = "";
            DtNascimento = "" ;
            _IdLinguagem = 1;
            _DataCriacao = DateTime.MinValue;
            _DataAlteracao = DateTime.MinValue;
            // GeraSenhaRandomica is called on each run, so the initial password comes from it
            // rather than from a constant.
            _Senha = UpApiHelpers.GeraSenhaRandomica();
            _Ape = "";
            _ChaveSegura = "";
            _Id_risk = 1;
            _Id_shop_group = 1;
            _Ip_registration_newsletter = "";
            _Is_guest = 0;
            _Last_passwd_gen = "";
            _Max_payment_days = 0;
            _Newsletter_date_add = "";
            _Note = "";
            _Optin = 0;
            _Outstanding_allow_amount = 0;
            _Show_public_prices = 0;
            _Siret = "";
            _WebSite = "";
        }
        /// <summary>
        /// Builds a new customer from the current values; secure key, password and dates come from
        /// the read-only properties, so they hold whatever Load or InicializarPropriedades set.
        /// </summary>
        protected override customer GetAsEntity()
        {
            customer oCliente = new customer();
            String lcPermalinkTraduzido = UpApiHelpers.Slugfy("");

            oCliente.id = Id;
            oCliente.id_shop = IdLoja;
            oCliente.firstname = Nome;
            oCliente.lastname = Sobrenome;
            oCliente.email = Email;
            oCliente.id_gender = Genero;
            oCliente.deleted = UpApiHelpers.ConvertBool(Deletado);
            oCliente.active = UpApiHelpers.ConvertBool(Ativo);
            oCliente.id_default_group = IdGrupoDefault;
            oCliente.id_lang = IdLinguagem;
            oCliente.newsletter = UpApiHelpers.ConvertBool(NewsLetter);
            oCliente.company = Empresa;
            oCliente.birthday = DtNascimento;
            oCliente.passwd = Senha;
            oCliente.date_add = UpApiHelpers.ConvertDateTime(DataCriacao, "yyyy-MM-dd HH:mm:ss");
            oCliente.ape = Ape;
            oCliente.date_upd = UpApiHelpers.ConvertDateTime(DataAlteracao, "yyyy-MM-dd HH:mm:ss");
            oCliente.id_risk = Id_risk;
            oCliente.id_shop_group = Id_shop_group;
            oCliente.ip_registration_newsletter = Ip_registration_newsletter;
            oCliente.is_guest = Is_guest;
            oCliente.last_passwd_gen = Last_passwd_gen;
            oCliente.max_payment_days = Max_payment_days;
            oCliente.newsletter_date_add = Newsletter_date_add;
            oCliente.note = Note;
            oCliente.optin = Optin;
            oCliente.outstanding_allow_amount = Outstanding_allow_amount;
            oCliente.secure_key = ChaveSegura;
            oCliente.show_public_prices = Show_public_prices;
            oCliente.siret = Siret;
            oCliente.website = WebSite;

            // Starts a new group set instead of reusing Associations, so the groups are rebuilt on
            // every call.
            AssociationsCustomer lcGrupo = new AssociationsCustomer();

            // Pads the list to three entries, each id being the count before adding plus one, so
            // an empty list yields ids 1, 2 and 3.
            while (lcGrupo.groups.Count < 3)
            {
                Bukimedia.PrestaSharp.Entities.AuxEntities.group loNovoGrupo = new Bukimedia.PrestaSharp.Entities.AuxEntities.group(); 
                loNovoGrupo.id = lcGrupo.groups.Count + 1;
                lcGrupo.groups.Add(loNovoGrupo);			
            }

            // A null IdGrupoDefault makes the comparison false, and ids up to 3 are already
            // present, so only a default above 3 adds an entry; for example 5 gives 1, 2, 3, 5.
            if (IdGrupoDefault > 3)
            {
                Bukimedia.PrestaSharp.Entities.AuxEntities.group loNovoGrupo = new Bukimedia.PrestaSharp.Entities.AuxEntities.group(); 
                loNovoGrupo.id = (long)IdGrupoDefault;
                lcGrupo.groups.Add(loNovoGrupo);
            }
            
            // Stored associations are merged in by id, skipping any already present; with default
            // 5 and stored groups 2 and 7 the result is 1, 2, 3, 5, 7.
            if (Associations != null && Associations.groups != null)
            {
                foreach (Bukimedia.PrestaSharp.Entities.AuxEntities.group loAssoc in Associations.groups)
                {
                    if (!lcGrupo.groups.Any(g => g.id == loAssoc.id))
                        lcGrupo.groups.Add(loAssoc);
                }
            }

            // The merged list becomes the record's association data, while the Associations
            // property itself is left as it was.
            oCliente.associations = lcGrupo;
            
            return oCliente;
        }
        #endregion

    }
}
