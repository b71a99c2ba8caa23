/*
 * Loads integration settings from the database through a stored procedure and uses them to call a
 * REST endpoint with a bearer token. The constructor must run first: it reads the URL and endpoint
 * stored under the given name, and the token stored under AFV_API_TOKEN. getAPI sends a GET
 * request. On a 401 it calls authAPI, which posts the ID read by GetID to the token endpoint and
 * stores the returned token through SetToken. getAPI then reloads the token and retries once.
 * Database and HTTP failures are rethrown as new exceptions that carry only the original message.
 */
using System;
using System.Data;

using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Data.SqlClient;
using CAD_MSSQL;
using CSB;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Integracao_IfoodMercado
{
    public class Parameters : IDisposable
    {
        // Definição das Variavéis Globais
        private string _processo;
        private string _url;
        private string _endPoint;
        private string _token;

        /// <summary>
        /// Parametros Globais
        /// </summary>
        #region Parameter

        protected string processo
        {
            get { return _processo; }
            private set { _processo = value; }
        }

        protected string URL 
        {
            get { return _url; }
            private set { _url = value; }
        }
        protected string EndPoint 
        {
            get { return _endPoint; }
            private set { _endPoint = value; } }
        protected string Token
        {
            get { return _token; }
            private set { _token = value; }
        }

        #endregion

        /// <summary>
        /// The constructor makes two database round trips. The second discards the primary output
        /// and keeps only the auxiliary output as the token.
        /// </summary>
        public Parameters(string param)
        {          
            //Passando o Nome do Metodo Chamado para o Construtor Global
            processo = param;

            //Capturando a Url e EndPoint
            (URL, EndPoint) = GetParametros(param);

            //Capturando o Token.
            (_, Token) = GetParametros("AFV_API_TOKEN");
        }

        private (string, string) GetParametros(string param)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd = new Comando(cnn, "PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN");

                    cmd.AddParametro("@codEmp", 1);
                    cmd.AddParametro("@codOrigem", 6);
                    cmd.AddParametro("@nomeParam", param, 50);
                    cmd.AddParametro("@PARAMETRO_OUTPUT", "", 500, ParameterDirection.Output);
                    cmd.AddParametro("@PARAMETRO_AUX_OUTPUT", "", 500, ParameterDirection.Output);
                    cmd.ExecutaStoredProc();

                    return ((string)cmd.GetParametro("@PARAMETRO_OUTPUT"), (string)cmd.GetParametro("@PARAMETRO_AUX_OUTPUT"));
                }
            }
            catch (Exception e)
            {
                // Any failure, including a connection error, is wrapped with the parameter name.
                // The original exception is not attached as an inner exception.
                throw new Exception("Erro ao capturar parametros no banco de dados."
                    + Environment.NewLine + " Parametro:" + param + Environment.NewLine +
                    "Mensagem:" + e.Message);
            }
        }
        /// <summary>
        /// Returns true only for a 2xx status, and the response body is never read. repetindo marks
        /// the retry call, so a 401 on that call does not authenticate again.
        /// </summary>
        public async Task<bool> getAPI(bool repetindo = false)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // new Uri throws if the stored URL is null, empty or not absolute. The
                    // relative EndPoint is resolved against this base, so a base without a
                    // trailing slash loses its last path segment.
                    client.BaseAddress = new Uri(URL);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(@"application/json"));
                    // The header is added without validation. If Token is null, it becomes just
                    // "Bearer ".
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Bearer " + Token);
                    var requestTask = client.GetAsync(EndPoint);

                    HttpResponseMessage response = await Task.Run(() => requestTask);

                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // On a first 401 a new token is requested. The settings are reloaded and
                        // the call retried only when that request returns OK.
                        if (!repetindo && authAPI().Result == HttpStatusCode.OK)
                        {
                            // The new instance reloads the token that authAPI just saved through
                            // SetToken. Only Token is copied, while URL and EndPoint keep their
                            // current values.
                            Parameters _Param = new Parameters(processo);
                            this.Token = _Param.Token;

                            // The retry is made once; a second 401 returns false.
                            return getAPI(true).Result;
                        }
                        else return false;
                    }

                    // Any other non-success status, such as 404 or 500, returns false without
                    // authenticating again.
                    return false;
                }
            }
            catch (Exception e)
            {
                // Only the message is kept, so the original exception type and stack trace are
                // lost to callers.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Item1 of the EP_AFV_API_TOKEN parameter is the base address and Item2 is the relative
        /// path of the POST. Token is updated only on a success status, but the status code is
        /// returned in every case.
        /// </summary>
        public async Task<HttpStatusCode> authAPI()
        {
            // This call is outside the try, so a database error propagates with the GetParametros
            // message and not the authentication message.
            var GetValue = GetParametros("EP_AFV_API_TOKEN");

            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(GetValue.Item1);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    CSB.token _Token = new token();
                    // The request body is the serialized token object holding the value from GetID
                    // and the integrator value "6".
                    _Token.ID_Cliente = await Task.Run(() => GetID());
                    _Token.integrador = "6";

                    string JSON = JsonConvert.SerializeObject(_Token);
                    var content = new StringContent(JSON, Encoding.UTF8, "application/json");

                    var response = await Task.Run(() => client.PostAsync(GetValue.Item2, content));

                    if (response.IsSuccessStatusCode)
                    {
                        // The body is deserialized as auth, and its token replaces Token in memory
                        // before SetToken persists it for later reads.
                        this.Token = JsonConvert.DeserializeObject<auth>(response.Content.ReadAsStringAsync().Result).token;
                        await Task.Run(() => SetToken(this.Token));
                    }

                    return response.StatusCode;
                }
            }
            catch (Exception e) { throw new Exception("Erro na autenticação com a TelmeDor. Mensagem: " + e.Message); }
        }

        /// <summary>
        /// Reads ID_AUTENTICACAO_CLI from the first row PDAS_CONFIG returns and passes it through
        /// Criptografia.CryptoSCVA with the arguments "C" and "U".
        /// </summary>
        public string GetID()
        {
            string ID_Decrypt = "";

            using (Conexao cnn = new Conexao())
            {
                Comando cmd = new Comando(cnn, "SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG");
                IDataReader _reader = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);
                _reader.Read();

                ID_Decrypt = Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(_reader, "ID_AUTENTICACAO_CLI", DbType.String), "C", "U");
            }

            return ID_Decrypt;
        }
        public void SetToken(string token)
        {
            using (Conexao cnn = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(cnn, "PRC_INTEGRADORES_GRAVA_PARAMETRO_CNN");

                    cmd.AddParametro("@codEmp", 1);
                    cmd.AddParametro("@valorParam", token, false, 5000);
                    cmd.AddParametro("@codOrigem", 6);
                    cmd.AddParametro("@nomeParam", "AFV_API_TOKEN", 50);
                    cmd.AddParametro("@RETORNO", "", 500, ParameterDirection.Output);
                    cmd.AddParametro("@COD_RETORNO", 0, ParameterDirection.Output);
                    cmd.ExecutaStoredProc();

                }
                catch (Exception e) { throw new Exception("Ocorreu um erro ao Gravar o Token. Mensagem: " + e.Message); }
            }
        }

        #region IDisposable Support
        /// <summary>
        /// The class holds no disposable fields. Dispose only sets this flag, so repeated calls
        /// have no further effect.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    
                }

                disposedValue = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
