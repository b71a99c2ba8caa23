/*
 * Maps one row of the TDIVISAO table, picked by company and branch codes, onto an object, and
 * offers static helpers that read, insert, update, delete and validate rows of that table. The
 * constructor is the only code that fills instance state: it runs one parameterized SELECT through
 * Conexao and Comando and copies each column into a private field via
 * CSB.Converter.DataReaderToVar. Each static method opens its own Conexao in a using block and
 * works on its own. Five of them catch failures, write an error entry through Servico.JobLog with
 * TIPO "E" and do not rethrow. The constructor and GetFilialCNPJ rethrow a new Exception that
 * carries the original message, and ValidaFilialPDVSAP reports errors through its out message.
 * Property setters change only the in-memory copy; no member here writes them back to the table.
 */
using System;
using System.Xml;
using CAD_MSSQL;
using System.Data;

namespace BrireZa.Sistema
{
    /// <summary>
    /// An instance stands for one existing branch row; the only constructor throws when the row is
    /// missing, so a built object always carries loaded data.
    /// </summary>
    public class Filiais
    {
        /// <summary>
        /// Key pair of the loaded row. Only the constructor sets it, and the matching properties
        /// have no setter, so an instance cannot be pointed at another branch.
        /// </summary>
        private int _COD_EMP;
        private int _COD_DIV;
        /// <summary>
        /// Text fields hold an empty string rather than null after a successful load, because the
        /// SELECT wraps each text column in ISNULL(..., '').
        /// </summary>
        private string _RAZAO_SOCIAL;
        private string _ENDERECO;
        private string _NUMERO;
        private string _COMPLEMENTO;
        private string _BAIRRO;
        private string _CIDADE;
        private string _UF;
        private string _CEP;
        private string _CNPJ;
        private string _IE;
        private string _TELEFONES;
        private string _FAX;
        private string _CELULAR;
        private string _EMAIL;
        private string _SITE;
        /// <summary>
        /// Both dates are kept as ten characters of year-month-day text: the SELECT converts them
        /// with style 121 into VARCHAR(10), which keeps only the date part.
        /// </summary>
        private string _DT_CADASTRO;
        private string _DT_ALTERACAO;
        private string _OBS;
        private int _COD_CFO;
        private string _HABREG53SINTEGRA;
        /// <summary>
        /// Rates come back as 0 when the column is null, because of ISNULL(..., 0.0), so a stored
        /// zero and a missing rate look the same here.
        /// </summary>
        private decimal _ALIQ_ICMS;
        private decimal _ALIQ_PIS;
        private decimal _ALIQ_COFINS;
        private decimal _ALIQ_IR;
        private decimal _ALIQ_CSSL;
        private decimal _ALIQ_OUTROS;
        private int _COD_CID_IBGE;
        private string _IE_ST;
        private string _CONTADOR;
        /// <summary>
        /// Read as Int32; 0 when the column is null.
        /// </summary>
        private int _CRT;
        private string _HAB_PIS_COFINS_POR_FILIAL;
        private string _MATRIZ;
        private string _VIRTUAL;
        private string _NOME_FANTASIA;
        private string _UF_ST;
        private string _COD_EMP_INTEGRACAO;
        private string _COD_DIV_INTEGRACAO;
        private string _COD_LSTPRC_PDR;
        /// <summary>
        /// Held as decimal here, while InsertUnidFat and UpdateUnidFat take this value as double.
        /// </summary>
        private decimal _VLR_MIN_PED;
        private string _COD_ORG_VENDAS;
        private string _COD_CENTRO_DISTRIB_FORN;
        private int _FLAG_UNID_FAT_PDR;
        private int _TIPO_DATAFISCAL;
        //Database
        private string _BD_DATASOURCE;
        /// <summary>
        /// Together with _BD_DATASOURCE, _BD_SENHA and _BD_BASE, these are database connection
        /// settings stored per branch in TDIVISAO and loaded as plain strings; no code in this
        /// class opens a connection with them.
        /// </summary>
        private string _BD_USUARIO;
        private string _BD_SENHA;
        private string _BD_BASE;
        //Fim Database
        private string _REGIME_TRIB_ISSQN;
        private string _IND_RAT_ISSQN;
        private string _INSCRICAO_MUNICIPAL;
        private string _VALIDA_EXP_INDIRETA;
        private string _COD_CLI_SAP;
        private string _COD_LSTPRC_REPOSICAO;
        private string _COD_VEND_SAP;
        private string _FTP_SINCRON;
        private string _COD_TIPO_OP;
        private string _COD_CANAL;
        private string _COD_PAGTO;
        private string _COD_FORMA_PAGTO;
        private string _FRETE;
        private string _COD_END_SAP;
        private decimal _INDICE_FIN_CPG_SAP;
        //SAP
        private string _REG_APURACAO_SAP;
        private string _CANAL_PDV;
        private string _FRQ_VALUE;
        private string _COD_LSTPRC_FRQ;
        private string _COD_ORG_VENDAS_PDV;
        //Fim SAP
        
        public string VALIDA_EXP_INDIRETA
        {
            get { return _VALIDA_EXP_INDIRETA; }
            set { _VALIDA_EXP_INDIRETA = value; }
        }

        public string IND_RAT_ISSQN
        {
            get { return _IND_RAT_ISSQN; }
            set { _IND_RAT_ISSQN = value; }
        }

        public string INSCRICAO_MUNICIPAL
        {
            get { return _INSCRICAO_MUNICIPAL; }
            set { _INSCRICAO_MUNICIPAL = value; }
        }

        public string REGIME_TRIB_ISSQN
        {
            get { return _REGIME_TRIB_ISSQN; }
            set { _REGIME_TRIB_ISSQN = value; }
        }

        public string BD_DATASOURCE
        {
            get { return _BD_DATASOURCE; }
            set { _BD_DATASOURCE = value; }
        }

        public string BD_USUARIO
        {
            get { return _BD_USUARIO; }
            set { _BD_USUARIO = value; }
        }

        public string BD_SENHA
        {
            get { return _BD_SENHA; }
            set { _BD_SENHA = value; }
        }

        public string BD_BASE
        {
            get { return _BD_BASE; }
            set { _BD_BASE = value; }
        }

        public int TIPO_DATAFISCAL
        {
            get { return _TIPO_DATAFISCAL; }
            set { _TIPO_DATAFISCAL = value; }
        }

        public int FLAG_UNID_FAT_PDR
        {
            get { return _FLAG_UNID_FAT_PDR; }
            set { _FLAG_UNID_FAT_PDR = value; }
        }

        public string COD_CENTRO_DISTRIB_FORN
        {
            get { return _COD_CENTRO_DISTRIB_FORN; }
            set { _COD_CENTRO_DISTRIB_FORN = value; }
        }

        public string COD_ORG_VENDAS
        {
            get { return _COD_ORG_VENDAS; }
            set { _COD_ORG_VENDAS = value; }
        }


        public decimal VLR_MIN_PED
        {
            get { return _VLR_MIN_PED; }
            set { _VLR_MIN_PED = value; }
        }


        public string COD_LSTPRC_PDR
        {
            get { return _COD_LSTPRC_PDR; }
            set { _COD_LSTPRC_PDR = value; }
        }

        public string COD_DIV_INTEGRACAO
        {
            get { return _COD_DIV_INTEGRACAO; }
            set { _COD_DIV_INTEGRACAO = value; }
        }

        public string COD_EMP_INTEGRACAO
        {
            get { return _COD_EMP_INTEGRACAO; }
            set { _COD_EMP_INTEGRACAO = value; }
        }

        public string UF_ST
        {
            get { return _UF_ST; }
            set { _UF_ST = value; }
        }


        public string NOME_FANTASIA
        {
            get { return _NOME_FANTASIA; }
            set { _NOME_FANTASIA = value; }
        }


        public string VIRTUAL
        {
            get { return _VIRTUAL; }
            set { _VIRTUAL = value; }
        }


        public string MATRIZ
        {
            get { return _MATRIZ; }
            set { _MATRIZ = value; }
        }

        public string HAB_PIS_COFINS_POR_FILIAL
        {
            get { return _HAB_PIS_COFINS_POR_FILIAL; }
            set { _HAB_PIS_COFINS_POR_FILIAL = value; }
        }


        public int CRT
        {
            get { return _CRT; }
            set { _CRT = value; }
        }
        
        public string CONTADOR
        {
            get { return _CONTADOR; }
            set { _CONTADOR = value; }
        }
        
        public string IE_ST
        {
            get { return _IE_ST; }
            set { _IE_ST = value; }
        }
        
        public int COD_CID_IBGE
        {
            get { return _COD_CID_IBGE; }
            set { _COD_CID_IBGE = value; }
        }
        
        public decimal ALIQ_OUTROS
        {
            get { return _ALIQ_OUTROS; }
            set { _ALIQ_OUTROS = value; }
        }
        
        public decimal ALIQ_CSSL
        {
            get { return _ALIQ_CSSL; }
            set { _ALIQ_CSSL = value; }
        }
        
        public decimal ALIQ_IR
        {
            get { return _ALIQ_IR; }
            set { _ALIQ_IR = value; }
        }
        
        public decimal ALIQ_COFINS
        {
            get { return _ALIQ_COFINS; }
            set { _ALIQ_COFINS = value; }
        }
        
        public decimal ALIQ_PIS
        {
            get { return _ALIQ_PIS; }
            set { _ALIQ_PIS = value; }
        }
        
        public decimal ALIQ_ICMS
        {
            get { return _ALIQ_ICMS; }
            set { _ALIQ_ICMS = value; }
        }
        
        public string HABREG53SINTEGRA
        {
            get { return _HABREG53SINTEGRA; }
            set { _HABREG53SINTEGRA = value; }
        }
        
        public int COD_CFO
        {
            get { return _COD_CFO; }
            set { _COD_CFO = value; }
        }
        
        public string OBS
        {
            get { return _OBS; }
            set { _OBS = value; }
        }
        
        public string DT_ALTERACAO
        {
            get { return _DT_ALTERACAO; }
            set { _DT_ALTERACAO = value; }
        }
        
        public string DT_CADASTRO
        {
            get { return _DT_CADASTRO; }
            set { _DT_CADASTRO = value; }
        }
        
        public string SITE
        {
            get { return _SITE; }
            set { _SITE = value; }
        }
        
        public string EMAIL
        {
            get { return _EMAIL; }
            set { _EMAIL = value; }
        }

        public string CELULAR
        {
            get { return _CELULAR; }
            set { _CELULAR = value; }
        }

        public string FAX
        {
            get { return _FAX; }
            set { _FAX = value; }
        }

        public string COD_LSTPRC_FRQ
        {
            get { return _COD_LSTPRC_FRQ; }
            set { _COD_LSTPRC_FRQ = value; }
        }

        public string FRQ_VALUE
        {
            get { return _FRQ_VALUE; }
            set { _FRQ_VALUE = value; }
        }

        public string CANAL_PDV
        {
            get { return _CANAL_PDV; }
            set { _CANAL_PDV = value; }
        }

        public string REG_APURACAO_SAP
        {
            get { return _REG_APURACAO_SAP; }
            set { _REG_APURACAO_SAP = value; }
        }

        public decimal INDICE_FIN_CPG_SAP
        {
            get { return _INDICE_FIN_CPG_SAP; }
            set { _INDICE_FIN_CPG_SAP = value; }
        }

        public string COD_END_SAP
        {
            get { return _COD_END_SAP; }
            set { _COD_END_SAP = value; }
        }

        public string FRETE
        {
            get { return _FRETE; }
            set { _FRETE = value; }
        }

        public string COD_FORMA_PAGTO
        {
            get { return _COD_FORMA_PAGTO; }
            set { _COD_FORMA_PAGTO = value; }
        }

        public string COD_PAGTO
        {
            get { return _COD_PAGTO; }
            set { _COD_PAGTO = value; }
        }

        public string COD_CANAL
        {
            get { return _COD_CANAL; }
            set { _COD_CANAL = value; }
        }

        public string COD_TIPO_OP
        {
            get { return _COD_TIPO_OP; }
            set { _COD_TIPO_OP = value; }
        }

        public string FTP_SINCRON
        {
            get { return _FTP_SINCRON; }
            set { _FTP_SINCRON = value; }
        }

        public string COD_VEND_SAP
        {
            get { return _COD_VEND_SAP; }
            set { _COD_VEND_SAP = value; }
        }

        /// <summary>
        /// Read-only: these values come only from the row the constructor read.
        /// </summary>
        public int COD_EMP { get { return _COD_EMP; } }
        public int COD_DIV { get { return _COD_DIV; } }

        public string COD_CLI_SAP
        {
            get { return _COD_CLI_SAP; }
            set { _COD_CLI_SAP = value; }
        }

        public string COD_LSTPRC_REPOSICAO
        {
            get { return _COD_LSTPRC_REPOSICAO; }
            set { _COD_LSTPRC_REPOSICAO = value; }
        }

        public string RAZAO_SOCIAL
        {
            get { return _RAZAO_SOCIAL; }
            set { _RAZAO_SOCIAL = value; }
        }

        public string ENDERECO
        {
            get { return _ENDERECO; }
            set { _ENDERECO = value; }
        }

        public string NUMERO
        {
            get { return _NUMERO; }
            set { _NUMERO = value; }
        }

        public string COMPLEMENTO
        {
            get { return _COMPLEMENTO; }
            set { _COMPLEMENTO = value; }
        }

        public string BAIRRO
        {
            get { return _BAIRRO; }
            set { _BAIRRO = value; }
        }

        public string CIDADE
        {
            get { return _CIDADE; }
            set { _CIDADE = value; }
        }

        public string UF
        {
            get { return _UF; }
            set { _UF = value; }
        }

        public string CEP
        {
            get { return _CEP; }
            set { _CEP = value; }
        }

        public string CNPJ
        {
            get { return _CNPJ; }
            set { _CNPJ = value; }
        }

        public string IE
        {
            get { return _IE; }
            set { _IE = value; }
        }

        public string TELEFONES
        {
            get { return _TELEFONES; }
            set { _TELEFONES = value; }
        }

        public string COD_ORG_VENDAS_PDV
        {
            get
            {
                return _COD_ORG_VENDAS_PDV;
            }

            set
            {
                _COD_ORG_VENDAS_PDV = value;
            }
        }

        public Filiais(int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                // The using block disposes the connection on every path, including the throw when
                // no row is found.
                using (Conexao cn = new Conexao())
                {
                    IDataReader reg;

                    // Every column except the two keys and the two dates is wrapped in ISNULL, so
                    // the converters below see '' or 0 instead of a database null. The two dates
                    // are only converted to text, so a null date still arrives as a null.
                    Comando cmd = new Comando(cn, "SELECT COD_EMP, COD_DIV, ISNULL(RAZAO_SOCIAL, '') RAZAO_SOCIAL, ISNULL(ENDERECO, '') ENDERECO, ISNULL(NUMERO, '') NUMERO, ISNULL(COMPLEMENTO, '') COMPLEMENTO, ISNULL(BAIRRO, '') BAIRRO, ISNULL(CIDADE, '') CIDADE, ISNULL(UF, '') UF, ISNULL(CEP, '') CEP, ISNULL(CNPJ, '') CNPJ, ISNULL(IE, '') IE, ISNULL(TELEFONES, '') TELEFONES, ISNULL(FAX, '') FAX, ISNULL(CELULAR, '') CELULAR, ISNULL(EMAIL, '') EMAIL, ISNULL(SITE, '') SITE, CONVERT(VARCHAR(10), DT_CADASTRO, 121) DT_CADASTRO, CONVERT(VARCHAR(10), DT_ALTERACAO, 121) DT_ALTERACAO, ISNULL(OBS, '') OBS, ISNULL(COD_CFO, 0) COD_CFO, ISNULL(HABREG53SINTEGRA, '') HABREG53SINTEGRA, ISNULL(ALIQ_ICMS, 0.0) ALIQ_ICMS, ISNULL(ALIQ_PIS, 0.0) ALIQ_PIS, ISNULL(ALIQ_COFINS, 0.0) ALIQ_COFINS, ISNULL(ALIQ_IR, 0.0) ALIQ_IR, ISNULL(ALIQ_CSSL, 0.0) ALIQ_CSSL, ISNULL(ALIQ_OUTROS, 0.0) ALIQ_OUTROS, ISNULL(COD_CID_IBGE, 0) COD_CID_IBGE, ISNULL(IE_ST, '') IE_ST, ISNULL(CONTADOR, '') CONTADOR, ISNULL(CRT, 0) CRT, ISNULL(HAB_PIS_COFINS_POR_FILIAL, '') HAB_PIS_COFINS_POR_FILIAL, ISNULL(MATRIZ, '') MATRIZ, ISNULL(VIRTUAL, '') VIRTUAL, ISNULL(NOME_FANTASIA, '') NOME_FANTASIA, ISNULL(UF_ST, '') UF_ST, ISNULL(COD_EMP_INTEGRACAO, '') COD_EMP_INTEGRACAO, ISNULL(COD_DIV_INTEGRACAO, '') COD_DIV_INTEGRACAO, ISNULL(COD_LSTPRC_PDR, '') COD_LSTPRC_PDR, ISNULL(VLR_MIN_PED, 0.0) VLR_MIN_PED, ISNULL(COD_ORG_VENDAS, '') COD_ORG_VENDAS, ISNULL(COD_CENTRO_DISTRIB_FORN, '') COD_CENTRO_DISTRIB_FORN, ISNULL(FLAG_UNID_FAT_PDR, 0) FLAG_UNID_FAT_PDR, ISNULL(TIPO_DATAFISCAL, 0) TIPO_DATAFISCAL, ISNULL(BD_DATASOURCE, '') BD_DATASOURCE, ISNULL(BD_USUARIO, '') BD_USUARIO, ISNULL(BD_SENHA, '') BD_SENHA, ISNULL(BD_BASE, '') BD_BASE, ISNULL(REGIME_TRIB_ISSQN, '') REGIME_TRIB_ISSQN, ISNULL(IND_RAT_ISSQN, '') IND_RAT_ISSQN, ISNULL(INSCRICAO_MUNICIPAL, '') INSCRICAO_MUNICIPAL, ISNULL(VALIDA_EXP_INDIRETA, '') VALIDA_EXP_INDIRETA, ISNULL(COD_CLI_SAP, '') COD_CLI_SAP, ISNULL(COD_LSTPRC_REPOSICAO, '') COD_LSTPRC_REPOSICAO, ISNULL(COD_VEND_SAP, '') COD_VEND_SAP, ISNULL(FTP_SINCRON, '') FTP_SINCRON, ISNULL(COD_TIPO_OP, '') COD_TIPO_OP, ISNULL(COD_CANAL, '') COD_CANAL, ISNULL(COD_PAGTO, '') COD_PAGTO, ISNULL(COD_FORMA_PAGTO, '') COD_FORMA_PAGTO, ISNULL(FRETE, '') FRETE, ISNULL(COD_END_SAP, '') COD_END_SAP, ISNULL(INDICE_FIN_CPG_SAP, 0.0) INDICE_FIN_CPG_SAP, ISNULL(REG_APURACAO_SAP, '') REG_APURACAO_SAP, ISNULL(CANAL_PDV,'') CANAL_PDV, ISNULL(FRQ_VALUE,'') FRQ_VALUE, ISNULL(COD_LSTPRC_FRQ,'') COD_LSTPRC_FRQ, ISNULL(COD_ORG_VENDAS_PDV,'') COD_ORG_VENDAS_PDV FROM TDIVISAO WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV");

                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    // ReturnType.DataReader is requested, so the result is cast to IDataReader;
                    // the cast throws if the object returned does not implement that interface.
                    reg = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReader);

                    // Only the first row is read; any further rows with the same key pair are
                    // ignored.
                    if (reg.Read())
                    {
                        
                        // Each value is fetched by column name with its DbType and then passed
                        // through Convert, so these names must stay in step with the aliases in
                        // the SELECT.
                        _COD_EMP = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "COD_EMP", DbType.Int32));
                        _COD_DIV = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "COD_DIV", DbType.Int32));
                        _RAZAO_SOCIAL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "RAZAO_SOCIAL", DbType.String));
                        _ENDERECO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "ENDERECO", DbType.String));
                        _NUMERO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "NUMERO", DbType.String));
                        _COMPLEMENTO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COMPLEMENTO", DbType.String));
                        _BAIRRO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "BAIRRO", DbType.String));
                        _CIDADE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CIDADE", DbType.String));
                        _UF = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "UF", DbType.String));
                        _CEP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CEP", DbType.String));
                        _CNPJ = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CNPJ", DbType.String));
                        _IE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "IE", DbType.String));
                        _TELEFONES = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "TELEFONES", DbType.String));
                        _FAX = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "FAX", DbType.String));
                        _CELULAR = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CELULAR", DbType.String));
                        _EMAIL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "EMAIL", DbType.String));
                        _SITE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "SITE", DbType.String));
                        _DT_CADASTRO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "DT_CADASTRO", DbType.String));
                        _DT_ALTERACAO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "DT_ALTERACAO", DbType.String));
                        _OBS = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "OBS", DbType.String));
                        _COD_CFO = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "COD_CFO", DbType.Int32));
                        _HABREG53SINTEGRA = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "HABREG53SINTEGRA", DbType.String));
                        // The ISNULL default of 0.0 keeps a null rate from reaching
                        // Convert.ToDecimal.
                        _ALIQ_ICMS = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_ICMS", DbType.Decimal));
                        _ALIQ_PIS = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_PIS", DbType.Decimal));
                        _ALIQ_COFINS = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_COFINS", DbType.Decimal));
                        _ALIQ_IR = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_IR", DbType.Decimal));
                        _ALIQ_CSSL = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_CSSL", DbType.Decimal));
                        _ALIQ_OUTROS = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "ALIQ_OUTROS", DbType.Decimal));
                        _COD_CID_IBGE = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "COD_CID_IBGE", DbType.Int32));
                        _IE_ST = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "IE_ST", DbType.String));
                        _CONTADOR = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CONTADOR", DbType.String));
                        _CRT = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "CRT", DbType.Int32));
                        _HAB_PIS_COFINS_POR_FILIAL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "HAB_PIS_COFINS_POR_FILIAL", DbType.String));
                        _MATRIZ = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "MATRIZ", DbType.String));
                        _VIRTUAL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "VIRTUAL", DbType.String));
                        _NOME_FANTASIA = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "NOME_FANTASIA", DbType.String));
                        _UF_ST = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "UF_ST", DbType.String));
                        _COD_EMP_INTEGRACAO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_EMP_INTEGRACAO", DbType.String));
                        _COD_DIV_INTEGRACAO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_DIV_INTEGRACAO", DbType.String));
                        _COD_LSTPRC_PDR = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_LSTPRC_PDR", DbType.String));
                        _VLR_MIN_PED = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "VLR_MIN_PED", DbType.Decimal));
                        _COD_ORG_VENDAS = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_ORG_VENDAS", DbType.String));
                        _COD_CENTRO_DISTRIB_FORN = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_CENTRO_DISTRIB_FORN", DbType.String));
                        _FLAG_UNID_FAT_PDR = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "FLAG_UNID_FAT_PDR", DbType.Int32));
                        _TIPO_DATAFISCAL = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, "TIPO_DATAFISCAL", DbType.Int32));
                        _BD_DATASOURCE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "BD_DATASOURCE", DbType.String));
                        _BD_USUARIO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "BD_USUARIO", DbType.String));
                        _BD_SENHA = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "BD_SENHA", DbType.String));
                        _BD_BASE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "BD_BASE", DbType.String));
                        _REGIME_TRIB_ISSQN = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "REGIME_TRIB_ISSQN", DbType.String));
                        _IND_RAT_ISSQN = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "IND_RAT_ISSQN", DbType.String));
                        _INSCRICAO_MUNICIPAL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "INSCRICAO_MUNICIPAL", DbType.String));
                        _VALIDA_EXP_INDIRETA = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "VALIDA_EXP_INDIRETA", DbType.String));

                        //SAP
                        _COD_CLI_SAP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_CLI_SAP", DbType.String));
                        _COD_LSTPRC_REPOSICAO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_LSTPRC_REPOSICAO", DbType.String));
                        _COD_VEND_SAP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_VEND_SAP", DbType.String));
                        _FTP_SINCRON = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "FTP_SINCRON", DbType.String));
                        _COD_TIPO_OP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_TIPO_OP", DbType.String));
                        _COD_CANAL = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_CANAL", DbType.String));
                        _COD_PAGTO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_PAGTO", DbType.String));
                        _COD_FORMA_PAGTO = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_FORMA_PAGTO", DbType.String));
                        _FRETE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "FRETE", DbType.String));
                        _COD_END_SAP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_END_SAP", DbType.String));
                        _INDICE_FIN_CPG_SAP = Convert.ToDecimal(CSB.Converter.DataReaderToVar(reg, "INDICE_FIN_CPG_SAP", DbType.Decimal));
                        _REG_APURACAO_SAP = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "REG_APURACAO_SAP", DbType.String));
                        _CANAL_PDV = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "CANAL_PDV", DbType.String));
                        _FRQ_VALUE = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "FRQ_VALUE", DbType.String));
                        _COD_LSTPRC_FRQ = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_LSTPRC_FRQ", DbType.String));
                        _COD_ORG_VENDAS_PDV = Convert.ToString(CSB.Converter.DataReaderToVar(reg, "COD_ORG_VENDAS_PDV", DbType.String));
                        //Fim SAP

                        reg.Close();
                    }
                    else
                    {
                        // The reader is closed before the throw; the handler below then catches
                        // this exception and wraps it again.
                        reg.Close();
                        throw new Exception("Erro: Empresa " + pCOD_EMP.ToString() + " - Filial " + pCOD_DIV.ToString() + " não encontrada, na pesquisa simplificada!");
                    }
                }
            }
            catch (Exception ex)
            {

                // Every failure, including the not-found case, a conversion error or a connection
                // error, becomes a plain Exception with the original text after "Msg. Orig.:". For
                // a missing row the same prefix therefore appears twice in the final message.
                throw new Exception("Erro: Empresa " + pCOD_EMP.ToString() + " - Filial " + pCOD_DIV.ToString() + " não encontrada, na pesquisa simplificada! Msg. Orig.: " + ex.Message);
            }

        }

        /// <summary>
        /// Turns an external integration code into the internal COD_DIV of a company. Returns 0
        /// when no row matches and also when the query fails, so callers must read 0 as no match.
        /// Example: COD_EMP 1 with code "A10" on a row holding COD_DIV 4 returns 4.
        /// </summary>
        public static int RetornaCodFilialUp(int ID_JOB, int COD_EMP, string COD_DIV_INTEGRACAO)
        {
            int COD_DIV=0;

            // The try block sits inside the using block, so an exception thrown while creating the
            // Conexao is not caught here and reaches the caller.
            using (Conexao cn = new Conexao())
            {
                try
                {
                    COD_DIV = 0;

                    IDataReader reg;

                    Comando cmd = new Comando(cn, "SELECT COD_DIV FROM TDIVISAO WHERE COD_EMP = @PCOD_EMP AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // The integration code is bound as variable-length text of size 10.
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10, CSB.TamanhoString.Variavel);
                    reg = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReader);

                    // Column 0 is the only column selected. When several rows share the code, the
                    // first row the server returns is used, because the query has no ORDER BY.
                    if (reg.Read())
                        COD_DIV = Convert.ToInt32(CSB.Converter.DataReaderToVar(reg, 0, DbType.Int32));
                    else
                        COD_DIV = 0;
                }
                catch (Exception ex)
                {
                    // The error is logged against the job with no PDA and then swallowed; the
                    // method returns 0, the same value as for a miss.
                    Servico.JobLog log = new Servico.JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetLista. Msg. Orig.: " + ex.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                    COD_DIV = 0;
                }
            }
			
			return COD_DIV;
        }

        /// <summary>
        /// Runs one of two stored procedures for a PDA and passes the resulting DataSet, under the
        /// name "Filiais_Atend", to Segmento.AtribuiDataSet along with arqXML and ID_DATASETXML.
        /// The method returns nothing itself.
        /// </summary>
        public static void GetFiliaisAtend(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao cn = new Conexao())
                {
                    CAD_MSSQL.Comando cmd;
                    // The company's integration setting picks the procedure: the _SAP variant runs
                    // when PDAsConfig.IntegracaoSAP(COD_EMP) is true. Both procedures receive only
                    // @PID_PDA; COD_EMP is used just for this choice.
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        cmd = new Comando(cn, "SP_PDA_CONSPDAS_FILIAL_ATEND_SAP");
                    }
                    else
                    {
                        cmd = new Comando(cn, "SP_PDA_CONSPDAS_FILIAL_ATEND");
                    }

                    // ID_PDA is bound as variable-length text of size 5.
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Variavel);
                    BrireZa.Servico.Segmento.AtribuiDataSet("Filiais_Atend", (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);

                }
            }
            catch (Exception e)
            {

                // Any failure is logged with the PDA id and not rethrown, including one in the
                // setting lookup or in AtribuiDataSet. The caller gets no sign from the call
                // itself of whether data was passed on.
                Servico.JobLog log = new Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetFiliaisAtend. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }

        }

        /// <summary>
        /// Runs DELETE with no WHERE clause, so every row of TDIVISAO, for every company, is
        /// removed. ID_JOB is used only for the error log.
        /// </summary>
        public static void DeletaUnidFat(int ID_JOB)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    CAD_MSSQL.Comando cmd = new Comando(cn, "DELETE FROM TDIVISAO");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // A failure is logged and swallowed, so the table may still hold its old rows when
                // the method returns.
                Servico.JobLog log = new Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Filiais : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Overwrites seven columns of one TDIVISAO row. The row must match all three of COD_EMP,
        /// COD_DIV_UP and COD_DIV_INTEGRACAO. If any of them differs, no row changes and nothing is
        /// logged, because the affected row count is not checked. Example: company 1, branch 4,
        /// code "A10" only touches the row holding exactly those three values.
        /// </summary>
        public static void UpdateUnidFat(int ID_JOB, int COD_EMP, int COD_DIV_UP, string COD_DIV_INTEGRACAO, string COD_LSTPRC_PDR, int FLAG_UNID_FAT_PDR, double VLR_MIN_PED, string COD_ORG_VENDAS, string COD_CENTRO_DISTRIB_FORN, string DESCRICAO, string UF)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    // RAZAO_SOCIAL is filled from the DESCRICAO argument, and the three key
                    // columns are used only for matching.
                    CAD_MSSQL.Comando cmd = new Comando(cn, "UPDATE TDIVISAO SET COD_LSTPRC_PDR = @PCOD_LSTPRC_PDR"
                                                           + ",FLAG_UNID_FAT_PDR = @PFLAG_UNID_FAT_PDR"
                                                           + ",VLR_MIN_PED = @PVLR_MIN_PED"
                                                           + ",COD_ORG_VENDAS = @PCOD_ORG_VENDAS"
                                                           + ",COD_CENTRO_DISTRIB_FORN = @PCOD_CENTRO_DISTRIB_FORN"
                                                           + ",RAZAO_SOCIAL = @PDESCRICAO"
                                                           + ",UF = @PUF"
                                                            + " WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV_UP);
                    // Text parameters carry explicit sizes: 10 for codes, 100 for the description
                    // and 2 for UF.
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    cmd.AddParametro("@PCOD_LSTPRC_PDR", COD_LSTPRC_PDR, 10);
                    cmd.AddParametro("@PFLAG_UNID_FAT_PDR", FLAG_UNID_FAT_PDR);
                    // VLR_MIN_PED is passed on as the double it arrived as.
                    cmd.AddParametro("@PVLR_MIN_PED", VLR_MIN_PED);
                    cmd.AddParametro("@PCOD_ORG_VENDAS", COD_ORG_VENDAS, 10);
                    cmd.AddParametro("@PCOD_CENTRO_DISTRIB_FORN", COD_CENTRO_DISTRIB_FORN, 10);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmd.AddParametro("@PUF", UF, 2);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // The log text includes the integration code so the row that failed can be found;
                // the error is not rethrown.
                Servico.JobLog log = new Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Unidade de Faturamento " + COD_DIV_INTEGRACAO + " : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Adds a TDIVISAO row with only the key, integration, price-list, billing and sales
        /// columns plus RAZAO_SOCIAL and UF. All other columns are left to the table's defaults; if
        /// those are null, the constructor's ISNULL wrapping turns them into '' or 0 when the row
        /// is later loaded.
        /// </summary>
        public static void InsertUnidFat(int ID_JOB, int COD_EMP, string COD_EMP_INTEGRACAO, int COD_DIV, string COD_DIV_INTEGRACAO, string COD_LSTPRC_PDR, int FLAG_UNID_FAT_PDR, double VLR_MIN_PED, string COD_ORG_VENDAS, string COD_CENTRO_DISTRIB_FORN, string DESCRICAO, string UF)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    CAD_MSSQL.Comando cmd = new Comando(cn, "INSERT INTO TDIVISAO (COD_EMP,COD_EMP_INTEGRACAO,COD_DIV,COD_DIV_INTEGRACAO,COD_LSTPRC_PDR,FLAG_UNID_FAT_PDR,VLR_MIN_PED,COD_ORG_VENDAS,COD_CENTRO_DISTRIB_FORN,RAZAO_SOCIAL,UF) VALUES (@PCOD_EMP,@PCOD_EMP_INTEGRACAO,@PCOD_DIV,@PCOD_DIV_INTEGRACAO,@PCOD_LSTPRC_PDR,@PFLAG_UNID_FAT_PDR,@PVLR_MIN_PED,@PCOD_ORG_VENDAS,@PCOD_CENTRO_DISTRIB_FORN,@PDESCRICAO,@PUF)");
                    // Parameter order does not matter here because each value is bound by name.
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_EMP_INTEGRACAO", COD_EMP_INTEGRACAO, 10);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    cmd.AddParametro("@PCOD_LSTPRC_PDR", COD_LSTPRC_PDR, 10);
                    cmd.AddParametro("@PFLAG_UNID_FAT_PDR", FLAG_UNID_FAT_PDR);
                    cmd.AddParametro("@PVLR_MIN_PED", VLR_MIN_PED);
                    cmd.AddParametro("@PCOD_ORG_VENDAS", COD_ORG_VENDAS, 10);
                    cmd.AddParametro("@PCOD_CENTRO_DISTRIB_FORN", COD_CENTRO_DISTRIB_FORN, 10);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 100);
                    cmd.AddParametro("@PUF", UF, 2);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // An insert failure, such as a key clash if the table enforces one, is logged and
                // swallowed.
                Servico.JobLog log = new Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Filial : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Finds the COD_DIV of the branch with a given CNPJ inside one company. The ISNULL around
        /// the subquery turns a miss into 0 instead of an empty result. Example: a CNPJ stored on
        /// branch 2 of company 1 returns 2, and an unknown CNPJ returns 0.
        /// </summary>
        public static int GetFilialCNPJ(int ID_JOB, int COD_EMP, string CNPJ)
        {
            int CODDIV = 0;

            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "SELECT ISNULL((SELECT COD_DIV FROM TDIVISAO WHERE COD_EMP = @PCOD_EMP AND CNPJ = @PCNPJ),0)");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // Bound with size 14, the digit count of an unformatted CNPJ.
                    cmd.AddParametro("@PCNPJ", CNPJ, 14);
                    // The scalar is unboxed straight to int, so the COD_DIV column must be of type
                    // int for the cast to work. If two branches share the CNPJ, the subquery
                    // yields more than one value, SQL Server raises an error, and the handler
                    // below receives it.
                    CODDIV = (int)cmd.ExecutaExecuteScalar();

                }


            }
            catch (Exception e)
            {
                CODDIV = 0;
                // Unlike the logging helpers, a failure here reaches the caller as a new
                // Exception; a plain miss does not throw and returns 0.
                throw new Exception("Erro: Não foi encontrada filial do CNPJ " + CNPJ + " para integração Pedido Neogrid. Msg. Orig.: " + e.Message);
            }

            return CODDIV;
        }

        /// <summary>
        /// Tells whether a branch is linked to exactly one CFOP that no other branch of the company
        /// also uses. Only that case returns true with an empty MsgValid. Every other outcome
        /// returns false with a message, and exceptions become a message instead of propagating.
        /// </summary>
        public static bool ValidaFilialPDVSAP(int ID_JOB, int COD_EMP, int COD_DIV, out string MsgValid)
        {
            bool bValidFil = false;
            MsgValid = "";
            try
            {
                using (Conexao cn = new Conexao())
                {
                    //1º Passo: Validação se a filial não está parametrizada
                    Comando cmd = new Comando(cn, "SELECT DIV.COD_EMP, DIV.COD_DIV, ISNULL((SELECT COUNT(*) FROM TDIVISAO WHERE COD_EMP = DIV.COD_EMP AND COD_CFO = (SELECT COD_CFO FROM TDIVISAO WHERE COD_EMP = DIV.COD_EMP AND COD_DIV = DIV.COD_DIV )),0) CONT_CFOP, CFO.COD_FISCAL + ' - ' + CFO.DESCRICAO CFOP " +
                                                  "FROM TDIVISAO DIV WITH(NOLOCK) " +
                                                  "LEFT JOIN TCFO CFO WITH(NOLOCK) ON(DIV.COD_EMP = CFO.COD_EMP AND DIV.COD_CFO=CFO.COD_CFO) " +
                                                  "WHERE DIV.COD_EMP = @PCOD_EMP AND DIV.COD_DIV = @PCOD_DIV");
                    // The query above returns four columns. CONT_CFOP is the number of the
                    // company's branches whose COD_CFO equals this branch's, the branch itself
                    // included. CFOP is a "code - description" label from TCFO, joined with LEFT
                    // JOIN. A null COD_CFO matches no row under "=", so it counts 0.
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    IDataReader rs = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReader);
                    // No row here means the branch does not exist for that company.
                    if (rs.Read())
                    {
                        // Column 2 is CONT_CFOP. Example: branches 4 and 5 both with COD_CFO 9
                        // give 2 and fail the next test; branch 4 alone with COD_CFO 9 gives 1 and
                        // passes; branch 4 with no COD_CFO gives 0 and fails here.
                        if (Convert.ToInt32(CSB.Converter.DataReaderToVar(rs, 2, DbType.Int32)) == 0)
                        {
                            bValidFil = false;
                            MsgValid = "Filial " + COD_DIV.ToString() +" não possui CFOP vinculado. Operação será cancelada! Realize o ajuste junto ao cadastro de Filiais DraveLio.";
                        }
                        else if  (Convert.ToInt32(CSB.Converter.DataReaderToVar(rs, 2, DbType.Int32)) > 1)
                        {
                            bValidFil = false;
                            // Column 3 is the CFOP label, placed in the message so the user can
                            // see which code is shared.
                            MsgValid = "Existem mais de uma filial configurada com o CFOP " + Convert.ToString(CSB.Converter.DataReaderToVar(rs, 3, DbType.String)) + ". Operação será cancelada! Realize o ajuste junto ao cadastro de Filiais DraveLio.";
                        }
                        else
                        {
                            bValidFil = true;
                            MsgValid = "";
                        }
                    }
                    else
                    {
                        bValidFil = false;
                        MsgValid = "Não foi possível encontrar a filial " + COD_DIV.ToString() + ".";
                    }
                }

            }
            catch (Exception e)
            {
                // A query error also returns false, with the original text in MsgValid.
                bValidFil = false;
                MsgValid = "Erro durante a busca de dados da filial " + COD_DIV.ToString() + ". Msg. Orig.: " + e.Message;
            }

            return bValidFil;
        }

        /// <summary>
        /// Only suppresses finalization. After construction the object holds only values, because
        /// the constructor's using block has already disposed its connection.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
        
    }
}
