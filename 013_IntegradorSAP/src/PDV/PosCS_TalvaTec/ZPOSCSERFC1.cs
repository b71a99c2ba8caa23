/*
 * Turns one DataRow read from the database into a header record of type "01", with each field
 * stored as a string formatted for the SAP column noted beside it. The row constructor reads the
 * row by position. Columns 0 to 3 become the integer keys. Columns 4 to 37 fill the header fields
 * in declaration order, each converted by CSB.Converter and then passed to the FormatoCampos
 * method that matches the field's type. The properties only read and write the backing fields. The
 * parameterless constructor leaves everything unset for callers that fill the object through those
 * properties.
 */
using System;
using BrireZa;
using CSB;
using CAD_MSSQL;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    public class ZPOSCSERFC1
    {
        #region Clausulas_Adicionais
        /// <summary>
        /// These keys are taken as raw integers from row columns 0 to 3. Unlike the header fields
        /// they get no formatting and carry no record type.
        /// </summary>
        private int _COD_EMP;
        private int _COD_DIV;
        private int _COD_CAIXA;
        private int _COD_PED;
        #endregion

        #region CAMPOS_PARA_A_TABELA_SAP 

        #region CAMPOS_CABEÇALHO_DOCUMENTO        
        //01 - CABEÇALHO CUPOM
        private string _TipoRegistro = "01";
        /// <summary>
        /// Each note below gives the SAP name, a type letter and a width, and the constructor
        /// follows it. C goes to CampoCaractere, N to CampoNumerico, D to CampoData, H to CampoHora
        /// and M to CampoMonetario with both numbers, always with the same width. A change to a
        /// note or to its constructor line must be matched in the other.
        /// </summary>
        private string _WERKS01;             //"WERKS","C",4
        private string _CODIGO_SISTEMA01;    //"CODIGO_SISTEMA","N",5,
        private string _NUMERO_PDV01;        //"NUMERO_PDV","N",6,
        private string _TP_OPERACAO01;       //"TP_OPERACAO","N",2,
        private string _MEIO_VENDA01;        //"MEIO_VENDA","N",2,
        private string _DT_OPERACAO01;       //"DT_OPERACAO","D",10,
        private string _NUM_TRANSACAO01;     //"NUM_TRANSACAO","N",9,
        private string _COD_OPERADOR01;      //"COD_OPERADOR","N",6,
        private string _NOME_OPERADOR01;     //"NOME_OPERADOR","C",40,
        private string _HR_TRANSACAO01;      //"HR_TRANSACAO","H",8,
        private string _QTDE_ITENS01;        //"QTDE_ITENS","N",6,
        private string _QTDE_FP01;           //"QTDE_FP","N",6,
        /// <summary>
        /// Unlike its neighbours this field has no 01 suffix. It is still filled from row column
        /// 16, and SUBSERIES from column 17.
        /// </summary>
        private string _SERIE_CUPOM_NF;      //"SERIE_CUPOM_NF","C",3,
        private string _SUBSERIES;           //"SUBSERIES","C",2,
        private string _ID_CONSUMIDOR01;     //"ID_CONSUMIDOR","C",1,
        private string _COD_CONSUMIDOR01;    //"COD_CONSUMIDOR","C",10,
        private string _TP_DOC_CONSU01;      //"TP_DOC_CONSU","N",1,
        private string _DOC_CONSUMIDOR01;    //"DOC_CONSUMIDOR","C",14,
        private string _WAERS01;             //"WAERS","C",5,
        private string _VLR_LIQUIDO01;       //"VLR_LIQUIDO","M",(8,2),
        private string _VLR_BRUTO01;         //"VLR_BRUTO","M",(8,2),
        private string _TP_DESCONTO01;       //"TP_DESCONTO","N",2,
        private string _VLR_DESCONTO01;      //"VLR_DESCONTO","M",(8,2),
        private string _TP_ACRESCIMO01;      //"TP_ACRESCIMO","N",2,
        private string _VLR_ACRESCIMO01;     //"VLR_ACRESCIMO","M",(8,2),
        private string _TP_DESPESAS01;       //"TP_DESPESAS","N",2,
        private string _VLR_DESPESAS01;      //"VLR_DESPESAS","M",(8,2),
        private string _TP_FRETE01;          //"TP_FRETE","N",2,
        private string _VLR_FRETE01;         //"VLR_FRETE","M",(8,2),
        private string _COD_TRANSPORT01;     //"COD_TRANSPORT","C",10,
        private string _COD_CANCELAMEN01;    //"COD_CANCELAMENTO","N",2,
        private string _COD_SIST_AUTO01;     //"COD_SIST_AUTOR","C",38,
        private string _NFE01;               //"NFE","C",1,
        /// <summary>
        /// This is the last field read, from column 37. It is formatted by CampoMonetario with 2
        /// and 2, taken from a decimal value.
        /// </summary>
        private string _VERSAO01;            //"VERSAO","M",2,2

        #endregion

        #region Atributos

        /// <summary>
        /// Plain accessors. The string properties below work the same way: a value assigned through
        /// a setter is stored as given and never passes through FormatoCampos, so it must already
        /// have the column's width and form.
        /// </summary>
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

        /// <summary>
        /// The getters return the text produced by the row constructor. They return null if the
        /// parameterless constructor was used and nothing was assigned.
        /// </summary>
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

        public string COD_OPERADOR01
        {
            get { return _COD_OPERADOR01; }
            set { _COD_OPERADOR01 = value; }
        }

        public string NOME_OPERADOR01
        {
            get { return _NOME_OPERADOR01; }
            set { _NOME_OPERADOR01 = value; }
        }

        public string HR_TRANSACAO01
        {
            get { return _HR_TRANSACAO01; }
            set { _HR_TRANSACAO01 = value; }
        }

        public string QTDE_ITENS01
        {
            get { return _QTDE_ITENS01; }
            set { _QTDE_ITENS01 = value; }
        }

        public string QTDE_FP01
        {
            get { return _QTDE_FP01; }
            set { _QTDE_FP01 = value; }
        }

        public string SERIE_CUPOM_NF
        {
            get { return _SERIE_CUPOM_NF; }
            set { _SERIE_CUPOM_NF = value; }
        }

        public string SUBSERIES
        {
            get { return _SUBSERIES; }
            set { _SUBSERIES = value; }
        }

        public string ID_CONSUMIDOR01
        {
            get { return _ID_CONSUMIDOR01; }
            set { _ID_CONSUMIDOR01 = value; }
        }

        public string COD_CONSUMIDOR01
        {
            get { return _COD_CONSUMIDOR01; }
            set { _COD_CONSUMIDOR01 = value; }
        }

        public string TP_DOC_CONSU01
        {
            get { return _TP_DOC_CONSU01; }
            set { _TP_DOC_CONSU01 = value; }
        }

        public string DOC_CONSUMIDOR01
        {
            get { return _DOC_CONSUMIDOR01; }
            set { _DOC_CONSUMIDOR01 = value; }
        }

        public string WAERS01
        {
            get { return _WAERS01; }
            set { _WAERS01 = value; }
        }

        public string VLR_LIQUIDO01
        {
            get { return _VLR_LIQUIDO01; }
            set { _VLR_LIQUIDO01 = value; }
        }

        public string VLR_BRUTO01
        {
            get { return _VLR_BRUTO01; }
            set { _VLR_BRUTO01 = value; }
        }

        public string TP_DESCONTO01
        {
            get { return _TP_DESCONTO01; }
            set { _TP_DESCONTO01 = value; }
        }

        public string VLR_DESCONTO01
        {
            get { return _VLR_DESCONTO01; }
            set { _VLR_DESCONTO01 = value; }
        }

        public string TP_ACRESCIMO01
        {
            get { return _TP_ACRESCIMO01; }
            set { _TP_ACRESCIMO01 = value; }
        }

        public string VLR_ACRESCIMO01
        {
            get { return _VLR_ACRESCIMO01; }
            set { _VLR_ACRESCIMO01 = value; }
        }

        public string TP_DESPESAS01
        {
            get { return _TP_DESPESAS01; }
            set { _TP_DESPESAS01 = value; }
        }

        public string VLR_DESPESAS01
        {
            get { return _VLR_DESPESAS01; }
            set { _VLR_DESPESAS01 = value; }
        }

        public string TP_FRETE01
        {
            get { return _TP_FRETE01; }
            set { _TP_FRETE01 = value; }
        }

        public string VLR_FRETE01
        {
            get { return _VLR_FRETE01; }
            set { _VLR_FRETE01 = value; }
        }

        public string COD_TRANSPORT01
        {
            get { return _COD_TRANSPORT01; }
            set { _COD_TRANSPORT01 = value; }
        }

        public string COD_CANCELAMEN01
        {
            get { return _COD_CANCELAMEN01; }
            set { _COD_CANCELAMEN01 = value; }
        }

        public string COD_SIST_AUTO01
        {
            get { return _COD_SIST_AUTO01; }
            set { _COD_SIST_AUTO01 = value; }
        }

        public string NFE01
        {
            get { return _NFE01; }
            set { _NFE01 = value; }
        }

        public string VERSAO01
        {
            get { return _VERSAO01; }
            set { _VERSAO01 = value; }
        }

        #endregion

        #endregion

        #region Construtor

        /// <summary>
        /// Leaves every key at 0 and every header field null. Only the record type is set.
        /// </summary>
        public ZPOSCSERFC1()
        {
        }

        /// <summary>
        /// TabLinha must hold at least 38 columns in the order read below. A shorter row makes the
        /// DataRow indexer throw, and the catch rewraps that exception.
        /// </summary>
        public ZPOSCSERFC1(int ID_JOB, System.Data.DataRow TabLinha)
        {
            try
            {

                #region CAMPOS_PADRÃO_SAP
                
                // The (int) cast unboxes the converter's result, so it works only if an Int32
                // comes back. Note the order: COD_PED is read from column 2 and COD_CAIXA from
                // column 3, which differs from the order the fields are declared in.
                _COD_EMP = (int)CSB.Converter.DataValueToVar(TabLinha[0], System.Data.DbType.Int32);
                _COD_DIV = (int)CSB.Converter.DataValueToVar(TabLinha[1], System.Data.DbType.Int32);
                _COD_PED = (int)CSB.Converter.DataValueToVar(TabLinha[2], System.Data.DbType.Int32);
                _COD_CAIXA = (int)CSB.Converter.DataValueToVar(TabLinha[3], System.Data.DbType.Int32);

                // From here, columns 4 to 37 map one to one onto the fields in declaration order.
                // Every formatter call gets the record type "01", the field's name, the converted
                // value and the width from that field's note.
                _WERKS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "WERKS01", (string)CSB.Converter.DataValueToVar(TabLinha[4], System.Data.DbType.String), 4, false);
                _CODIGO_SISTEMA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "CODIGO_SISTEMA01", (string)CSB.Converter.DataValueToVar(TabLinha[5], System.Data.DbType.String), 5);
                _NUMERO_PDV01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUMERO_PDV01", (string)CSB.Converter.DataValueToVar(TabLinha[6], System.Data.DbType.String), 6);
                _TP_OPERACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_OPERACAO01", (string)CSB.Converter.DataValueToVar(TabLinha[7], System.Data.DbType.String), 2);
                _MEIO_VENDA01 = FormatoCampos.CampoNumerico(_TipoRegistro, "MEIO_VENDA01", (string)CSB.Converter.DataValueToVar(TabLinha[8], System.Data.DbType.String), 2);
                // Date and time fields are unboxed as DateTime from columns 9 and 13. CampoData
                // and CampoHora receive the whole DateTime value.
                _DT_OPERACAO01 = FormatoCampos.CampoData(_TipoRegistro, "DT_OPERACAO01", (DateTime)CSB.Converter.DataValueToVar(TabLinha[9], System.Data.DbType.DateTime));
                _NUM_TRANSACAO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "NUM_TRANSACAO01", (string)CSB.Converter.DataValueToVar(TabLinha[10], System.Data.DbType.String), 9);
                _COD_OPERADOR01 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_OPERADOR01", (string)CSB.Converter.DataValueToVar(TabLinha[11], System.Data.DbType.String), 6);
                _NOME_OPERADOR01 = FormatoCampos.CampoCaractere(_TipoRegistro, "NOME_OPERADOR01", (string)CSB.Converter.DataValueToVar(TabLinha[12], System.Data.DbType.String), 40, false);
                _HR_TRANSACAO01 = FormatoCampos.CampoHora(_TipoRegistro, "HR_TRANSACAO01", (DateTime)CSB.Converter.DataValueToVar(TabLinha[13], System.Data.DbType.DateTime));
                _QTDE_ITENS01 = FormatoCampos.CampoNumerico(_TipoRegistro, "QTDE_ITENS01", (string)CSB.Converter.DataValueToVar(TabLinha[14], System.Data.DbType.String), 6);
                _QTDE_FP01 = FormatoCampos.CampoNumerico(_TipoRegistro, "QTDE_FP01", (string)CSB.Converter.DataValueToVar(TabLinha[15], System.Data.DbType.String), 6);
                _SERIE_CUPOM_NF = FormatoCampos.CampoCaractere(_TipoRegistro, "SERIE_CUPOM_NF", (string)CSB.Converter.DataValueToVar(TabLinha[16], System.Data.DbType.String), 3, false);
                _SUBSERIES = FormatoCampos.CampoCaractere(_TipoRegistro, "SUBSERIES", (string)CSB.Converter.DataValueToVar(TabLinha[17], System.Data.DbType.String), 2, false);
                _ID_CONSUMIDOR01 = FormatoCampos.CampoCaractere(_TipoRegistro, "ID_CONSUMIDOR01", (string)CSB.Converter.DataValueToVar(TabLinha[18], System.Data.DbType.String), 1, false);
                _COD_CONSUMIDOR01 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_CONSUMIDOR01", (string)CSB.Converter.DataValueToVar(TabLinha[19], System.Data.DbType.String), 10, false);
                _TP_DOC_CONSU01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DOC_CONSU01", (string)CSB.Converter.DataValueToVar(TabLinha[20], System.Data.DbType.String), 1);
                _DOC_CONSUMIDOR01 = FormatoCampos.CampoCaractere(_TipoRegistro, "DOC_CONSUMIDOR01", (string)CSB.Converter.DataValueToVar(TabLinha[21], System.Data.DbType.String), 14, false);
                _WAERS01 = FormatoCampos.CampoCaractere(_TipoRegistro, "WAERS01", (string)CSB.Converter.DataValueToVar(TabLinha[22], System.Data.DbType.String), 5, false);
                // Money fields unbox a decimal from the converter. They pass both numbers from the
                // field's note, here 8 and 2, to CampoMonetario.
                _VLR_LIQUIDO01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_LIQUIDO01", (decimal)CSB.Converter.DataValueToVar(TabLinha[23], System.Data.DbType.Decimal), 8, 2);
                _VLR_BRUTO01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_BRUTO01", (decimal)CSB.Converter.DataValueToVar(TabLinha[24], System.Data.DbType.Decimal), 8, 2);
                _TP_DESCONTO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DESCONTO01", (string)CSB.Converter.DataValueToVar(TabLinha[25], System.Data.DbType.String), 2);
                _VLR_DESCONTO01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_DESCONTO01", (decimal)CSB.Converter.DataValueToVar(TabLinha[26], System.Data.DbType.Decimal), 8, 2);
                _TP_ACRESCIMO01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_ACRESCIMO01", (string)CSB.Converter.DataValueToVar(TabLinha[27], System.Data.DbType.String), 2);
                _VLR_ACRESCIMO01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_ACRESCIMO01", (decimal)CSB.Converter.DataValueToVar(TabLinha[28], System.Data.DbType.Decimal), 8, 2);
                _TP_DESPESAS01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_DESPESAS01", (string)CSB.Converter.DataValueToVar(TabLinha[29], System.Data.DbType.String), 2);
                _VLR_DESPESAS01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_DESPESAS01", (decimal)CSB.Converter.DataValueToVar(TabLinha[30], System.Data.DbType.Decimal), 8, 2);
                _TP_FRETE01 = FormatoCampos.CampoNumerico(_TipoRegistro, "TP_FRETE01", (string)CSB.Converter.DataValueToVar(TabLinha[31], System.Data.DbType.String), 2);
                _VLR_FRETE01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VLR_FRETE01", (decimal)CSB.Converter.DataValueToVar(TabLinha[32], System.Data.DbType.Decimal), 8, 2);
                _COD_TRANSPORT01 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_TRANSPORT01", (string)CSB.Converter.DataValueToVar(TabLinha[33], System.Data.DbType.String), 10, false);
                _COD_CANCELAMEN01 = FormatoCampos.CampoNumerico(_TipoRegistro, "COD_CANCELAMEN01", (string)CSB.Converter.DataValueToVar(TabLinha[34], System.Data.DbType.String), 2);
                _COD_SIST_AUTO01 = FormatoCampos.CampoCaractere(_TipoRegistro, "COD_SIST_AUTO01", (string)CSB.Converter.DataValueToVar(TabLinha[35], System.Data.DbType.String), 38, false);
                _NFE01 = FormatoCampos.CampoCaractere(_TipoRegistro, "NFE01", (string)CSB.Converter.DataValueToVar(TabLinha[36], System.Data.DbType.String), 1, false);
                _VERSAO01 = FormatoCampos.CampoMonetario(_TipoRegistro, "VERSAO01", (decimal)CSB.Converter.DataValueToVar(TabLinha[37], System.Data.DbType.Decimal), 2, 2);

                #endregion

            }
            catch (Exception ex)
            {
                // Any failure, whether a short row, a failed cast or a formatter error, becomes a
                // plain Exception with this prefix and the original message text. The original
                // exception is not attached as the inner exception.
                throw new Exception("ERRO ZPOSCSERFC1. Msg. Orig.: " + ex.Message);
            }
        }



        #endregion

    }
}
