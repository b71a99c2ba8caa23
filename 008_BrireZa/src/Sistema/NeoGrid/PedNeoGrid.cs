/*
 * Holds one order as a settable string-keyed record dictionary, the same shape as each group that
 * ExecutaLeituraArq builds. It also has read-only flags for the header, payment, discount/charge,
 * item and summary records. The parameterless constructor leaves the dictionary null, every flag
 * false and both counters at zero.
 */
using System.Collections.Generic;
using CAD_MSSQL;
using CSB;
 
namespace BrireZa.Sistema.NeoGrid
{
    public class PedNeoGrid
    {
        Dictionary<string, object> _PEDIDONEOGRID;
        private bool _FLAG_CABECALHO;
        private bool _FLAG_PAGAMENTO;
        private bool _FLAG_DESCENC;
        private bool _FLAG_ITEM;
        private bool _FLAG_SUMARIO;

        private int _contPagto;
        private int _contItem;

        public bool FLAG_CABECALHO { get { return _FLAG_CABECALHO; } }
        public bool FLAG_PAGAMENTO { get { return _FLAG_PAGAMENTO; } }
        public bool FLAG_DESCENC { get { return _FLAG_DESCENC; } }
        public bool FLAG_ITEM { get { return _FLAG_ITEM; } }
        public bool FLAG_SUMARIO { get { return _FLAG_SUMARIO; } }
        public Dictionary<string, object> PEDIDONEOGRID { get { return _PEDIDONEOGRID; } set { _PEDIDONEOGRID = value; } }

        public PedNeoGrid()
        {

        }
    }
}
