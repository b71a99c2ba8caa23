/*
 * Checks one iFood Shop API endpoint and fails with an exception when it does not answer 2xx. The
 * constructor reads the endpoint's URL and path and the stored token through the parameter stored
 * procedure. GetAPI, AuthAPI and the database helpers each open their own HttpClient or connection
 * and block on .Result. A token refresh updates _token in memory before SetToken persists it.
 */
using CAD_MSSQL;
using CSB;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Integrador_IfoodShop
{
    /// <summary>
    /// Chama um endpoint da API AFV do iFood Shop (origem 5, como Integracao_IfoodMercado.Parameters):
    /// URL e endpoint vêm do parâmetro nomeado, o token de AFV_API_TOKEN. Num 401 pede um token novo,
    /// grava-o e repete a chamada uma vez; outra falha sobe como exceção para o log do job.
    /// </summary>
    public class IfShopComunicacao
    {
        /// <summary>
        /// Sent to both parameter procedures and, as text, as integrador in the token request.
        /// </summary>
        private const int codOrigem = 5;
        private readonly string _processo, _url, _endPoint;
        private string _token;

        public IfShopComunicacao(string endPoint)
        {
            _processo = endPoint;
            (_url, _endPoint) = GetParametros(endPoint);
            (_, _token) = GetParametros("AFV_API_TOKEN");
        }

        public void Chamada()
        {
            HttpStatusCode status = GetAPI();

            if (status == HttpStatusCode.Unauthorized && AuthAPI() == HttpStatusCode.OK)
                status = GetAPI();

            // Example: 204 passes, while 302 or 401 throw with the process name and status.
            if ((int)status < 200 || (int)status > 299)
                throw new Exception("iFood Shop " + _processo + ": a API respondeu " + (int)status + " " + status + ".");
        }

        private HttpStatusCode GetAPI()
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(_url);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Bearer " + _token);

                using (HttpResponseMessage response = client.GetAsync(_endPoint).Result)
                    return response.StatusCode;
            }
        }

        private HttpStatusCode AuthAPI()
        {
            // Item1 is the token service base URL and Item2 its path.
            var ep = GetParametros("EP_AFV_API_TOKEN");

            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(ep.Item1);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                string json = JsonConvert.SerializeObject(new token { ID_Cliente = GetID(), integrador = codOrigem.ToString() });

                using (HttpResponseMessage response = client.PostAsync(ep.Item2, new StringContent(json, Encoding.UTF8, "application/json")).Result)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // The new token replaces the in-memory one used by the retry. If SetToken
                        // throws, the exception leaves Chamada before the retry.
                        _token = JsonConvert.DeserializeObject<auth>(response.Content.ReadAsStringAsync().Result).token;
                        SetToken(_token);
                    }
                    // The status is returned even on failure so Chamada decides what to do.
                    return response.StatusCode;
                }
            }
        }

        private (string, string) GetParametros(string param)
        {
            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN");
                cmd.AddParametro("@codEmp", 1);
                cmd.AddParametro("@codOrigem", codOrigem);
                cmd.AddParametro("@nomeParam", param, 50);
                cmd.AddParametro("@PARAMETRO_OUTPUT", "", 500, ParameterDirection.Output);
                cmd.AddParametro("@PARAMETRO_AUX_OUTPUT", "", 500, ParameterDirection.Output);
                cmd.ExecutaStoredProc();

                // as string gives null when an output value is DBNull.
                return (cmd.GetParametro("@PARAMETRO_OUTPUT") as string, cmd.GetParametro("@PARAMETRO_AUX_OUTPUT") as string);
            }
        }

        private string GetID()
        {
            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG");
                IDataReader reader = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);
                // Only the first row of PDAS_CONFIG is read.
                reader.Read();
                return Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(reader, "ID_AUTENTICACAO_CLI", DbType.String), "C", "U");
            }
        }

        private void SetToken(string token)
        {
            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "PRC_INTEGRADORES_GRAVA_PARAMETRO_CNN");
                cmd.AddParametro("@codEmp", 1);
                cmd.AddParametro("@valorParam", token, false, 5000);
                cmd.AddParametro("@codOrigem", codOrigem);
                cmd.AddParametro("@nomeParam", "AFV_API_TOKEN", 50);
                cmd.AddParametro("@RETORNO", "", 500, ParameterDirection.Output);
                cmd.AddParametro("@COD_RETORNO", 0, ParameterDirection.Output);
                cmd.ExecutaStoredProc();
            }
        }
    }
}
