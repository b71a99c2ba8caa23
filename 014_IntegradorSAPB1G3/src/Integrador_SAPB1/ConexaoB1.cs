/*
 * Builds and owns a single SAP Business One DI API company connection. Connection settings come
 * from a PDAsConfig object and the connection is made as soon as the object is created.
 * Configuration strings are mapped to local enums, and those enums are cast by number into the DI
 * API enums. Connection failures are written to the Windows event log and rethrown as a wrapped
 * exception. Dispose disconnects only when the stored connect result marks success, so callers
 * should use it in a using block after a successful construction.
 */
using System;
using Integrador_SAPB1;
using BrireZa.Sistema;

namespace Integrador_SAPB1
{
    /// <summary>
    /// Creating an instance opens the connection, so a constructed object normally already holds a
    /// connected Company.
    /// </summary>
    public class ConexaoB1 : IDisposable
    {
        /// <summary>
        /// These values are cast straight to SAPbobsCOM.BoSuppLangs. Each number must therefore
        /// keep the value the DI API uses for that language, or the wrong language is sent.
        /// </summary>
        public enum LanguageB1
        {
            Arabic = 32,
            Chinese = 15,
            Czech_Cz = 26,
            Danish = 11,
            Dutch = 16,
            English = 3,
            English_Cy = 21,
            English_Gb = 8,
            English_Sg = 6,
            Finnish = 17,
            French = 22,
            German = 9,
            Greek = 18,
            Hebrew = 1,
            Hungarian = 14,
            Italian = 13,
            Japanese_Jp = 30,
            Korean_Kr = 28,
            Norwegian = 12,
            Polish = 5,
            Portuguese = 19,
            Portuguese_Br = 29,
            Russian = 24,
            Serbian = 10,
            Slovak_Sk = 27,
            Spanish = 23,
            Spanish_Ar = 2,
            Spanish_La = 25,
            Spanish_Pa = 7,
            Swedish = 20,
            TrdtnlChinese_Hk = 35,
            Turkish_Tr = 31,
        }
        /// <summary>
        /// These values are cast by number to SAPbobsCOM.BoDataServerTypes. For example, HANA = 9
        /// is passed to the DI API as the integer 9.
        /// </summary>
        public enum SQLServerType
        {
            MSSQL = 1,
            MSSQL2005 = 4,
            MSSQL2008 = 6,
            MSSQL2012 = 7,
            MSSQL2014 = 8,
            HANA = 9,
        }

        private String _ServerSQLB1;
        public String ServerSQLB1
        {
            get { return _ServerSQLB1; }
            set { _ServerSQLB1 = value; }
        }

        private LanguageB1 _Language;
        public LanguageB1 Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        private SQLServerType _SQLServerType;
        public SQLServerType SQLServerType1
        {
            get { return _SQLServerType; }
            set { _SQLServerType = value; }
        }

        private String _DbUserName;
        public String DbUserName
        {
            get { return _DbUserName; }
            set { _DbUserName = value; }
        }

        private String _DbPassword;
        public String DbPassword
        {
            get { return _DbPassword; }
            set { _DbPassword = value; }
        }

        private String _CompanyDB;
        public String CompanyDB
        {
            get { return _CompanyDB; }
            set { _CompanyDB = value; }
        }

        private String _UserNameB1;
        public String UserNameB1
        {
            get { return _UserNameB1; }
            set { _UserNameB1 = value; }
        }

        private String _UserPasswordB1;
        public String UserPasswordB1
        {
            get { return _UserPasswordB1; }
            set { _UserPasswordB1 = value; }
        }

        private String _LicenseServerB1;
        public String LicenseServerB1
        {
            get { return _LicenseServerB1; }
            set { _LicenseServerB1 = value; }
        }

        /// <summary>
        /// This is the live DI API handle. It has a public setter, so replacing it changes which
        /// object Dispose disconnects.
        /// </summary>
        private SAPbobsCOM.Company _Company;
        public SAPbobsCOM.Company Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        /// <summary>
        /// This holds the raw result of Company.Connect. Dispose reads it to decide whether to
        /// disconnect, and the public setter can change that decision.
        /// </summary>
        private int _con;
        public int Con
        {
            get { return _con; }
            set { _con = value; }
        }

        public ConexaoB1()
        {
            try
            {
                // Fills every connection field from configuration before Company is built. Without
                // this step, the assignments below would copy nulls and default enum values.
                _SetaDadosConexaoDIAPI();

                _Company = new SAPbobsCOM.Company();
                _Company.Server = _ServerSQLB1;
                // The local enum is reinterpreted as the DI API enum through its underlying
                // integer. For example, Portuguese_Br (29) becomes the DI API language value 29.
                _Company.language = (SAPbobsCOM.BoSuppLangs)_Language;
                _Company.DbServerType = (SAPbobsCOM.BoDataServerTypes)_SQLServerType;
                // Turning off trusted authentication makes the DI API use the DbUserName and
                // DbPassword set on the next two lines.
                _Company.UseTrusted = false;
                _Company.DbUserName = _DbUserName;
                _Company.DbPassword = _DbPassword;
                _Company.CompanyDB = _CompanyDB;
                _Company.UserName = _UserNameB1;
                _Company.Password = _UserPasswordB1;
                _Company.LicenseServer = _LicenseServerB1;
                // The code treats any nonzero result as a failed connection. The value is kept in
                // _con even on failure, so Dispose can later skip the disconnect.
                _con = _Company.Connect();

                // Turns a failed connect into an exception that carries the DI API's last error
                // text. The catch below then logs it and rethrows it.
                if (_con != 0) throw (new Exception("Erro: Conexão SAP B1 DI API. Msg.Orig.: " + _Company.GetLastErrorDescription().ToString()));
            }
            catch (Exception ex)
            {
                // Logging runs in its own try/catch so that a failure to write the log, such as
                // missing rights to create a source, cannot hide the connection error rethrown
                // below.
                try
                {
                // Creating an event source needs a prior existence check, because registering an
                // existing source fails. After creating it, the code still goes on to write the
                // entries below.
                if (!System.Diagnostics.EventLog.SourceExists("AFVConnectRenroDor"))
                {
                    System.Diagnostics.EventLog.CreateEventSource("AFVConnectRenroDor", "Log de Eventos do AFVConnect");
                    Console.WriteLine("Criando Log de Eventos");
                    Console.WriteLine("Finalizando, execute a aplicação novamente.");
                }
                // Writes three separate log entries under that source.
                System.Diagnostics.EventLog ev = new System.Diagnostics.EventLog();
                ev.Source = "AFVConnectRenroDor";
                ev.WriteEntry("Método Assembly : Job.getNextJob");
                ev.WriteEntry("Mensagem        : " + ex.Message.ToString());
                ev.WriteEntry("Exception       : " + ex.Message.ToString());
                }
                catch (Exception) { }
                // Wraps the message a second time. A connect failure therefore arrives at the
                // caller with both the outer prefix and the prefix from the check above.
                throw (new Exception("Erro: Conexão SAP B1 DI API - Msg.Orig.:" + ex.Message));
            }

            
        }

        /// <summary>
        /// Maps a configuration string to LanguageB1 by exact, case-sensitive match on the enum
        /// member name. Any other value, including null or "portuguese_br", falls back to English.
        /// </summary>
        private LanguageB1 _RetornaLinguagem(String Entrada)
        {
            LanguageB1 _return = LanguageB1.English;

            // A null string matches no case in a C# string switch, so it also keeps the English
            // default.
            switch (Entrada)
            {
                case "Arabic":
                    _return = LanguageB1.Arabic;
                    break;
                case "Chinese":
                    _return = LanguageB1.Chinese;
                    break;
                case "Czech_Cz":
                    _return = LanguageB1.Czech_Cz;
                    break;
                case "Danish":
                    _return = LanguageB1.Danish;
                    break;
                case "Dutch":
                    _return = LanguageB1.Dutch;
                    break;
                case "English":
                    _return = LanguageB1.English;
                    break;
                case "English_Cy":
                    _return = LanguageB1.English_Cy;
                    break;
                case "English_Gb":
                    _return = LanguageB1.English_Gb;
                    break;
                case "English_Sg":
                    _return = LanguageB1.English_Sg;
                    break;
                case "Finnish":
                    _return = LanguageB1.Finnish;
                    break;
                case "French":
                    _return = LanguageB1.French;
                    break;
                case "German":
                    _return = LanguageB1.German;
                    break;
                case "Greek":
                    _return = LanguageB1.Greek;
                    break;
                case "Hebrew":
                    _return = LanguageB1.Hebrew;
                    break;
                case "Hungarian":
                    _return = LanguageB1.Hungarian;
                    break;
                case "Italian":
                    _return = LanguageB1.Italian;
                    break;
                case "Japanese_Jp":
                    _return = LanguageB1.Japanese_Jp;
                    break;
                case "Korean_Kr":
                    _return = LanguageB1.Korean_Kr;
                    break;
                case "Norwegian":
                    _return = LanguageB1.Norwegian;
                    break;
                case "Polish":
                    _return = LanguageB1.Polish;
                    break;
                case "Portuguese":
                    _return = LanguageB1.Portuguese;
                    break;
                case "Portuguese_Br":
                    _return = LanguageB1.Portuguese_Br;
                    break;
                case "Russian":
                    _return = LanguageB1.Russian;
                    break;
                case "Serbian":
                    _return = LanguageB1.Serbian;
                    break;
                case "Slovak_Sk":
                    _return = LanguageB1.Slovak_Sk;
                    break;
                case "Spanish":
                    _return = LanguageB1.Spanish;
                    break;
                case "Spanish_Ar":
                    _return = LanguageB1.Spanish_Ar;
                    break;
                case "Spanish_La":
                    _return = LanguageB1.Spanish_La;
                    break;
                case "Spanish_Pa":
                    _return = LanguageB1.Spanish_Pa;
                    break;
                case "Swedish":
                    _return = LanguageB1.Swedish;
                    break;
                case "TrdtnlChinese_Hk":
                    _return = LanguageB1.TrdtnlChinese_Hk;
                    break;
                case "Turkish_Tr":
                    _return = LanguageB1.Turkish_Tr;
                    break;

            }
            return _return;
        }

        /// <summary>
        /// Maps a configuration string to SQLServerType by exact match. Any unmatched, differently
        /// cased or null value gives MSSQL2008. For example, "MSSQL2016" becomes MSSQL2008 (6).
        /// </summary>
        private SQLServerType _RetornaSQLServerType(String Entrada)
        {
            SQLServerType _return = SQLServerType.MSSQL2008;

            switch (Entrada)
            {
                case "HANA":
                    _return = SQLServerType.HANA;
                    break;
                case "MSSQL":
                    _return = SQLServerType.MSSQL;
                    break;
                case "MSSQL2005":
                    _return = SQLServerType.MSSQL2005;
                    break;
                case "MSSQL2008":
                    _return = SQLServerType.MSSQL2008;
                    break;
                case "MSSQL2012":
                    _return = SQLServerType.MSSQL2012;
                    break;
                case "MSSQL2014":
                    _return = SQLServerType.MSSQL2014;
                    break;
          }

          return _return;
        }

        /// <summary>
        /// Copies all connection settings into the private fields. Language and server type are
        /// converted here so the constructor only deals with enums.
        /// </summary>
        private void _SetaDadosConexaoDIAPI()
        {
            // Every setting, including both database and Business One credentials and the license
            // server, comes from this one PDAsConfig instance built with argument 1.
            PDAsConfig Configs = new PDAsConfig(1);

            _ServerSQLB1 = Configs.SQLSERVER_SAPB1;
            _Language = _RetornaLinguagem(Configs.LANGUAGE_SAPB1);
            _SQLServerType = _RetornaSQLServerType(Configs.SQLSERVERTYPE_SAPB1);
            _DbUserName = Configs.DBUSER_SAPB1;
            _DbPassword = Configs.DBPASSWORD_SAPB1;
            _CompanyDB = Configs.EMPDB_SAPB1;
            _UserNameB1 = Configs.EMPUSER_SAPB1;
            _UserPasswordB1 = Configs.EMPPASSWORD_SAPB1;
            _LicenseServerB1 = Configs.LICENSESERVER_SAPB1;
        }

        /// <summary>
        /// Releases the connection only when _con is 0, meaning Connect succeeded. A failed or
        /// never-attempted connection is left alone.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // When _con is 0 but Company has been replaced with null through its setter, this
                // call throws, and the catch below rethrows it.
                if (_con == 0) _Company.Disconnect();
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message, not the original
                // exception type or inner exception.
                throw (new Exception(ex.Message));
            }
        }
    }
}
