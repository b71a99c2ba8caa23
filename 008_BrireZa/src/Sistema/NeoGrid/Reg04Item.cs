/*
 * Holds one item record of type 04, sliced from a fixed-width line into twenty-eight trimmed text
 * fields in layout order. The four order and party values come from the caller. The second
 * constructor needs a line of at least 305 characters and stores each slice through setters that
 * write a name into _Flag before storing. If any slice fails, the catch block rethrows with the
 * record type, the current _Flag and the original message. DT_REGISTRO and INTEGRADO_UP are not
 * filled by parsing and stay null until assigned.
 */
namespace BrireZa.Sistema.NeoGrid
{
    public class Reg04Item
    {
        private string _TIPO_REGISTRO;

        public string TIPO_REGISTRO
        {
            get { return _TIPO_REGISTRO; }
            set
            {
                _Flag = "TIPO_REGISTRO";
                _Flag =  "";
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
                _Flag = "";
                _TIPO_PEDIDO = value;
            }
        }

        private string _NUMPED_COMPRADOR;

        public string NUMPED_COMPRADOR
        {
            get { return _NUMPED_COMPRADOR; }
            set
            {
                _Flag = "_NUMPED_COMPRADOR";
                _NUMPED_COMPRADOR = value;
            }
        }
        private string _CNPJ_FORNECEDOR;

        public string CNPJ_FORNECEDOR
        {
            get { return _CNPJ_FORNECEDOR; }
            set
            {
                // From here on, each setter writes its own property name into _Flag and then
                // stores the value.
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

        /// <summary>
        /// NUM_SEQ_ITEM is a 4-character slice and NUM_ITEM_PED a 5-character slice. Both stay as
        /// text, so leading zeros from the line are kept.
        /// </summary>
        private string _NUM_SEQ_ITEM;

        public string NUM_SEQ_ITEM
        {
            get { return _NUM_SEQ_ITEM; }
            set
            {
                _Flag = "NUM_SEQ_ITEM";
                _NUM_SEQ_ITEM = value;
            }
        }

        private string _NUM_ITEM_PED;

        public string NUM_ITEM_PED
        {
            get { return _NUM_ITEM_PED; }
            set
            {
                _Flag = "NUM_ITEM_PED";
                _NUM_ITEM_PED = value;
            }
        }

        private string _QUALIF_ALTERACAO;

        public string QUALIF_ALTERACAO
        {
            get { return _QUALIF_ALTERACAO; }
            set
            {
                _Flag = "QUALIF_ALTERACAO";
                _QUALIF_ALTERACAO = value;
            }
        }

        private string _TIPO_COD_PROD;

        public string TIPO_COD_PROD
        {
            get { return _TIPO_COD_PROD; }
            set
            {
                _Flag = "TIPO_COD_PROD";
                _TIPO_COD_PROD = value;
            }
        }

        /// <summary>
        /// COD_PRODUTO is stored as text exactly as sliced, without trimming anything but
        /// whitespace, so a code made only of digits keeps its leading zeros.
        /// </summary>
        private string _COD_PRODUTO;

        public string COD_PRODUTO
        {
            get { return _COD_PRODUTO; }
            set
            {
                _Flag = "COD_PRODUTO";
                _COD_PRODUTO = value;
            }
        }

        private string _DESC_PRODUTO;

        public string DESC_PRODUTO
        {
            get { return _DESC_PRODUTO; }
            set
            {
                _Flag = "DESC_PRODUTO";
                _DESC_PRODUTO = value;
            }
        }

        private string _REF_PRODUTO;

        public string REF_PRODUTO
        {
            get { return _REF_PRODUTO; }
            set
            {
                _Flag = "REF_PRODUTO";
                _REF_PRODUTO = value;
            }
        }

        private string _UNID_MEDIDA;

        public string UNID_MEDIDA
        {
            get { return _UNID_MEDIDA; }
            set
            {
                _Flag = "UNID_MEDIDA";
                _UNID_MEDIDA = value;
            }
        }

        private string _NUM_UNID_CONS_EMB_PEDIDA;

        public string NUM_UNID_CONS_EMB_PEDIDA
        {
            get { return _NUM_UNID_CONS_EMB_PEDIDA; }
            set
            {
                _Flag = "NUM_UNID_CONS_EMB_PEDIDA";
                _NUM_UNID_CONS_EMB_PEDIDA = value;
            }
        }

        /// <summary>
        /// QTD_PEDIDA, QTD_BONIF and QTD_TROCA are consecutive 15-character slices at offsets 99,
        /// 114 and 129. None of them is parsed, so a blank quantity becomes an empty string.
        /// </summary>
        private string _QTD_PEDIDA;

        public string QTD_PEDIDA
        {
            get { return _QTD_PEDIDA; }
            set
            {
                _Flag = "QTD_PEDIDA";
                _QTD_PEDIDA = value;
            }
        }

        private string _QTD_BONIF;

        public string QTD_BONIF
        {
            get { return _QTD_BONIF; }
            set
            {
                _Flag = "QTD_BONIF";
                _QTD_BONIF = value;
            }
        }

        private string _QTD_TROCA;

        public string QTD_TROCA
        {
            get { return _QTD_TROCA; }
            set
            {
                _Flag = "QTD_TROCA";
                _QTD_TROCA = value;
            }
        }

        private string _TIPO_EMBALAGEM;

        public string TIPO_EMBALAGEM
        {
            get { return _TIPO_EMBALAGEM; }
            set
            {
                _Flag = "TIPO_EMBALAGEM";
                _TIPO_EMBALAGEM = value;
            }
        }

        private string _NUM_EMBALAGENS;

        public string NUM_EMBALAGENS
        {
            get { return _NUM_EMBALAGENS; }
            set
            {
                _Flag = "NUM_EMBALAGENS";
                _NUM_EMBALAGENS = value;
            }
        }

        /// <summary>
        /// These 15-character amounts start at 152 and 167, followed by the two unit prices at 182
        /// and 197. Each start is the previous start + 15.
        /// </summary>
        private string _VLR_BRUTO_LINHA_ITEM;

        public string VLR_BRUTO_LINHA_ITEM
        {
            get { return _VLR_BRUTO_LINHA_ITEM; }
            set
            {
                _Flag = "VLR_BRUTO_LINHA_ITEM";
                _VLR_BRUTO_LINHA_ITEM = value;
            }
        }

        private string _VLR_LIQ_LINHA_ITEM;

        public string VLR_LIQ_LINHA_ITEM
        {
            get { return _VLR_LIQ_LINHA_ITEM; }
            set
            {
                _Flag = "VLR_LIQ_LINHA_ITEM";
                _VLR_LIQ_LINHA_ITEM = value;
            }
        }

        private string _PRECO_BRUTO_UNIT;

        public string PRECO_BRUTO_UNIT
        {
            get { return _PRECO_BRUTO_UNIT; }
            set
            {
                _Flag = "PRECO_BRUTO_UNIT";
                _PRECO_BRUTO_UNIT = value;
            }
        }

        private string _PRECO_LIQ_UNIT;

        public string PRECO_LIQ_UNIT
        {
            get { return _PRECO_LIQ_UNIT; }
            set
            {
                _Flag = "PRECO_LIQ_UNIT";
                _PRECO_LIQ_UNIT = value;
            }
        }

        /// <summary>
        /// The short fields BASE_PRECO_UNIT (5 characters) and UNID_MED_BASEPRC_UNIT (3 characters)
        /// sit between the price slices and the discount slices.
        /// </summary>
        private string _BASE_PRECO_UNIT;

        public string BASE_PRECO_UNIT
        {
            get { return _BASE_PRECO_UNIT; }
            set
            {
                _Flag = "BASE_PRECO_UNIT";
                _BASE_PRECO_UNIT = value;
            }
        }

        private string _UNID_MED_BASEPRC_UNIT;

        public string UNID_MED_BASEPRC_UNIT
        {
            get { return _UNID_MED_BASEPRC_UNIT; }
            set
            {
                _Flag = "UNID_MED_BASEPRC_UNIT";
                _UNID_MED_BASEPRC_UNIT = value;
            }
        }

        private string _VLR_UNIT_DESC_COMERC;

        public string VLR_UNIT_DESC_COMERC
        {
            get { return _VLR_UNIT_DESC_COMERC; }
            set
            {
                _Flag = "VLR_UNIT_DESC_COMERC";
                _VLR_UNIT_DESC_COMERC = value;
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


        private string _VLR_UNIT_IPI;

        public string VLR_UNIT_IPI
        {
            get { return _VLR_UNIT_IPI; }
            set
            {
                _Flag = "VLR_UNIT_IPI";
                _VLR_UNIT_IPI = value;
            }
        }

        private string _ALIQ_IPI;

        public string ALIQ_IPI
        {
            get { return _ALIQ_IPI; }
            set
            {
                _Flag = "ALIQ_IPI";
                _ALIQ_IPI = value;
            }
        }

        private string _VLR_UNIT_DESP_TRIB;

        public string VLR_UNIT_DESP_TRIB
        {
            get { return _VLR_UNIT_DESP_TRIB; }
            set
            {
                _Flag = "VLR_UNIT_DESP_TRIB";
                _VLR_UNIT_DESP_TRIB = value;
            }
        }

        private string _VLR_UNIT_DESP_NTRIB;

        public string VLR_UNIT_DESP_NTRIB
        {
            get { return _VLR_UNIT_DESP_NTRIB; }
            set
            {
                _Flag = "VLR_UNIT_DESP_NTRIB";
                _VLR_UNIT_DESP_NTRIB = value;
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
        /// Starts empty. A line shorter than 2 characters fails on the first Substring before any
        /// setter runs, so the message shows an empty name.
        /// </summary>
        private string _Flag = "";

        /// <summary>
        /// Leaves every field null. The properties can then be set directly without a line.
        /// </summary>
        public Reg04Item()
        {
        }

        /// <summary>
        /// The line must hold at least 305 characters, because the last slice ends at 290 + 15. A
        /// null or shorter line throws inside the try block and is rethrown as the wrapped
        /// exception. Each slice is evaluated before its setter runs, so on failure _Flag names a
        /// field stored earlier, not the one whose slice failed.
        /// </summary>
        public Reg04Item(string pTIPO_PEDIDO, string pNUMPED_COMPRADOR,
            string pCNPJ_FORNECEDOR, string pCNPJ_COMPRADOR, string LinhaReg)
        {
            try
            {
                TIPO_REGISTRO = LinhaReg.Substring(0, 2).Trim();
                // These four values come from the arguments and are stored before any further
                // slicing. On a line of 2 to 5 characters, the failure in Substring(2, 4) is
                // reported after these assignments.
                TIPO_PEDIDO = pTIPO_PEDIDO;
                NUMPED_COMPRADOR = pNUMPED_COMPRADOR;
                CNPJ_FORNECEDOR = pCNPJ_FORNECEDOR;
                CNPJ_COMPRADOR = pCNPJ_COMPRADOR;
                // The slices are contiguous: each start equals the previous start plus its length,
                // for example 2 + 4 = 6 for NUM_ITEM_PED and 6 + 5 = 11 for QUALIF_ALTERACAO.
                // Widening one slice shifts every later offset.
                NUM_SEQ_ITEM = LinhaReg.Substring(2, 4).Trim();
                NUM_ITEM_PED = LinhaReg.Substring(6, 5).Trim();
                QUALIF_ALTERACAO = LinhaReg.Substring(11, 3).Trim();
                TIPO_COD_PROD = LinhaReg.Substring(14, 3).Trim();
                COD_PRODUTO = LinhaReg.Substring(17, 14).Trim();
                // DESC_PRODUTO spans 40 characters from 31 to 70. If the slice holds a 12-letter
                // text followed by 28 spaces, Trim leaves just the 12 letters.
                DESC_PRODUTO = LinhaReg.Substring(31, 40).Trim();
                REF_PRODUTO = LinhaReg.Substring(71, 20).Trim();
                // UNID_MEDIDA (3 characters at 91) is followed by a 5-character count at 94, so
                // QTD_PEDIDA starts at 94 + 5 = 99.
                UNID_MEDIDA = LinhaReg.Substring(91, 3).Trim();
                NUM_UNID_CONS_EMB_PEDIDA = LinhaReg.Substring(94, 5).Trim();
                QTD_PEDIDA = LinhaReg.Substring(99, 15).Trim();
                QTD_BONIF = LinhaReg.Substring(114, 15).Trim();
                QTD_TROCA = LinhaReg.Substring(129, 15).Trim();
                TIPO_EMBALAGEM = LinhaReg.Substring(144, 3).Trim();
                NUM_EMBALAGENS = LinhaReg.Substring(147, 5).Trim();
                VLR_BRUTO_LINHA_ITEM = LinhaReg.Substring(152, 15).Trim();
                VLR_LIQ_LINHA_ITEM = LinhaReg.Substring(167, 15).Trim();
                PRECO_BRUTO_UNIT = LinhaReg.Substring(182, 15).Trim();
                PRECO_LIQ_UNIT = LinhaReg.Substring(197, 15).Trim();
                // The 5-character and 3-character fields take offsets 212 to 219, so
                // VLR_UNIT_DESC_COMERC starts at 212 + 5 + 3 = 220.
                BASE_PRECO_UNIT = LinhaReg.Substring(212, 5).Trim();
                UNID_MED_BASEPRC_UNIT = LinhaReg.Substring(217, 3).Trim();
                VLR_UNIT_DESC_COMERC = LinhaReg.Substring(220, 15).Trim();
                // After a 5-character field comes a 15-character amount: PERC_DESC_COMERC at 235
                // is followed by VLR_UNIT_IPI at 240, and ALIQ_IPI at 255 by VLR_UNIT_DESP_TRIB at
                // 260.
                PERC_DESC_COMERC = LinhaReg.Substring(235, 5).Trim();
                VLR_UNIT_IPI = LinhaReg.Substring(240, 15).Trim();
                ALIQ_IPI = LinhaReg.Substring(255, 5).Trim();
                VLR_UNIT_DESP_TRIB = LinhaReg.Substring(260, 15).Trim();
                VLR_UNIT_DESP_NTRIB = LinhaReg.Substring(275, 15).Trim();
                // This last slice sets the minimum length. A line of exactly 304 characters throws
                // here, after VLR_UNIT_DESP_NTRIB has been stored.
                VLR_ENC_FRETE = LinhaReg.Substring(290, 15).Trim();
            }
            catch (System.Exception ex)
            {
                // Only the original message text survives, prefixed with the record type and the
                // current _Flag. Callers receive a plain System.Exception.
                throw new System.Exception("Erro: leitura do registro 04 - Item falhou. Msg. Orig.(" + _Flag + "): " + ex.Message);
            }
        }
    }
}  // Fim NameSpace
