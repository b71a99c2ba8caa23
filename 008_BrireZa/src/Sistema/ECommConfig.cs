/*
 * Loads one e-commerce integration configuration for a company and division from the stored
 * procedure PRC_AFVC_GETCONFIG_ECOMM and exposes it as read/write properties. The constructor
 * opens a Conexao and runs the procedure. It then copies columns 0 to 26 of the first row of the
 * first result table, by position, into the backing fields, converting each value through
 * Converter.DataValueToVar with the DbType that matches the field. The properties only get and set
 * those fields, and nothing in this class writes changed values back to the database.
 */
using System;
using System.Data;//DataSet

using CAD_MSSQL;
using CSB;
using System.Net.Mail;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Instances are usable only after the constructor has run the query, because no other
    /// constructor exists; setting a property afterwards changes only the in-memory copy.
    /// </summary>
    public class ECommConfig : IDisposable
    {
        /// <summary>
        /// The fields follow the result columns 0 to 26 read in the constructor. Int fields take
        /// values converted with DbType.Int32 and string fields take values converted with
        /// DbType.String.
        /// </summary>
        private int _COD_EMP;
        private int _COD_DIV;
        private int _COD_PROVEDOR;
        private string _ID_PROVEDOR;
        private string _LOGIN_PROVEDOR;
        private string _SENHA_PROVEDOR;
        private string _TIPO_INTEGRACAO;
        private string _FTP_HOST;
        private string _FTP_USER;
        private string _FTP_PASSWORD;
        private string _FTP_DIR;
        private string _FTP_DIRIMP_PEDCLI;
        private string _FTP_DIRIMP_ESTOQ;
        private string _FTP_DIREXP_PRODS;
        private string _FTP_DIREXP_ESTOQ;
        private string _HAB_ORCAMENTO;
        private string _WS_HOST;
        /// <summary>
        /// This is a string, unlike the other COD_ defaults, because column 17 is converted with
        /// DbType.String and cast to string.
        /// </summary>
        private string _COD_LSTPRC_PDR;
        private int _COD_TPMOVTO_PDR;
        private string _HAB_PRC_PROM_LSTPRC;
        private int _COD_VEND_PDR;
        private int _COD_CID_PDR;
        private string _STATUS_FINALIZA_PD;
        private string _ATIVO;
        private string _PRE_EXISTENTE;
        private int _COD_CPG_PDR;
        private int _COD_FPG_PDR;

        public Int32 COD_EMP
        {
            get { return _COD_EMP; }
            set { _COD_EMP = value; }
        }
        public Int32 COD_DIV
        {
            get { return _COD_DIV; }
            set { _COD_DIV = value; }
        }
        public Int32 COD_PROVEDOR
        {
            get { return _COD_PROVEDOR; }
            set { _COD_PROVEDOR = value; }
        }
        public string ID_PROVEDOR
        {
            get { return _ID_PROVEDOR; }
            set { _ID_PROVEDOR = value; }
        }
        public string LOGIN_PROVEDOR
        {
            get { return _LOGIN_PROVEDOR; }
            set { _LOGIN_PROVEDOR = value; }
        }
        public string SENHA_PROVEDOR
        {
            get { return _SENHA_PROVEDOR; }
            set { _SENHA_PROVEDOR = value; }
        }
        public string TIPO_INTEGRACAO
        {
            get { return _TIPO_INTEGRACAO; }
            set { _TIPO_INTEGRACAO = value; }
        }
        public string FTP_HOST
        {
            get { return _FTP_HOST; }
            set { _FTP_HOST = value; }
        }
        public string FTP_USER
        {
            get { return _FTP_USER; }
            set { _FTP_USER = value; }
        }
        public string FTP_PASSWORD
        {
            get { return _FTP_PASSWORD; }
            set { _FTP_PASSWORD = value; }
        }
        public string FTP_DIR
        {
            get { return _FTP_DIR; }
            set { _FTP_DIR = value; }
        }
        public string FTP_DIRIMP_PEDCLI
        {
            get { return _FTP_DIRIMP_PEDCLI; }
            set { _FTP_DIRIMP_PEDCLI = value; }
        }
        public string FTP_DIRIMP_ESTOQ
        {
            get { return _FTP_DIRIMP_ESTOQ; }
            set { _FTP_DIRIMP_ESTOQ = value; }
        }
        public string FTP_DIREXP_PRODS
        {
            get { return _FTP_DIREXP_PRODS; }
            set { _FTP_DIREXP_PRODS = value; }
        }
        public string FTP_DIREXP_ESTOQ
        {
            get { return _FTP_DIREXP_ESTOQ; }
            set { _FTP_DIREXP_ESTOQ = value; }
        }
        public string HAB_ORCAMENTO
        {
            get { return _HAB_ORCAMENTO; }
            set { _HAB_ORCAMENTO = value; }
        }
        public string WS_HOST
        {
            get { return _WS_HOST; }
            set { _WS_HOST = value; }
        }
        public string COD_LSTPRC_PDR
        {
            get { return _COD_LSTPRC_PDR; }
            set { _COD_LSTPRC_PDR = value; }
        }
        public Int32 COD_TPMOVTO_PDR
        {
            get { return _COD_TPMOVTO_PDR; }
            set { _COD_TPMOVTO_PDR = value; }
        }
        public string HAB_PRC_PROM_LSTPRC
        {
            get { return _HAB_PRC_PROM_LSTPRC; }
            set { _HAB_PRC_PROM_LSTPRC = value; }
        }
        public Int32 COD_VEND_PDR
        {
            get { return _COD_VEND_PDR; }
            set { _COD_VEND_PDR = value; }
        }
        public Int32 COD_CID_PDR
        {
            get { return _COD_CID_PDR; }
            set { _COD_CID_PDR = value; }
        }
        public string STATUS_FINALIZA_PD
        {
            get { return _STATUS_FINALIZA_PD; }
            set { _STATUS_FINALIZA_PD = value; }
        }
        public string ATIVO
        {
            get { return _ATIVO; }
            set { _ATIVO = value; }
        }
        public string PRE_EXISTENTE
        {
            get { return _PRE_EXISTENTE; }
            set { _PRE_EXISTENTE = value; }
        }
        public int COD_CPG_PDR
        {
            get { return _COD_CPG_PDR; }
            set { _COD_CPG_PDR = value; }
        }
        public int COD_FPG_PDR
        {
            get { return _COD_FPG_PDR; }
            set { _COD_FPG_PDR = value; }
        }

  

        /// <summary>
        /// The parameters shadow the COD_EMP and COD_DIV properties and are used only as procedure
        /// arguments. The stored _COD_EMP and _COD_DIV come from columns 0 and 1 of the returned
        /// row, not from the arguments.
        /// </summary>
        public ECommConfig(int COD_EMP, int COD_DIV)
        {
            DataSet DTS = new DataSet();

            // The DataSet is disconnected, so the connection is disposed as soon as the procedure
            // returns and the row is read afterwards without it.
            using (Conexao objConn = new Conexao())
            {
                Comando objCmd = new Comando(objConn, "PRC_AFVC_GETCONFIG_ECOMM");
                objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                objCmd.AddParametro("@PCOD_DIV", COD_DIV);
                DTS = (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet);
            }
            // When the first table reports IsInitialized as false, the DataSet is cleared and the
            // "configuration not found" exception is thrown before any field is assigned.
            if (!DTS.Tables[0].IsInitialized)
            {
                DTS.Clear();
                throw new Exception("Configuração de E-Commerce não encontrada.");
            }

            // Columns are read by ordinal, not by name, so the procedure's column order must match
            // indexes 0 to 26 exactly. A reordered column lands in the wrong field, or its cast
            // fails. Each cast to Int32 or string requires DataValueToVar to return that exact
            // type for the requested DbType.
            _COD_EMP = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][0], DbType.Int32);
            _COD_DIV = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][1], DbType.Int32);
            _COD_PROVEDOR = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][2], DbType.Int32);
            _ID_PROVEDOR = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][3], DbType.String);
            _LOGIN_PROVEDOR = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][4], DbType.String);
            _SENHA_PROVEDOR = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][5], DbType.String);
            _TIPO_INTEGRACAO = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][6], DbType.String);
            _FTP_HOST = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][7], DbType.String);
            _FTP_USER = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][8], DbType.String);
            _FTP_PASSWORD = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][9], DbType.String);
            _FTP_DIR = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][10], DbType.String);
            _FTP_DIRIMP_PEDCLI = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][11], DbType.String);
            _FTP_DIRIMP_ESTOQ = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][12], DbType.String);
            _FTP_DIREXP_PRODS = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][13], DbType.String);
            _FTP_DIREXP_ESTOQ = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][14], DbType.String);
            _HAB_ORCAMENTO = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][15], DbType.String);
            _WS_HOST = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][16], DbType.String);
            _COD_LSTPRC_PDR = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][17], DbType.String);
            _COD_TPMOVTO_PDR = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][18], DbType.Int32);
            _HAB_PRC_PROM_LSTPRC = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][19], DbType.String);
            _COD_VEND_PDR = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][20], DbType.Int32);
            _COD_CID_PDR = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][21], DbType.Int32);
            _STATUS_FINALIZA_PD = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][22], DbType.String);
            _ATIVO = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][23], DbType.String);
            _PRE_EXISTENTE = (string)Converter.DataValueToVar(DTS.Tables[0].Rows[0][24], DbType.String);
            _COD_CPG_PDR= (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][25], DbType.Int32);
            _COD_FPG_PDR = (Int32)Converter.DataValueToVar(DTS.Tables[0].Rows[0][26], DbType.Int32);
            

            // Every value has been copied into a field by this point, so emptying the DataSet
            // loses nothing the object needs.
            DTS.Clear();
        }

        /// <summary>
        /// This only calls SuppressFinalize. The class holds only ints and strings and declares no
        /// finalizer, so a using block around it frees nothing else.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }


    }
}
