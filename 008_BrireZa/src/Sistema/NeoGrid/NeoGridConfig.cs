/*
 * Loads one company's integration settings with the PRC_AFVC_GETCONFIG_NEOGRID procedure and
 * exposes them as read-only properties. The constructor reads the first returned row by column
 * position, so the property order must match the procedure's columns. It throws if no row exists.
 * Two static lookups translate order-file codes using a loaded instance. RetornaCodTipoMovto maps
 * order types "000"–"006" to movement types and returns 0 for other values. RetornaCodUnid maps
 * unit codes to table unit codes and returns "" for other values. ValidadorPedidoNeoGrid reports
 * either fallback as not configured.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrabeRio;
using CSB;

namespace BrireZa.Sistema.NeoGrid
{
    public class NeoGridConfig
    {
        private Int32 _COD_EMP;
        /// <summary>
        /// The directory that ExecutaLeituraDir scans. If it is missing, that method throws.
        /// </summary>
        private string _PATH_LEITURA_ARQ;
        /// <summary>
        /// Joined with _PDR_BUSCA_ARQ_EXTENSAO, with nothing in between, to form the file search
        /// pattern.
        /// </summary>
        private string _PDR_BUSCA_ARQ;
        private string _PDR_BUSCA_ARQ_EXTENSAO;
        private string _PARAM_TIPO_COD_VEND;
        private Int32 _COD_VEND_PDR;
        private string _PARAM_TIPO_LSTPRC_PDR;
        private string _COD_LSTPRC_PDR;

        /// <summary>
        /// One movement type per order type "000" to "006", chosen by RetornaCodTipoMovto. A zero
        /// is reported by the validator as not configured.
        /// </summary>
        private Int32 _TIPO_MOVTO_PD000;
        private Int32 _TIPO_MOVTO_PD001;
        private Int32 _TIPO_MOVTO_PD002;
        private Int32 _TIPO_MOVTO_PD003;
        private Int32 _TIPO_MOVTO_PD004;
        private Int32 _TIPO_MOVTO_PD005;
        private Int32 _TIPO_MOVTO_PD006;

        /// <summary>
        /// Target unit codes for each order-file unit code, chosen by RetornaCodUnid. An empty
        /// value reads the same as an unknown unit.
        /// </summary>
        private string _UNID_EA;
        private string _UNID_GRM;
        private string _UNID_KGM;
        private string _UNID_LTR;
        private string _UNID_MTR;
        private string _UNID_MTK;
        private string _UNID_MTQ;
        private string _UNID_MGM;
        private string _UNID_MLT;
        private string _UNID_TNE;
        private string _UNID_PCE;


        public Int32 COD_EMP
        {
            get { return _COD_EMP; }
        }
        public string PATH_LEITURA_ARQ
        {
            get { return _PATH_LEITURA_ARQ; }
        }
        public string PDR_BUSCA_ARQ
        {
            get { return _PDR_BUSCA_ARQ; }
        }
        public string PDR_BUSCA_ARQ_EXTENSAO
        {
            get { return _PDR_BUSCA_ARQ_EXTENSAO; }
        }
        public string PARAM_TIPO_COD_VEND
        {
            get { return _PARAM_TIPO_COD_VEND; }
        }
        public Int32 COD_VEND_PDR
        {
            get { return _COD_VEND_PDR; }
        }
        public string PARAM_TIPO_LSTPRC_PDR
        {
            get { return _PARAM_TIPO_LSTPRC_PDR; }
        }
        public string COD_LSTPRC_PDR
        {
            get { return _COD_LSTPRC_PDR; }
        }
        public Int32 TIPO_MOVTO_PD000
        {
            get { return _TIPO_MOVTO_PD000; }
        }
        public Int32 TIPO_MOVTO_PD001
        {
            get { return _TIPO_MOVTO_PD001; }
        }
        public Int32 TIPO_MOVTO_PD002
        {
            get { return _TIPO_MOVTO_PD002; }
        }
        public Int32 TIPO_MOVTO_PD003
        {
            get { return _TIPO_MOVTO_PD003; }
        }
        public Int32 TIPO_MOVTO_PD004
        {
            get { return _TIPO_MOVTO_PD004; }
        }
        public Int32 TIPO_MOVTO_PD005
        {
            get { return _TIPO_MOVTO_PD005; }
        }
        public Int32 TIPO_MOVTO_PD006
        {
            get { return _TIPO_MOVTO_PD006; }
        }

        public string UNID_EA
        {
            get { return _UNID_EA; }
        }
        public string UNID_GRM
        {
            get { return _UNID_GRM; }
        }
        public string UNID_KGM
        {
            get { return _UNID_KGM; }
        }
        public string UNID_LTR
        {
            get { return _UNID_LTR; }
        }
        public string UNID_MTR
        {
            get { return _UNID_MTR; }
        }
        public string UNID_MTK
        {
            get { return _UNID_MTK; }
        }
        public string UNID_MTQ
        {
            get { return _UNID_MTQ; }
        }
        public string UNID_MGM
        {
            get { return _UNID_MGM; }
        }
        public string UNID_MLT
        {
            get { return _UNID_MLT; }
        }
        public string UNID_TNE
        {
            get { return _UNID_TNE; }
        }
        public string UNID_PCE
        {
            get { return _UNID_PCE; }
        }


        /// <summary>
        /// Runs the procedure for the given company and fills every field from columns 0 to 25 of
        /// the first row. Any further rows are ignored.
        /// </summary>
        public NeoGridConfig(Int32 COD_EMP)
        {
            using (var cn = new Conexao())
            {
                Comando cmd = new Comando(cn, "PRC_AFVC_GETCONFIG_NEOGRID");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);

                IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);

                // Each cast needs DataReaderToVar to return a boxed Int32 or a string for that
                // column, or the cast throws InvalidCastException.
                if (dr.Read())
                {
                    // Preenche os atributos com os dados retornados do banco
                    _COD_EMP = (Int32)Converter.DataReaderToVar(dr, 0, DbType.Int32);
                    _PATH_LEITURA_ARQ = (string)Converter.DataReaderToVar(dr, 1, DbType.String);
                    _PDR_BUSCA_ARQ = (string)Converter.DataReaderToVar(dr, 2, DbType.String);
                    _PDR_BUSCA_ARQ_EXTENSAO =(string) Converter.DataReaderToVar(dr, 3, DbType.String);
                    _PARAM_TIPO_COD_VEND = (string)Converter.DataReaderToVar(dr, 4, DbType.String);
                    _COD_VEND_PDR = (Int32)Converter.DataReaderToVar(dr, 5, DbType.Int32);
                    _PARAM_TIPO_LSTPRC_PDR = (string)Converter.DataReaderToVar(dr, 6, DbType.String);
                    _COD_LSTPRC_PDR = (string)Converter.DataReaderToVar(dr, 7, DbType.String);
                    _TIPO_MOVTO_PD000 = (Int32)Converter.DataReaderToVar(dr, 8, DbType.Int32);
                    _TIPO_MOVTO_PD001 = (Int32)Converter.DataReaderToVar(dr, 9, DbType.Int32);
                    _TIPO_MOVTO_PD002 = (Int32)Converter.DataReaderToVar(dr, 10, DbType.Int32);
                    _TIPO_MOVTO_PD003 = (Int32)Converter.DataReaderToVar(dr, 11, DbType.Int32);
                    _TIPO_MOVTO_PD004 = (Int32)Converter.DataReaderToVar(dr, 12, DbType.Int32);
                    _TIPO_MOVTO_PD005 = (Int32)Converter.DataReaderToVar(dr, 13, DbType.Int32);
                    _TIPO_MOVTO_PD006 = (Int32)Converter.DataReaderToVar(dr, 14, DbType.Int32);
                    _UNID_EA = (string)Converter.DataReaderToVar(dr, 15, DbType.String);
                    _UNID_GRM = (string)Converter.DataReaderToVar(dr, 16, DbType.String);
                    _UNID_KGM = (string)Converter.DataReaderToVar(dr, 17, DbType.String);
                    _UNID_LTR = (string)Converter.DataReaderToVar(dr, 18, DbType.String);
                    _UNID_MTR = (string)Converter.DataReaderToVar(dr, 19, DbType.String);
                    _UNID_MTK = (string)Converter.DataReaderToVar(dr, 20, DbType.String);
                    _UNID_MTQ = (string)Converter.DataReaderToVar(dr, 21, DbType.String);
                    _UNID_MGM = (string)Converter.DataReaderToVar(dr, 22, DbType.String);
                    _UNID_MLT = (string)Converter.DataReaderToVar(dr, 23, DbType.String);
                    _UNID_TNE = (string)Converter.DataReaderToVar(dr, 24, DbType.String);
                    _UNID_PCE = (string)Converter.DataReaderToVar(dr, 25, DbType.String);

                    dr.Close();
                }
                else
                {
                    // The reader is closed before throwing, so no configuration object is created
                    // for a company without settings.
                    dr.Close();
                    throw new Exception("Erro: Configuração Integração NeoGrid não encontrada.");
                }
            }

        }
        /// <summary>
        /// Compares the whole string exactly, so "003" gives TIPO_MOVTO_PD003, while "3" or " 003"
        /// gives 0. The ID_JOB and COD_EMP arguments play no part in the result.
        /// </summary>
        public static int RetornaCodTipoMovto(Int32 ID_JOB, Int32 COD_EMP, string TIPO_PEDIDO, NeoGridConfig config)
        {
            int nTipMov=0;
                if (TIPO_PEDIDO == "000")
                    nTipMov = config.TIPO_MOVTO_PD000;
                else if (TIPO_PEDIDO == "001")
                    nTipMov = config.TIPO_MOVTO_PD001;
                else if (TIPO_PEDIDO == "002")
                    nTipMov = config.TIPO_MOVTO_PD002;
                else if (TIPO_PEDIDO == "003")
                    nTipMov = config.TIPO_MOVTO_PD003;
                else if (TIPO_PEDIDO == "004")
                    nTipMov = config.TIPO_MOVTO_PD004;
                else if (TIPO_PEDIDO == "005")
                    nTipMov = config.TIPO_MOVTO_PD005;
                else if (TIPO_PEDIDO == "006")
                    nTipMov = config.TIPO_MOVTO_PD006;


            return nTipMov;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "KGM" gives UNID_KGM while "kgm" or "KG" gives
        /// "". The ID_JOB and COD_EMP arguments play no part in the result.
        /// </summary>
        public static string RetornaCodUnid(Int32 ID_JOB, Int32 COD_EMP, string UNID_NEOGRID, NeoGridConfig config)
        {
            string UNID_COD_TABELA = "";
                if (UNID_NEOGRID == "EA")
                    UNID_COD_TABELA = config.UNID_EA;
                else if (UNID_NEOGRID == "GRM")
                    UNID_COD_TABELA = config.UNID_GRM;
                else if (UNID_NEOGRID == "KGM")
                    UNID_COD_TABELA = config.UNID_KGM;
                else if (UNID_NEOGRID == "LTR")
                    UNID_COD_TABELA = config.UNID_LTR;
                else if (UNID_NEOGRID == "MTR")
                    UNID_COD_TABELA = config.UNID_MTR;
                else if (UNID_NEOGRID == "MTK")
                    UNID_COD_TABELA = config.UNID_MTK;
                else if (UNID_NEOGRID == "MTQ")
                    UNID_COD_TABELA = config.UNID_MTQ;
                else if (UNID_NEOGRID == "MGM")
                    UNID_COD_TABELA = config.UNID_MGM;
                else if (UNID_NEOGRID == "MLT")
                    UNID_COD_TABELA = config.UNID_MLT;
                else if (UNID_NEOGRID == "TNE")
                    UNID_COD_TABELA = config.UNID_TNE;
                else if (UNID_NEOGRID == "PCE")
                    UNID_COD_TABELA = config.UNID_PCE;
                else
                    UNID_COD_TABELA = "";


            return UNID_COD_TABELA;
        }

        /// <summary>
        /// The connection and reader are released inside the constructor, so this method only calls
        /// GC.SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
