using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using SAP.Middleware.Connector;

namespace Integrador_SAP.PDV
{
    /// <summary>
    /// The method body is empty, so calling it has no effect.
    /// </summary>
    public class RFC_STB_PDV
    {
        /// <summary>
        /// RFC gerada pela transacao ZCS_STB_REC no SAP --> TABELAS AUXILIARES PARA PROD_UN_FAT_EST
        /// </summary>
        public static void Read_TableSTB(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV) {
        }
    }
}
