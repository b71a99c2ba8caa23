/*
 * Holds one payment record of type 02 from a fixed-width text line, with every field but one kept
 * as trimmed text. The second constructor cuts the line at fixed offsets and stores each slice
 * through its property. Each setter first writes its own name into _Flag, so _Flag names the last
 * field stored, or is empty before the first one. When a slice or an assignment throws, the catch
 * block raises a new exception whose message holds the record type, that name and the original
 * message. The order and party identifiers come from the caller, not from the line.
 */
namespace BrireZa.Sistema.NeoGrid
{
    public class Reg02Pagamento
    {

        private string _TIPO_REGISTRO;

        public string TIPO_REGISTRO
        {
            get { return _TIPO_REGISTRO; }
            // Every setter here does the same two steps: write the property name into _Flag, then
            // store the value. Only the constructor's catch block reads _Flag.
            set
            {
                _Flag = "TIPO_REGISTRO";
                _TIPO_REGISTRO = value;
            }
        }

        /// <summary>
        /// This is the only numeric field. It is filled from the constructor argument rather than
        /// parsed from the line.
        /// </summary>
        private int _NUM_REG_PAGAMENTO;

        public int NUM_REG_PAGAMENTO
        {
            get { return _NUM_REG_PAGAMENTO; }
            set
            {
                _Flag = "NUM_REG_PAGAMENTO";
                _NUM_REG_PAGAMENTO = value;
            }
        }

        private string _TIPO_PEDIDO;

        public string TIPO_PEDIDO
        {
            get { return _TIPO_PEDIDO; }
            set
            {
                _Flag = "TIPO_PEDIDO";
                _TIPO_PEDIDO = value;
            }
        }

        private string _NUMPED_COMPRADOR;

        public string NUMPED_COMPRADOR
        {
            get { return _NUMPED_COMPRADOR; }
            set
            {
                _Flag = "NUMPED_COMPRADOR";
                _NUMPED_COMPRADOR = value;
            }
        }

        private string _CNPJ_FORNECEDOR;

        public string CNPJ_FORNECEDOR
        {
            get { return _CNPJ_FORNECEDOR; }
            set
            {
                _Flag = "CNPJ_FORNECEDOR";
                _CNPJ_FORNECEDOR = value;
            }
        }

        private string _CNPJ_COMPRADOR;

        public string CNPJ_COMPRADOR
        {
            get { return _CNPJ_COMPRADOR; }
            set
            {
                _Flag = "CNPJ_COMPRADOR";
                _CNPJ_COMPRADOR = value;
            }
        }

        private string _COND_PAGTO;

        public string COND_PAGTO
        {
            get { return _COND_PAGTO; }
            set
            {
                _Flag = "COND_PAGTO";
                _COND_PAGTO = value;
            }
        }

        private string _REF_DATA;

        public string REF_DATA
        {
            get { return _REF_DATA; }
            set
            {
                _Flag = "REF_DATA";
                _REF_DATA = value;
            }
        }

        private string _REF_TEMPO_DATA;

        public string REF_TEMPO_DATA
        {
            get { return _REF_TEMPO_DATA; }
            set
            {
                _Flag = "REF_TEMPO_DATA";
                _REF_TEMPO_DATA = value;
            }
        }

        private string _TIPO_PERIODO;

        public string TIPO_PERIODO
        {
            get { return _TIPO_PERIODO; }
            set
            {
                _Flag = "TIPO_PERIODO";
                _TIPO_PERIODO = value;
            }
        }

        private string _NUM_PERIODOS;

        public string NUM_PERIODOS
        {
            get { return _NUM_PERIODOS; }
            set
            {
                _Flag = "NUM_PERIODOS";
                _NUM_PERIODOS = value;
            }
        }

        private string _DATA_VENC;

        public string DATA_VENC
        {
            get { return _DATA_VENC; }
            set
            {
                _Flag = "DATA_VENC";
                _DATA_VENC = value;
            }
        }

        private string _VALOR_PAGAR;

        public string VALOR_PAGAR
        {
            get { return _VALOR_PAGAR; }
            set
            {
                _Flag = "VALOR_PAGAR";
                _VALOR_PAGAR = value;
            }
        }

        private string _PERC_PGR_VLR_FATURA;

        public string PERC_PGR_VLR_FATURA
        {
            get { return _PERC_PGR_VLR_FATURA; }
            set
            {
                _Flag = "PERC_PGR_VLR_FATURA";
                _PERC_PGR_VLR_FATURA = value;
            }
        }

        /// <summary>
        /// The parsing constructor does not fill DT_REGISTRO or INTEGRADO_UP, so they stay null
        /// unless they are assigned afterward.
        /// </summary>
        private string _DT_REGISTRO;

        public string DT_REGISTRO
        {
            get { return _DT_REGISTRO; }
            set
            {
                _Flag = "DT_REGISTRO";
                _DT_REGISTRO = value;
            }
        }

        private string _INTEGRADO_UP;

        public string INTEGRADO_UP
        {
            get { return _INTEGRADO_UP; }
            set
            {
                _Flag = "INTEGRADO_UP";
                _INTEGRADO_UP = value;
            }
        }


        /// <summary>
        /// Starts empty. If the very first slice fails, on a line shorter than 2 characters, the
        /// error text shows an empty name.
        /// </summary>
        private string _Flag = "";

        /// <summary>
        /// Leaves every field null and _Flag empty. Fields are then set one at a time through the
        /// properties.
        /// </summary>
        public Reg02Pagamento()
        {
        }

        /// <summary>
        /// LinhaReg must hold at least 45 characters, because the last slice ends at 40 + 5. A
        /// shorter line makes Substring throw ArgumentOutOfRangeException, and a null line throws
        /// NullReferenceException. The catch block below wraps both. The slices are contiguous: a
        /// 2-character type, five 3-character codes, then 8, 15 and 5 characters.
        /// </summary>
        public Reg02Pagamento(int pNUM_REG_PAGAMENTO, string pTIPO_PEDIDO, string pNUMPED_COMPRADOR,
            string pCNPJ_FORNECEDOR, string pCNPJ_COMPRADOR, string LinhaReg)
        {
            try
            {
                // Trim removes only surrounding whitespace. An all-blank slice becomes an empty
                // string, not null, and nothing is converted to a number or a date.
                TIPO_REGISTRO = LinhaReg.Substring(0, 2).Trim();
                NUM_REG_PAGAMENTO = pNUM_REG_PAGAMENTO;
                // These four values are copied from the arguments and do not depend on LinhaReg.
                TIPO_PEDIDO = pTIPO_PEDIDO;
                NUMPED_COMPRADOR = pNUMPED_COMPRADOR;
                CNPJ_COMPRADOR = pCNPJ_COMPRADOR;
                CNPJ_FORNECEDOR = pCNPJ_FORNECEDOR;
                COND_PAGTO = LinhaReg.Substring(2, 3).Trim();
                REF_DATA = LinhaReg.Substring(5, 3).Trim();
                REF_TEMPO_DATA = LinhaReg.Substring(8, 3).Trim();
                TIPO_PERIODO = LinhaReg.Substring(11, 3).Trim();
                NUM_PERIODOS = LinhaReg.Substring(14, 3).Trim();
                // Example: on a 30-character line this Substring(17, 8) succeeds. The next call,
                // Substring(25, 15), needs 40 characters and throws. The slice is evaluated before
                // its setter runs, so _Flag still reads DATA_VENC, and the field that failed is
                // the one after the named one.
                DATA_VENC = LinhaReg.Substring(17, 8).Trim();
                VALOR_PAGAR = LinhaReg.Substring(25, 15).Trim();
                PERC_PGR_VLR_FATURA = LinhaReg.Substring(40, 5).Trim();
            }
            catch (System.Exception ex)
            {
                // Only the original message text is carried over. Callers receive a plain
                // System.Exception whatever the first exception's type was.
                throw new System.Exception("Erro: leitura do Registro 02 - Pagamento falhou. Msg. Orig.(" + _Flag + "): " + ex.Message);
            }
        }

    }

}  // Fim NameSpace
