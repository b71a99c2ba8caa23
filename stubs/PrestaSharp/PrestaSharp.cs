// Replacement for the PrestaSharp library (Bukimedia.PrestaSharp), which is not available here,
// written from its callers in 012_UpApiPrestashop: only the factories, entities and members they
// use. It does the real work against a PrestaShop web service: HTTP GET/POST/PUT/DELETE to
// <BaseUrl>/<resource> with Basic authentication (key as user, SecretKey as password), XML bodies
// in the <prestashop> envelope (de)serialised by reflection over the entity properties, and image
// upload as multipart/form-data. A non-2xx answer throws PrestaSharpException whose Message is the
// raw response body. No caching, no JSON output, no filter entities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Bukimedia.PrestaSharp.Entities;
namespace Bukimedia.PrestaSharp
{
    using Bukimedia.PrestaSharp.Entities.AuxEntities;

    public class PrestaSharpException : Exception
    {
        public PrestaSharpException(string message, HttpStatusCode status, Exception inner) : base(message, inner) { Status = status; }
        public HttpStatusCode Status { get; }
    }

    internal class PrestaClient
    {
        private readonly string _BaseUrl, _Auth;

        public PrestaClient(string BaseUrl, string Account, string SecretKey)
        {
            _BaseUrl = (BaseUrl ?? "").TrimEnd('/');
            _Auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Account + ":" + SecretKey));
        }

        public byte[] Send(string method, string path, byte[] body = null, string contentType = null)
        {
            var req = (HttpWebRequest)WebRequest.Create(_BaseUrl + "/" + path);
            req.Method = method;
            req.Headers[HttpRequestHeader.Authorization] = _Auth;
            if (body != null)
            {
                req.ContentType = contentType;
                req.ContentLength = body.Length;
                using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            try
            {
                using (var resp = (HttpWebResponse)req.GetResponse()) return ReadAll(resp);
            }
            catch (WebException e) when (e.Response is HttpWebResponse resp)
            {
                string text;
                using (resp) text = Encoding.UTF8.GetString(ReadAll(resp));
                throw new PrestaSharpException(text.Length > 0 ? text : e.Message, resp.StatusCode, e);
            }
        }

        public XElement SendXml(string method, string path, XElement body = null)
        {
            byte[] data = body == null ? null : Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "UTF-8", null), body).Declaration + body.ToString(SaveOptions.DisableFormatting));
            byte[] answer = Send(method, path, data, "text/xml; charset=utf-8");
            if (answer.Length == 0) return null;
            using (var ms = new MemoryStream(answer)) return XElement.Load(ms);
        }

        private static byte[] ReadAll(HttpWebResponse resp)
        {
            using (var s = resp.GetResponseStream())
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    internal static class PrestaXml
    {
        private static readonly XNamespace XLink = "http://www.w3.org/1999/xlink";

        public static XElement Envelope(XElement content) =>
            new XElement("prestashop", new XAttribute(XNamespace.Xmlns + "xlink", XLink), content);

        public static XElement Write(object o, string name, bool withId = true)
        {
            if (o is language l) return new XElement("language", new XAttribute("id", l.id), l.Value ?? "");
            var e = new XElement(name);
            foreach (var p in o.GetType().GetProperties())
            {
                object v = p.GetValue(o);
                if (v == null || (!withId && p.Name == "id")) continue;
                if (v is IList list)
                {
                    if (list.Count == 0) continue;
                    string item = p.PropertyType.GetGenericArguments()[0].Name;
                    e.Add(new XElement(p.Name, list.Cast<object>().Select(x => Write(x, item))));
                }
                else if (IsScalar(p.PropertyType))
                    e.Add(new XElement(p.Name, Convert.ToString(v, CultureInfo.InvariantCulture)));
                else
                {
                    var child = Write(v, p.Name);
                    if (child.HasElements) e.Add(child);
                }
            }
            return e;
        }

        public static object Read(XElement e, Type t)
        {
            object o = Activator.CreateInstance(t);
            foreach (var p in t.GetProperties())
            {
                var c = e.Element(p.Name);
                if (c != null)
                    p.SetValue(o, ReadValue(c, p.PropertyType));
                else if (p.Name == "Value")
                    p.SetValue(o, e.Value);
                else if (e.Attribute(p.Name) != null && IsScalar(p.PropertyType))
                    p.SetValue(o, Parse(e.Attribute(p.Name).Value, p.PropertyType));
            }
            return o;
        }

        private static object ReadValue(XElement c, Type t)
        {
            if (IsScalar(t)) return Parse(c.Value, t);
            if (!typeof(IList).IsAssignableFrom(t)) return Read(c, t);
            var item = t.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(t);
            foreach (var x in c.Elements(item.Name)) list.Add(Read(x, item));
            return list;
        }

        private static bool IsScalar(Type t) => t == typeof(string) || (Nullable.GetUnderlyingType(t) ?? t).IsPrimitive || (Nullable.GetUnderlyingType(t) ?? t) == typeof(decimal);

        private static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            var u = Nullable.GetUnderlyingType(t);
            if (string.IsNullOrWhiteSpace(s)) return u != null ? null : Activator.CreateInstance(t);
            return Convert.ChangeType(decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture), u ?? t, CultureInfo.InvariantCulture);
        }

        public static long Id(XElement e) => long.Parse((string)e.Attribute("id") ?? (string)e.Element("id"), CultureInfo.InvariantCulture);
    }
}

namespace Bukimedia.PrestaSharp.Factories
{
    public abstract class GenericFactory<T> where T : PrestaShopEntity, IPrestaShopFactoryEntity, new()
    {
        private readonly PrestaClient _Client;
        private readonly string _Resource;
        private static readonly string _Element = typeof(T).Name;

        protected GenericFactory(string BaseUrl, string Account, string SecretKey, string Resource)
        {
            _Client = new PrestaClient(BaseUrl, Account, SecretKey);
            _Resource = Resource;
        }

        private T Single(XElement answer) => (T)PrestaXml.Read(answer.Element(_Element), typeof(T));

        private IEnumerable<XElement> Items(string query)
        {
            var answer = _Client.SendXml("GET", _Resource + query);
            return answer.Elements().FirstOrDefault()?.Elements(_Element) ?? Enumerable.Empty<XElement>();
        }

        public T Get(long id) => Single(_Client.SendXml("GET", _Resource + "/" + id));

        public T Add(T Entity) => Single(_Client.SendXml("POST", _Resource, PrestaXml.Envelope(PrestaXml.Write(Entity, _Element, false))));

        public void Update(T Entity) => _Client.SendXml("PUT", _Resource + "/" + Entity.id, PrestaXml.Envelope(PrestaXml.Write(Entity, _Element)));

        public void Delete(long id) => _Client.Send("DELETE", _Resource + "/" + id);

        public List<long> GetIds() => Items("").Select(PrestaXml.Id).ToList();

        public List<T> GetAll() => Items("?display=full").Select(x => (T)PrestaXml.Read(x, typeof(T))).ToList();

        public List<long> GetIdsByFilter(Dictionary<string, string> Filter, string Sort, string Limit)
        {
            var q = new List<string>();
            foreach (var f in Filter ?? new Dictionary<string, string>()) q.Add("filter[" + f.Key + "]=" + f.Value);
            if (!string.IsNullOrEmpty(Sort)) q.Add("sort=" + Sort);
            if (!string.IsNullOrEmpty(Limit)) q.Add("limit=" + Limit);
            return Items(q.Count == 0 ? "" : "?" + string.Join("&", q)).Select(PrestaXml.Id).ToList();
        }
    }

    public class AddressFactory : GenericFactory<address> { public AddressFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "addresses") { } }
    public class CategoryFactory : GenericFactory<category> { public CategoryFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "categories") { } }
    public class CountryFactory : GenericFactory<country> { public CountryFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "countries") { } }
    public class CustomerFactory : GenericFactory<customer> { public CustomerFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "customers") { } }
    public class GroupFactory : GenericFactory<group> { public GroupFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "groups") { } }
    public class ManufacturerFactory : GenericFactory<manufacturer> { public ManufacturerFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "manufacturers") { } }
    public class OrderFactory : GenericFactory<order> { public OrderFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "orders") { } }
    public class OrderCarrierFactory : GenericFactory<order_carrier> { public OrderCarrierFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "order_carriers") { } }
    public class OrderDetailFactory : GenericFactory<order_detail> { public OrderDetailFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "order_details") { } }
    public class OrderStateFactory : GenericFactory<order_state> { public OrderStateFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "order_states") { } }
    public class ProductFactory : GenericFactory<product> { public ProductFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "products") { } }
    public class SpecificPriceFactory : GenericFactory<specific_price> { public SpecificPriceFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "specific_prices") { } }
    public class StateFactory : GenericFactory<state> { public StateFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "states") { } }
    public class StockAvailableFactory : GenericFactory<stock_available> { public StockAvailableFactory(string BaseUrl, string Account, string SecretKey) : base(BaseUrl, Account, SecretKey, "stock_availables") { } }

    public class ImageFactory
    {
        private readonly PrestaClient _Client;

        public ImageFactory(string BaseUrl, string Account, string SecretKey) { _Client = new PrestaClient(BaseUrl, Account, SecretKey); }

        public List<declination> GetProductImages(long ProductId) =>
            _Client.SendXml("GET", "images/products/" + ProductId).Element("image").Elements("declination")
                .Select(x => (declination)PrestaXml.Read(x, typeof(declination))).ToList();

        public byte[] GetProductImage(long ProductId, long ImageId) => _Client.Send("GET", "images/products/" + ProductId + "/" + ImageId);
        public byte[] GetCategoryImage(long CategoryId, string ImageType) => _Client.Send("GET", "images/categories/" + CategoryId + "/" + ImageType);
        public byte[] GetManufacturerImage(long ManufacturerId, long ImageId) => _Client.Send("GET", "images/manufacturers/" + ManufacturerId + (ImageId > 0 ? "/" + ImageId : ""));

        public void DeleteProductImage(long ProductId, long ImageId) => _Client.Send("DELETE", "images/products/" + ProductId + "/" + ImageId);
        public void DeleteCategoryImage(long CategoryId) => _Client.Send("DELETE", "images/categories/" + CategoryId);
        public void DeleteManufacturerImage(long ManufacturerId) => _Client.Send("DELETE", "images/manufacturers/" + ManufacturerId);

        public long AddProductImage(long ProductId, byte[] Image)
        {
            var answer = PostImage("images/products/" + ProductId, Image);
            return PrestaXml.Id(answer.Element("image"));
        }

        public void AddCategoryImage(long CategoryId, byte[] Image) => PostImage("images/categories/" + CategoryId, Image);
        public void AddManufacturerImage(long ManufacturerId, byte[] Image) => PostImage("images/manufacturers/" + ManufacturerId, Image);

        private XElement PostImage(string path, byte[] image)
        {
            string boundary = "----PrestaSharp" + Guid.NewGuid().ToString("N");
            bool jpeg = image.Length > 1 && image[0] == 0xFF && image[1] == 0xD8;
            string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"image\"; filename=\"image." + (jpeg ? "jpg" : "png")
                + "\"\r\nContent-Type: image/" + (jpeg ? "jpeg" : "png") + "\r\n\r\n";
            byte[] body = Encoding.ASCII.GetBytes(head).Concat(image).Concat(Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n")).ToArray();
            byte[] answer = _Client.Send("POST", path, body, "multipart/form-data; boundary=" + boundary);
            if (answer.Length == 0) return null;
            using (var ms = new MemoryStream(answer)) return XElement.Load(ms);
        }
    }
}
