/*
 * Holds the configuration record for one device, loads it from the database, and writes a
 * per-company custom dashboard dataset into an XML stream. The two-argument constructor runs
 * PRC_AFVC_GETPDAS, takes the first row of the first result table and copies its 57 columns by
 * position into the private fields. The public properties then expose those fields unchanged.
 * GetDashCustom first asks GetSQLProcDashCustom which stored procedure to run for the company,
 * then runs it and passes the result to Segmento.AtribuiDataSet under the name "DashCustom". Each
 * database call opens its own Conexao inside a using block, and failures in the dashboard path are
 * written to JobLog rather than rethrown.
 */
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;
using System;
using System.Data;
using System.Xml;

namespace BrireZa.Sistema
{
    /// <summary>
    /// There are two ways to build an instance. The parameterless constructor creates an empty one
    /// that is filled through the setters, and the two-argument constructor loads one from the
    /// database. None of the setters validate, so any value is accepted, including null strings and
    /// negative numbers.
    /// </summary>
    public class PDAs
    {
        /// <summary>
        /// Each private field from here down to _HAB_SUPERVISOR is filled by the loading
        /// constructor from the column whose index matches its place in this list: 0 for _COD_EMP,
        /// 1 for _ID_PDA, and so on up to 56 for _HAB_SUPERVISOR. The mapping holds only while this
        /// order, the constructor's indexes and the procedure's column order all agree.
        /// </summary>
        private int _COD_EMP;
        private string _ID_PDA;
        private int _COD_VEND;
        private string _NOME_VENDEDOR;
        private string _MODELO;
        private string _ATIVO;
        private string _FTP_SINCRON;
        private string _USUARIO_PDA;
        private string _SENHA_PDA;
        private string _SERVICENAME;
        private string _ALTCONDPAGTO;
        private string _ALTVLRVENDA;
        private string _DIRTEMPDOWNLOADPDB;
        private string _HABLISTAPRECOPROD;
        /// <summary>
        /// On an instance built with the parameterless constructor, the int and decimal fields
        /// start at 0 and the string fields start at null. Code reading such an instance therefore
        /// sees 0 for numbers rather than a missing value.
        /// </summary>
        private int _TIME_OUT;
        private int _DELAY_FTP;
        private int _TAMANHO_BLOCO;
        private string _HAB_VER_CRED_CLI;
        private string _HAB_VLR_PADRAO_PROD;
        private string _ALT_LSTPRC;
        private int _QTDPEDFAT;
        private string _PROD_VINCLSTPRECO;
        private string _VERBA_BONIFIC;
        private string _SINC_AUTO;
        private string _HAB_PRONTA_ENTREGA;
        private int _FIL_PRONTA_ENTREGA;
        private string _UF_PRONTA_ENTREGA;
        private int _COD_TRAT_FISC_ESTADO;
        private int _COD_TRAT_FISC_FORA_ESTADO;
        private string _HABPALMGERENTE;
        private string _HABVLRCOMPRA;
        private string _HAB_CONFVLRVENDANEGOC;
        private string _HAB_BLOQ_VR_MIN;
        /// <summary>
        /// This field and _PERC_MAX_VLRVENDA are the only decimal fields. They are loaded from
        /// columns 33 and 41.
        /// </summary>
        private decimal _VR_MIN_BLOQUEIO;
        private string _HAB_BLOQ_PRECOMAXIMO;
        private int _TIPO_PESQ_CLIENTE;
        private string _TIPO_SO;
        private int _TIPO_PESQ_PRODUTO;
        private string _HAB_CX_VDR;
        private string _HABESTOQFIL;
        private int _COD_FIL_ESTOQ;
        private decimal _PERC_MAX_VLRVENDA;
        private string _WEBVENDEDOR;
        private string _HAB_SELECAO_FILIAL_ATEND;
        private string _HAB_PERC_VERBA;
        private string _HAB_PROD_EXCLUSIVO;
        private string _MODELO_CAPTA_PD;
        private string _HAB_SINC_AUTO_PD_FECHTO;
        private string _BLOQ_UNID_PROD;
        private string _COD_LSTPRC;
        private string _HAB_METAS_VENDEDOR;
        private string _HABILITA_RELATORIOS;
        private string _COD_SUPERIOR_ESTREMP;
        private string _TIPOVENDEDOR;
        private string _EMAIL;
        private int _TIPO_HISTORICO_VENDAS;
        private string _HAB_SUPERVISOR;

        /// <summary>
        /// Every property below is a plain pass-through to its backing field, with no validation or
        /// conversion. Setting one changes only this object in memory, because nothing in this
        /// class writes values back to the database.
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

        public string ID_PDA
        {
            get
            {
                return _ID_PDA;
            }

            set
            {
                _ID_PDA = value;
            }
        }

        public int COD_VEND
        {
            get
            {
                return _COD_VEND;
            }

            set
            {
                _COD_VEND = value;
            }
        }

        public string NOME_VENDEDOR
        {
            get
            {
                return _NOME_VENDEDOR;
            }

            set
            {
                _NOME_VENDEDOR = value;
            }
        }

        public string MODELO
        {
            get
            {
                return _MODELO;
            }

            set
            {
                _MODELO = value;
            }
        }

        public string ATIVO
        {
            get
            {
                return _ATIVO;
            }

            set
            {
                _ATIVO = value;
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

        public string USUARIO_PDA
        {
            get
            {
                return _USUARIO_PDA;
            }

            set
            {
                _USUARIO_PDA = value;
            }
        }

        public string SENHA_PDA
        {
            get
            {
                return _SENHA_PDA;
            }

            set
            {
                _SENHA_PDA = value;
            }
        }

        public string SERVICENAME
        {
            get
            {
                return _SERVICENAME;
            }

            set
            {
                _SERVICENAME = value;
            }
        }

        public string ALTCONDPAGTO
        {
            get
            {
                return _ALTCONDPAGTO;
            }

            set
            {
                _ALTCONDPAGTO = value;
            }
        }

        public string ALTVLRVENDA
        {
            get
            {
                return _ALTVLRVENDA;
            }

            set
            {
                _ALTVLRVENDA = value;
            }
        }

        public string DIRTEMPDOWNLOADPDB
        {
            get
            {
                return _DIRTEMPDOWNLOADPDB;
            }

            set
            {
                _DIRTEMPDOWNLOADPDB = value;
            }
        }

        public string HABLISTAPRECOPROD
        {
            get
            {
                return _HABLISTAPRECOPROD;
            }

            set
            {
                _HABLISTAPRECOPROD = value;
            }
        }

        public int TIME_OUT
        {
            get
            {
                return _TIME_OUT;
            }

            set
            {
                _TIME_OUT = value;
            }
        }

        public int DELAY_FTP
        {
            get
            {
                return _DELAY_FTP;
            }

            set
            {
                _DELAY_FTP = value;
            }
        }

        public int TAMANHO_BLOCO
        {
            get
            {
                return _TAMANHO_BLOCO;
            }

            set
            {
                _TAMANHO_BLOCO = value;
            }
        }

        public string HAB_VER_CRED_CLI
        {
            get
            {
                return _HAB_VER_CRED_CLI;
            }

            set
            {
                _HAB_VER_CRED_CLI = value;
            }
        }

        public string HAB_VLR_PADRAO_PROD
        {
            get
            {
                return _HAB_VLR_PADRAO_PROD;
            }

            set
            {
                _HAB_VLR_PADRAO_PROD = value;
            }
        }

        public string ALT_LSTPRC
        {
            get
            {
                return _ALT_LSTPRC;
            }

            set
            {
                _ALT_LSTPRC = value;
            }
        }

        public int QTDPEDFAT
        {
            get
            {
                return _QTDPEDFAT;
            }

            set
            {
                _QTDPEDFAT = value;
            }
        }

        public string PROD_VINCLSTPRECO
        {
            get
            {
                return _PROD_VINCLSTPRECO;
            }

            set
            {
                _PROD_VINCLSTPRECO = value;
            }
        }

        public string VERBA_BONIFIC
        {
            get
            {
                return _VERBA_BONIFIC;
            }

            set
            {
                _VERBA_BONIFIC = value;
            }
        }

        public string SINC_AUTO
        {
            get
            {
                return _SINC_AUTO;
            }

            set
            {
                _SINC_AUTO = value;
            }
        }

        public string HAB_PRONTA_ENTREGA
        {
            get
            {
                return _HAB_PRONTA_ENTREGA;
            }

            set
            {
                _HAB_PRONTA_ENTREGA = value;
            }
        }

        public int FIL_PRONTA_ENTREGA
        {
            get
            {
                return _FIL_PRONTA_ENTREGA;
            }

            set
            {
                _FIL_PRONTA_ENTREGA = value;
            }
        }

        public string UF_PRONTA_ENTREGA
        {
            get
            {
                return _UF_PRONTA_ENTREGA;
            }

            set
            {
                _UF_PRONTA_ENTREGA = value;
            }
        }

        public int COD_TRAT_FISC_ESTADO
        {
            get
            {
                return _COD_TRAT_FISC_ESTADO;
            }

            set
            {
                _COD_TRAT_FISC_ESTADO = value;
            }
        }

        public int COD_TRAT_FISC_FORA_ESTADO
        {
            get
            {
                return _COD_TRAT_FISC_FORA_ESTADO;
            }

            set
            {
                _COD_TRAT_FISC_FORA_ESTADO = value;
            }
        }

        public string HABPALMGERENTE
        {
            get
            {
                return _HABPALMGERENTE;
            }

            set
            {
                _HABPALMGERENTE = value;
            }
        }

        public string HABVLRCOMPRA
        {
            get
            {
                return _HABVLRCOMPRA;
            }

            set
            {
                _HABVLRCOMPRA = value;
            }
        }

        public string HAB_CONFVLRVENDANEGOC
        {
            get
            {
                return _HAB_CONFVLRVENDANEGOC;
            }

            set
            {
                _HAB_CONFVLRVENDANEGOC = value;
            }
        }

        public string HAB_BLOQ_VR_MIN
        {
            get
            {
                return _HAB_BLOQ_VR_MIN;
            }

            set
            {
                _HAB_BLOQ_VR_MIN = value;
            }
        }

        public decimal VR_MIN_BLOQUEIO
        {
            get
            {
                return _VR_MIN_BLOQUEIO;
            }

            set
            {
                _VR_MIN_BLOQUEIO = value;
            }
        }

        public string HAB_BLOQ_PRECOMAXIMO
        {
            get
            {
                return _HAB_BLOQ_PRECOMAXIMO;
            }

            set
            {
                _HAB_BLOQ_PRECOMAXIMO = value;
            }
        }

        public int TIPO_PESQ_CLIENTE
        {
            get
            {
                return _TIPO_PESQ_CLIENTE;
            }

            set
            {
                _TIPO_PESQ_CLIENTE = value;
            }
        }

        public string TIPO_SO
        {
            get
            {
                return _TIPO_SO;
            }

            set
            {
                _TIPO_SO = value;
            }
        }

        public int TIPO_PESQ_PRODUTO
        {
            get
            {
                return _TIPO_PESQ_PRODUTO;
            }

            set
            {
                _TIPO_PESQ_PRODUTO = value;
            }
        }

        public string HAB_CX_VDR
        {
            get
            {
                return _HAB_CX_VDR;
            }

            set
            {
                _HAB_CX_VDR = value;
            }
        }

        public string HABESTOQFIL
        {
            get
            {
                return _HABESTOQFIL;
            }

            set
            {
                _HABESTOQFIL = value;
            }
        }

        public int COD_FIL_ESTOQ
        {
            get
            {
                return _COD_FIL_ESTOQ;
            }

            set
            {
                _COD_FIL_ESTOQ = value;
            }
        }

        public decimal PERC_MAX_VLRVENDA
        {
            get
            {
                return _PERC_MAX_VLRVENDA;
            }

            set
            {
                _PERC_MAX_VLRVENDA = value;
            }
        }

        public string WEBVENDEDOR
        {
            get
            {
                return _WEBVENDEDOR;
            }

            set
            {
                _WEBVENDEDOR = value;
            }
        }

        public string HAB_SELECAO_FILIAL_ATEND
        {
            get
            {
                return _HAB_SELECAO_FILIAL_ATEND;
            }

            set
            {
                _HAB_SELECAO_FILIAL_ATEND = value;
            }
        }

        public string HAB_PERC_VERBA
        {
            get
            {
                return _HAB_PERC_VERBA;
            }

            set
            {
                _HAB_PERC_VERBA = value;
            }
        }

        public string HAB_PROD_EXCLUSIVO
        {
            get
            {
                return _HAB_PROD_EXCLUSIVO;
            }

            set
            {
                _HAB_PROD_EXCLUSIVO = value;
            }
        }

        public string MODELO_CAPTA_PD
        {
            get
            {
                return _MODELO_CAPTA_PD;
            }

            set
            {
                _MODELO_CAPTA_PD = value;
            }
        }

        public string HAB_SINC_AUTO_PD_FECHTO
        {
            get
            {
                return _HAB_SINC_AUTO_PD_FECHTO;
            }

            set
            {
                _HAB_SINC_AUTO_PD_FECHTO = value;
            }
        }

        public string BLOQ_UNID_PROD
        {
            get
            {
                return _BLOQ_UNID_PROD;
            }

            set
            {
                _BLOQ_UNID_PROD = value;
            }
        }

        public string COD_LSTPRC
        {
            get
            {
                return _COD_LSTPRC;
            }

            set
            {
                _COD_LSTPRC = value;
            }
        }

        public string HAB_METAS_VENDEDOR
        {
            get
            {
                return _HAB_METAS_VENDEDOR;
            }

            set
            {
                _HAB_METAS_VENDEDOR = value;
            }
        }

        public string HABILITA_RELATORIOS
        {
            get
            {
                return _HABILITA_RELATORIOS;
            }

            set
            {
                _HABILITA_RELATORIOS = value;
            }
        }

        public string COD_SUPERIOR_ESTREMP
        {
            get
            {
                return _COD_SUPERIOR_ESTREMP;
            }

            set
            {
                _COD_SUPERIOR_ESTREMP = value;
            }
        }

        public string TIPOVENDEDOR
        {
            get
            {
                return _TIPOVENDEDOR;
            }

            set
            {
                _TIPOVENDEDOR = value;
            }
        }

        public string EMAIL
        {
            get
            {
                return _EMAIL;
            }

            set
            {
                _EMAIL = value;
            }
        }

        public int TIPO_HISTORICO_VENDAS
        {
            get
            {
                return _TIPO_HISTORICO_VENDAS;
            }

            set
            {
                _TIPO_HISTORICO_VENDAS = value;
            }
        }

        public string HAB_SUPERVISOR
        {
            get
            {
                return _HAB_SUPERVISOR;
            }

            set
            {
                _HAB_SUPERVISOR = value;
            }
        }

        /// <summary>
        /// Leaves every field at its default value. Callers that build an instance this way must
        /// set the properties themselves.
        /// </summary>
        public PDAs()
        {
        }

        /// <summary>
        /// Both arguments are used only as procedure parameters. Afterwards _COD_EMP and _ID_PDA
        /// are taken from columns 0 and 1 of the returned row, so they hold whatever the procedure
        /// returns.
        /// </summary>
        public PDAs(int COD_EMP, string ID_PDA)
        {
            // This empty DataSet only gives the variable a starting value. It is replaced by the
            // DataSet the procedure returns.
            DataSet vdataSet = new DataSet();

            // The connection is disposed as soon as the procedure returns. A DataSet holds its
            // rows in memory, so reading them below does not need the connection to stay open.
            using (Conexao vconexaoDB = new Conexao())
            {
                Comando vcomando = new Comando(vconexaoDB, "PRC_AFVC_GETPDAS");
                vcomando.AddParametro("@PCOD_EMP", COD_EMP);
                // ID_PDA is sent as a variable-length string parameter declared with size 5.
                vcomando.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Variavel);

                // The cast requires ExecutaStoredProc to return a DataSet when asked for
                // ReturnType.DataSet. Any other object type raises InvalidCastException here,
                // before any field is set.
                vdataSet = (DataSet) vcomando.ExecutaStoredProc(ReturnType.DataSet);
            }

            // The short-circuit || matters here. When the procedure returns no table, Tables[0] is
            // never evaluated, so the caller gets the "not found" exception instead of an indexing
            // exception. Only row 0 is used below, and any further rows are ignored.
            if (vdataSet.Tables.Count == 0 || vdataSet.Tables[0].Rows.Count == 0)
            {
                vdataSet.Clear();
                // Throwing here means no partly filled object is produced for a missing record.
                // The exception is a plain Exception, so callers can tell this case apart only by
                // its message.
                throw new Exception("PDA não encontrado.");
            }

            // Columns are read by ordinal, not by name. Each value goes through
            // Converter.DataValueToVar with the expected DbType and is then cast to the field's
            // type, so each cast has to match what that call returns. A row with fewer columns
            // than an index used below raises an exception from the DataRow indexer, and the
            // constructor then fails.
            _COD_EMP = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][0], DbType.Int32);
            _ID_PDA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][1], DbType.String);
            _COD_VEND = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][2], DbType.Int32);
            _NOME_VENDEDOR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][3], DbType.String);
            _MODELO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][4], DbType.String);
            _ATIVO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][5], DbType.String);
            _FTP_SINCRON = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][6], DbType.String);
            _USUARIO_PDA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][7], DbType.String);
            _SENHA_PDA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][8], DbType.String);
            _SERVICENAME = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][9], DbType.String);
            _ALTCONDPAGTO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][10], DbType.String);
            _ALTVLRVENDA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][11], DbType.String);
            _DIRTEMPDOWNLOADPDB = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][12], DbType.String);
            _HABLISTAPRECOPROD = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][13], DbType.String);
            // Columns 14, 15 and 16 are the first values converted as Int32 after the run of
            // string columns. If column 14 holds 30, _TIME_OUT becomes 30.
            _TIME_OUT = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][14], DbType.Int32);
            _DELAY_FTP = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][15], DbType.Int32);
            _TAMANHO_BLOCO = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][16], DbType.Int32);
            _HAB_VER_CRED_CLI = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][17], DbType.String);
            _HAB_VLR_PADRAO_PROD = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][18], DbType.String);
            _ALT_LSTPRC = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][19], DbType.String);
            _QTDPEDFAT = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][20], DbType.Int32);
            _PROD_VINCLSTPRECO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][21], DbType.String);
            _VERBA_BONIFIC = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][22], DbType.String);
            _SINC_AUTO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][23], DbType.String);
            _HAB_PRONTA_ENTREGA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][24], DbType.String);
            _FIL_PRONTA_ENTREGA = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][25], DbType.Int32);
            _UF_PRONTA_ENTREGA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][26], DbType.String);
            _COD_TRAT_FISC_ESTADO = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][27], DbType.Int32);
            _COD_TRAT_FISC_FORA_ESTADO = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][28], DbType.Int32);
            _HABPALMGERENTE = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][29], DbType.String);
            _HABVLRCOMPRA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][30], DbType.String);
            _HAB_CONFVLRVENDANEGOC = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][31], DbType.String);
            _HAB_BLOQ_VR_MIN = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][32], DbType.String);
            // Column 33 is converted as Decimal. Apart from column 41, it is the only column read
            // this way.
            _VR_MIN_BLOQUEIO = (decimal)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][33], DbType.Decimal);
            _HAB_BLOQ_PRECOMAXIMO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][34], DbType.String);
            _TIPO_PESQ_CLIENTE = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][35], DbType.Int32);
            _TIPO_SO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][36], DbType.String);
            _TIPO_PESQ_PRODUTO = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][37], DbType.Int32);
            _HAB_CX_VDR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][38], DbType.String);
            _HABESTOQFIL = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][39], DbType.String);
            _COD_FIL_ESTOQ = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][40], DbType.Int32);
            _PERC_MAX_VLRVENDA = (decimal)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][41], DbType.Decimal);
            _WEBVENDEDOR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][42], DbType.String);
            _HAB_SELECAO_FILIAL_ATEND = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][43], DbType.String);
            _HAB_PERC_VERBA = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][44], DbType.String);
            _HAB_PROD_EXCLUSIVO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][45], DbType.String);
            _MODELO_CAPTA_PD = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][46], DbType.String);
            _HAB_SINC_AUTO_PD_FECHTO = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][47], DbType.String);
            _BLOQ_UNID_PROD = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][48], DbType.String);
            _COD_LSTPRC = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][49], DbType.String);
            _HAB_METAS_VENDEDOR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][50], DbType.String);
            _HABILITA_RELATORIOS = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][51], DbType.String);
            _COD_SUPERIOR_ESTREMP = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][52], DbType.String);
            _TIPOVENDEDOR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][53], DbType.String);
            _EMAIL = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][54], DbType.String);
            _TIPO_HISTORICO_VENDAS = (int)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][55], DbType.Int32);
            // Column 56 is the last one read, so the procedure must return at least 57 columns.
            // Columns beyond index 56 are ignored.
            _HAB_SUPERVISOR = (string)Converter.DataValueToVar(vdataSet.Tables[0].Rows[0][56], DbType.String);

            // Clearing the tables drops the DataSet's copy of the row after every value has been
            // copied. The fields keep their own values, so the object stays fully usable.
            vdataSet.Tables.Clear();

        }

        /// <summary>
        /// Writes the company's custom dashboard data into arqXML and returns nothing. Any
        /// exception raised while choosing the procedure, running it or writing the result is
        /// caught. It is recorded as a JobLog entry tied to ID_JOB and ID_PDA, and the method then
        /// simply returns. The caller therefore cannot tell from the call itself whether anything
        /// was written.
        /// </summary>
        public static void GetDashCustom(int COD_EMP, string ID_PDA, string PDA_GERENTE, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {

                using (Conexao vconexaoDB = new Conexao())
                {
                    // GetSQLProcDashCustom runs after this method's connection has been created
                    // and opens a second Conexao of its own. Its return value becomes the
                    // procedure name, so the procedure executed here can differ per company. When
                    // the lookup fails, the fallback name it returns is the one used here.
                    Comando vcomando = new Comando(vconexaoDB, GetSQLProcDashCustom(COD_EMP));
                    vcomando.AddParametro("@PCOD_EMP", COD_EMP);
                    // Whichever procedure was chosen, it is called with the same two parameters,
                    // @PCOD_EMP and a five-character variable @PID_PDA. The call succeeds only if
                    // that procedure accepts them.
                    vcomando.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Variavel);
                    // The result goes straight to Segmento.AtribuiDataSet with the fixed name
                    // "DashCustom", the caller's writer and ID_DATASETXML. This happens inside the
                    // using block, before the connection is disposed.
                    Segmento.AtribuiDataSet("DashCustom", (DataSet)vcomando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                // The log entry marks the failure with TIPO "E" and a duration of "0", and its
                // text carries the original exception message after a fixed prefix. If Inserir
                // itself throws, that exception is not caught here and reaches the caller.
                JobLog vjoblog = new JobLog();
                vjoblog.ID_JOB = ID_JOB;
                vjoblog.TEXTO_LOG = "Get : Erro ao realizar GetDashCustom. Msg. Orig.: " + ex.Message.ToString();
                vjoblog.TEMPO_DURACAO = "0";
                vjoblog.ID_PDA = ID_PDA;
                vjoblog.TIPO = "E";
                vjoblog.Inserir();
                return;
            }

        }

        /// <summary>
        /// Finds the name of the company's dashboard procedure by running
        /// PRC_AFV_CONTROLE_CUSTOMDASH as a scalar query. Any exception inside the try is
        /// swallowed, including a failed cast of the scalar to string, and the fixed fallback name
        /// is returned instead. A null scalar casts to null without error and is returned as is.
        /// </summary>
        private static string GetSQLProcDashCustom(int COD_EMP)
        {

            using (Conexao vconexaoDB = new Conexao())
            {
                try
                {
                    Comando vcomando = new Comando(vconexaoDB, "PRC_AFV_CONTROLE_CUSTOMDASH");
                    vcomando.AddParametro("@PCOD_EMP", COD_EMP);
                    // Returning from inside the try still disposes the connection once the scalar
                    // has been read and cast.
                    return (string)vcomando.ExecutaExecuteScalar(CommandType.StoredProcedure);
                }
                catch (Exception)
                {
                    // The fallback is a constant string, not null, so on this path GetDashCustom
                    // always gets a non-null name to pass to Comando.
                    return "PRC_AFVC_NAOEXISTE_PROCDASHCUSTOM";
                }
            }
        }
    }
}
