/*
 * Holds twelve string properties, each backed by its own private field with no logic in the getter
 * or setter. Values are stored and returned exactly as given, including null.
 */
namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    /// <summary>
    /// There is no constructor or validation, so a new instance has every property null until it is
    /// assigned.
    /// </summary>
    public class ZPOSCSERET
    {
        /// <summary>
        /// Each property reads and writes only its own backing field, so setting one never changes
        /// another.
        /// </summary>
        private string _COD_LOJA;
        public string COD_LOJA
        {
            get
            {
                return _COD_LOJA;
            }
            set
            {
                _COD_LOJA = value;
            }
        }

        private string _CODIGO_SISTEMA;
        public string CODIGO_SISTEMA
        {
            get
            {
                return _CODIGO_SISTEMA;
            }
            set
            {
                _CODIGO_SISTEMA = value;
            }
        }

        private string _CODIGO_PDV;
        public string CODIGO_PDV
        {
            get
            {
                return _CODIGO_PDV;
            }
            set
            {
                _CODIGO_PDV = value;
            }
        }

        private string _TP_OPERACAO;
        public string TP_OPERACAO
        {
            get
            {
                return _TP_OPERACAO;
            }
            set
            {
                _TP_OPERACAO = value;
            }
        }

        private string _MEIO_VENDA;
        public string MEIO_VENDA
        {
            get
            {
                return _MEIO_VENDA;
            }
            set
            {
                _MEIO_VENDA = value;
            }
        }

        /// <summary>
        /// The value is kept as text, so no date parsing or format check happens here.
        /// </summary>
        private string _DT_OPERACAO;
        public string DT_OPERACAO
        {
            get
            {
                return _DT_OPERACAO;
            }
            set
            {
                _DT_OPERACAO = value;
            }
        }

        private string _NUM_TRANSACAO;
        public string NUM_TRANSACAO
        {
            get
            {
                return _NUM_TRANSACAO;
            }
            set
            {
                _NUM_TRANSACAO = value;
            }
        }

        /// <summary>
        /// TYPE, ID, MSGNO and MESSAGE are plain strings like the rest, and nothing restricts which
        /// values they hold.
        /// </summary>
        private string _TYPE;
        public string TYPE
        {
            get
            {
                return _TYPE;
            }
            set
            {
                _TYPE = value;
            }
        }

        private string _ID;
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        private string _MSGNO;
        public string MSGNO
        {
            get
            {
                return _MSGNO;
            }
            set
            {
                _MSGNO = value;
            }
        }

        private string _MESSAGE;
        public string MESSAGE
        {
            get
            {
                return _MESSAGE;
            }
            set
            {
                _MESSAGE = value;
            }
        }

        /// <summary>
        /// The last property follows the same pattern, and the class defines no methods beyond
        /// these accessors.
        /// </summary>
        private string _COD_SIST_AUTO;
        public string COD_SIST_AUTO
        {
            get
            {
                return _COD_SIST_AUTO;
            }
            set
            {
                _COD_SIST_AUTO = value;
            }
        }
    }
}
