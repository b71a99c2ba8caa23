/*
 * Opens an SAP Business One connection, totals warehouse stock per item from OITW and steps
 * through the resulting rows one by one. The connection is disposed when the using block ends, and
 * any exception raised while connecting or querying is written to the trace error log.
 */
using CAD_MSSQL;
using System;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_Estoques
    {
        public static void CargaEstoques()
        {
            try
            {
                using (ConexaoB1 oCon = new ConexaoB1())
                {
                    SAPbobsCOM.Recordset oRecordSet1 = oCon.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                    // Only rows with Locked='N' are summed. ESTOQ_INICIAL is on hand minus
                    // committed plus on order, so 10, 3 and 5 give 12.
                    string strSql1 = "SELECT ITEMCODE, SUM(OnHand) ONHAND, SUM(IsCommited) ISCOMMITED, SUM(OnOrder) ONORDER,(SUM(OnHand)-SUM(IsCommited))+SUM(OnOrder) ESTOQ_INICIAL FROM OITW WHERE Locked='N' GROUP BY ItemCode";
                    oRecordSet1.DoQuery(strSql1);

                    if (oRecordSet1.RecordCount > 0)
                    {
                        try
                        {
                            // EoF becomes true only once MoveNext passes the last row, so the loop
                            // ends only if MoveNext stays inside it.
                            while (!oRecordSet1.EoF)
                            {
                                oRecordSet1.MoveNext();
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The method returns normally after logging, so callers never see the exception.
                System.Diagnostics.Trace.TraceError("CargaEstoques: " + ex.ToString());
                
            }
        }
    }
}
