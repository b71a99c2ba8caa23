/*
 * Builds one formatted sale-item record from a single database row. The row is read strictly by
 * column position, and each value goes through Converter.DataValueToVar and then one of the
 * FormatoCampos helpers. Each helper call receives the record type "02", the field's own name and
 * the raw value, plus a width or other parameters. The four integer keys keep their native types,
 * and every other field is stored as the string the helper returns. A second, parameterless
 * constructor and public properties let callers fill an instance by hand without any formatting
 * step.
 */
using System;
using System.Data;
using CSB;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    /// <summary>
    /// Each instance holds one item line, with header-like fields ending in 01 and item fields
    /// ending in 02. All of them are carried in the same object and formatted under the same record
    /// type.
    /// </summary>
    public class ZPOSCSERFC2
    {
        /// <summary>
        /// The four integer fields are the only members kept unformatted. They are copied straight
        /// from row columns 0 to 3.
        /// </summary>
        private int _COD_EMP;
        private int _COD_DIV;
        private int _COD_CAIXA;
        private int _COD_PED;
        /// <summary>
        /// The string fields below hold values already shaped by FormatoCampos when the DataRow
        /// constructor is used. When set through the properties, they hold whatever the caller
        /// assigned.
        /// </summary>
        private string _WERKS01;
        private string _CODIGO_SISTEMA01;
        private string _NUMERO_PDV01;
        private string _TP_OPERACAO01;
        private string _MEIO_VENDA01;
        private string _DT_OPERACAO01;
        private string _NUM_TRANSACAO01;
        /// <summary>
        /// From here on, the fields carry the 02 suffix. They are still filled from consecutive row
        /// columns, starting at index 11.
        /// </summary>
        private string _NUM_ITEM02;
        private string _TP_ITEM02;
        private string _COD_MERC_SERV02;
        private string _COD_EAN02;
        private string _QTDE_VENDIDA02;
        private string _UNIDADE_MEDIDA02;
        private string _VLR_UNITARIO02;
        private string _VLR_TOT_VD_ITM02;
        private string _TP_DESCONTO02;
        private string _VLR_DESCONTO02;
        private string _TP_ACRESCIMO02;
        private string _VLR_ACRESCIMO02;
        private string _TP_DESPESAS02;
        private string _VLR_DESPESAS02;
        private string _TP_FRETE02;
        private string _VLR_FRETE02;
        private string _COD_TRANSP02;
        private string _DT_ENTRE_PREV02;
        private string _DT_ENTRE_EFET02;
        private string _COD_PROMOCAO02;
        private string _COD_DEPTO02;
        private string _COD_GRU_MERC02;
        private string _COD_VENDEDOR02;
        private string _PERC_COMISSAO02;
        private string _VLR_COMISSAO02;
        private string _NUM_PEDIDO02;
        private string _ITEM_PEDIDO02;
        private string _OBS_PEDIDO02;
        private string _DIR_FISC_ICMS02;
        private string _DIR_FISCAL_IPI02;
        private string _CFOP02;
        private string _SIT_TRIB02;
        private string _NUM_DOC_REF02;
        private string _QTDE_IMPOSTO02;
        /// <summary>
        /// The tax and extra fields below carry no numeric suffix. They are read from the last
        /// columns of the row, 45 to 50.
        /// </summary>
        private string _CSTPIS;
        private string _CSTCOF;
        private string _DIRPIS;
        private string _DIRCOF;
        private string _CEST;
        private string _ZPOSCS_ED_CDIMEI;

        /// <summary>
        /// Each property is a plain pass-through with no validation. A value set through a property
        /// skips FormatoCampos entirely, so it is not checked or reshaped the way the row
        /// constructor does it.
        /// </summary>
        public int COD_EMP { get => _COD_EMP; set => _COD_EMP = value; }
        public int COD_DIV { get => _COD_DIV; set => _COD_DIV = value; }
        public int COD_CAIXA { get => _COD_CAIXA; set => _COD_CAIXA = value; }
        public int COD_PED { get => _COD_PED; set => _COD_PED = value; }

        /// <summary>
        /// The string properties mirror the fields one to one. Reading any of them on an instance
        /// made by the parameterless constructor returns null until it is set.
        /// </summary>
        public string WERKS01 { get => _WERKS01; set => _WERKS01 = value; }
        public string CODIGO_SISTEMA01 { get => _CODIGO_SISTEMA01; set => _CODIGO_SISTEMA01 = value; }
        public string NUMERO_PDV01 { get => _NUMERO_PDV01; set => _NUMERO_PDV01 = value; }
        public string TP_OPERACAO01 { get => _TP_OPERACAO01; set => _TP_OPERACAO01 = value; }
        public string MEIO_VENDA01 { get => _MEIO_VENDA01; set => _MEIO_VENDA01 = value; }
        public string DT_OPERACAO01 { get => _DT_OPERACAO01; set => _DT_OPERACAO01 = value; }
        public string NUM_TRANSACAO01 { get => _NUM_TRANSACAO01; set => _NUM_TRANSACAO01 = value; }
        public string NUM_ITEM02 { get => _NUM_ITEM02; set => _NUM_ITEM02 = value; }
        public string TP_ITEM02 { get => _TP_ITEM02; set => _TP_ITEM02 = value; }
        public string COD_MERC_SERV02 { get => _COD_MERC_SERV02; set => _COD_MERC_SERV02 = value; }
        public string COD_EAN02 { get => _COD_EAN02; set => _COD_EAN02 = value; }
        public string QTDE_VENDIDA02 { get => _QTDE_VENDIDA02; set => _QTDE_VENDIDA02 = value; }
        public string UNIDADE_MEDIDA02 { get => _UNIDADE_MEDIDA02; set => _UNIDADE_MEDIDA02 = value; }
        public string VLR_UNITARIO02 { get => _VLR_UNITARIO02; set => _VLR_UNITARIO02 = value; }
        public string VLR_TOT_VD_ITM02 { get => _VLR_TOT_VD_ITM02; set => _VLR_TOT_VD_ITM02 = value; }
        public string TP_DESCONTO02 { get => _TP_DESCONTO02; set => _TP_DESCONTO02 = value; }
        public string VLR_DESCONTO02 { get => _VLR_DESCONTO02; set => _VLR_DESCONTO02 = value; }
        public string TP_ACRESCIMO02 { get => _TP_ACRESCIMO02; set => _TP_ACRESCIMO02 = value; }
        public string VLR_ACRESCIMO02 { get => _VLR_ACRESCIMO02; set => _VLR_ACRESCIMO02 = value; }
        public string TP_DESPESAS02 { get => _TP_DESPESAS02; set => _TP_DESPESAS02 = value; }
        public string VLR_DESPESAS02 { get => _VLR_DESPESAS02; set => _VLR_DESPESAS02 = value; }
        public string TP_FRETE02 { get => _TP_FRETE02; set => _TP_FRETE02 = value; }
        public string VLR_FRETE02 { get => _VLR_FRETE02; set => _VLR_FRETE02 = value; }
        public string COD_TRANSP02 { get => _COD_TRANSP02; set => _COD_TRANSP02 = value; }
        public string DT_ENTRE_PREV02 { get => _DT_ENTRE_PREV02; set => _DT_ENTRE_PREV02 = value; }
        public string DT_ENTRE_EFET02 { get => _DT_ENTRE_EFET02; set => _DT_ENTRE_EFET02 = value; }
        public string COD_PROMOCAO02 { get => _COD_PROMOCAO02; set => _COD_PROMOCAO02 = value; }
        public string COD_DEPTO02 { get => _COD_DEPTO02; set => _COD_DEPTO02 = value; }
        public string COD_GRU_MERC02 { get => _COD_GRU_MERC02; set => _COD_GRU_MERC02 = value; }
        public string COD_VENDEDOR02 { get => _COD_VENDEDOR02; set => _COD_VENDEDOR02 = value; }
        public string PERC_COMISSAO02 { get => _PERC_COMISSAO02; set => _PERC_COMISSAO02 = value; }
        public string VLR_COMISSAO02 { get => _VLR_COMISSAO02; set => _VLR_COMISSAO02 = value; }
        public string NUM_PEDIDO02 { get => _NUM_PEDIDO02; set => _NUM_PEDIDO02 = value; }
        public string ITEM_PEDIDO02 { get => _ITEM_PEDIDO02; set => _ITEM_PEDIDO02 = value; }
        public string OBS_PEDIDO02 { get => _OBS_PEDIDO02; set => _OBS_PEDIDO02 = value; }
        public string DIR_FISC_ICMS02 { get => _DIR_FISC_ICMS02; set => _DIR_FISC_ICMS02 = value; }
        public string DIR_FISCAL_IPI02 { get => _DIR_FISCAL_IPI02; set => _DIR_FISCAL_IPI02 = value; }
        public string CFOP02 { get => _CFOP02; set => _CFOP02 = value; }
        public string SIT_TRIB02 { get => _SIT_TRIB02; set => _SIT_TRIB02 = value; }
        public string NUM_DOC_REF02 { get => _NUM_DOC_REF02; set => _NUM_DOC_REF02 = value; }
        public string QTDE_IMPOSTO02 { get => _QTDE_IMPOSTO02; set => _QTDE_IMPOSTO02 = value; }
        public string CSTPIS { get => _CSTPIS; set => _CSTPIS = value; }
        public string CSTCOF { get => _CSTCOF; set => _CSTCOF = value; }
        public string DIRPIS { get => _DIRPIS; set => _DIRPIS = value; }
        public string DIRCOF { get => _DIRCOF; set => _DIRCOF = value; }
        public string CEST { get => _CEST; set => _CEST = value; }
        public string ZPOSCS_ED_CDIMEI { get => _ZPOSCS_ED_CDIMEI; set => _ZPOSCS_ED_CDIMEI = value; }

        /// <summary>
        /// Every FormatoCampos call in the row constructor passes this value as its first argument,
        /// including the calls for fields ending in 01. The field initializer runs before the
        /// constructor body, so the value is already set when those calls are made.
        /// </summary>
        private string _TipoRegistro = "02";

        /// <summary>
        /// Leaves every string null and every integer 0, for callers that fill the object through
        /// the properties instead of from a DataRow.
        /// </summary>
        public ZPOSCSERFC2() { }

        /// <summary>
        /// TabLinha must expose at least 51 columns in the exact order used below, because every
        /// read is by index. A reordered query shifts every value into the wrong field. An index
        /// past the end of the row throws, and the catch below rewraps that error.
        /// </summary>
        public ZPOSCSERFC2(int ID_JOB, DataRow TabLinha)
        {
            // Any failure in any step aborts construction, so no half-filled instance reaches the
            // caller.
            try
            {
                // The (int) cast unboxes the object returned by DataValueToVar. If that object is
                // not exactly a boxed Int32, the cast throws InvalidCastException, which the catch
                // then wraps.
                _COD_EMP = (int)Converter.DataValueToVar(TabLinha[0], DbType.Int32);
                _COD_DIV = (int)Converter.DataValueToVar(TabLinha[1], DbType.Int32);
                // The order pairs COD_PED with column 2 and COD_CAIXA with column 3, which is the
                // reverse of their declaration order. The column layout of the source row must
                // follow this pairing.
                _COD_PED = (int)Converter.DataValueToVar(TabLinha[2], DbType.Int32);
                _COD_CAIXA = (int)Converter.DataValueToVar(TabLinha[3], DbType.Int32);

                // CampoCaractere receives the record type, the field name, the converted string, a
                // width (4 here) and false. Each call below that uses this helper passes false in
                // the last position.
                _WERKS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "WERKS01", (string)Converter.DataValueToVar(TabLinha[4], DbType.String), 4, false);
                // CampoNumerico takes a string value and a single width. For example,
                // CODIGO_SISTEMA01 passes 5 and NUM_TRANSACAO01 passes 9.
                _CODIGO_SISTEMA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "CODIGO_SISTEMA01", (string)Converter.DataValueToVar(TabLinha[5], DbType.String), 5);
                _NUMERO_PDV01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUMERO_PDV01", (string)Converter.DataValueToVar(TabLinha[6], DbType.String), 6);
                _TP_OPERACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_OPERACAO01", (string)Converter.DataValueToVar(TabLinha[7], DbType.String), 2);
                _MEIO_VENDA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "MEIO_VENDA01", (string)Converter.DataValueToVar(TabLinha[8], DbType.String), 2);
                // Date columns are unboxed to DateTime before CampoData is called. If the
                // converter hands back a value of any other type, the cast throws, and the catch
                // wraps the error.
                _DT_OPERACAO01 = FormatoCampos.CampoData(_TipoRegistro, "DT_OPERACAO01", (DateTime)Converter.DataValueToVar(TabLinha[9], DbType.DateTime));
                _NUM_TRANSACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_TRANSACAO01", (string)Converter.DataValueToVar(TabLinha[10], DbType.String), 9);
                _NUM_ITEM02 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_ITEM02", (string)Converter.DataValueToVar(TabLinha[11], DbType.String), 6);
                _TP_ITEM02 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_ITEM02", (string)Converter.DataValueToVar(TabLinha[12], DbType.String), 2);
                _COD_MERC_SERV02 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_MERC_SERV02", (string)Converter.DataValueToVar(TabLinha[13], DbType.String), 18, false);
                _COD_EAN02 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_EAN02", (string)Converter.DataValueToVar(TabLinha[14], DbType.String), 18, false);
                // CampoMonetario takes a decimal plus two integers. The quantity passes 8 and 3,
                // while the value fields that follow pass 8 and 2, so the second number is the
                // only difference between the quantity and the amounts.
                _QTDE_VENDIDA02 = FormatoCampos.CampoMonetario(_TipoRegistro, "QTDE_VENDIDA02", (decimal)Converter.DataValueToVar(TabLinha[15], DbType.Decimal), 8, 3);
                _UNIDADE_MEDIDA02 = FormatoCampos.CampoCaractere(_TipoRegistro, "UNIDADE_MEDIDA02", (string)Converter.DataValueToVar(TabLinha[16], DbType.String), 3, false);
                _VLR_UNITARIO02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_UNITARIO02", (decimal)Converter.DataValueToVar(TabLinha[17], DbType.Decimal), 8, 2);
                _VLR_TOT_VD_ITM02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_TOT_VD_ITM02", (decimal)Converter.DataValueToVar(TabLinha[18], DbType.Decimal), 8, 2);
                // Each TP_ field pairs with the VLR_ field right after it, in adjacent columns: 19
                // and 20, 21 and 22, 23 and 24, 25 and 26. Each type field is formatted
                // numerically with width 2, and each amount is formatted as monetary.
                _TP_DESCONTO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DESCONTO02", (string)Converter.DataValueToVar(TabLinha[19], DbType.String), 2);
                _VLR_DESCONTO02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_DESCONTO02", (decimal)Converter.DataValueToVar(TabLinha[20], DbType.Decimal), 8, 2);
                _TP_ACRESCIMO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_ACRESCIMO02", (string)Converter.DataValueToVar(TabLinha[21], DbType.String), 2);
                _VLR_ACRESCIMO02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_ACRESCIMO02", (decimal)Converter.DataValueToVar(TabLinha[22], DbType.Decimal), 8, 2);
                _TP_DESPESAS02 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DESPESAS02", (string)Converter.DataValueToVar(TabLinha[23], DbType.String), 2);
                _VLR_DESPESAS02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_DESPESAS02", (decimal)Converter.DataValueToVar(TabLinha[24], DbType.Decimal), 8, 2);
                _TP_FRETE02 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_FRETE02", (string)Converter.DataValueToVar(TabLinha[25], DbType.String), 2);
                _VLR_FRETE02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_FRETE02", (decimal)Converter.DataValueToVar(TabLinha[26], DbType.Decimal), 8, 2);
                _COD_TRANSP02 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_TRANSP02", (string)Converter.DataValueToVar(TabLinha[27], DbType.String), 10, false);
                // Both delivery dates go through the same DateTime unboxing as DT_OPERACAO01. Each
                // therefore needs a DateTime value from the converter for columns 28 and 29.
                _DT_ENTRE_PREV02 = FormatoCampos.CampoData(_TipoRegistro, "DT_ENTRE_PREV02", (DateTime)Converter.DataValueToVar(TabLinha[28], DbType.DateTime));
                _DT_ENTRE_EFET02 = FormatoCampos.CampoData(_TipoRegistro, "DT_ENTRE_EFET02", (DateTime)Converter.DataValueToVar(TabLinha[29], DbType.DateTime));
                _COD_PROMOCAO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_PROMOCAO02", (string)Converter.DataValueToVar(TabLinha[30], DbType.String), 10);
                _COD_DEPTO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_DEPTO02", (string)Converter.DataValueToVar(TabLinha[31], DbType.String), 6);
                _COD_GRU_MERC02 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_GRU_MERC02", (string)Converter.DataValueToVar(TabLinha[32], DbType.String), 9, false);
                _COD_VENDEDOR02 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_VENDEDOR02", (string)Converter.DataValueToVar(TabLinha[33], DbType.String), 6);
                // The commission percentage passes 3 and 3 to CampoMonetario, unlike the 8 and 2
                // used for the commission amount in the next line.
                _PERC_COMISSAO02 = FormatoCampos.CampoMonetario(_TipoRegistro, "PERC_COMISSAO02", (decimal)Converter.DataValueToVar(TabLinha[34], DbType.Decimal), 3, 3);
                _VLR_COMISSAO02 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_COMISSAO02", (decimal)Converter.DataValueToVar(TabLinha[35], DbType.Decimal), 8, 2);
                _NUM_PEDIDO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_PEDIDO02", (string)Converter.DataValueToVar(TabLinha[36], DbType.String), 10);
                _ITEM_PEDIDO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "ITEM_PEDIDO02", (string)Converter.DataValueToVar(TabLinha[37], DbType.String), 6);
                // OBS_PEDIDO02 passes the widest width in this constructor, 50, for column 38.
                _OBS_PEDIDO02 = FormatoCampos.CampoCaractere(_TipoRegistro, "OBS_PEDIDO02", (string)Converter.DataValueToVar(TabLinha[38], DbType.String), 50, false);

                // SIT_TRIB02 is read from column 42, not from the next sequential index. The raw
                // value first goes through RetSitTribICMS, and only the result is formatted, with
                // a width of 1.
                _SIT_TRIB02 = FormatoCampos.CampoCaractere(_TipoRegistro, "SIT_TRIB02", FormatoCampos.RetSitTribICMS((string)Converter.DataValueToVar(TabLinha[42], DbType.String)), 1, false);
                // DIR_FISC_ICMS02 is not read from any column. It is derived by RetDirFiscICMS
                // from the already formatted _SIT_TRIB02, so this line must stay after the
                // previous one. If it ran first, it would pass null.
                _DIR_FISC_ICMS02 = FormatoCampos.CampoCaractere(_TipoRegistro, "DIR_FISC_ICMS02", FormatoCampos.RetDirFiscICMS(_SIT_TRIB02), 3, false);
                // From here on, reading resumes from columns 40 and 41. Then column 42 is skipped,
                // because it was already consumed for SIT_TRIB02, and reading continues at 43.
                _DIR_FISCAL_IPI02 = FormatoCampos.CampoCaractere(_TipoRegistro, "DIR_FISCAL_IPI02", (string)Converter.DataValueToVar(TabLinha[40], DbType.String), 3, false);
                _CFOP02 = FormatoCampos.CampoCaractere(_TipoRegistro, "CFOP02", (string)Converter.DataValueToVar(TabLinha[41], DbType.String), 10, false);
                // Both NUM_DOC_REF02 and QTDE_IMPOSTO02 use the numeric helper with width 6, even
                // though QTDE_IMPOSTO02 is read as a string and not as a decimal.
                _NUM_DOC_REF02 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_DOC_REF02", (string)Converter.DataValueToVar(TabLinha[43], DbType.String), 6);
                _QTDE_IMPOSTO02 = FormatoCampos.CampoNumerico(_TipoRegistro, "QTDE_IMPOSTO02", (string)Converter.DataValueToVar(TabLinha[44], DbType.String), 6);
                // The four PIS and COFINS fields each use CampoCaractere with width 5, reading
                // columns 45 to 48 in the order CSTPIS, CSTCOF, DIRPIS, DIRCOF.
                _CSTPIS = FormatoCampos.CampoCaractere(_TipoRegistro, "CSTPIS", (string)Converter.DataValueToVar(TabLinha[45], DbType.String), 5, false);
                _CSTCOF = FormatoCampos.CampoCaractere(_TipoRegistro, "CSTCOF", (string)Converter.DataValueToVar(TabLinha[46], DbType.String), 5, false);
                _DIRPIS = FormatoCampos.CampoCaractere(_TipoRegistro, "DIRPIS", (string)Converter.DataValueToVar(TabLinha[47], DbType.String), 5, false);
                _DIRCOF = FormatoCampos.CampoCaractere(_TipoRegistro, "DIRCOF", (string)Converter.DataValueToVar(TabLinha[48], DbType.String), 5, false);
                _CEST = FormatoCampos.CampoCaractere(_TipoRegistro, "CEST", (string)Converter.DataValueToVar(TabLinha[49], DbType.String), 7, false);
                // Column 50 is the highest index read, which is why the row must have at least 51
                // columns.
                _ZPOSCS_ED_CDIMEI = FormatoCampos.CampoCaractere(_TipoRegistro, "ZPOSCS_ED_CDIMEI", (string)Converter.DataValueToVar(TabLinha[50], DbType.String), 15, false);
            }
            catch (Exception Ex)
            {
                // Every failure, from a cast, an index or a helper, is rethrown as a plain
                // Exception. Its message is prefixed with the class name, and only the original
                // message text is carried over.
                throw new Exception("ERRO ZPOSCSERFC2. Msg. Orig.: " + Ex.Message);
            }
        }
    }
}
