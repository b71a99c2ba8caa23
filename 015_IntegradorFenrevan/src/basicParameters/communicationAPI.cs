/*
 * Calls a REST API whose address, bearer token and paths come from the database. getAPI looks
 * these up through Parameters.getURL on every call, sends a GET and maps the status onto the
 * caller's RetornoAPI. On a 401 it calls authAPI, which posts the client ID to the token path and
 * saves the returned token with setToken. getAPI then runs once more and reads the new token back
 * through getURL. The instance field retrying is shared by both calls and keeps this to one retry.
 * Progress lines are appended to C:\logs\log.txt.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Integrador_Fenrevan.basicParameters
{
    public class communicationAPI : IDisposable
    {
        /// <summary>
        /// Stays true only while the retry call runs, so a second 401 inside it returns the error
        /// instead of asking for another token.
        /// </summary>
        private bool retrying;

        // The log folder of C:\logs\log.txt is created when missing. Under Mono (MONO_IOMAP=all maps
        // the backslashes, not the drive) that is C:/logs below the working folder.
        static communicationAPI() { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(@"C:\logs\log.txt"))); }

        /// <summary>
        /// Fills and returns the same retAPI it was given; msg is left unchanged on a 200 and set
        /// on every other status.
        /// </summary>
        public async Task<RetornoAPI> getAPI(string endPoint, RetornoAPI retAPI)
        {
            try
            {
                // Each log write opens the file in append mode and closes it again, so the file is
                // never held open between steps.
                StreamWriter arq = new StreamWriter(@"C:\logs\log.txt", true);
                arq.WriteLine($"Inicio");
                arq.Flush();
                arq.Close();

                connectionAPI cAPI;
                using (Parameters para = new Parameters())
                {
                    // URL and token are read again on each call, which is how the retry picks up
                    // the token that authAPI saved.
                    cAPI = para.getURL(endPoint);

                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"{cAPI.urlAPI}{cAPI.epAPI}");
                    arq.Flush();
                    arq.Close();
                }
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(cAPI.urlAPI);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", ($"Bearer {cAPI.token}"));

                    var requestTask = client.GetAsync($"{cAPI.epAPI}");
                    // Every response.Result below blocks until the GET has completed and reads the
                    // same response.
                    var response = Task.Run(() => requestTask);
                    
                    // Statuses map as follows: 200 sets ok; 401 tries authorization; 500 and 502
                    // get fixed texts; any other status returns its body, so a 404 with body "x"
                    // gives ok false and msg "x".
                    if (response.Result.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        arq = new StreamWriter(@"C:\logs\log.txt", true);
                        arq.WriteLine($"Sucesso");
                        arq.Flush();
                        arq.Close();

                        retAPI.ok = true;

                        return retAPI;
                    }
                    else if (response.Result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        arq = new StreamWriter(@"C:\logs\log.txt", true);
                        arq.WriteLine($"Não autorizado!");
                        arq.Flush();
                        arq.Close();

                        // A first refusal triggers one token request; only an OK result from it
                        // leads to a single retry, and any other status, or a second refusal,
                        // returns the body of the 401 response.
                        if (!retrying && authAPI(cAPI).Result == System.Net.HttpStatusCode.OK)
                        {
                            arq = new StreamWriter(@"C:\logs\log.txt", true);
                            arq.WriteLine($"Autorizou");
                            arq.Flush();
                            arq.Close();

                            // authAPI returns the status of the token request, and the retry
                            // happens only on exactly 200, so a 201 saves the token but returns
                            // the 401 body.
                            retrying = true;
                            try
                            {
                                // The retry is awaited inside try, so the finally block clears
                                // retrying after it ends, even when it throws.
                                return await getAPI(endPoint, retAPI);
                            }
                            finally
                            {
                                retrying = false;
                            }
                        }
                        else
                        {
                            // The body of the refused GET, not of the token request, becomes msg.
                            var retorno = response.Result.Content.ReadAsStringAsync().Result;

                            retAPI.ok = false;
                            retAPI.msg = retorno;

                            return retAPI;
                        }
                    }
                    else if (response.Result.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        retAPI.ok = false;
                        retAPI.msg = "500 - bad request";

                        return retAPI;
                    }
                    else if (response.Result.StatusCode == System.Net.HttpStatusCode.BadGateway)
                    {
                        retAPI.ok = false;
                        retAPI.msg = "502 - bad Gateway";

                        return retAPI;
                    }
                    else
                    {
                        var retorno = response.Result.Content.ReadAsStringAsync().Result;

                        retAPI.ok = false;
                        retAPI.msg = retorno;

                        return retAPI;
                    }
                }
            }
            catch(Exception e)
            {
                // Only the message is carried over into the new exception; the original type and
                // stack trace are not kept.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns the status of the token POST, and the token is stored only when that status is
        /// 2xx; it does not update cAPI.token.
        /// </summary>
        public async Task<HttpStatusCode> authAPI(connectionAPI cAPI)
        {
            StreamWriter arq = new StreamWriter(@"C:\logs\log.txt", true);
            arq.WriteLine($"Autorizando");
            arq.Flush();
            arq.Close();

            string idCli = "";
            string token = "";

            try
            {
                using (Parameters para = new Parameters())
                {
                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"Teste 0");
                    arq.Flush();
                    arq.Close();

                    // The client ID comes from PDAS_CONFIG through getId.
                    idCli = para.getId();

                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"Teste 1");
                    arq.Flush();
                    arq.Close();
                }

                token tk = new token();
                tk.ID_Cliente = idCli;

                using (var client = new HttpClient())
                {
                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"Teste 2");
                    arq.Flush();
                    arq.Close();

                    client.BaseAddress = new Uri(cAPI.urlAPI);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"{cAPI.urlAPI}{cAPI.epToken}");
                    arq.Flush();
                    arq.Close();

                    // Newtonsoft uses the property name as the key, giving a body of the form
                    // {"ID_Cliente":"..."}.
                    string JSON = JsonConvert.SerializeObject(tk);
                    StringContent content = new StringContent(JSON, Encoding.UTF8, "application/json");

                    var requestTask = client.PostAsync($"{cAPI.epToken}", content);

                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"Teste 3");
                    arq.Flush();
                    arq.Close();

                    // The POST was started above; execution resumes here once its response has
                    // arrived.
                    HttpResponseMessage response = await Task.Run(() => requestTask);

                    arq = new StreamWriter(@"C:\logs\log.txt", true);
                    arq.WriteLine($"Teste 4");
                    arq.Flush();
                    arq.Close();

                    // IsSuccessStatusCode is true for any status from 200 to 299.
                    if (response.IsSuccessStatusCode)
                    {
                        token = response.Content.ReadAsStringAsync().Result;
                        // The body is read as a JSON object, and its token property is the value
                        // that gets saved.
                        auth _auth = JsonConvert.DeserializeObject<auth>(token);

                        token = _auth.token;

                        arq = new StreamWriter(@"C:\logs\log.txt", true);
                        arq.WriteLine($"Token recebido");
                        arq.Flush();
                        arq.Close();

                        using (Parameters param = new Parameters())
                        {
                            // The saved token reaches getAPI only through its next getURL call.
                            param.setToken(token);
                        }
                    }

                    // The status is returned on failure as well; getAPI decides whether to retry.
                    return response.StatusCode;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Filled by Parameters.getURL; urlAPI is the base address, and the two paths are relative to
    /// it.
    /// </summary>
    public class connectionAPI
    {
        public string urlAPI { get; set; }
        public string token { get; set; }
        public string epAPI { get; set; }
        public string epToken { get; set; }
    }

    /// <summary>
    /// Request body of the token POST in authAPI.
    /// </summary>
    public class token
    {
        public string ID_Cliente { get; set; }
    }

    /// <summary>
    /// Shape of the token POST's response body in authAPI.
    /// </summary>
    public class auth
    {
        public string token { get; set; }
    }
}
