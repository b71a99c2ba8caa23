// Stand-in for the web services the jobs call (the handhelds' WSPDAMobile SOAP service, Tray SOAP and
// REST, PrestaShop, WooCommerce, Fenrevan, iFood, ZaldaLor, Galneno), written from what the callers send.
// A small HTTP/1.1 server on 127.0.0.1 only. It answers from a rules file (JSON array of
// {method, path, header, bodyMatch, times, status, contentType, body | bodyFile}; the first matching rule
// answers, none matching gives 404) and appends every request to a log file as one JSON line
// {method, url, headers, body}. It reads Content-Length and chunked bodies, keeps connections alive and
// answers "Expect: 100-continue". It does no TLS, compression, HTTP/2 or authentication checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HttpStandIn
{
    public sealed class HttpServer : IDisposable
    {
        sealed class Rule
        {
            public string Method, Path, BodyMatch, ContentType, Body, BodyFile;
            public Dictionary<string, string> Header;
            public int? Times;
            public int Status = 200;
            [JsonIgnore] public int Used;
        }

        readonly string rulesFile, logFile;
        readonly TcpListener listener;
        readonly object gate = new object(), logGate = new object();
        readonly HashSet<TcpClient> clients = new HashSet<TcpClient>();
        List<Rule> rules = new List<Rule>();
        DateTime rulesTime;
        long rulesLength = -1;
        volatile bool stopped;

        public HttpServer(string rulesFile, string logFile, int port = 0)
        {
            this.rulesFile = Path.GetFullPath(rulesFile);
            this.logFile = Path.GetFullPath(logFile);
            Reload();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public int Port { get; }

        public void Start() => new Thread(AcceptLoop) { IsBackground = true, Name = "HttpStandIn" }.Start();

        public void Reload()
        {
            lock (gate)
            {
                var info = new FileInfo(rulesFile);
                DateTime time = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
                long length = info.Exists ? info.Length : -1;
                var loaded = info.Exists ? JsonConvert.DeserializeObject<List<Rule>>(File.ReadAllText(rulesFile)) : null;
                loaded = loaded ?? new List<Rule>();
                foreach (var r in loaded)
                {
                    if (r.Path != null) new Regex(r.Path);
                    if (r.BodyMatch != null) new Regex(r.BodyMatch);
                }
                rules = loaded;
                rulesTime = time;
                rulesLength = length;
            }
        }

        public void Dispose()
        {
            if (stopped) return;
            stopped = true;
            listener.Stop();
            lock (clients)
            {
                foreach (var c in clients) c.Close();
                clients.Clear();
            }
        }

        void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) when (!stopped) { continue; }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                var net = client.GetStream();
                var input = new BufferedStream(net);
                while (!stopped)
                {
                    string line = ReadLine(input);
                    if (line == null) break;
                    if (line.Length == 0) continue;
                    var parts = line.Split(' ');
                    if (parts.Length != 3)
                    {
                        Send(net, 400, "text/plain", Encoding.ASCII.GetBytes("bad request line"), false, false);
                        break;
                    }
                    string method = parts[0], url = parts[1];
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string h; !string.IsNullOrEmpty(h = ReadLine(input));)
                    {
                        int c = h.IndexOf(':');
                        if (c <= 0) continue;
                        string name = h.Substring(0, c).Trim(), value = h.Substring(c + 1).Trim();
                        headers[name] = headers.TryGetValue(name, out var old) ? old + ", " + value : value;
                    }
                    if (HasToken(headers, "Expect", "100-continue"))
                    {
                        var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                        net.Write(cont, 0, cont.Length);
                        net.Flush();
                    }
                    byte[] raw = ReadBody(input, headers);
                    bool keepAlive = parts[2] == "HTTP/1.1" ? !HasToken(headers, "Connection", "close") : HasToken(headers, "Connection", "keep-alive");
                    if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        int slash = url.IndexOf('/', url.IndexOf("//") + 2);
                        url = slash < 0 ? "/" : url.Substring(slash);
                    }
                    headers.TryGetValue("Content-Type", out var contentType);
                    string body = Decode(raw, contentType);
                    Log(method, url, headers, body);
                    var (status, type, bytes) = Answer(method, url, headers, body);
                    Send(net, status, type, bytes, keepAlive, method == "HEAD");
                    if (!keepAlive) break;
                }
            }
            catch (Exception e) when (stopped || e is IOException || e is SocketException || e is ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("HttpStandIn: " + e); }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        (int, string, byte[]) Answer(string method, string url, Dictionary<string, string> headers, string body)
        {
            var info = new FileInfo(rulesFile);
            if (info.Exists ? info.LastWriteTimeUtc != rulesTime || info.Length != rulesLength : rulesLength != -1)
            {
                try { Reload(); }
                catch (Exception e) { Console.Error.WriteLine("HttpStandIn: rules not reloaded: " + e.Message); }
            }
            Rule rule;
            lock (gate)
            {
                rule = rules.FirstOrDefault(r => Matches(r, method, url, headers, body));
                if (rule != null) rule.Used++;
            }
            if (rule == null)
                return (404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("no rule matches " + method + " " + url));
            try
            {
                byte[] bytes = rule.BodyFile != null
                    ? File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(rulesFile), rule.BodyFile))
                    : Encoding.UTF8.GetBytes(rule.Body ?? "");
                return (rule.Status, rule.ContentType, bytes);
            }
            catch (Exception e)
            {
                return (500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message));
            }
        }

        static bool Matches(Rule r, string method, string url, Dictionary<string, string> headers, string body)
        {
            if (r.Times.HasValue && r.Used >= r.Times.Value) return false;
            if (r.Method != null && !r.Method.Equals(method, StringComparison.OrdinalIgnoreCase)) return false;
            if (r.Path != null && !Regex.IsMatch(url, r.Path)) return false;
            if (r.BodyMatch != null && !Regex.IsMatch(body, r.BodyMatch)) return false;
            if (r.Header != null)
                foreach (var kv in r.Header)
                {
                    if (!headers.TryGetValue(kv.Key, out var v)) return false;
                    v = v.Trim().Trim('"');
                    string want = kv.Value ?? "";
                    if (v == want.Trim('"')) continue;
                    try { if (Regex.IsMatch(v, want)) continue; }
                    catch (ArgumentException) { }
                    return false;
                }
            return true;
        }

        void Log(string method, string url, Dictionary<string, string> headers, string body)
        {
            var h = new JObject();
            foreach (var kv in headers) h[kv.Key] = kv.Value;
            string line = new JObject { ["method"] = method, ["url"] = url, ["headers"] = h, ["body"] = body }.ToString(Formatting.None);
            lock (logGate)
                using (var f = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                using (var w = new StreamWriter(f, new UTF8Encoding(false)))
                    w.Write(line + "\n");
        }

        static void Send(Stream s, int status, string type, byte[] body, bool keepAlive, bool head)
        {
            var sb = new StringBuilder("HTTP/1.1 ").Append(status).Append(' ').Append(Reason(status)).Append("\r\n");
            if (type != null) sb.Append("Content-Type: ").Append(type).Append("\r\n");
            sb.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            sb.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n\r\n");
            var start = Encoding.ASCII.GetBytes(sb.ToString());
            s.Write(start, 0, start.Length);
            if (!head) s.Write(body, 0, body.Length);
            s.Flush();
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 201: return "Created";
                case 204: return "No Content";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 500: return "Internal Server Error";
                case 503: return "Service Unavailable";
                // Codes outside this list are sent with the phrase "Status N" instead of their
                // standard HTTP reason phrase, so a client that shows or logs the phrase sees that
                // text.
                default: return "Status " + status;
            }
        }

        static bool HasToken(Dictionary<string, string> headers, string name, string token) =>
            headers.TryGetValue(name, out var v) && v.Split(',').Any(t => t.Trim().Equals(token, StringComparison.OrdinalIgnoreCase));

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            for (int b; (b = s.ReadByte()) != -1;)
            {
                if (b == '\n') return sb.Length > 0 && sb[sb.Length - 1] == '\r' ? sb.ToString(0, sb.Length - 1) : sb.ToString();
                sb.Append((char)b);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }

        static byte[] ReadBody(Stream s, Dictionary<string, string> headers)
        {
            var body = new MemoryStream();
            if (HasToken(headers, "Transfer-Encoding", "chunked"))
            {
                for (;;)
                {
                    string size = ReadLine(s) ?? throw new IOException("connection closed in a chunked body");
                    int n = Convert.ToInt32(size.Split(';')[0].Trim(), 16);
                    if (n == 0) break;
                    Copy(s, body, n);
                    ReadLine(s);
                }
                while (!string.IsNullOrEmpty(ReadLine(s))) { }
            }
            else if (headers.TryGetValue("Content-Length", out var length))
                Copy(s, body, long.Parse(length));
            return body.ToArray();
        }

        static void Copy(Stream from, Stream to, long count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int n = from.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (n <= 0) throw new IOException("connection closed in a request body");
                to.Write(buffer, 0, n);
                count -= n;
            }
        }

        static string Decode(byte[] body, string contentType)
        {
            var m = Regex.Match(contentType ?? "", @"charset\s*=\s*""?([^"";\s]+)", RegexOptions.IgnoreCase);
            if (m.Success)
                try { return Encoding.GetEncoding(m.Groups[1].Value).GetString(body); }
                catch (ArgumentException) { }
            return Encoding.UTF8.GetString(body);
        }
    }
}
