/*
 * Builds one record of type "05" from a DataRow. The row-taking constructor reads columns 0 to 29
 * by position and converts each one through Converter.DataValueToVar. It passes most values
 * through a FormatoCampos helper together with the record type, the field's own name and, for most
 * helpers, a width, then stores the returned strings in private fields that plain properties
 * expose. The four integer keys are stored as converted, without formatting. Any failure during
 * the mapping is rethrown as a single exception whose message starts with the class name. The
 * parameterless constructor leaves every field at its default so callers can fill the properties
 * one at a time.
 */
using System;
using System.Data;
using CSB;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    #region RFC - ZPOSCSERFC5

    public class ZPOSCSERFC5
    {

        #region PRIVATE VARIABLES ZPOSCSERFC5

        /// <summary>
        /// The four int fields are keys copied straight from the row. Column 2 feeds _COD_PED and
        /// column 3 feeds _COD_CAIXA, which is the reverse of the order they are declared in here.
        /// </summary>
        private int _COD_EMP;
        private int _COD_DIV;
        private int _COD_CAIXA;
        private int _COD_PED;
        private string _WERKS01;
        private string _CODIGO_SISTEMA01;
        private string _NUMERO_PDV01;
        private string _TP_OPERACAO01;
        private string _MEIO_VENDA01;
        private string _DT_OPERACAO01;
        private string _NUM_TRANSACAO01;

        /// <summary>
        /// The fields from _NFE_SRV_PREF through _COD_ACESSO_NFE are filled from columns 11 to 25,
        /// in the same order they are declared.
        /// </summary>
        private string _NFE_SRV_PREF;
        private string _CD_VRF_NFE;
        private string _NUM_LOG_NFE;
        private string _VER_NFE;
        private string _COD_STATUS_NFE;
        private string _REGIAO_EMIS_NFE;
        private string _ANO_LANCTO_NF;
        private string _MES_LANCTO_NF;
        private string _CNPJ_EMISSOR_NF;
        private string _NUM_NFE;
        private string _NUM_NFE_ALEATORI;
        private string _DIG_CONTR_NFE;
        private string _COD_MODEL_NFE;
        private string _SERIE_NFE;
        private string _COD_ACESSO_NFE;

        /// <summary>
        /// These last four fields come from columns 26 to 29, in declaration order.
        /// </summary>
        private string _serie_sat;

        private string _dtaprov;

        private string _hraprov;

        private string _nrssat;

        #endregion

        #region PUBLIC VARIABLES ZPOSCSERFC5

        public int COD_EMP
        {
            get { return _COD_EMP; }
            set { _COD_EMP = value; }
        }
        public int COD_DIV
        {
            get { return _COD_DIV; }
            set { _COD_DIV = value; }
        }
        public int COD_CAIXA
        {
            get { return _COD_CAIXA; }
            set { _COD_CAIXA = value; }
        }
        public int COD_PED
        {
            get { return _COD_PED; }
            set { _COD_PED = value; }
        }
        public string WERKS01
        {
            get { return _WERKS01; }
            set { _WERKS01 = value; }
        }
        public string CODIGO_SISTEMA01
        {
            get { return _CODIGO_SISTEMA01; }
            set { _CODIGO_SISTEMA01 = value; }
        }
        public string NUMERO_PDV01
        {
            get { return _NUMERO_PDV01; }
            set { _NUMERO_PDV01 = value; }
        }
        public string TP_OPERACAO01
        {
            get { return _TP_OPERACAO01; }
            set { _TP_OPERACAO01 = value; }
        }
        public string MEIO_VENDA01
        {
            get { return _MEIO_VENDA01; }
            set { _MEIO_VENDA01 = value; }
        }
        public string DT_OPERACAO01
        {
            get { return _DT_OPERACAO01; }
            set { _DT_OPERACAO01 = value; }
        }
        public string NUM_TRANSACAO01
        {
            get { return _NUM_TRANSACAO01; }
            set { _NUM_TRANSACAO01 = value; }
        }
        
        public string NFE_SRV_PREF
        {
            get { return _NFE_SRV_PREF; }
            set { _NFE_SRV_PREF = value; }
        }
        public string CD_VRF_NFE
        {
            get { return _CD_VRF_NFE; }
            set { _CD_VRF_NFE = value; }
        }
        public string NUM_LOG_NFE
        {
            get { return _NUM_LOG_NFE; }
            set { _NUM_LOG_NFE = value; }
        }
        public string VER_NFE
        {
            get { return _VER_NFE; }
            set { _VER_NFE = value; }
        }
        public string COD_STATUS_NFE
        {
            get { return _COD_STATUS_NFE; }
            set { _COD_STATUS_NFE = value; }
        }
        public string REGIAO_EMIS_NFE
        {
            get { return _REGIAO_EMIS_NFE; }
            set { _REGIAO_EMIS_NFE = value; }
        }
        public string ANO_LANCTO_NF
        {
            get { return _ANO_LANCTO_NF; }
            set { _ANO_LANCTO_NF = value; }
        }
        public string MES_LANCTO_NF
        {
            get { return _MES_LANCTO_NF; }
            set { _MES_LANCTO_NF = value; }
        }
        public string CNPJ_EMISSOR_NF
        {
            get { return _CNPJ_EMISSOR_NF; }
            set { _CNPJ_EMISSOR_NF = value; }
        }
        public string NUM_NFE
        {
            get { return _NUM_NFE; }
            set { _NUM_NFE = value; }
        }
        public string NUM_NFE_ALEATORI
        {
            get { return _NUM_NFE_ALEATORI; }
            set { _NUM_NFE_ALEATORI = value; }
        }
        public string DIG_CONTR_NFE
        {
            get { return _DIG_CONTR_NFE; }
            set { _DIG_CONTR_NFE = value; }
        }
        public string COD_MODEL_NFE
        {
            get { return _COD_MODEL_NFE; }
            set { _COD_MODEL_NFE = value; }
        }
        public string SERIE_NFE
        {
            get { return _SERIE_NFE; }
            set { _SERIE_NFE = value; }
        }
        public string COD_ACESSO_NFE
        {
            get { return _COD_ACESSO_NFE; }
            set { _COD_ACESSO_NFE = value; }
        }

        public string Serie_sat
        {
            get { return _serie_sat; }
            set { _serie_sat = value; }
        }

        public string Dtaprov
        {
            get { return _dtaprov; }
            set { _dtaprov = value; }
        }

        public string Hraprov
        {
            get { return _hraprov; }
            set { _hraprov = value; }
        }

        public string Nrssat
        {
            get { return _nrssat; }
            set { _nrssat = value; }
        }

        #endregion

        /// <summary>
        /// This record type is the first argument of every FormatoCampos call in the row
        /// constructor. Field initializers run before a constructor body, so it already holds "05"
        /// when the mapping starts.
        /// </summary>
        private string _TipoRegistro = "05";

        /// <summary>
        /// Leaves the string fields null and the int fields 0.
        /// </summary>
        public ZPOSCSERFC5()
        { }

        /// <summary>
        /// Columns are read by index rather than by name. The row must therefore have at least 30
        /// columns in exactly this order. Reordering the query that fills the row silently shifts
        /// every field.
        /// </summary>
        public ZPOSCSERFC5(int ID_JOB, DataRow TabLinha)
        {
            try
            {
                // The (int) cast unboxes whatever DataValueToVar returns. Anything other than a
                // boxed Int32 throws here and ends up in the catch below.
                _COD_EMP = (int)Converter.DataValueToVar(TabLinha[0], DbType.Int32);
                _COD_DIV = (int)Converter.DataValueToVar(TabLinha[1], DbType.Int32);
                _COD_PED = (int)Converter.DataValueToVar(TabLinha[2], DbType.Int32);
                _COD_CAIXA = (int)Converter.DataValueToVar(TabLinha[3], DbType.Int32);
                // Character fields pass the value as a string, a width and false; here the width
                // is 4. The same pattern, with its own width, repeats for every CampoCaractere
                // call below.
                _WERKS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "_WERKS01", (String)CSB.Converter.DataValueToVar(TabLinha[4], DbType.String), 4, false);  
                // Numeric fields also arrive as strings, with only a width after them, here 5. For
                // example, _NUM_TRANSACAO01 below gets 9 and _DIG_CONTR_NFE gets 1.
                _CODIGO_SISTEMA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "_CODIGO_SISTEMA01", (String)CSB.Converter.DataValueToVar(TabLinha[5], DbType.String), 5);
                _NUMERO_PDV01 = FormatoCampos.CampoNumerico(_TipoRegistro, "_NUMERO_PDV01", (String)CSB.Converter.DataValueToVar(TabLinha[6], DbType.String), 6);
                _TP_OPERACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "_TP_OPERACAO01", (String)CSB.Converter.DataValueToVar(TabLinha[7], DbType.String), 2);
                _MEIO_VENDA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "_MEIO_VENDA01", (String)CSB.Converter.DataValueToVar(TabLinha[8], DbType.String), 2);
                // Date fields pass no width. The (DateTime) cast throws if the converted column
                // value is not a DateTime.
                _DT_OPERACAO01 = FormatoCampos.CampoData(_TipoRegistro, "_DT_OPERACAO01", (DateTime)CSB.Converter.DataValueToVar(TabLinha[9], DbType.DateTime));
                _NUM_TRANSACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "_NUM_TRANSACAO01", (String)CSB.Converter.DataValueToVar(TabLinha[10], DbType.String), 9);


                _NFE_SRV_PREF = FormatoCampos.CampoNumerico(_TipoRegistro, "_NFE_SRV_PREF", (String)CSB.Converter.DataValueToVar(TabLinha[11], DbType.String), 8); 
                _CD_VRF_NFE = FormatoCampos.CampoCaractere(_TipoRegistro, "_CD_VRF_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[12], DbType.String), 8, false);
                _NUM_LOG_NFE= FormatoCampos.CampoCaractere(_TipoRegistro, "_NUM_LOG_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[13], DbType.String), 15, false);
                // This is the only decimal column in the row. It goes to CampoMonetario with the
                // two numbers 3 and 2 as the trailing arguments.
                _VER_NFE = FormatoCampos.CampoMonetario(_TipoRegistro, "_VER_NFE", (decimal)CSB.Converter.DataValueToVar(TabLinha[14], DbType.Decimal), 3, 2);
                _COD_STATUS_NFE = FormatoCampos.CampoCaractere(_TipoRegistro, "_COD_STATUS_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[15], DbType.String), 3, false);
                _REGIAO_EMIS_NFE= FormatoCampos.CampoCaractere(_TipoRegistro, "_REGIAO_EMIS_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[16], DbType.String), 3, false);
                _ANO_LANCTO_NF = FormatoCampos.CampoCaractere(_TipoRegistro, "_ANO_LANCTO_NF", (String)CSB.Converter.DataValueToVar(TabLinha[17], DbType.String), 2, false);
                _MES_LANCTO_NF = FormatoCampos.CampoCaractere(_TipoRegistro, "_MES_LANCTO_NF", (String)CSB.Converter.DataValueToVar(TabLinha[18], DbType.String), 2, false);
                _CNPJ_EMISSOR_NF = FormatoCampos.CampoCaractere(_TipoRegistro, "_CNPJ_EMISSOR_NF", (String)CSB.Converter.DataValueToVar(TabLinha[19], DbType.String), 14, false);
                _NUM_NFE = FormatoCampos.CampoNumerico(_TipoRegistro, "_NUM_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[20], DbType.String), 9); 
                _NUM_NFE_ALEATORI = FormatoCampos.CampoNumerico(_TipoRegistro, "_NUM_NFE_ALEATORI", (String)CSB.Converter.DataValueToVar(TabLinha[21], DbType.String), 9);
                _DIG_CONTR_NFE = FormatoCampos.CampoNumerico(_TipoRegistro, "_DIG_CONTR_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[22], DbType.String), 1);
                _COD_MODEL_NFE = FormatoCampos.CampoNumerico(_TipoRegistro, "_COD_MODEL_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[23], DbType.String), 2);
                _SERIE_NFE = FormatoCampos.CampoCaractere(_TipoRegistro, "_SERIE_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[24], DbType.String), 3, false);
                // At 44, this is the widest field in the record.
                _COD_ACESSO_NFE = FormatoCampos.CampoCaractere(_TipoRegistro, "_COD_ACESSO_NFE", (String)CSB.Converter.DataValueToVar(TabLinha[25], DbType.String), 44, false);
                
                _serie_sat = FormatoCampos.CampoNumerico(_TipoRegistro, "_serie_sat", (String)CSB.Converter.DataValueToVar(TabLinha[26], DbType.String), 9);

                // This date and the time on the next call are read from two separate columns, 27
                // and 28. They go through different helpers, CampoData and CampoHora.
                _dtaprov = FormatoCampos.CampoData(_TipoRegistro, "_dtaprov", (DateTime)CSB.Converter.DataValueToVar(TabLinha[27], DbType.DateTime));

                _hraprov = FormatoCampos.CampoHora(_TipoRegistro, "_hraprov", (DateTime)CSB.Converter.DataValueToVar(TabLinha[28], DbType.DateTime));

                _nrssat = FormatoCampos.CampoCaractere(_TipoRegistro, "_nrssat", (String)CSB.Converter.DataValueToVar(TabLinha[29], DbType.String), 9, false);
                
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the new exception, with no inner exception
                // attached, so the original type and stack trace do not reach the caller.
                throw new Exception("ERRO ZPOSCSERFC5. Msg. Orig.: " + ex.Message);
            }
        }

    }
    #endregion
}
