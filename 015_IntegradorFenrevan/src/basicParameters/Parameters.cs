/*
 * Reads and writes the integration settings in the database through Conexao and Comando. getId
 * reads the client authentication ID from PDAS_CONFIG, and getURL turns one row from a stored
 * procedure into a connectionAPI. setToken hands a token to a second procedure. Each method opens
 * and disposes its own connection, so the methods can be called in any order. RetornoAPI is the
 * ok/msg pair that communicationAPI.getAPI fills for its caller.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;

namespace Integrador_Fenrevan.basicParameters
{
    public class Parameters : IDisposable
    {
        public string getId()
        {
            string idCli ="";

            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, $"SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG");
                IDataReader reader = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);

                // Only the first row of PDAS_CONFIG is used.
                reader.Read();

                // The stored value goes through CryptoSCVA with the arguments "C" and "U" before
                // it is returned; authAPI sends the result as ID_Cliente.
                idCli = Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(reader, "ID_AUTENTICACAO_CLI", DbType.String), "C", "U");
            }

            return idCli;
        }

        public connectionAPI getURL(string endPoint)
        {
            connectionAPI cAPI;

            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "PRC_INTEGRADORES_SET_FENREVAN_CONSULTA_API");
                // The endpoint name selects which API row the procedure returns and is passed with
                // a size of 100.
                cmd.AddParametro("@ENDPOINT", endPoint, 100);
                IDataReader reader = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                cAPI = new connectionAPI();

                reader.Read();

                // Only the first row is mapped: URL_API becomes the base address, EP_API the path
                // getAPI reads and EP_API_AUTH the path authAPI posts to.
                cAPI.urlAPI = (string)Converter.DataReaderToVar(reader, "URL_API", DbType.String);
                cAPI.token = (string)Converter.DataReaderToVar(reader, "TOKEN", DbType.String);
                cAPI.epAPI = (string)Converter.DataReaderToVar(reader, "EP_API", DbType.String);
                cAPI.epToken = (string)Converter.DataReaderToVar(reader, "EP_API_AUTH", DbType.String);
            }

            return cAPI;
        }

        public void setToken(string token)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "PRC_INTEGRADORES_GET_FENREVAN_ATUALIZACAO_TOKEN");
                // The token is passed with a size of 500.
                cmd.AddParametro("@TOKEN", token, false, 500);
                cmd.ExecutaStoredProc();
            }
        }


        /// <summary>
        /// Parameters holds no resources of its own; Dispose exists so that callers can wrap it in
        /// using blocks.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }

    public class RetornoAPI
    {
        public bool ok { get; set; }
        public string msg { get; set; }
    }
}
