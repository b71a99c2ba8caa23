/*
 * Holds the summary record of type 09: eight 15-character totals read from one fixed-width line
 * after the 2-character record type. The second constructor copies the order and party identifiers
 * from its arguments, then slices, trims and stores each total through setters that first write
 * their own name into _Flag. If a slice fails, the catch block rethrows with the record type, that
 * name and the original message.
 */
namespace BrireZa.Sistema.NeoGrid
{
    public class Reg09Sumario
    {

        private string _TIPO_REGISTRO;

        public string TIPO_REGISTRO
        {
            get { return _TIPO_REGISTRO; }
            set
            {
                // Each setter in this class records its property name in _Flag and then stores the
                // value. Only the constructor's catch block reads _Flag.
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
        /// Totals stay as trimmed text with no numeric parsing. A slice that is not a number is
        /// stored unchanged and raises no error here.
        /// </summary>
        private string _VLR_TOT_MERC;

        public string VLR_TOT_MERC
        {
            get { return _VLR_TOT_MERC; }
            set
            {
                _Flag = "VLR_TOT_MERC";
                _VLR_TOT_MERC = value;
            }
        }

        private string _VLR_TOT_IPI;

        public string VLR_TOT_IPI
        {
            get { return _VLR_TOT_IPI; }
            set
            {
                _Flag = "VLR_TOT_IPI";
                _VLR_TOT_IPI = value;
            }
        }
        private string _VLR_TOT_ABATIMENTOS;

        public string VLR_TOT_ABATIMENTOS
        {
            get { return _VLR_TOT_ABATIMENTOS; }
            set
            {
                _Flag = "VLR_TOT_ABATIMENTOS";
                _VLR_TOT_ABATIMENTOS = value;
            }
        }

        private string _VLR_TOT_ENCARGOS;

        public string VLR_TOT_ENCARGOS
        {
            get { return _VLR_TOT_ENCARGOS; }
            set
            {
                _Flag = "VLR_TOT_ENCARGOS";
                _VLR_TOT_ENCARGOS = value;
            }
        }
        private string _VLR_TOT_DESC_COMERC;

        public string VLR_TOT_DESC_COMERC
        {
            get { return _VLR_TOT_DESC_COMERC; }
            set
            {
                _Flag = "VLR_TOT_DESC_COMERC";
                _VLR_TOT_DESC_COMERC = value;
            }
        }

        private string _VLR_TOT_DESP_TRIB;

        public string VLR_TOT_DESP_TRIB
        {
            get { return _VLR_TOT_DESP_TRIB; }
            set
            {
                _Flag = "VLR_TOT_DESP_TRIB";
                _VLR_TOT_DESP_TRIB = value;
            }
        }

        private string _VLR_TOT_DESP_NTRIB;

        public string VLR_TOT_DESP_NTRIB
        {
            get { return _VLR_TOT_DESP_NTRIB; }
            set
            {
                _Flag = "VLR_TOT_DESP_NTRIB";
                _VLR_TOT_DESP_NTRIB = value;
            }
        }

        private string _VLR_TOT_PEDIDO;

        public string VLR_TOT_PEDIDO
        {
            get { return _VLR_TOT_PEDIDO; }
            set
            {
                _Flag = "VLR_TOT_PEDIDO";
                _VLR_TOT_PEDIDO = value;
            }
        }

        /// <summary>
        /// The parsing constructor does not fill DT_REGISTRO or INTEGRADO_UP, so they stay null
        /// unless assigned afterward.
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
        /// Starts empty. A line shorter than 2 characters fails before any setter runs and shows an
        /// empty name in the message.
        /// </summary>
        private string _Flag = "";

        /// <summary>
        /// Leaves all fields null for assignment through the properties.
        /// </summary>
        public Reg09Sumario()
        {
        }
        
        /// <summary>
        /// Needs at least 122 characters. Total k, counted from 0, starts at 2 + 15 × k, so
        /// VLR_TOT_PEDIDO, the eighth, spans offsets 107 to 121. A null or shorter line throws
        /// inside the try block.
        /// </summary>
        public Reg09Sumario(string pTIPO_PEDIDO, string pNUMPED_COMPRADOR, 
            string pCNPJ_FORNECEDOR, string pCNPJ_COMPRADOR, string LinhaReg)
        {
            try
            {
                TIPO_REGISTRO = LinhaReg.Substring(0, 2).Trim();
                // These four values come from the arguments. If the line has 2 to 16 characters,
                // the first total's slice fails after them and the message names CNPJ_COMPRADOR.
                TIPO_PEDIDO = pTIPO_PEDIDO;
                NUMPED_COMPRADOR = pNUMPED_COMPRADOR;
                CNPJ_FORNECEDOR = pCNPJ_FORNECEDOR;
                CNPJ_COMPRADOR = pCNPJ_COMPRADOR;
                // Example: on a 60-character line the first three totals are read. Substring(47,
                // 15) needs 62 characters and throws, and the message names VLR_TOT_ABATIMENTOS,
                // the last total stored.
                VLR_TOT_MERC = LinhaReg.Substring(2, 15).Trim();
                VLR_TOT_IPI = LinhaReg.Substring(17, 15).Trim();
                VLR_TOT_ABATIMENTOS = LinhaReg.Substring(32, 15).Trim();
                VLR_TOT_ENCARGOS = LinhaReg.Substring(47, 15).Trim();
                VLR_TOT_DESC_COMERC = LinhaReg.Substring(62, 15).Trim();
                VLR_TOT_DESP_TRIB = LinhaReg.Substring(77, 15).Trim();
                VLR_TOT_DESP_NTRIB = LinhaReg.Substring(92, 15).Trim();
                VLR_TOT_PEDIDO = LinhaReg.Substring(107, 15).Trim();
            }
            catch (System.Exception ex)
            {
                // Carries over only the original message text, prefixed with the record type and
                // the last name held in _Flag.
                throw new System.Exception("Erro: leitura do registro 09 - Sumário falhou. Msg. Orig.(" + _Flag + "): " + ex.Message);
            }
        }

    }

}  // Fim NameSpace
