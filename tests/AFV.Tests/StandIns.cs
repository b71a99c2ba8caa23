using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HttpStandIn;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AFV.Tests
{
    /// <summary>
    /// The SQL Server and HTTP stand-ins, hosted once for the whole test run on free loopback
    /// ports, with conexaoGeral.xml written next to CAD_MSSQL.dll so that Conexao reaches the
    /// SQL stand-in. Each test gives its own rules and reads what reached the stand-ins.
    /// </summary>
    public sealed class StandIns
    {
        static readonly Lazy<StandIns> instance = new Lazy<StandIns>(() => new StandIns());
        public static StandIns Get() => instance.Value;

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "afv-tests-" + Guid.NewGuid().ToString("N"));
        readonly TdsServer sql;
        readonly HttpServer http;
        string SqlRulesFile => Path.Combine(Dir, "sql-rules.json");
        string SqlLogFile => Path.Combine(Dir, "sql-log.jsonl");
        string HttpRulesFile => Path.Combine(Dir, "http-rules.json");
        string HttpLogFile => Path.Combine(Dir, "http-log.jsonl");

        StandIns()
        {
            Directory.CreateDirectory(Dir);
            File.WriteAllText(SqlRulesFile, "[]");
            File.WriteAllText(HttpRulesFile, "[]");
            sql = new TdsServer(SqlRulesFile, SqlLogFile);
            sql.Start();
            http = new HttpServer(HttpRulesFile, HttpLogFile);
            http.Start();
            // A listener thread blocked in accept keeps Mono from exiting: close both at the end.
            EventHandler stop = (s, e) => { sql.Dispose(); http.Dispose(); };
            AppDomain.CurrentDomain.DomainUnload += stop;
            AppDomain.CurrentDomain.ProcessExit += stop;
            string bin = Path.GetDirectoryName(new Uri(typeof(CAD_MSSQL.Conexao).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(bin, "conexaoGeral.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Configuracao><Conexao><ConnectionTimeOut>15</ConnectionTimeOut>" +
                "<InitialCatalog>AFV</InitialCatalog><DataSource>127.0.0.1," + sql.Port + "</DataSource><UserID>afv</UserID>" +
                "<Password>afv</Password><MinPoolSize>0</MinPoolSize><MaxPoolSize>100</MaxPoolSize></Conexao></Configuracao>");
            Environment.SetEnvironmentVariable("SAP_STANDIN_DIR", Path.Combine(Dir, "sap"));
        }

        /// <summary>Base address of the HTTP stand-in, e.g. http://127.0.0.1:40123</summary>
        public string HttpUrl => "http://127.0.0.1:" + http.Port;

        /// <summary>Sets the SQL stand-in's rules (a JSON array) and empties its log.</summary>
        public void SqlRules(string json)
        {
            File.WriteAllText(SqlRulesFile, json);
            File.WriteAllText(SqlLogFile, "");
            sql.Reload();
        }

        /// <summary>Sets the HTTP stand-in's rules and the files their bodyFile names, and empties its log.</summary>
        public void HttpRules(string json, params (string name, string text)[] files)
        {
            foreach (var f in files) File.WriteAllText(Path.Combine(Dir, f.name), f.text);
            File.WriteAllText(HttpRulesFile, json);
            File.WriteAllText(HttpLogFile, "");
            http.Reload();
        }

        /// <summary>Writes the SAP stand-in's answer files (function name → JSON) and empties its calls.log.</summary>
        public void SapAnswers(params (string function, string json)[] answers)
        {
            string dir = Path.Combine(Dir, "sap");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            foreach (var a in answers) File.WriteAllText(Path.Combine(dir, a.function.Replace('/', '_') + ".json"), a.json);
        }

        public List<JObject> SqlLog() => ReadLog(SqlLogFile);
        public List<JObject> HttpLog() => ReadLog(HttpLogFile);
        public List<JObject> SapCalls() => ReadLog(Path.Combine(Dir, "sap", "calls.log"));

        /// <summary>Waits (at most 10 s) until the HTTP log holds at least n requests: for jobs whose calls are fire-and-forget.</summary>
        public List<JObject> HttpLogWait(int n)
        {
            for (int i = 0; i < 100 && HttpLog().Count < n; i++) Thread.Sleep(100);
            return HttpLog();
        }

        /// <summary>The commands of the SQL log that name the procedure (rpc) or whose text contains it.</summary>
        public List<JObject> SqlCalls(string nameOrText) => SqlLog().Where(c =>
            string.Equals((string)c["name"], nameOrText, StringComparison.OrdinalIgnoreCase) ||
            ((string)c["text"] ?? "").IndexOf(nameOrText, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

        /// <summary>The value a logged command received for a parameter (name with @).</summary>
        public static JToken Param(JObject call, string name) =>
            ((JArray)call["params"]).FirstOrDefault(p => string.Equals((string)p["name"], name, StringComparison.OrdinalIgnoreCase))?["value"];

        static List<JObject> ReadLog(string file)
        {
            if (!File.Exists(file)) return new List<JObject>();
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var r = new StreamReader(s))
                return r.ReadToEnd().Split('\n').Where(l => l.Trim().Length > 0).Select(JObject.Parse).ToList();
        }
    }
}
