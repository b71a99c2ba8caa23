/*
 * Checks that a delivery date is not earlier than the database server's current time.
 */
using System;

using CAD_MSSQL;

namespace BrabeRio.Modulos
{
    public class Validador
    {
        public static bool ValidarDtEntregaPD(DateTime DtEntrega)
        {
            bool bValidado = false;
            try
            {
                DateTime dtAgora = ConsultaDB.ConsGetDateSQLServer();
                // Days truncates toward zero, so a time less than a day earlier still gives 0 and
                // passes. Any error returns false.
                int iDias = (DtEntrega - dtAgora).Days;
                //confere se a data de entrega nao e anterior a data atual
                if (iDias >= 0)                
                    bValidado = true;
                else
                    bValidado = false;
            }
            catch { bValidado = false; }
            return bValidado;
        }
    }
}
