/*
 * Wraps one HttpClient per instance to call a REST API whose base URL, endpoints and token come
 * from an infConnectionUpAPI. getAPI and authAPI each build an HttpRequestMessage and pass it to
 * Enviar, which sends it and returns the status code with the raw body text. The
 * infConnectionUpAPI values are read again on every call, so changes to that object after
 * construction take effect on the next request.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CSB
{
    /// <summary>Corpo do pedido de token.</summary>
    public class token
    {
        /// <summary>
        /// Property names become the JSON keys of the token request body, so renaming them changes
        /// what the server receives.
        /// </summary>
        public string ID_Cliente { get; set; }
        public string integrador { get; set; }
    }

    /// <summary>Resposta do pedido de token.</summary>
    public class auth
    {
        public string token { get; set; }
    }

    public class Return
    {
        public HttpStatusCode httpStatus { get; set; }
        public string json { get; set; }
    }

    public class infConnectionUpAPI
    {
        public string urlAPI { get; set; }
        public string token { get; set; }
        public string epAPI { get; set; }
        public string epToken { get; set; }
    }

    /// <summary>
    /// Chamadas a uma API REST: urlAPI + epAPI (GET com o token Bearer) e urlAPI + epToken
    /// (POST do pedido de token). Devolve o status e o corpo da resposta, sem interpretá-los.
    /// </summary>
    public class communicationUpAPI : IDisposable
    {
        private readonly infConnectionUpAPI _inf;
        /// <summary>
        /// Shared by every call on this instance, so the Accept header added in the constructor
        /// goes on every request.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();

        public communicationUpAPI(infConnectionUpAPI inf)
        {
            _inf = inf;
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public async Task<Return> getAPI()
        {
            using (HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, _inf.urlAPI + _inf.epAPI))
            {
                // The header value is not format-checked, and the token is appended exactly as
                // stored.
                req.Headers.TryAddWithoutValidation("Authorization", "Bearer " + _inf.token);
                return await Enviar(req).ConfigureAwait(false);
            }
        }

        public async Task<Return> authAPI(string idCliente, string integrador)
        {
            string json = JsonConvert.SerializeObject(new token { ID_Cliente = idCliente, integrador = integrador });
            using (HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, _inf.urlAPI + _inf.epToken))
            {
                req.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return await Enviar(req).ConfigureAwait(false);
            }
        }

        private async Task<Return> Enviar(HttpRequestMessage req)
        {
            // SendAsync does not throw on error status codes, so the body of a 401 or 500 is read
            // and returned like a success.
            using (HttpResponseMessage resp = await _client.SendAsync(req).ConfigureAwait(false))
                return new Return { httpStatus = resp.StatusCode, json = await resp.Content.ReadAsStringAsync().ConfigureAwait(false) };
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
