/*
 * Loads one company's PDA configuration row from a stored procedure into a flat object of
 * settings, and offers static helpers that work with the same database. The COD_EMP constructor
 * calls PRC_AFVC_GETPDASCONFIG and copies the first row's columns by position into private fields,
 * which public properties expose. How many trailing columns it reads depends on the result's
 * column count. IntegracaoSAP builds a full configuration only to test whether an SAP application
 * server host is set, and GetPerfilPedido uses that test to decide whether to write anything. The
 * two GetPerfil methods stream a result set into a caller-owned XmlTextWriter and record failures
 * in JobLog instead of throwing, while GetCPGCliente and GetIDAutenticacaoCli each return a single
 * looked-up value.
 */
using System;
using CSB;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using CAD_MSSQL;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds one company's settings as plain values; nothing written through a property goes back
    /// to the database, so changes last only as long as this instance.
    /// </summary>
    public class PDAsConfig : IDisposable
    {
        /// <summary>
        /// Each field gets its value only from the COD_EMP constructor, at a fixed column position;
        /// after the parameterless constructor the int fields stay 0 and the string fields stay
        /// null until a property is set.
        /// </summary>
        private int _COD_EMP;
        private string _FTP_SINCRON;
        private string _USUARIO;
        private string _SENHA;
        private string _ORIGEM_ARQUIVO;
        private int _INTERVALMSG;
        private string _SINC_PROD_NEGZERADO;
        private string _HAB_EXIBICAO_VBCOMERCIAL;
        private string _DESAB_CONF_PROM_CRIT_QTD;
        /// <summary>
        /// The three web service URLs are read from columns 9 to 11 in that order, and nothing in
        /// this class uses them.
        /// </summary>
        private string _URL_WEBService1;
        private string _URL_WEBService2;
        private string _URL_WEBService3;
        private string _ID_AUTENTICACAO_CLI;
        private int _COD_PAGTO_CONTRA_PARTIDA_CRED;
        private int _COD_PAGTO_BONIFIC;
        private int _INTERVALO_CAP_GPSTRACKER;
        private string _HAB_CPG_IGUAL_CAD_CLI;
        private string _CONEXAO_PASSIVA;
        private string _INTEGRACAO_DUAL;
        private int _COD_ENTIDADE_PDR_CAPTURA;
        private string _VERIF_PROD_DUPL_PDA;
        private string _CONSIDERA_VERBA_COMERCIAL_AFV;
        private string _ARQUIVO_PDB;
        private string _ABREV_PROD;
        private string _BD_DATASOURCE;
        private string _BD_STRINGCONEXAO;
        /// <summary>
        /// The SAP fields come from columns 26 to 33; of these, only _SAP_APPSERVERHOST is read by
        /// code in this class.
        /// </summary>
        private string _SAP_APPSERVER;
        private string _SAP_APPSERVERHOST;
        private string _SAP_SYSTEMNUMBER;
        private string _SAP_SYSTEMID;
        private string _SAP_USER;
        private string _SAP_PASSWORD;
        private string _SAP_CLIENT;
        private string _SAP_LANGUAGE;
        private string _HAB_CAPTURA_EM_MEMORIA;
        private string _HAB_DISTRIBUICAO_EM_MEMORIA;
        private string _HAB_WS_INTERNO_AFVSERVICE;
        private string _URL_WEBSERVICE_INTERNO1;
        private string _URL_WEBSERVICE_INTERNO2;
        private string _URL_WEBSERVICE_INTERNO3;
        /// <summary>
        /// The fields from _SQLSERVER_SAPB1 to _LICENSESERVER_SAPB1 are filled only when the result
        /// set has more than 40 columns; otherwise they stay null.
        /// </summary>
        private string _SQLSERVER_SAPB1;
        private string _LANGUAGE_SAPB1;
        private string _SQLSERVERTYPE_SAPB1;
        private string _DBUSER_SAPB1;
        private string _DBPASSWORD_SAPB1;
        private string _EMPDB_SAPB1;
        private string _EMPUSER_SAPB1;
        private string _EMPPASSWORD_SAPB1;
        private string _LICENSESERVER_SAPB1;
        /// <summary>
        /// Filled only when the result set has more than 49 columns, so with fewer columns it stays
        /// null even though the other SAP B1 fields may be set.
        /// </summary>
        private string _SAP_ROUTER_HOST;

        /// <summary>
        /// All properties below are direct get/set pairs over the matching fields, with no
        /// validation or conversion.
        /// </summary>
        public int COD_EMP
        {
            get
            {
                return _COD_EMP;
            }
            set
            {
                _COD_EMP = value;
            }
        }

        public string FTP_SINCRON
        {
            get
            {
                return _FTP_SINCRON;
            }
            set
            {
                _FTP_SINCRON = value;
            }
        }

        public string USUARIO
        {
            get
            {
                return _USUARIO;
            }
            set
            {
                _USUARIO = value;
            }
        }

        public string SENHA
        {
            get
            {
                return _SENHA;
            }
            set
            {
                _SENHA = value;
            }
        }

        public string ORIGEM_ARQUIVO
        {
            get
            {
                return _ORIGEM_ARQUIVO;
            }
            set
            {
                _ORIGEM_ARQUIVO = value;
            }
        }

        public int INTERVALMSG
        {
            get
            {
                return _INTERVALMSG;
            }
            set
            {
                _INTERVALMSG = value;
            }
        }

        public string SINC_PROD_NEGZERADO
        {
            get
            {
                return _SINC_PROD_NEGZERADO;
            }
            set
            {
                _SINC_PROD_NEGZERADO = value;
            }
        }

        public string HAB_EXIBICAO_VBCOMERCIAL
        {
            get
            {
                return _HAB_EXIBICAO_VBCOMERCIAL;
            }
            set
            {
                _HAB_EXIBICAO_VBCOMERCIAL = value;
            }
        }

        public string DESAB_CONF_PROM_CRIT_QTD
        {
            get
            {
                return _DESAB_CONF_PROM_CRIT_QTD;
            }
            set
            {
                _DESAB_CONF_PROM_CRIT_QTD = value;
            }
        }

        public string URL_WEBService1
        {
            get
            {
                return _URL_WEBService1;
            }
            set
            {
                _URL_WEBService1 = value;
            }
        }

        public string URL_WEBService2
        {
            get
            {
                return _URL_WEBService2;
            }
            set
            {
                _URL_WEBService2 = value;
            }
        }

        public string URL_WEBService3
        {
            get
            {
                return _URL_WEBService3;
            }
            set
            {
                _URL_WEBService3 = value;
            }
        }

        public string ID_AUTENTICACAO_CLI
        {
            get
            {
                return _ID_AUTENTICACAO_CLI;
            }
            set
            {
                _ID_AUTENTICACAO_CLI = value;
            }
        }

        public int COD_PAGTO_CONTRA_PARTIDA_CRED
        {
            get
            {
                return _COD_PAGTO_CONTRA_PARTIDA_CRED;
            }
            set
            {
                _COD_PAGTO_CONTRA_PARTIDA_CRED = value;
            }
        }

        public int COD_PAGTO_BONIFIC
        {
            get
            {
                return _COD_PAGTO_BONIFIC;
            }

            set
            {
                _COD_PAGTO_BONIFIC = value;
            }
        }

        public int INTERVALO_CAP_GPSTRACKER
        {
            get
            {
                return _INTERVALO_CAP_GPSTRACKER;
            }

            set
            {
                _INTERVALO_CAP_GPSTRACKER = value;
            }
        }

        public string HAB_CPG_IGUAL_CAD_CLI
        {
            get
            {
                return _HAB_CPG_IGUAL_CAD_CLI;
            }
            set
            {
                _HAB_CPG_IGUAL_CAD_CLI = value;
            }
        }

        public string CONEXAO_PASSIVA
        {
            get
            {
                return _CONEXAO_PASSIVA;
            }
            set
            {
                _CONEXAO_PASSIVA = value;
            }
        }

        public string INTEGRACAO_DUAL
        {
            get
            {
                return _INTEGRACAO_DUAL;
            }
            set
            {
                _INTEGRACAO_DUAL = value;
            }
        }

        public int COD_ENTIDADE_PDR_CAPTURA
        {
            get
            {
                return _COD_ENTIDADE_PDR_CAPTURA;
            }
            set
            {
                _COD_ENTIDADE_PDR_CAPTURA = value;
            }
        }

        public string VERIF_PROD_DUPL_PDA
        {
            get
            {
                return _VERIF_PROD_DUPL_PDA;
            }

            set
            {
                _VERIF_PROD_DUPL_PDA = value;
            }
        }

        public string CONSIDERA_VERBA_COMERCIAL_AFV
        {
            get
            {
                return _CONSIDERA_VERBA_COMERCIAL_AFV;
            }

            set
            {
                _CONSIDERA_VERBA_COMERCIAL_AFV = value;
            }
        }

        public string ARQUIVO_PDB
        {
            get
            {
                return _ARQUIVO_PDB;
            }

            set
            {
                _ARQUIVO_PDB = value;
            }
        }

        public string ABREV_PROD
        {
            get
            {
                return _ABREV_PROD;
            }

            set
            {
                _ABREV_PROD = value;
            }
        }

        public string BD_DATASOURCE
        {
            get
            {
                return _BD_DATASOURCE;
            }

            set
            {
                _BD_DATASOURCE = value;
            }
        }

        public string BD_STRINGCONEXAO
        {
            get
            {
                return _BD_STRINGCONEXAO;
            }

            set
            {
                _BD_STRINGCONEXAO = value;
            }
        }

        public string SAP_APPSERVER
        {
            get
            {
                return _SAP_APPSERVER;
            }

            set
            {
                _SAP_APPSERVER = value;
            }
        }

        /// <summary>
        /// IntegracaoSAP reads this property and treats an empty or whitespace-only value as
        /// meaning the company has no SAP integration.
        /// </summary>
        public string SAP_APPSERVERHOST
        {
            get
            {
                return _SAP_APPSERVERHOST;
            }

            set
            {
                _SAP_APPSERVERHOST = value;
            }
        }

        public string SAP_SYSTEMNUMBER
        {
            get
            {
                return _SAP_SYSTEMNUMBER;
            }

            set
            {
                _SAP_SYSTEMNUMBER = value;
            }
        }

        public string SAP_SYSTEMID
        {
            get
            {
                return _SAP_SYSTEMID;
            }

            set
            {
                _SAP_SYSTEMID = value;
            }
        }

        public string SAP_USER
        {
            get
            {
                return _SAP_USER;
            }

            set
            {
                _SAP_USER = value;
            }
        }

        public string SAP_PASSWORD
        {
            get
            {
                return _SAP_PASSWORD;
            }

            set
            {
                _SAP_PASSWORD = value;
            }
        }

        public string SAP_CLIENT
        {
            get
            {
                return _SAP_CLIENT;
            }

            set
            {
                _SAP_CLIENT = value;
            }
        }

        public string SAP_LANGUAGE
        {
            get
            {
                return _SAP_LANGUAGE;
            }

            set
            {
                _SAP_LANGUAGE = value;
            }
        }

        public string HAB_CAPTURA_EM_MEMORIA
        {
            get
            {
                return _HAB_CAPTURA_EM_MEMORIA;
            }

            set
            {
                _HAB_CAPTURA_EM_MEMORIA = value;
            }
        }

        public string HAB_DISTRIBUICAO_EM_MEMORIA
        {
            get
            {
                return _HAB_DISTRIBUICAO_EM_MEMORIA;
            }

            set
            {
                _HAB_DISTRIBUICAO_EM_MEMORIA = value;
            }
        }

        public string HAB_WS_INTERNO_AFVSERVICE
        {
            get
            {
                return _HAB_WS_INTERNO_AFVSERVICE;
            }

            set
            {
                _HAB_WS_INTERNO_AFVSERVICE = value;
            }
        }

        public string URL_WEBSERVICE_INTERNO1
        {
            get
            {
                return _URL_WEBSERVICE_INTERNO1;
            }

            set
            {
                _URL_WEBSERVICE_INTERNO1 = value;
            }
        }

        public string URL_WEBSERVICE_INTERNO2
        {
            get
            {
                return _URL_WEBSERVICE_INTERNO2;
            }

            set
            {
                _URL_WEBSERVICE_INTERNO2 = value;
            }
        }

        public string URL_WEBSERVICE_INTERNO3
        {
            get
            {
                return _URL_WEBSERVICE_INTERNO3;
            }

            set
            {
                _URL_WEBSERVICE_INTERNO3 = value;
            }
        }

        public string SQLSERVER_SAPB1
        {
            get
            {
                return _SQLSERVER_SAPB1;
            }

            set
            {
                _SQLSERVER_SAPB1 = value;
            }
        }

        public string LANGUAGE_SAPB1
        {
            get
            {
                return _LANGUAGE_SAPB1;
            }

            set
            {
                _LANGUAGE_SAPB1 = value;
            }
        }

        public string SQLSERVERTYPE_SAPB1
        {
            get
            {
                return _SQLSERVERTYPE_SAPB1;
            }

            set
            {
                _SQLSERVERTYPE_SAPB1 = value;
            }
        }

        public string DBUSER_SAPB1
        {
            get
            {
                return _DBUSER_SAPB1;
            }

            set
            {
                _DBUSER_SAPB1 = value;
            }
        }

        public string DBPASSWORD_SAPB1
        {
            get
            {
                return _DBPASSWORD_SAPB1;
            }

            set
            {
                _DBPASSWORD_SAPB1 = value;
            }
        }

        public string EMPDB_SAPB1
        {
            get
            {
                return _EMPDB_SAPB1;
            }

            set
            {
                _EMPDB_SAPB1 = value;
            }
        }

        public string EMPUSER_SAPB1
        {
            get
            {
                return _EMPUSER_SAPB1;
            }

            set
            {
                _EMPUSER_SAPB1 = value;
            }
        }

        public string EMPPASSWORD_SAPB1
        {
            get
            {
                return _EMPPASSWORD_SAPB1;
            }

            set
            {
                _EMPPASSWORD_SAPB1 = value;
            }
        }

        public string LICENSESERVER_SAPB1
        {
            get
            {
                return _LICENSESERVER_SAPB1;
            }

            set
            {
                _LICENSESERVER_SAPB1 = value;
            }
        }

        public string SAP_ROUTER_HOST
        {
            get
            {
                return _SAP_ROUTER_HOST;
            }

            set
            {
                _SAP_ROUTER_HOST = value;
            }
        }

        /// <summary>
        /// Touches no database. An instance built this way holds only default values until its
        /// properties are assigned.
        /// </summary>
        public PDAsConfig()
        {
        }

        /// <summary>
        /// Loads the settings for COD_EMP through the stored procedure and keeps only what is
        /// copied into fields; the DataSet is cleared before the constructor returns.
        /// </summary>
        public PDAsConfig(int COD_EMP)
        {
            // This empty DataSet is replaced by the procedure's result inside the using block.
            DataSet ds = new DataSet();

            // The connection only needs to live for the call; the returned DataSet is a
            // disconnected ADO.NET object, so its rows are read after the connection is disposed.
            using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
            {
                Comando cmd = new Comando(con, "PRC_AFVC_GETPDASCONFIG");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                ds = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);
            }

            // When the first table reports that it is not initialized, the DataSet is cleared and
            // the exception is raised before any field is assigned, so no instance comes back from
            // this path.
            if (!ds.Tables[0].IsInitialized)
            {
                ds.Clear();
                throw new Exception("Configuração de PDA não encontrada.");
            }

            // Every value comes from Rows[0] of the first table by column index, so any further
            // rows are ignored, and the procedure's column order must match the indices 0 to 39
            // exactly. A reordered pair of same-typed columns would be swapped silently. The int
            // and string casts assume that DataValueToVar returns a boxed Int32 or a string for
            // the DbType requested.
            _COD_EMP = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][0], DbType.Int32);//COD_EMP
            _FTP_SINCRON = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][1], DbType.String);//FTP_SINCRON
            _USUARIO = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][2], DbType.String);//USUARIO
            _SENHA = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][3], DbType.String);//SENHA
            _ORIGEM_ARQUIVO = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][4], DbType.String);//ORIGEM_ARQUIVO
            _INTERVALMSG = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][5], DbType.Int32);//INTERVALMSG
            _SINC_PROD_NEGZERADO = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][6], DbType.String);//SINC_PROD_NEGZERADO
            _HAB_EXIBICAO_VBCOMERCIAL = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][7], DbType.String);//HAB_EXIBICAO_VBCOMERCIAL
            _DESAB_CONF_PROM_CRIT_QTD = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][8], DbType.String);//DESAB_CONF_PROM_CRIT_QTD
            _URL_WEBService1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][9], DbType.String);//URL_WEBService1
            _URL_WEBService2 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][10], DbType.String);//URL_WEBService2
            _URL_WEBService3 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][11], DbType.String);//URL_WEBService3
            _ID_AUTENTICACAO_CLI = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][12], DbType.String);//ID_AUTENTICACAO_CLI
            // Columns 13 to 15 are converted as Int32 and unboxed straight into int fields, like
            // columns 0, 5 and 19.
            _COD_PAGTO_CONTRA_PARTIDA_CRED = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][13], DbType.Int32);//COD_PAGTO_CONTRA_PARTIDA_CRED
            _COD_PAGTO_BONIFIC = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][14], DbType.Int32);//COD_PAGTO_BONIFIC
            _INTERVALO_CAP_GPSTRACKER = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][15], DbType.Int32);//INTERVALO_CAP_GPSTRACKER
            _HAB_CPG_IGUAL_CAD_CLI = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][16], DbType.String);//HAB_CPG_IGUAL_CAD_CLI
            _CONEXAO_PASSIVA = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][17], DbType.String);//CONEXAO_PASSIVA
            _INTEGRACAO_DUAL = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][18], DbType.String);//INTEGRACAO_DUAL
            _COD_ENTIDADE_PDR_CAPTURA = (int)Converter.DataValueToVar(ds.Tables[0].Rows[0][19], DbType.Int32);//COD_ENTIDADE_PDR_CAPTURA
            _VERIF_PROD_DUPL_PDA = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][20], DbType.String);//VERIF_PROD_DUPL_PDA
            _CONSIDERA_VERBA_COMERCIAL_AFV = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][21], DbType.String);//CONSIDERA_VERBA_COMERCIAL_AFV
            _ARQUIVO_PDB = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][22], DbType.String);//ARQUIVO_PDB
            _ABREV_PROD = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][23], DbType.String);//ABREV_PROD
            _BD_DATASOURCE = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][24], DbType.String);//BD_DATASOURCE
            _BD_STRINGCONEXAO = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][25], DbType.String);//BD_STRINGCONEXAO
            _SAP_APPSERVER = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][26], DbType.String);//SAP_APPSERVER
            _SAP_APPSERVERHOST = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][27], DbType.String);//SAP_APPSERVERHOST
            _SAP_SYSTEMNUMBER = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][28], DbType.String);//SAP_SYSTEMNUMBER
            _SAP_SYSTEMID = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][29], DbType.String);//SAP_SYSTEMID
            _SAP_USER = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][30], DbType.String);//SAP_USER
            _SAP_PASSWORD = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][31], DbType.String);//SAP_PASSWORD
            _SAP_CLIENT = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][32], DbType.String);//SAP_CLIENT
            _SAP_LANGUAGE = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][33], DbType.String);//SAP_LANGUAGE
            _HAB_CAPTURA_EM_MEMORIA = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][34], DbType.String);//HAB_CAPTURA_EM_MEMORIA
            _HAB_DISTRIBUICAO_EM_MEMORIA = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][35], DbType.String);//HAB_DISTRIBUICAO_EM_MEMORIA
            _HAB_WS_INTERNO_AFVSERVICE = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][36], DbType.String);//HAB_WS_INTERNO_AFVSERVICE
            _URL_WEBSERVICE_INTERNO1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][37], DbType.String);//URL_WEBSERVICE_INTERNO1
            _URL_WEBSERVICE_INTERNO2 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][38], DbType.String);//URL_WEBSERVICE_INTERNO2
            _URL_WEBSERVICE_INTERNO3 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][39], DbType.String);//URL_WEBSERVICE_INTERNO3
            // This guard lets the same code read a 40-column result without touching indices 40
            // and up. For example, with 49 columns, 49 > 40 holds, so indices 40 to 48 are read,
            // but the check below (49 > 49) fails and _SAP_ROUTER_HOST stays null. With 50
            // columns, all of them are read.
            if (ds.Tables[0].Columns.Count > 40)
            {
                _SQLSERVER_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][40], DbType.String);//SQLSERVER_SAPB1
                _LANGUAGE_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][41], DbType.String);//LANGUAGE_SAPB1
                _SQLSERVERTYPE_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][42], DbType.String);//SQLSERVERTYPE_SAPB1
                _DBUSER_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][43], DbType.String);//DBUSER_SAPB1
                _DBPASSWORD_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][44], DbType.String);//DBPASSWORD_SAPB1
                _EMPDB_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][45], DbType.String);//EMPDB_SAPB1
                _EMPUSER_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][46], DbType.String);//EMPUSER_SAPB1
                _EMPPASSWORD_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][47], DbType.String);//EMPPASSWORD_SAPB1
                _LICENSESERVER_SAPB1 = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][48], DbType.String);//LICENSESERVER_SAPB1
            }
            
            // This is a separate check for the last column, index 49, which is read only when
            // there are at least 50 columns.
            if (ds.Tables[0].Columns.Count > 49) _SAP_ROUTER_HOST = (string)Converter.DataValueToVar(ds.Tables[0].Rows[0][49], DbType.String);//SAP_ROUTER_HOST

            // Clearing removes the rows of every table in the DataSet. This happens only after all
            // the values have been copied into fields, and no later code reads the DataSet.
            ds.Clear();
        }

        /// <summary>
        /// Each call builds a complete PDAsConfig and so runs the configuration procedure once; the
        /// result is not cached. Any exception from the constructor reaches the caller. For
        /// example, a host of "  " trims to length 0 and gives false, while "srv01" has length 5
        /// and gives true.
        /// </summary>
        public static bool IntegracaoSAP(int COD_EMP)
        {
            PDAsConfig _config = new PDAsConfig(COD_EMP);
            if (_config.SAP_APPSERVERHOST.ToString().Trim().Length > 0) return true;
            return false;
        }

        /// <summary>
        /// Runs PRC_AFVC_GETPERFIL_INTERNO for the company and passes the DataSet, the name
        /// "Perfil_Interno", the writer and ID_DATASETXML to Segmento.AtribuiDataSet, which writes
        /// that section. ID_PDA is used only in the error log here.
        /// </summary>
        public static void GetPerfilInterno(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
                {
                    Comando cmd = new Comando(con, "PRC_AFVC_GETPERFIL_INTERNO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    BrireZa.Servico.Segmento.AtribuiDataSet("Perfil_Interno", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the connection, the procedure or AtribuiDataSet, ends
                // here. An error entry of type "E" with duration "0" is written for ID_JOB and
                // ID_PDA, and the method returns normally, so the caller cannot tell from the call
                // whether the section was written. An exception raised by Inserir itself is not
                // caught.
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPerfilInterno. Msg. Orig.: " + ex.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        public static void GetPerfilPedido(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
                {
                    // When there is no SAP host, nothing is written to arqXML and no log entry is
                    // made. The Conexao created above is still in scope while IntegracaoSAP
                    // creates its own connection inside the PDAsConfig constructor, and a failure
                    // in that lookup is caught and logged below like any other error.
                    if (IntegracaoSAP(COD_EMP))
                    {
                        Comando cmd = new Comando(con, "PRC_AFVC_GETPERFIL_PEDIDO");
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        // ID_PDA is passed with an extra argument of 5, unlike the other
                        // parameters in this file.
                        cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                        BrireZa.Servico.Segmento.AtribuiDataSet("Perfil_Pedido", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error handling matches GetPerfilInterno: the log text names GetPerfilPedido,
                // and the exception is not rethrown.
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPerfilPedido. Msg. Orig.: " + ex.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Reads the CPG column of one client with a parameterized query. It returns 0 when no row
        /// matches, and a matching row that does exist determines the value through
        /// DataReaderToVar.
        /// </summary>
        public static int GetCPGCliente(int COD_EMP, int COD_CLI)
        {
            // This 0 is returned unchanged when the client row is missing, so a caller cannot tell
            // a missing client from one whose converted CPG is 0.
            int resultado = 0;
            try
            {
                CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao();
                using (conexao)
                {
                    Comando cmd = new Comando(conexao, "SELECT CPG FROM TCLIENTES WHERE COD_EMP=@PCOD_EMP AND COD_CLI=@PCOD_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_CLI", COD_CLI);
                    IDataReader dr = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);

                    // Only the first row read is used; COD_EMP and COD_CLI are expected to pick
                    // out at most one client.
                    if (dr.Read())
                    {
                        resultado = (int)Converter.DataReaderToVar(dr, 0, DbType.Int32);
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is wrapped only by its message; the new Exception is
                // built without an inner exception, so the original type and stack trace are lost.
                throw new Exception("Erro GetCPGCliente : " + ex.Message + ". ");
            }

            return resultado;
        }

        /// <summary>
        /// Returns the company's ID_AUTENTICACAO_CLI straight from PDAS_CONFIG, without loading the
        /// whole configuration the way the constructor does.
        /// </summary>
        public static string GetIDAutenticacaoCli(int COD_EMP)
        {
             // "00000000" is the fallback in every case except a successful lookup that finds a
             // non-null value.
             string ID_AUTENTICACAO_CLI = "00000000";
             try {
                 using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao()) {
                    // ISNULL over the TOP 1 subquery gives "00000000" both when the company has no
                    // PDAS_CONFIG row and when the column is NULL, so the query always returns
                    // exactly one value.
                    Comando cmd = new Comando(conexao, "SELECT ISNULL((SELECT TOP 1 ID_AUTENTICACAO_CLI FROM PDAS_CONFIG WHERE COD_EMP = @PCOD_EMP),'00000000') AS ID_AUTENTICACAO_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    ID_AUTENTICACAO_CLI = (string)cmd.ExecutaExecuteScalar();
                 }
             } catch {
                  ID_AUTENTICACAO_CLI = "00000000";
             }
             return ID_AUTENTICACAO_CLI;
        }

        /// <summary>
        /// The class holds no connection or other resource after construction, and it declares no
        /// finalizer. Dispose only calls SuppressFinalize, so a using block around a PDAsConfig
        /// releases nothing.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
