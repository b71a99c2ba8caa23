/*
 * Checks access to a remote JSON API whose address, path and bearer token are stored as named
 * parameters in a SQL Server database. The Parameters constructor loads the address, the path and
 * the token, and getAPI sends an authenticated GET. On a first 401, authAPI posts the client ID
 * read from PDAS_CONFIG to an authentication endpoint, keeps the returned token in the shared
 * Token property and saves it back through SetToken. getAPI then reloads the token and retries
 * once. Metodos runs the check in the background and traces any error.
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
using System.Threading.Tasks;

namespace Integrador_Galneno
{
    /// <summary>
    /// Holds the two output values of the parameter lookup: the main value in Param and the
    /// auxiliary value in Param_aux.
    /// </summary>
    class Parametros
    {
        public string Param { get; set; }
        public string Param_aux { get; set; }
    }
    public class Parameters
    {
        private string _processo;
        private string _url;
        private string _endPoint;
        private string _token;

        /// <summary>
        /// The setters are private, so only Parameters assigns these values; derived classes such
        /// as Metodos can only read them.
        /// </summary>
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
            private set { _endPoint = value; }
        }

        protected string Token
        {
            get { return _token; }
            private set { _token = value; }
        }

            /// <summary>
            /// The named parameter's main value becomes the base URL and its auxiliary value the
            /// relative endpoint. The token always comes from the main value of AFV_API_TOKEN. Each
            /// lookup hits the database, so construction throws if either one fails.
            /// </summary>
            public Parameters(string param)
        {
           
            processo = param;
            Parametros p1 = GetParametros(param);
            this.URL = p1.Param;
            this.EndPoint = p1.Param_aux;
            Parametros p2 = GetParametros("AFV_API_TOKEN");
            this.Token = p2.Param;
           
        }
        /// <summary>
        /// Runs the lookup procedure with company 1, origin 7 and the name (size 50), then reads
        /// both 500-character output parameters. Any failure is rethrown as a new Exception whose
        /// message joins the parameter name and the original message with carriage returns (char
        /// 13).
        /// </summary>
        private Parametros GetParametros(string param)
        {
            try
            {
                using (CAD_MSSQL.Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN");
                    cmd.AddParametro("@codEmp", 1);
                    cmd.AddParametro("@codOrigem", 7);
                    cmd.AddParametro("@nomeParam", param, 50);
                    cmd.AddParametro("@PARAMETRO_OUTPUT", "", 500, System.Data.ParameterDirection.Output);
                    cmd.AddParametro("@PARAMETRO_AUX_OUTPUT", "", 500, System.Data.ParameterDirection.Output);
                    cmd.ExecutaStoredProc();
                    Parametros param1 = new Parametros()
                    {
                        Param = (string)cmd.GetParametro("@PARAMETRO_OUTPUT"),
                        Param_aux = (string)cmd.GetParametro("@PARAMETRO_AUX_OUTPUT")
                    };
                    return param1;
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Erro ao capturar parametros no banco de dados.{0} Parametro:{1}{2}Mensagem:{3}", (char)13, param, (char)13, e.Message));
            }

        }
        /// <summary>
        /// Returns true on a success status. On a first 401 it logs in again and retries once; on
        /// every other status it returns false.
        /// </summary>
        public async Task<bool> getAPI(bool repetindo = false)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    //Setando o EndPoint.
                    client.BaseAddress = new Uri(this.URL);

                    //Setando o Token.
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // The header is added without format validation, as "Bearer " followed by the
                    // current Token.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", "Bearer " + Token);

                    //Realiza o GET assíncrono.
                    HttpResponseMessage response = await client.GetAsync(this.EndPoint);

                    //Se a api for acessada com sucesso retorna true caso contrário retorna false.
                    if (response.IsSuccessStatusCode == true)
                    {
                        return true;
                    }
                    else
                    {
                        //Caso a autenticação tenha falhado, chama o método que faz a autenticação para futuras autenticações será no método GetAPI();
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // The repetindo flag limits this to one retry. On the first 401,
                            // authAPI runs and is waited on synchronously, and on OK the call
                            // repeats with repetindo true. If that retry also gets 401, the flag
                            // makes it return false instead of authenticating again.
                            if (!repetindo && this.authAPI().Result == HttpStatusCode.OK)
                            {
                                // Recaptura o Token.
                                Parameters Param = new Parameters("AFV_API_TOKEN");
                                this.Token = Param.Token;

                                // Tenta realizar a requisição novamente.
                                return await this.getAPI(true);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message of the original exception is kept.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns the status code of the authentication POST whether it succeeded or not; only a
        /// success status replaces and saves the token. The endpoint lookup sits outside the try,
        /// so its failure is not wrapped with the authentication message.
        /// </summary>
        public async Task<HttpStatusCode> authAPI()
        {

            // Realiza a captura do EndPoint de autenticação.
            Parametros EndPoint = this.GetParametros("EP_AFV_API_TOKEN");

            try
            {
                using (var client = new HttpClient())
                {
                    // Define para qual tipo de arquivo será a troca de informações.
                    client.BaseAddress = new Uri(EndPoint.Param);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // Monta e serializa o objeto.
                    string JSON = JsonConvert.SerializeObject(
                            new token
                            {
                                ID_Cliente = GetID(),
                                integrador = "7"
                            }
                        );

                    // Cria a estrutura do arquivo JSON a ser enviada.
                    StringContent content = new StringContent(JSON, Encoding.UTF8, "application/json");

                    // Realiza a autenticação.
                    HttpResponseMessage response = await client.PostAsync(EndPoint.Param_aux, content);

                    if (response.IsSuccessStatusCode == true)
                    {
                        // Realiza a troca de token.
                        this.Token = JsonConvert.DeserializeObject<auth>(response.Content.ReadAsStringAsync().Result).token;

                        // Salva o novo token na parametrização do EndPoint.
                        this.SetToken(this.Token);
                    }

                    return response.StatusCode;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Erro na autenticação com a UpApi. Mensagem: " + e.Message);
            }
        }

        /// <summary>
        /// Captura o campo ID_AUTENTICACAO_CLI na Base de Dados do cliente.
        /// </summary>
        /// <returns></returns>
        public string GetID()
        {
            string xID = "";
            using (CAD_MSSQL.Conexao cnx = new Conexao())
            {
                Comando cmd = new Comando(cnx, "SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG");

                IDataReader reader = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.UnicoReader);
                reader.Read();

                xID = CSB.Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(reader, "ID_AUTENTICACAO_CLI", DbType.String), "C", "U");
            }
            return xID;
        }
        /// <summary>
        /// Writes the token under AFV_API_TOKEN for company 1 and origin 7. These are the same keys
        /// GetParametros reads, so the next constructor or lookup sees the new value. A failure is
        /// rethrown with only the original message appended.
        /// </summary>
        public void SetToken(string token)
        {
            using (CAD_MSSQL.Conexao cnx = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(cnx, "PRC_INTEGRADORES_GRAVA_PARAMETRO_CNN");
                    cmd.AddParametro("@codEmp", 1);
                    cmd.AddParametro("@valorParam", token, false, 5000);
                    cmd.AddParametro("@codOrigem", 7);
                    cmd.AddParametro("@nomeParam", "AFV_API_TOKEN", 50);
                    cmd.AddParametro("@RETORNO", "", 500, System.Data.ParameterDirection.Output);
                    cmd.AddParametro("@COD_RETORNO", 0, System.Data.ParameterDirection.Output);
                    cmd.ExecutaStoredProc();
                }
                catch (Exception e)
                {
                    throw new Exception("Ocorreu um erro ao Gravar o Token. Mensagem: " + e.Message);
                }
            }
        }

    }
    /// <summary>
    /// Passes the parameter name straight to Parameters, so construction loads the URL, the
    /// endpoint and the token from the database.
    /// </summary>
    public class Metodos : Parameters
    {
        public Metodos(string param) : base(param)
        {

        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or see its result. Exceptions
        /// from getAPI, which runs through Task.Run, are caught here and written with
        /// Trace.TraceError.
        /// </summary>
        public async void SetEnviaVendas()
        {

            try
            {
                bool response = await Task.Run(() => this.getAPI());
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
            }
        }
    }
}
