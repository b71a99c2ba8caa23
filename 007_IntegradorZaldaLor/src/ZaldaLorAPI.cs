/*
 * Loads the API connection settings for one method from a stored procedure, then calls that API
 * and reports the outcome as a RetornoUpEntrega. When the call returns Unauthorized, it reads a
 * client id from PDAS_CONFIG and authenticates with it. It then saves the new token through a
 * second stored procedure, copies it into the shared informacoesCnnAPI and repeats the whole call
 * once. The tentouAutenticar flag stops that repeat from authenticating again.
 */
using CSB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using CAD_MSSQL;
using System.Transactions;
using System.Data;

namespace Integrador_ZaldaLor
{
    public class ZaldaLorComunicacao
    {
        infConnectionUpAPI informacoesCnnAPI { get; set; } 
        string metodo { get; set; }
        /// <summary>
        /// True only while the retry after authentication is running, so a second Unauthorized
        /// there is reported instead of recursing; the finally in chamaMobile clears it so later
        /// calls on the same instance can authenticate again.
        /// </summary>
        private bool tentouAutenticar;
        /// <summary>
        /// Método construtor, deve ser chamado passando qual metodo da api será utilizada
        /// </summary>
        /// <param name="metodoAPI"></param>
        public ZaldaLorComunicacao(string metodoAPI)
        {
            metodo = metodoAPI;
            informacoesCnnAPI = new infConnectionUpAPI();

            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "PRC_MOB_GET_PARAMETROS_API");

                // These company, system and method values are also passed to
                // PRC_MOB_POST_TOKEN_PARAMETROS_API in GravaToken; keep both in step so the saved
                // token belongs to the same parameter row.
                cmd.AddParametro("@COD_EMP", 1);
                cmd.AddParametro("@COD_SISTEMA", 12);
                cmd.AddParametro("@METODO", metodo, 100);
                IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                // Each row overwrites the fields, so with several rows the last one wins; with no
                // rows the fields keep their defaults from infConnectionUpAPI.
                while (dr.Read())
                {
                    informacoesCnnAPI.epAPI = (string)Converter.DataReaderToVar(dr, "URL_EP_API", DbType.String);
                    informacoesCnnAPI.epToken = (string)Converter.DataReaderToVar(dr, "URL_EP_TOKEN", DbType.String);
                    informacoesCnnAPI.token = (string)Converter.DataReaderToVar(dr, "TOKEN", DbType.String);
                    informacoesCnnAPI.urlAPI = (string)Converter.DataReaderToVar(dr, "URL_BASE_API", DbType.String);
                }
            }
        }

        public RetornoUpEntrega chamaMobile()
        {
            #region Variaveis
            Return retorno;
            Return retornoT;
            string idCli = "";
            string token = "";
            RetornoUpEntrega retornoU = new RetornoUpEntrega();
            #endregion

            using (communicationUpAPI cAPI = new communicationUpAPI(informacoesCnnAPI))
            {
                #region Cadastro de lojas
                // Blocks on the asynchronous call with Result, so the caller waits for the HTTP
                // round trip.
                retorno = cAPI.getAPI().Result;

                #region Unauthorized (Authorize) e Gravação do Token
                if (retorno.httpStatus == HttpStatusCode.Unauthorized && !tentouAutenticar)
                {
                    idCli = getIdCliente();

                    retornoT = cAPI.authAPI(idCli, "2").Result;

                    if (retornoT.httpStatus != HttpStatusCode.OK)
                    {
                        retornoU.retorno = false;
                        retornoU.mensRetorno = "Problemas ao se autenticar na API";
                        return retornoU;
                    }

                    auth autenticacao = JsonConvert.DeserializeObject<auth>(retornoT.json);

                    token = autenticacao.token;
                    GravaToken(token);
                    // The token is set in memory before the retry so that the new
                    // communicationUpAPI built by the recursive call is created from the updated
                    // settings.
                    informacoesCnnAPI.token = token;
                    // Retries the whole call once with the new token.
                    tentouAutenticar = true;
                    try
                    {
                        // The retry runs inside the outer using block, so the first cAPI is
                        // disposed only after the retry returns.
                        return chamaMobile();
                    }
                    finally
                    {
                        tentouAutenticar = false;
                    }
                }
                #endregion

                #region Erro na chamada do serviço
                // Any status other than OK (including Unauthorized on the retry) is reported as a failure, with the
                // response body as the message.
                if (retorno.httpStatus != HttpStatusCode.OK)
                {
                    retornoU.retorno = false;
                    retornoU.mensRetorno = retorno.json;
                    return retornoU;
                }
                #endregion

                #region Retorno de suceso
                // Only OK reaches this point, because every other status has already returned
                // above.
                if (retorno.httpStatus == HttpStatusCode.OK)
                {
                    retornoU.retorno = true;
                    retornoU.mensRetorno = retorno.json;                   
                    return retornoU;
                }
                #endregion
                #endregion
            }

            // Retorno padrão, não é para ser atingido nunca
            retornoU.retorno = false;
            return retornoU;
        }

        private string getIdCliente()
        {
            #region Variaveis
            string idCli = "";
            #endregion

            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG");
                IDataReader dr = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);
                // The Read result is not checked, and only the first row of PDAS_CONFIG is used.
                dr.Read();
                idCli = Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(dr, "ID_AUTENTICACAO_CLI", DbType.String), "C", "U");
            }

            return idCli;
        }

        private void GravaToken(string tk)
        {
            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "PRC_MOB_POST_TOKEN_PARAMETROS_API");

                cmd.AddParametro("@COD_EMP", 1);
                cmd.AddParametro("@COD_SISTEMA", 12);
                cmd.AddParametro("@METODO", metodo, 100);
                // The token is sent as a parameter of up to 5000 characters.
                cmd.AddParametro("@TOKEN", tk, false, 5000);
                cmd.ExecutaStoredProc();
            }
        }

        private bool teste(Dictionary<string, string> a)
        {
            return false;
        }
    }

    /// <summary>
    /// Call result: retorno is true only for an HTTP OK. mensRetorno holds the response body on
    /// success and on non-OK failures, and a fixed message when authentication fails.
    /// </summary>
    public class RetornoUpEntrega
    {
        public bool retorno { get; set; }
        public string mensRetorno { get; set; }

        public RetornoUpEntrega() { }
    }
}
