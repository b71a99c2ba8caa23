using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SqlServerStandIn
{
    sealed class Param
    {
        public string Name;
        public SqlType Type;
        public object Value;
        public bool Output;
        public int Ordinal;
    }

    // One command as received: an RPC (procedure name, or sp_executesql with its statement), a batch, or a
    // transaction-manager request ("tm"). Params are those logged and matched; All keeps every RPC parameter.
    sealed class Call
    {
        public string Kind, Name, Text;
        public List<Param> Params = new List<Param>(), All = new List<Param>();
        public bool Tx;

        public Param Find(string name)
        {
            string n = name.StartsWith("@") ? name : "@" + name;
            return Params.FirstOrDefault(p => string.Equals(p.Name.StartsWith("@") ? p.Name : "@" + p.Name, n, StringComparison.OrdinalIgnoreCase));
        }
    }

    sealed class Rule
    {
        public readonly JObject J;
        public readonly int Index;
        public int Used;
        readonly Regex sql;

        public Rule(JObject j, int index)
        {
            J = j;
            Index = index;
            if (j["sql"] != null) sql = new Regex((string)j["sql"]);
        }

        public bool Matches(Call c)
        {
            var times = J["times"];
            if (times != null && times.Type != JTokenType.Null && Used >= (int)times) return false;
            string proc = (string)J["proc"];
            if (proc != null && !string.Equals(Bare(proc), Bare(c.Kind == "rpc" ? c.Name : BatchProc(c.Text)), StringComparison.OrdinalIgnoreCase)) return false;
            if (sql != null && (c.Text == null || !sql.IsMatch(c.Text))) return false;
            if (J["params"] is JObject ps)
                foreach (var p in ps.Properties())
                {
                    var cp = c.Find(p.Name);
                    if (cp == null || !Loose(p.Value, cp.Value)) return false;
                }
            return true;
        }

        static string Bare(string name) => name?.Replace("[", "").Replace("]", "").Split('.').Last().Trim();

        // The procedure a batch calls when it is just "[EXEC] name [args]".
        static string BatchProc(string text)
        {
            var m = Regex.Match(text ?? "", @"^\s*(?:exec(?:ute)?\s+)?(?:@\w+\s*=\s*)?([\w.\[\]#$]+)\s*(?:\s.*)?;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value : null;
        }

        static bool Loose(JToken want, object got)
        {
            if (want.Type == JTokenType.Null) return got == null;
            if (got == null) return false;
            string a = want.Type == JTokenType.Boolean ? ((bool)want ? "1" : "0") : want.Type == JTokenType.String ? (string)want : want.ToString(Formatting.None);
            string b = SqlType.Str(got);
            var inv = CultureInfo.InvariantCulture;
            if (a == b) return true;
            if (decimal.TryParse(a, NumberStyles.Float, inv, out var x) && decimal.TryParse(b, NumberStyles.Float, inv, out var y)) return x == y;
            return got is DateTime d && DateTime.TryParse(a, inv, DateTimeStyles.None, out var w) && w == d;
        }
    }

    // The rules file (re-read when it changes) and the command log.
    sealed class RuleBook
    {
        readonly string file, log;
        readonly object gate = new object(), logGate = new object();
        List<Rule> rules = new List<Rule>();
        DateTime stamp;
        long length = -1;

        public RuleBook(string rulesFile, string logFile)
        {
            file = Path.GetFullPath(rulesFile);
            log = Path.GetFullPath(logFile);
            Load();
        }

        public void Load() { lock (gate) Read(true); }

        void Read(bool strict)
        {
            var fi = new FileInfo(file);
            if (!fi.Exists) { rules = new List<Rule>(); length = -1; return; }
            try
            {
                var reader = new JsonTextReader(new StringReader(File.ReadAllText(file)))
                { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
                var text = JToken.ReadFrom(reader);
                rules = text.Type == JTokenType.Array ? text.Select((j, i) => new Rule((JObject)j, i)).ToList() : new List<Rule>();
                stamp = fi.LastWriteTimeUtc;
                length = fi.Length;
            }
            catch (Exception) when (!strict) { } // half-written file: keep the old rules, retry on the next command
        }

        public Rule Match(Call c)
        {
            lock (gate)
            {
                var fi = new FileInfo(file);
                if (fi.Exists ? fi.LastWriteTimeUtc != stamp || fi.Length != length : length != -1) Read(false);
                foreach (var r in rules)
                    if (r.Matches(c)) { r.Used++; return r; }
                return null;
            }
        }

        public void Log(Call c, Rule r)
        {
            var line = new JObject
            {
                ["kind"] = c.Kind,
                ["name"] = c.Name,
                ["text"] = c.Text,
                ["params"] = new JArray(c.Params.Select(p => new JObject
                {
                    ["name"] = p.Name,
                    ["type"] = p.Type.Name,
                    ["value"] = p.Value == null ? JValue.CreateNull() : p.Value is DateTime || p.Value is byte[] ? SqlType.Str(p.Value) : JToken.FromObject(p.Value),
                    ["output"] = p.Output
                })),
                ["transaction"] = c.Tx,
                ["rule"] = r == null ? JValue.CreateNull() : new JValue(r.Index)
            };
            lock (logGate) File.AppendAllText(log, line.ToString(Formatting.None) + "\n");
        }
    }
}
