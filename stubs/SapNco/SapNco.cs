// Stand-in for the SAP .NET Connector 3 (sapnco.dll, namespace SAP.Middleware.Connector) and for the
// SAP system behind it, written from the calls in Integrador_SAP (013) only; it is not SAP's code.
// Destinations come from the registered IDestinationConfiguration and need an AppServerHost, but no
// connection is ever made. A function's metadata and answer are read from
// <SAP_STANDIN_DIR>/<FUNCTION>.json ('/' in the name becomes '_'):
//   { "exports": { "NAME": value }, "tables": { "T": { "columns": ["A", ...], "rows": [[...], ...] } } }
// A missing file means the function module does not exist. Invoke appends one JSON line with the
// imports and the table rows the caller sent to <SAP_STANDIN_DIR>/calls.log, then sets the exports
// and replaces the rows of every table for which the file gives rows. Only the members the callers
// use exist; typed getters, structures, server functions and connection pooling do not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SAP.Middleware.Connector
{
    public class RfcConfigurationEventArgs : EventArgs { }

    public interface IDestinationConfiguration
    {
        RfcConfigParameters GetParameters(string destinationName);
        bool ChangeEventsSupported();
        event RfcDestinationManager.ConfigurationChangeHandler ConfigurationChanged;
    }

    public class RfcConfigParameters : Dictionary<string, string>
    {
        public const string Name = "NAME";
        public const string AppServerHost = "ASHOST";
        public const string SystemNumber = "SYSNR";
        public const string User = "USER";
        public const string Password = "PASSWD";
        public const string Client = "CLIENT";
        public const string Language = "LANG";
        public const string SAPRouter = "SAPROUTER";

        public RfcConfigParameters() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    public static class RfcDestinationManager
    {
        public delegate void ConfigurationChangeHandler(string destinationName, RfcConfigurationEventArgs args);

        static readonly object sync = new object();
        static IDestinationConfiguration config;

        public static void RegisterDestinationConfiguration(IDestinationConfiguration configuration)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            lock (sync)
            {
                if (config != null) throw new InvalidOperationException("A destination configuration is already registered.");
                config = configuration;
            }
        }

        public static void UnregisterDestinationConfiguration(IDestinationConfiguration configuration)
        {
            lock (sync)
            {
                if (config == null || config != configuration)
                    throw new InvalidOperationException("The given destination configuration is not the registered one.");
                config = null;
            }
        }

        public static bool IsDestinationConfigurationRegistered()
        {
            lock (sync) return config != null;
        }

        public static RfcDestination GetDestination(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("The destination name is empty.", nameof(name));
            IDestinationConfiguration c;
            lock (sync) c = config;
            if (c == null)
                throw new InvalidOperationException("Destination " + name + " does not exist: no destination configuration is registered.");
            RfcConfigParameters p = c.GetParameters(name);
            if (p == null)
                throw new InvalidOperationException("Destination " + name + " does not exist: the registered configuration gives no parameters for it.");
            return Create(name, p);
        }

        public static RfcDestination GetDestination(RfcConfigParameters parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            parameters.TryGetValue(RfcConfigParameters.Name, out string name);
            return Create(name ?? "", parameters);
        }

        static RfcDestination Create(string name, RfcConfigParameters p)
        {
            if (!p.TryGetValue(RfcConfigParameters.AppServerHost, out string host) || string.IsNullOrWhiteSpace(host))
                throw new ArgumentException("Invalid configuration of destination " + name + ": parameter ASHOST (AppServerHost) is empty.");
            return new RfcDestination(name, host);
        }
    }

    public class RfcDestination
    {
        internal RfcDestination(string name, string host)
        {
            Name = name;
            Repository = new RfcRepository(this, host);
        }

        public string Name { get; }
        public RfcRepository Repository { get; }
    }

    public class RfcRepository
    {
        readonly RfcDestination destination;
        readonly string host;

        internal RfcRepository(RfcDestination destination, string host)
        {
            this.destination = destination;
            this.host = host;
        }

        public IRfcFunction CreateFunction(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("The function name is empty.", nameof(name));
            string dir = Environment.GetEnvironmentVariable("SAP_STANDIN_DIR");
            if (string.IsNullOrEmpty(dir))
                throw new InvalidOperationException("SAP system " + host + " cannot be reached: SAP_STANDIN_DIR is not set.");
            string file = Path.Combine(dir, name.Replace('/', '_') + ".json");
            if (!File.Exists(file))
                throw new InvalidOperationException("Function module " + name + " does not exist in the repository of destination " + destination.Name + " (no " + file + ").");
            try
            {
                using (var reader = new JsonTextReader(File.OpenText(file)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                    return new RfcFunction(name, dir, JObject.Load(reader));
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(file + ": " + e.Message, e);
            }
        }
    }

    public interface IRfcField
    {
        object GetValue();
        string GetString();
    }

    public interface IRfcDataContainer
    {
        object GetValue(int index);
        object GetValue(string name);
        string GetString(int index);
        string GetString(string name);
        void SetValue(int index, object value);
        void SetValue(string name, object value);
    }

    public interface IRfcStructure : IRfcDataContainer
    {
        IRfcField this[int index] { get; }
        IRfcField this[string name] { get; }
    }

    public interface IRfcTable : IRfcDataContainer, IEnumerable<IRfcStructure>
    {
        int RowCount { get; }
        void Append();
    }

    public interface IRfcFunction
    {
        object GetValue(string name);
        string GetString(string name);
        void SetValue(string name, object value);
        IRfcTable GetTable(string name);
        void Invoke(RfcDestination destination);
    }

    class RfcFunction : IRfcFunction
    {
        static readonly object logLock = new object();
        readonly string name, dir;
        readonly JObject answer;
        readonly Dictionary<string, object> imports = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, object> exports = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, RfcTable> tables = new Dictionary<string, RfcTable>(StringComparer.OrdinalIgnoreCase);

        internal RfcFunction(string name, string dir, JObject answer)
        {
            this.name = name;
            this.dir = dir;
            this.answer = answer;
            if (answer["exports"] is JObject ex)
                foreach (JProperty p in ex.Properties()) exports[p.Name] = "";
            if (answer["tables"] is JObject tb)
                foreach (JProperty p in tb.Properties())
                {
                    var columns = new List<string>();
                    if (p.Value["columns"] is JArray cols)
                        foreach (JToken c in cols) columns.Add((string)c);
                    tables[p.Name] = new RfcTable(p.Name, columns);
                }
        }

        public object GetValue(string name)
        {
            if (exports.TryGetValue(name, out object v) || imports.TryGetValue(name, out v)) return v ?? "";
            if (tables.TryGetValue(name, out RfcTable t)) return t;
            throw new ArgumentException("Element " + name + " of function " + this.name + " is unknown.");
        }

        public string GetString(string name) => RfcTable.Text(GetValue(name));

        /// <summary>
        /// Any parameter name is accepted and stored without a check, unlike NCo, which throws for
        /// a name the function module's metadata does not define.
        /// </summary>
        public void SetValue(string name, object value) => imports[name] = value;

        public IRfcTable GetTable(string name)
        {
            if (tables.TryGetValue(name, out RfcTable t)) return t;
            throw new ArgumentException("Table " + name + " of function " + this.name + " is unknown.");
        }

        public void Invoke(RfcDestination destination)
        {
            if (destination == null) throw new ArgumentNullException(nameof(destination));
            var sent = new JObject();
            foreach (RfcTable t in tables.Values)
                if (t.RowCount > 0) sent[t.Name] = t.ToJson();
            var imp = new JObject();
            foreach (var kv in imports) imp[kv.Key] = kv.Value == null ? JValue.CreateNull() : JToken.FromObject(kv.Value);
            string line = new JObject { ["function"] = name, ["imports"] = imp, ["tables"] = sent }.ToString(Formatting.None);
            lock (logLock) File.AppendAllText(Path.Combine(dir, "calls.log"), line + "\n");

            if (answer["exports"] is JObject ex)
                foreach (JProperty p in ex.Properties()) exports[p.Name] = RfcTable.Value(p.Value) ?? "";
            if (answer["tables"] is JObject tb)
                foreach (JProperty p in tb.Properties())
                    if (p.Value["rows"] is JArray rows && rows.Count > 0) tables[p.Name].Fill(rows);
        }
    }

    class RfcTable : IRfcTable
    {
        internal readonly List<string> Columns;
        readonly List<RfcRow> rows = new List<RfcRow>();
        int current = -1;

        internal RfcTable(string name, List<string> columns)
        {
            Name = name;
            Columns = columns;
        }

        internal string Name { get; }
        public int RowCount => rows.Count;

        public void Append()
        {
            rows.Add(new RfcRow(this));
            current = rows.Count - 1;
        }

        RfcRow Current
        {
            get
            {
                if (current < 0 || current >= rows.Count) throw new InvalidOperationException("Table " + Name + " has no current row.");
                return rows[current];
            }
        }

        public object GetValue(int index) => Current.GetValue(index);
        public object GetValue(string name) => Current.GetValue(name);
        public string GetString(int index) => Current.GetString(index);
        public string GetString(string name) => Current.GetString(name);
        public void SetValue(int index, object value) => Current.SetValue(index, value);
        public void SetValue(string name, object value) => Current.SetValue(name, value);

        public IEnumerator<IRfcStructure> GetEnumerator()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                current = i;
                yield return rows[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal int Column(string name, bool add)
        {
            int i = Columns.FindIndex(c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
            if (i >= 0) return i;
            if (!add) throw new ArgumentException("Field " + name + " of table " + Name + " is unknown.");
            Columns.Add(name);
            return Columns.Count - 1;
        }

        internal void Fill(JArray answerRows)
        {
            rows.Clear();
            foreach (JToken r in answerRows)
            {
                if (!(r is JArray cells) || cells.Count > Columns.Count)
                    throw new InvalidDataException("Table " + Name + ": every row must be an array with at most " + Columns.Count + " values.");
                var row = new RfcRow(this);
                for (int i = 0; i < cells.Count; i++) row.SetValue(i, Value(cells[i]));
                rows.Add(row);
            }
            current = rows.Count > 0 ? 0 : -1;
        }

        internal JArray ToJson()
        {
            var list = new JArray();
            foreach (RfcRow r in rows) list.Add(r.ToJson());
            return list;
        }

        internal static object Value(JToken t) => t is JValue v ? v.Value : t.ToString(Formatting.None);

        internal static string Text(object v) =>
            v == null ? "" : v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString();
    }

    class RfcRow : IRfcStructure
    {
        readonly RfcTable table;
        readonly List<object> values = new List<object>();

        internal RfcRow(RfcTable table) { this.table = table; }

        public object GetValue(int index)
        {
            if (index < 0 || index >= table.Columns.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "Table " + table.Name + " has " + table.Columns.Count + " fields, no field " + index + ".");
            // A field that was never set reads as "" whatever its type, and a filled one keeps the
            // type its JSON value parsed to (string, long, decimal, bool or null). NCo instead
            // returns each value converted to the field's declared ABAP type, with that type's
            // initial value when unset.
            return index < values.Count ? values[index] ?? "" : "";
        }

        public object GetValue(string name) => GetValue(table.Column(name, false));
        public string GetString(int index) => RfcTable.Text(GetValue(index));
        public string GetString(string name) => RfcTable.Text(GetValue(name));

        public void SetValue(int index, object value)
        {
            GetValue(index);
            while (values.Count <= index) values.Add(null);
            values[index] = value;
        }

        /// <summary>
        /// A name the table does not know is added as a new column, unlike NCo, which throws for a
        /// field missing from the table's line type.
        /// </summary>
        public void SetValue(string name, object value) => SetValue(table.Column(name, true), value);

        public IRfcField this[int index] { get { GetValue(index); return new RfcField(this, index); } }
        public IRfcField this[string name] => new RfcField(this, table.Column(name, false));

        internal JObject ToJson()
        {
            var o = new JObject();
            for (int i = 0; i < values.Count; i++)
                if (values[i] != null) o[table.Columns[i]] = JToken.FromObject(values[i]);
            return o;
        }
    }

    class RfcField : IRfcField
    {
        readonly RfcRow row;
        readonly int index;

        internal RfcField(RfcRow row, int index)
        {
            this.row = row;
            this.index = index;
        }

        public object GetValue() => row.GetValue(index);
        public string GetString() => row.GetString(index);
        public override string ToString() => GetString();
    }
}
