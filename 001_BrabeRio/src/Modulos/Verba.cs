using CAD_MSSQL;
using System;

namespace BrabeRio.Modulos
{
    public class Verba
    {
        /// <summary>
        /// Gerar Saldo da Verba Comercial do Pedido de Venda
        /// </summary>
        /// <param name="COD_EMP"></param>
        /// <param name="COD_FIL"></param>
        /// <param name="COD_PED"></param>
        public static void IncVerbaComPD(Conexao db, int COD_EMP, int COD_FIL, int COD_PED)
        {

            try
            {
                // Runs on the caller's connection, so it takes part in whatever work the caller
                // already has open on it; this method neither opens nor closes it.
                Comando vComando = new Comando(db, "SP_ERP_INCVBEXTRATO_PEDVDA");
                vComando.AddParametro("@PCOD_EMP", COD_EMP);
                vComando.AddParametro("@PCOD_FIL", COD_FIL);
                vComando.AddParametro("@PCOD_PED", COD_PED);
                vComando.ExecutaStoredProc();
            }
            catch (Exception erro)
            {
                // Rethrows with only the order number and the inner message, so the original
                // exception type and stack trace are lost to callers.
                throw new Exception("Erro ao processar Verba Comercial do Pedido " + COD_PED.ToString() + ". Msg.Orig,: " + erro.Message);
            }

        }
        /// <summary>
        /// Excluir os lançamento de Verba Comercial de acordo o tipo de movimento deduz=1
        /// </summary>
        /// <param name="COD_EMP"></param>
        /// <param name="COD_FIL"></param>
        /// <param name="COD_PED"></param>
        public static void ExcDedTpMvtVerbaComPD(Conexao db, int COD_EMP, int COD_FIL, int COD_PED)
        {
            try
            {
                // Removes only the entries whose movement type deducts (deduz=1); other entries
                // for the order stay as they are.
                Comando vComando = new Comando(db, "SP_ERP_EXCVBEXTRATO_DEDTPMOVPEDVDA");
                vComando.AddParametro("@PCOD_EMP", COD_EMP);
                vComando.AddParametro("@PCOD_FIL", COD_FIL);
                vComando.AddParametro("@PCOD_PED", COD_PED);
                vComando.ExecutaStoredProc();
            }
            catch (Exception erro)
            {
                // As with the insert, the original exception is wrapped by message only.
                throw new Exception("Erro ao processar Dedução Tipo de Movimento da Verba Comercial do Pedido " + COD_PED.ToString() + ". Msg.Orig,: " + erro.Message);
            }
        }


    }
}
