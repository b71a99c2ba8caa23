/*
 * Holds one discounts/charges record of type 03, sliced from a fixed-width line into six pairs of
 * a percentage and an amount that follow the record type. The second constructor stores each
 * trimmed slice through setters that first write a name into _Flag. If any slice fails, the catch
 * block rethrows with the record type, that name and the original message. The order and party
 * identifiers are copied from the caller, and DT_REGISTRO and INTEGRADO_UP are left for later
 * assignment.
 */
namespace BrireZa.Sistema.NeoGrid
{
    public class Reg03DescEncargos
    {
        private string _TIPO_REGISTRO;

        public string TIPO_REGISTRO
        {
            get { return _TIPO_REGISTRO; }
            set
            {
                // Every setter in this class writes a name into _Flag before it stores the value,
                // so the error message can show how far parsing got.
                _Flag = "TIPO_REGISTRO";
                _TIPO_REGISTRO = value;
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
                _Flag = "_CNPJ_FORNECEDOR";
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

        /// <summary>
        /// Percentages here are 5-character slices and amounts are 15-character slices. Both stay
        /// as trimmed text, with no decimal point inserted and nothing parsed.
        /// </summary>
        private string _PERC_DESC_FINANC;

        public string PERC_DESC_FINANC
        {
            get { return _PERC_DESC_FINANC; }
            set
            {
                _Flag = "PERC_DESC_FINANC";
                _PERC_DESC_FINANC = value;
            }
        }

        private string _VLR_DESC_FINANC;

        public string VLR_DESC_FINANC
        {
            get { return _VLR_DESC_FINANC; }
            set
            {
                _Flag = "VLR_DESC_FINANC";
                _VLR_DESC_FINANC = value;
            }
        }

        private string _PERC_DESC_COMERC;

        public string PERC_DESC_COMERC
        {
            get { return _PERC_DESC_COMERC; }
            set
            {
                _Flag = "PERC_DESC_COMERC";
                _PERC_DESC_COMERC = value;
            }
        }

        private string _VLR_DESC_COMERC;

        public string VLR_DESC_COMERC
        {
            get { return _VLR_DESC_COMERC; }
            set
            {
                _Flag = "VLR_DESC_COMERC";
                _VLR_DESC_COMERC = value;
            }
        }

        private string _PERC_DESC_PROMO;

        public string PERC_DESC_PROMO
        {
            get { return _PERC_DESC_PROMO; }
            set
            {
                _Flag = "PERC_DESC_PROMO";
                _PERC_DESC_PROMO = value;
            }
        }

        private string _VLR_DESC_PROMO;

        public string VLR_DESC_PROMO
        {
            get { return _VLR_DESC_PROMO; }
            set
            {
                _Flag = "VLR_DESC_PROMO";
                _VLR_DESC_PROMO = value;
            }
        }

        private string _PERC_ENC_FINANC;

        public string PERC_ENC_FINANC
        {
            get { return _PERC_ENC_FINANC; }
            set
            {
                _Flag = "PERC_ENC_FINANC";
                _PERC_ENC_FINANC = value;
            }
        }

        private string _VLR_ENC_FINANC;

        public string VLR_ENC_FINANC
        {
            get { return _VLR_ENC_FINANC; }
            set
            {
                _Flag = "VLR_ENC_FINANC";
                _VLR_ENC_FINANC = value;
            }
        }

        private string _PERC_ENC_FRETE;

        public string PERC_ENC_FRETE
        {
            get { return _PERC_ENC_FRETE; }
            set
            {
                _Flag = "PERC_ENC_FRETE";
                _PERC_ENC_FRETE = value;
            }
        }

        private string _VLR_ENC_FRETE;

        public string VLR_ENC_FRETE
        {
            get { return _VLR_ENC_FRETE; }
            set
            {
                _Flag = "VLR_ENC_FRETE";
                _VLR_ENC_FRETE = value;
            }
        }

        private string _PERC_ENC_SEGURO;

        public string PERC_ENC_SEGURO
        {
            get { return _PERC_ENC_SEGURO; }
            set
            {
                _Flag = "PERC_ENC_SEGURO";
                _PERC_ENC_SEGURO = value;
            }
        }

        private string _VLR_ENC_SEGURO;

        public string VLR_ENC_SEGURO
        {
            get { return _VLR_ENC_SEGURO; }
            set
            {
                _Flag = "VLR_ENC_SEGURO";
                _VLR_ENC_SEGURO = value;
            }
        }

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
        /// Starts empty. If the first slice fails, on a line shorter than 2 characters, the message
        /// shows an empty name.
        /// </summary>
        private string _Flag = "";

        /// <summary>
        /// Leaves all fields null. The caller fills them through the properties.
        /// </summary>
        public Reg03DescEncargos()
        {
        }

        /// <summary>
        /// The line must hold at least 122 characters. The type takes offsets 0 and 1, then six
        /// pairs of a 5-character percentage and a 15-character amount repeat every 20 characters
        /// from offset 2, ending at 2 + 6 × 20 = 122. A null or shorter line throws inside the try
        /// block.
        /// </summary>
        public Reg03DescEncargos(string pTIPO_PEDIDO, string pNUMPED_COMPRADOR,
            string pCNPJ_FORNECEDOR, string pCNPJ_COMPRADOR, string LinhaReg)
        {
            try
            {
                TIPO_REGISTRO = LinhaReg.Substring(0, 2).Trim();
                // PERC_DESC_FINANC is read before the four argument fields are stored, so the
                // order of names in _Flag does not follow the layout. Example: on a 10-character
                // line this slice passes and the four assignments run. Substring(7, 15) then
                // throws while _Flag reads CNPJ_COMPRADOR.
                PERC_DESC_FINANC = LinhaReg.Substring(2, 5).Trim();
                TIPO_PEDIDO = pTIPO_PEDIDO;
                NUMPED_COMPRADOR = pNUMPED_COMPRADOR;
                CNPJ_FORNECEDOR = pCNPJ_FORNECEDOR;
                CNPJ_COMPRADOR = pCNPJ_COMPRADOR;
                // Each amount starts right after its percentage: 2 + 5 = 7 here, then 22 + 5 = 27
                // for the next pair.
                VLR_DESC_FINANC = LinhaReg.Substring(7, 15).Trim();
                PERC_DESC_COMERC = LinhaReg.Substring(22, 5).Trim();
                VLR_DESC_COMERC = LinhaReg.Substring(27, 15).Trim();
                PERC_DESC_PROMO = LinhaReg.Substring(42, 5).Trim();
                VLR_DESC_PROMO = LinhaReg.Substring(47, 15).Trim();
                PERC_ENC_FINANC = LinhaReg.Substring(62, 5).Trim();
                VLR_ENC_FINANC = LinhaReg.Substring(67, 15).Trim();
                PERC_ENC_FRETE = LinhaReg.Substring(82, 5).Trim();
                // This is the amount of the fifth pair, so it starts at 2 + 4 × 20 + 5 = 87.
                VLR_ENC_FRETE = LinhaReg.Substring(87, 15).Trim();
                PERC_ENC_SEGURO = LinhaReg.Substring(102, 5).Trim();
                // This is the last slice and sets the minimum length: 107 + 15 = 122.
                VLR_ENC_SEGURO = LinhaReg.Substring(107, 15).Trim();
            }
            catch (System.Exception ex)
            {
                // Covers both short and null lines. Only the original message text is kept,
                // together with the record type and the last name in _Flag.
                throw new System.Exception("Erro: leitura do registro 03 - Descontos/Encargos falhou. Msg. Orig.(" + _Flag + "): " + ex.Message);
            }
        }

    }

}  // Fim NameSpace
