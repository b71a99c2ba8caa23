/*
 * Holds one static method with the signature the other RFC readers share; its body is empty.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;
using CSB;

namespace Integrador_SAP
{
    public class RFC_ClienteCentroForma
    {
        public static void Read_TableCLIENTECENTROFORMA(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL)
        {
        }
    }
}
