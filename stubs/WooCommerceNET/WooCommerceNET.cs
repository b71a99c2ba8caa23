// Replacement for the WooCommerceNET library (not available here), written from the callers in
// 006_IntegradorWooCommerce; it holds only the members they use. It does the real work: HTTP calls
// to the WooCommerce REST API (base url + products/categories, products, orders) with Basic
// authentication, JSON through Newtonsoft.Json (nulls left out, decimals written as invariant
// strings). It has no OAuth signing, batch calls, paging helpers or other endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WooCommerceNET
{
    public class RestAPI
    {
        static readonly HttpClient Http = new HttpClient();

        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Decimal,
            Converters = { new DecimalAsStringConverter() }
        };

        readonly string _url, _key, _secret;
        readonly bool _authorizedHeader;

        // authorizedHeader true: key and secret go in a Basic Authorization header; false: as the
        // consumer_key / consumer_secret query parameters.
        public RestAPI(string url, string key, string secret, bool authorizedHeader = true)
        {
            _url = url ?? "";
            _key = key;
            _secret = secret;
            _authorizedHeader = authorizedHeader;
        }

        internal async Task<T> SendAsync<T>(HttpMethod method, string path, object body, Dictionary<string, string> parms)
        {
            var query = new Dictionary<string, string>(parms ?? new Dictionary<string, string>());
            if (!_authorizedHeader)
            {
                query["consumer_key"] = _key;
                query["consumer_secret"] = _secret;
            }
            string url = _url.TrimEnd('/') + "/" + path.TrimStart('/');
            if (query.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&",
                    query.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));

            using (var req = new HttpRequestMessage(method, url))
            {
                if (_authorizedHeader)
                    req.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(_key + ":" + _secret)));
                req.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (body != null)
                    req.Content = new StringContent(JsonConvert.SerializeObject(body, Json), Encoding.UTF8, "application/json");

                using (var resp = await Http.SendAsync(req).ConfigureAwait(false))
                {
                    string text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode)
                        throw new WooCommerceException(resp.StatusCode, text, method + " " + url);
                    return JsonConvert.DeserializeObject<T>(text, Json);
                }
            }
        }
    }

    public class WooCommerceException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public string ResponseBody { get; }

        public WooCommerceException(HttpStatusCode status, string body, string request)
            : base($"{request} answered {(int)status} {status}: {body}")
        {
            StatusCode = status;
            ResponseBody = body;
        }
    }

    // Writes decimals as invariant strings ("12.50"), as the REST API gives money; reading is left
    // to Newtonsoft, which accepts a number or a numeric string.
    class DecimalAsStringConverter : JsonConverter
    {
        public override bool CanRead => false;
        public override bool CanConvert(Type t) => t == typeof(decimal) || t == typeof(decimal?);
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) => throw new NotSupportedException();
        public override void WriteJson(JsonWriter w, object value, JsonSerializer s) =>
            w.WriteValue(((decimal)value).ToString(CultureInfo.InvariantCulture));
    }
}

namespace WooCommerceNET.WooCommerce.v3
{
    public class WCObject
    {
        public WCItem<ProductCategory> Category { get; }
        public WCItem<Product> Product { get; }
        public WCItem<Order> Order { get; }

        public WCObject(RestAPI api)
        {
            Category = new WCItem<ProductCategory>(api, "products/categories");
            Product = new WCItem<Product>(api, "products");
            Order = new WCItem<Order>(api, "orders");
        }
    }

    public class WCItem<T>
    {
        readonly RestAPI _api;
        readonly string _path;

        internal WCItem(RestAPI api, string path) { _api = api; _path = path; }

        public Task<T> Add(T item, Dictionary<string, string> parms = null) =>
            _api.SendAsync<T>(HttpMethod.Post, _path, item, parms);

        public Task<T> Update(int id, T item, Dictionary<string, string> parms = null) =>
            _api.SendAsync<T>(HttpMethod.Put, _path + "/" + id, item, parms);

        public Task<T> Get(int id, Dictionary<string, string> parms = null) =>
            _api.SendAsync<T>(HttpMethod.Get, _path + "/" + id, null, parms);

        public Task<List<T>> GetAll(Dictionary<string, string> parms = null) =>
            _api.SendAsync<List<T>>(HttpMethod.Get, _path, null, parms);
    }
}
