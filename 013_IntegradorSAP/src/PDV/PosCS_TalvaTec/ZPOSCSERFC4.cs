/*
 * Turns one row of a DataTable into a record of type "04" whose fields are kept as preformatted
 * strings. The constructor reads the columns by position. The first four go into int keys without
 * formatting. Every later column is converted with CSB.Converter.DataValueToVar and then passed to
 * a FormatoCampos helper together with the record type, the field's name and its size arguments.
 * The properties only store and return values, so the column order of the row must match the
 * constructor exactly. A failure anywhere in construction is rethrown as a plain Exception
 * carrying the class name and the original message.
 */
using System;
using System.Data;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    public class ZPOSCSERFC4
    {
        /// <summary>
        /// Record type passed as the first argument of every FormatoCampos call, including for the
        /// fields whose names end in 01; nothing in the class assigns it again.
        /// </summary>
        private string _TipoRegistro = "04";

        /// <summary>
        /// The four int keys are copied from the row with only a conversion and a cast and no
        /// FormatoCampos step, so they hold raw numbers rather than padded text.
        /// </summary>
        private int _COD_EMP;
        public int COD_EMP {
        	set{_COD_EMP = value;}
        	get{return _COD_EMP;}
        }
        private int _COD_DIV;
        public int COD_DIV {
        	set{_COD_DIV = value;}
        	get{return _COD_DIV;}
        }
        private int _COD_CAIXA;
        public int COD_CAIXA {
        	set{_COD_CAIXA = value;}
        	get{return _COD_CAIXA;}
        }
        /// <summary>
        /// Filled from column 2 of the row, ahead of COD_CAIXA from column 3, even though COD_CAIXA
        /// is declared first; the declaration order of the properties does not drive the mapping.
        /// </summary>
        private int _COD_PED;
        public int COD_PED {
        	set{_COD_PED = value;}
        	get{return _COD_PED;}
        }

        /// <summary>
        /// Fields with suffix 01 come from columns 4 to 10. Their setters accept any string, so a
        /// value assigned after construction skips the formatting the constructor applies.
        /// </summary>
        private string _WERKS01;
        public string WERKS01 {
        	set{_WERKS01 = value;}
        	get{return _WERKS01;}
        }
        private string _CODIGO_SISTEMA01;
        public string CODIGO_SISTEMA01 {
        	set{_CODIGO_SISTEMA01 = value;}
        	get{return _CODIGO_SISTEMA01;}
        }
        private string _NUMERO_PDV01;
        public string NUMERO_PDV01 {
        	set{_NUMERO_PDV01 = value;}
        	get{return _NUMERO_PDV01;}
        }
        private string _TP_OPERACAO01;
        public string TP_OPERACAO01 {
        	set{_TP_OPERACAO01 = value;}
        	get{return _TP_OPERACAO01;}
        }
        private string _MEIO_VENDA01;
        public string MEIO_VENDA01 {
        	set{_MEIO_VENDA01 = value;}
        	get{return _MEIO_VENDA01;}
        }
        private string _DT_OPERACAO01;
        public string DT_OPERACAO01 {
        	set{_DT_OPERACAO01 = value;}
        	get{return _DT_OPERACAO01;}
        }
        private string _NUM_TRANSACAO01;
        public string NUM_TRANSACAO01 {
        	set{_NUM_TRANSACAO01 = value;}
        	get{return _NUM_TRANSACAO01;}
        }

        /// <summary>
        /// Fields with suffix 04, and the unsuffixed ones from NUM_REF_BOL onward, come from
        /// columns 11 to 37 in the same order they are declared here.
        /// </summary>
        private string _COD_FIN04;
        public string COD_FIN04 {
        	set{_COD_FIN04 = value;}
        	get{return _COD_FIN04;}
        }
        private string _COD_PAGTO_APLI04;
        public string COD_PAGTO_APLI04 {
        	set{_COD_PAGTO_APLI04 = value;}
        	get{return _COD_PAGTO_APLI04;}
        }
        private string _VLR_RECEBIDO04;
        public string VLR_RECEBIDO04 {
        	set{_VLR_RECEBIDO04 = value;}
        	get{return _VLR_RECEBIDO04;}
        }
        private string _VALOR_TROCO04;
        public string VALOR_TROCO04 {
        	set{_VALOR_TROCO04 = value;}
        	get{return _VALOR_TROCO04;}
        }
        private string _COD_INST04;
        public string COD_INST04 {
        	set{_COD_INST04 = value;}
        	get{return _COD_INST04;}
        }
        private string _NUM_CART_PAGTO04;
        public string NUM_CART_PAGTO04 {
        	set{_NUM_CART_PAGTO04 = value;}
        	get{return _NUM_CART_PAGTO04;}
        }
        private string _COD_AUTORIZ04;
        public string COD_AUTORIZ04 {
        	set{_COD_AUTORIZ04 = value;}
        	get{return _COD_AUTORIZ04;}
        }
        private string _DT_PAGTO_CART04;
        public string DT_PAGTO_CART04 {
        	set{_DT_PAGTO_CART04 = value;}
        	get{return _DT_PAGTO_CART04;}
        }
        private string _HR_PAGTO_CART04;
        public string HR_PAGTO_CART04 {
        	set{_HR_PAGTO_CART04 = value;}
        	get{return _HR_PAGTO_CART04;}
        }
        private string _NUM_BANCO04;
        public string NUM_BANCO04 {
        	set{_NUM_BANCO04 = value;}
        	get{return _NUM_BANCO04;}
        }
        private string _NUM_AGENCIA04;
        public string NUM_AGENCIA04 {
        	set{_NUM_AGENCIA04 = value;}
        	get{return _NUM_AGENCIA04;}
        }
        private string _NUM_CONTA04;
        public string NUM_CONTA04 {
        	set{_NUM_CONTA04 = value;}
        	get{return _NUM_CONTA04;}
        }
        private string _NUM_CHEQUE04;
        public string NUM_CHEQUE04 {
        	set{_NUM_CHEQUE04 = value;}
        	get{return _NUM_CHEQUE04;}
        }
        private string _NOME_TITULAR04;
        public string NOME_TITULAR04 {
        	set{_NOME_TITULAR04 = value;}
        	get{return _NOME_TITULAR04;}
        }
        private string _IDENT_TITULAR04;
        public string IDENT_TITULAR04 {
        	set{_IDENT_TITULAR04 = value;}
        	get{return _IDENT_TITULAR04;}
        }
        private string _COD_TITULAR04;
        public string COD_TITULAR04 {
        	set{_COD_TITULAR04 = value;}
        	get{return _COD_TITULAR04;}
        }
        private string _TP_DOC_TITULAR04;
        public string TP_DOC_TITULAR04 {
        	set{_TP_DOC_TITULAR04 = value;}
        	get{return _TP_DOC_TITULAR04;}
        }
        private string _DOC_CONSUMIDOR04;
        public string DOC_CONSUMIDOR04 {
        	set{_DOC_CONSUMIDOR04 = value;}
        	get{return _DOC_CONSUMIDOR04;}
        }
        private string _NUM_REF_BANCAR04;
        public string NUM_REF_BANCAR04 {
        	set{_NUM_REF_BANCAR04 = value;}
        	get{return _NUM_REF_BANCAR04;}
        }
        private string _NUM_REF_BOL;
        public string NUM_REF_BOL {
        	set{_NUM_REF_BOL = value;}
        	get{return _NUM_REF_BOL;}
        }
        private string _NROADM;
        public string NROADM {
        	set{_NROADM = value;}
        	get{return _NROADM;}
        }
        private string _VLTAX;
        public string VLTAX {
        	set{_VLTAX = value;}
        	get{return _VLTAX;}
        }
        private string _VLCUS;
        public string VLCUS {
        	set{_VLCUS = value;}
        	get{return _VLCUS;}
        }
        private string _CDNSU;
        public string CDNSU {
        	set{_CDNSU = value;}
        	get{return _CDNSU;}
        }
        private string _NUMECV;
        public string NUMECV {
        	set{_NUMECV = value;}
        	get{return _NUMECV;}
        }
        private string _NSUTID;
        public string NSUTID {
        	set{_NSUTID = value;}
        	get{return _NSUTID;}
        }
        private string _CODAUT;
        public string CODAUT {
        	set{_CODAUT = value;}
        	get{return _CODAUT;}
        }

        /// <summary>
        /// Leaves every string property null and every int property zero; nothing is formatted
        /// unless the caller sets the properties itself.
        /// </summary>
        public ZPOSCSERFC4() { }
        /// <summary>
        /// TabLinha must have at least 38 columns, read strictly by index from 0 to 37. A shorter
        /// row makes the DataRow indexer throw, and the catch below turns that into the wrapped
        /// exception.
        /// </summary>
        public ZPOSCSERFC4(int ID_JOB, DataRow TabLinha)
        {
            try
            {
               // Each value is unboxed with a direct cast, so DataValueToVar must return exactly a
               // boxed int here. Anything else, including null, makes the cast throw.
               _COD_EMP = (int)CSB.Converter.DataValueToVar(TabLinha[0], DbType.Int32);
                _COD_DIV = (int)CSB.Converter.DataValueToVar(TabLinha[1], DbType.Int32);
                _COD_PED = (int)CSB.Converter.DataValueToVar(TabLinha[2], DbType.Int32);
                _COD_CAIXA = (int)CSB.Converter.DataValueToVar(TabLinha[3], DbType.Int32);

                // Text fields go through CampoCaractere with a size argument, here 4, and the flag
                // false; every text field in this constructor passes false.
                _WERKS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "WERKS01", (string)CSB.Converter.DataValueToVar(TabLinha[4], DbType.String), 4, false);
                // Numeric-code fields arrive as strings and go through CampoNumerico with a single
                // size argument: CODIGO_SISTEMA01 uses 5, NUMERO_PDV01 uses 6 and NUM_TRANSACAO01
                // uses 9.
                _CODIGO_SISTEMA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "CODIGO_SISTEMA01", (string)CSB.Converter.DataValueToVar(TabLinha[5], DbType.String), 5);
                _NUMERO_PDV01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUMERO_PDV01", (string)CSB.Converter.DataValueToVar(TabLinha[6], DbType.String), 6);
                _TP_OPERACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_OPERACAO01", (string)CSB.Converter.DataValueToVar(TabLinha[7], DbType.String), 2);
                _MEIO_VENDA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "MEIO_VENDA01", (string)CSB.Converter.DataValueToVar(TabLinha[8], DbType.String), 2);
                // DT_OPERACAO01 is read as a DateTime and uses the CampoData overload taking a
                // DateTime. DT_PAGTO_CART04 further down is read as a string and uses a string
                // overload, so changing a date column's type in the source means changing the cast
                // and the overload together.
                _DT_OPERACAO01 = FormatoCampos.CampoData(_TipoRegistro, "DT_OPERACAO01", (DateTime)CSB.Converter.DataValueToVar(TabLinha[9], DbType.DateTime));
                _NUM_TRANSACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_TRANSACAO01", (string)CSB.Converter.DataValueToVar(TabLinha[10], DbType.String), 9);

                _COD_FIN04 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_FIN04", (string)CSB.Converter.DataValueToVar(TabLinha[11], DbType.String), 3);
                _COD_PAGTO_APLI04 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_PAGTO_APLI04", (string)CSB.Converter.DataValueToVar(TabLinha[12], DbType.String), 4, false);
                // Amounts are read as decimal and formatted by CampoMonetario with two size
                // arguments, 8 and 2, which are the same for both the received value and the
                // change.
                _VLR_RECEBIDO04 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_RECEBIDO04", (decimal)CSB.Converter.DataValueToVar(TabLinha[13], DbType.Decimal), 8, 2);
                _VALOR_TROCO04 = FormatoCampos.CampoMonetario(_TipoRegistro, "VALOR_TROCO04", (decimal)CSB.Converter.DataValueToVar(TabLinha[14], DbType.Decimal), 8, 2);
                _COD_INST04 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_INST04", (string)CSB.Converter.DataValueToVar(TabLinha[15], DbType.String), 4, false);
                _NUM_CART_PAGTO04 = FormatoCampos.CampoCaractere(_TipoRegistro, "NUM_CART_PAGTO04", (string)CSB.Converter.DataValueToVar(TabLinha[16], DbType.String), 25, false);
                // COD_AUTORIZ04 is formatted as numeric with size 25, while CODAUT near the end is
                // formatted as text with size 30; they are filled from different columns, 17 and
                // 37.
                _COD_AUTORIZ04 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_AUTORIZ04", (string)CSB.Converter.DataValueToVar(TabLinha[17], DbType.String), 25);
                _DT_PAGTO_CART04 = FormatoCampos.CampoData(_TipoRegistro, "DT_PAGTO_CART04", (string)CSB.Converter.DataValueToVar(TabLinha[18], DbType.String));
                // Read as a string and passed to CampoHora, which takes no size argument.
                _HR_PAGTO_CART04 = FormatoCampos.CampoHora(_TipoRegistro, "HR_PAGTO_CART04", (string)CSB.Converter.DataValueToVar(TabLinha[19], DbType.String));
                _NUM_BANCO04 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_BANCO04", (string)CSB.Converter.DataValueToVar(TabLinha[20], DbType.String), 4);
                _NUM_AGENCIA04 = FormatoCampos.CampoCaractere(_TipoRegistro, "NUM_AGENCIA04", (string)CSB.Converter.DataValueToVar(TabLinha[21], DbType.String), 15, false);
                _NUM_CONTA04 = FormatoCampos.CampoCaractere(_TipoRegistro, "NUM_CONTA04", (string)CSB.Converter.DataValueToVar(TabLinha[22], DbType.String), 18, false);
                _NUM_CHEQUE04 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_CHEQUE04", (string)CSB.Converter.DataValueToVar(TabLinha[23], DbType.String), 12);
                _NOME_TITULAR04 = FormatoCampos.CampoCaractere(_TipoRegistro, "NOME_TITULAR04", (string)CSB.Converter.DataValueToVar(TabLinha[24], DbType.String), 40, false);
                // IDENT_TITULAR04 is text of size 1 and TP_DOC_TITULAR04 is numeric of size 1,
                // each taken from its own column, 25 and 27.
                _IDENT_TITULAR04 = FormatoCampos.CampoCaractere(_TipoRegistro, "IDENT_TITULAR04", (string)CSB.Converter.DataValueToVar(TabLinha[25], DbType.String), 1, false);
                _COD_TITULAR04 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_TITULAR04", (string)CSB.Converter.DataValueToVar(TabLinha[26], DbType.String), 10, false);
                _TP_DOC_TITULAR04 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DOC_TITULAR04", (string)CSB.Converter.DataValueToVar(TabLinha[27], DbType.String), 1);
                _DOC_CONSUMIDOR04 = FormatoCampos.CampoCaractere(_TipoRegistro, "DOC_CONSUMIDOR04", (string)CSB.Converter.DataValueToVar(TabLinha[28], DbType.String), 14, false);
                _NUM_REF_BANCAR04 = FormatoCampos.CampoCaractere(_TipoRegistro, "NUM_REF_BANCAR04", (string)CSB.Converter.DataValueToVar(TabLinha[29], DbType.String), 50, false);
                _NUM_REF_BOL = FormatoCampos.CampoCaractere(_TipoRegistro, "NUM_REF_BOL", (string)CSB.Converter.DataValueToVar(TabLinha[30], DbType.String), 20, false);
                _NROADM = FormatoCampos.CampoNumerico(_TipoRegistro, "NROADM", (string)CSB.Converter.DataValueToVar(TabLinha[31], DbType.String), 3);
                _VLTAX = FormatoCampos.CampoMonetario(_TipoRegistro, "VLTAX", (decimal)CSB.Converter.DataValueToVar(TabLinha[32], DbType.Decimal), 8, 2);
                // VLCUS is the only amount formatted with 13 and 5 instead of 8 and 2.
                _VLCUS = FormatoCampos.CampoMonetario(_TipoRegistro, "VLCUS", (decimal)CSB.Converter.DataValueToVar(TabLinha[33], DbType.Decimal), 13, 5);
                _CDNSU = FormatoCampos.CampoNumerico(_TipoRegistro, "CDNSU", (string)CSB.Converter.DataValueToVar(TabLinha[34], DbType.String), 25);
                _NUMECV = FormatoCampos.CampoNumerico(_TipoRegistro, "NUMECV", (string)CSB.Converter.DataValueToVar(TabLinha[35], DbType.String), 20);
                _NSUTID = FormatoCampos.CampoCaractere(_TipoRegistro, "NSUTID", (string)CSB.Converter.DataValueToVar(TabLinha[36], DbType.String), 30, false);
                _CODAUT = FormatoCampos.CampoCaractere(_TipoRegistro, "CODAUT", (string)CSB.Converter.DataValueToVar(TabLinha[37], DbType.String), 30, false);
            }
            catch (Exception fxExc)
            {
                // Callers see a plain Exception whose text starts with the class name followed by
                // the original message. The original exception is not passed as InnerException, so
                // its type and stack trace do not travel with it.
                throw new Exception("ERRO ZPOSCSERFC4. Msg. Orig.: " + fxExc.Message);
            }
        }

    }

}
