/*
 * Holds one record of type "03" built from a database row: four integer keys are copied as they
 * are and fourteen fields are converted to formatted strings. The DataRow constructor reads
 * columns strictly by position, 0 to 17. It passes each value through Converter.DataValueToVar and
 * then through a FormatoCampos helper for its kind (character, numeric, date or monetary),
 * together with the record type and the field name. The parameterless constructor leaves the ints
 * at 0 and the strings null until the properties are set.
 */
using System;
using CSB;
using System.Data;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    public class ZPOSCSERFC3
    {
        #region Properties

        private int _COD_EMP;
        public int COD_EMP
        {
            get { return _COD_EMP; }
            set {  _COD_EMP = value; }
        }
        private int _COD_DIV;
        public int COD_DIV
        {
            get { return _COD_DIV; }
            set { _COD_DIV = value; }
        }
        private int _COD_CAIXA;
        public int COD_CAIXA
        {
            get { return _COD_CAIXA; }
            set { _COD_CAIXA = value; }
        }
        private int _COD_PED;
        public int COD_PED
        {
            get { return _COD_PED; }
            set { _COD_PED = value; }
        }

        private string _WERKS01;
        public string WERKS01
        {
            get { return _WERKS01; }
            set { _WERKS01 = value; }
        }

        private string _CODIGO_SISTEMA01;
        public string CODIGO_SISTEMA01
        {
            get { return _CODIGO_SISTEMA01; }
            set { _CODIGO_SISTEMA01 = value; }
        }

        private string _NUMERO_PDV01;
        public string NUMERO_PDV01
        {
            get { return _NUMERO_PDV01; }
            set { _NUMERO_PDV01 = value; }
        }

        private string _TP_OPERACAO01;
        public string TP_OPERACAO01
        {
            get { return _TP_OPERACAO01; }
            set { _TP_OPERACAO01 = value; }
        }

        private string _MEIO_VENDA01;
        public string MEIO_VENDA01
        {
            get { return _MEIO_VENDA01; }
            set { _MEIO_VENDA01 = value; }
        }

        private string _DT_OPERACAO01;
        public string DT_OPERACAO01
        {
            get { return _DT_OPERACAO01; }
            set { _DT_OPERACAO01 = value; }
        }

        private string _NUM_TRANSACAO01;
        public string NUM_TRANSACAO01
        {
            get { return _NUM_TRANSACAO01; }
            set { _NUM_TRANSACAO01 = value; }
        }

        private string _NUM_ITEM02;
        public string NUM_ITEM02
        {
            get { return _NUM_ITEM02; }
            set { _NUM_ITEM02 = value; }
        }

        private string _TAXTYP03;
        public string TAXTYP03
        {
            get { return _TAXTYP03; }
            set { _TAXTYP03 = value; }
        }

        private string _MONT_BASICO03;
        public string MONT_BASICO03
        {
            get { return _MONT_BASICO03; }
            set { _MONT_BASICO03 = value; }
        }

        private string _ALIQTA_IMPOSTO03;
        public string ALIQTA_IMPOSTO03
        {
            get { return _ALIQTA_IMPOSTO03; }
            set { _ALIQTA_IMPOSTO03 = value; }
        }

        private string _VLR_IMPOSTO03;
        public string VLR_IMPOSTO03
        {
            get { return _VLR_IMPOSTO03; }
            set { _VLR_IMPOSTO03 = value; }
        }

        private string _MONT_BASE_EXCL03;
        public string MONT_BASE_EXCL03
        {
            get { return _MONT_BASE_EXCL03; }
            set { _MONT_BASE_EXCL03 = value; }
        }

        private string _OUTRA_BASE03;
        public string OUTRA_BASE03
        {
            get { return _OUTRA_BASE03; }
            set { _OUTRA_BASE03 = value; }
        }



        /// <summary>
        /// Record type passed as the first argument to every FormatoCampos call. A field
        /// initializer runs before the constructor body, so the value is already "03" when the
        /// DataRow constructor uses it.
        /// </summary>
        private String _TipoRegistro = "03";

        #endregion


        #region Construtores
        
        public ZPOSCSERFC3() { }

        /// <summary>
        /// The column order of TabLinha is fixed: 0 to 3 are the integer keys and 4 to 17 the
        /// formatted fields, so a reordered query shifts every field. COD_PED is read from column 2
        /// and COD_CAIXA from column 3, which is not the order the properties are declared in.
        /// </summary>
        public ZPOSCSERFC3(int ID_JOB, DataRow TabLinha)

        {
            try
            {
                // Each cast unboxes whatever DataValueToVar returns. If it returns a different
                // type, the cast throws and the catch below rewraps the error.
                _COD_EMP = (int)Converter.DataValueToVar(TabLinha[0],  System.Data.DbType.Int32);
                _COD_DIV = (int)Converter.DataValueToVar(TabLinha[1], System.Data.DbType.Int32);
                _COD_PED = (int)Converter.DataValueToVar(TabLinha[2], System.Data.DbType.Int32);
                _COD_CAIXA = (int)Converter.DataValueToVar(TabLinha[3], System.Data.DbType.Int32); 
                // WERKS01 and TAXTYP03 are the only fields that go through the character
                // formatter, with size 4 and false as the last argument. The other text fields use
                // the numeric formatter with the sizes shown, for example 9 for NUM_TRANSACAO01
                // and 2 for TP_OPERACAO01.
                _WERKS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "WERKS01", (String)Converter.DataValueToVar(TabLinha[4], System.Data.DbType.String), 4, false);


                _CODIGO_SISTEMA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "CODIGO_SISTEMA01", (String)Converter.DataValueToVar(TabLinha[5], System.Data.DbType.String), 5);
                _NUMERO_PDV01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUMERO_PDV01", (String)Converter.DataValueToVar(TabLinha[6], System.Data.DbType.String), 6);
                _TP_OPERACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_OPERACAO01", (String)Converter.DataValueToVar(TabLinha[7], System.Data.DbType.String), 2);
                _MEIO_VENDA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "MEIO_VENDA01", (String)Converter.DataValueToVar(TabLinha[8], System.Data.DbType.String), 2);
                // The date column is cast to DateTime before it is formatted, so a value that is
                // not a date fails here with an invalid cast.
                _DT_OPERACAO01 = FormatoCampos.CampoData(_TipoRegistro, "DT_OPERACAO01", (DateTime)Converter.DataValueToVar(TabLinha[9], System.Data.DbType.DateTime));
                _NUM_TRANSACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_TRANSACAO01", (String)Converter.DataValueToVar(TabLinha[10], System.Data.DbType.String), 9);
                _NUM_ITEM02 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_ITEM02", (String)Converter.DataValueToVar(TabLinha[11], System.Data.DbType.String), 6);
                _TAXTYP03 = FormatoCampos.CampoCaractere(_TipoRegistro, "TAXTYP03", (String)Converter.DataValueToVar(TabLinha[12], System.Data.DbType.String),4, false);
                // Monetary fields pass two size arguments: 8 and 2 for the amounts, and 3 and 3
                // for ALIQTA_IMPOSTO03, the only field with that split.
                _MONT_BASICO03 = FormatoCampos.CampoMonetario(_TipoRegistro, "MONT_BASICO03", (decimal)Converter.DataValueToVar(TabLinha[13], System.Data.DbType.Decimal), 8, 2);
                _ALIQTA_IMPOSTO03 = FormatoCampos.CampoMonetario(_TipoRegistro, "ALIQTA_IMPOSTO03", (decimal)Converter.DataValueToVar(TabLinha[14], System.Data.DbType.Decimal), 3, 3);
                _VLR_IMPOSTO03 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_IMPOSTO03", (decimal)Converter.DataValueToVar(TabLinha[15], System.Data.DbType.Decimal), 8, 2);
                _MONT_BASE_EXCL03 = FormatoCampos.CampoMonetario(_TipoRegistro, "MONT_BASE_EXCL03", (decimal)Converter.DataValueToVar(TabLinha[16], System.Data.DbType.Decimal), 8, 2);
                _OUTRA_BASE03 = FormatoCampos.CampoMonetario(_TipoRegistro, "OUTRA_BASE03", (decimal)Converter.DataValueToVar(TabLinha[17], System.Data.DbType.Decimal), 8, 2);
            }
            catch (Exception e)
            {
                // Only the original message text is kept, behind a prefix naming the class, so the
                // caller receives a plain Exception that says which record builder failed.
                throw (new Exception("ERRO ZPOSCSERFC3. Msg. Orig.: " + e.Message));
            }
        }

        #endregion

    }
}
