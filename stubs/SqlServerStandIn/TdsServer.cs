// Stand-in for Microsoft SQL Server, written from this project's data layer (CAD_MSSQL's Conexao/Comando over
// System.Data.SqlClient as Mono ships it). It listens on 127.0.0.1 and speaks the part of TDS 7.4 that SqlClient
// uses: pre-login without TLS, SQL login (any user and password), SQL batches, RPC calls by procedure name and
// sp_executesql with typed parameters, transaction-manager begin/commit/rollback/save and the pooled-connection
// reset flag. Each command is answered from a JSON rules file (result sets, output parameters, row count or an
// error; see README.md) and appended to a JSON-lines log. It runs no SQL, keeps no data, and has no TLS, Windows
// authentication, MARS, cursors, bulk copy or table-valued parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SqlServerStandIn
{
    public sealed class TdsServer : IDisposable
    {
        readonly TcpListener listener;
        readonly RuleBook rules;
        readonly List<TcpClient> clients = new List<TcpClient>();
        volatile bool stopped;
        int spid = 50;
        long transactions;

        public TdsServer(string rulesFile, string logFile, int port = 0)
        {
            rules = new RuleBook(rulesFile, logFile);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start() => new Thread(AcceptLoop) { IsBackground = true, Name = "TdsServer" }.Start();

        public void Reload() => rules.Load();

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            lock (clients) foreach (var c in clients) c.Close();
        }

        void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { if (stopped) return; continue; }
                lock (clients) clients.Add(c);
                var session = new Session(c.GetStream(), rules, Interlocked.Increment(ref spid), () => Interlocked.Increment(ref transactions));
                new Thread(() =>
                {
                    try { session.Run(); }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
                    catch (Exception e) { if (!stopped) Console.Error.WriteLine("SqlServerStandIn: " + e); }
                    finally { c.Close(); lock (clients) clients.Remove(c); }
                }) { IsBackground = true }.Start();
            }
        }
    }

    // One client connection.
    sealed class Session
    {
        readonly Stream net;
        readonly RuleBook rules;
        readonly int spid;
        readonly Func<long> nextTransaction;
        readonly List<string> savepoints = new List<string>();
        int packetSize = 4096;
        long tx;

        public Session(Stream net, RuleBook rules, int spid, Func<long> nextTransaction)
        {
            this.net = net;
            this.rules = rules;
            this.spid = spid;
            this.nextTransaction = nextTransaction;
        }

        public void Run()
        {
            while (true)
            {
                byte type = 0, status = 0;
                byte[] data = ReadMessage(ref type, ref status);
                if (data == null) return;
                var o = new TdsWriter();
                // SQL Server clears temporary tables, SET options and other session state on a
                // reset. Here only the transaction descriptor and savepoints are cleared, and only
                // when 0x08 is set.
                if ((status & 0x18) != 0) // reset connection (0x10 keeps the transaction)
                {
                    o.EnvBin(18, new byte[0], new byte[0]);
                    if ((status & 0x08) != 0) { tx = 0; savepoints.Clear(); }
                }
                int newPacketSize = 0;
                try
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(o); break;
                        case 0x10: newPacketSize = Login(data, o); break;
                        case 0x01: Batch(data, o); break;
                        case 0x03: Rpc(data, o); break;
                        case 0x0E: TransactionRequest(data, o); break;
                        case 0x06: o.Done(0xFD, 0x20, 0, 0); break;
                        default: return;
                    }
                }
                catch (Exception e) when (type == 0x01 || type == 0x03 || type == 0x0E)
                {
                    Console.Error.WriteLine("SqlServerStandIn: " + e);
                    o = new TdsWriter();
                    o.Error(50000, "SqlServerStandIn: " + e.Message, "");
                    o.Done(0xFD, 0x02, 0, 0);
                }
                Send(o.ToArray());
                if (newPacketSize > 0) packetSize = newPacketSize;
            }
        }

        byte[] ReadMessage(ref byte type, ref byte status)
        {
            var body = new MemoryStream();
            var h = new byte[8];
            for (bool first = true; ; first = false)
            {
                if (!ReadFull(h, 8)) return null;
                if (first) { type = h[0]; status = h[1]; }
                var part = new byte[((h[2] << 8) | h[3]) - 8];
                if (!ReadFull(part, part.Length)) return null;
                body.Write(part, 0, part.Length);
                if ((h[1] & 1) != 0) return body.ToArray();
            }
        }

        bool ReadFull(byte[] b, int n)
        {
            for (int got = 0, k; got < n; got += k)
                if ((k = net.Read(b, got, n - got)) <= 0) return false;
            return true;
        }

        void Send(byte[] payload)
        {
            int max = packetSize - 8, id = 1;
            for (int off = 0; off < payload.Length || off == 0; off += max, id++)
            {
                int n = Math.Min(max, payload.Length - off);
                bool last = off + n >= payload.Length;
                var p = new byte[n + 8];
                p[0] = 4; p[1] = (byte)(last ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[4] = (byte)(spid >> 8); p[5] = (byte)spid; p[6] = (byte)id;
                Buffer.BlockCopy(payload, off, p, 8, n);
                net.Write(p, 0, p.Length);
                if (last) break;
            }
            net.Flush();
        }

        void PreLogin(TdsWriter o)
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, MARS; then the terminator and the data.
            byte[] ids = { 0, 1, 2, 4 }, lens = { 6, 1, 1, 1 };
            int off = ids.Length * 5 + 1;
            for (int i = 0; i < ids.Length; off += lens[i], i++)
            {
                o.Write(ids[i]); o.Write((byte)(off >> 8)); o.Write((byte)off); o.Write((byte)0); o.Write(lens[i]);
            }
            o.Write((byte)0xFF);
            o.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
        }

        int Login(byte[] data, TdsWriter o)
        {
            int size = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(data, 8)));
            int at = BitConverter.ToUInt16(data, 68), chars = BitConverter.ToUInt16(data, 70);
            // The requested database is echoed back without checking that it exists, while SQL
            // Server refuses a login to a database it does not have.
            string db = chars > 0 ? Encoding.Unicode.GetString(data, at, chars * 2) : "master";
            o.EnvStr(1, db, "master");
            o.EnvBin(7, SqlType.DefaultCollation, new byte[0]);
            long p = o.Begin(0xAD);
            o.Write((byte)1);
            o.Write(new byte[] { 0x74, 0, 0, 4 });
            o.BVar("Microsoft SQL Server");
            o.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            o.End(p);
            o.EnvStr(4, size.ToString(), "4096");
            o.Done(0xFD, 0, 0, 0);
            return size;
        }

        // ALL_HEADERS: returns whether the transaction descriptor names an open transaction.
        static bool Headers(TdsReader r)
        {
            long start = r.BaseStream.Position;
            int total = r.ReadInt32();
            if (total < 4 || start + total > r.BaseStream.Length) { r.BaseStream.Position = start; return false; }
            long desc = 0;
            while (r.BaseStream.Position + 6 <= start + total)
            {
                long h = r.BaseStream.Position;
                int len = r.ReadInt32();
                if (r.ReadUInt16() == 2) desc = r.ReadInt64();
                r.BaseStream.Position = h + Math.Max(len, 6);
            }
            r.BaseStream.Position = start + total;
            return desc != 0;
        }

        void Batch(byte[] data, TdsWriter o)
        {
            var r = new TdsReader(data);
            bool inTx = Headers(r);
            int at = (int)r.BaseStream.Position;
            Answer(new Call { Kind = "batch", Text = Encoding.Unicode.GetString(data, at, data.Length - at), Tx = inTx }, o);
        }

        void Rpc(byte[] data, TdsWriter o)
        {
            var r = new TdsReader(data);
            var c = new Call { Kind = "rpc", Tx = Headers(r) };
            int nameLen = r.ReadUInt16();
            // Only procedure id 10 gets its real name. SQL Server would run the other numbered
            // system procedures; here they are only matched and logged under sp_procid followed by
            // the number.
            if (nameLen == 0xFFFF) { int id = r.ReadUInt16(); c.Name = id == 10 ? "sp_executesql" : "sp_procid" + id; }
            else c.Name = Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
            r.ReadUInt16(); // option flags
            while (r.More && data[r.BaseStream.Position] != 0xFF && data[r.BaseStream.Position] != 0xFE)
            {
                var p = new Param { Name = r.BVar(), Ordinal = c.All.Count };
                p.Output = (r.ReadByte() & 1) != 0;
                p.Type = SqlType.Read(r);
                p.Value = p.Type.ReadValue(r);
                c.All.Add(p);
            }
            c.Params = c.All;
            if (c.Name.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase) && c.All.Count > 0)
            {
                c.Text = c.All[0].Value as string;
                c.Params = c.All.Skip(1).ToList();
                if (c.Params.Count > 0 && (c.Params[0].Name == "" || c.Params[0].Name.Equals("@params", StringComparison.OrdinalIgnoreCase)))
                    c.Params.RemoveAt(0);
            }
            Answer(c, o);
        }

        void Answer(Call c, TdsWriter o)
        {
            var rule = rules.Match(c);
            rules.Log(c, rule);
            bool rpc = c.Kind == "rpc";
            var j = rule?.J;
            if (j?["error"] is JObject e)
            {
                o.Error((int?)e["number"] ?? 50000, (string)e["message"] ?? "", rpc ? c.Name : "");
                o.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                return;
            }
            long? last = null;
            if (j?["results"] is JArray sets)
                foreach (var set in sets.OfType<JObject>()) last = Result(o, set, rpc ? (byte)0xFF : (byte)0xFD);
            long rows = (long?)j?["rowsAffected"] ?? last ?? 0;
            if (!rpc) { o.Done(0xFD, 0x10, 0, rows); return; }
            o.Done(0xFF, 0x11, 0xC5, rows);
            var outputs = j?["output"] as JObject;
            // An output parameter the rule does not name comes back NULL, whatever the client
            // sent. SQL Server returns the value the procedure left in it.
            foreach (var p in c.All.Where(p => p.Output))
            {
                var v = outputs?.Properties().FirstOrDefault(x => string.Equals(x.Name.TrimStart('@'), p.Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase))?.Value;
                o.Write((byte)0xAC);
                o.Write((ushort)p.Ordinal);
                o.BVar(p.Name);
                o.Write((byte)1);
                o.Write(0u);
                o.Write((ushort)1);
                p.Type.Write(o);
                p.Type.WriteValue(o, (v as JValue)?.Value);
            }
            // The return status is always 0, where SQL Server sends the procedure's RETURN value.
            o.Write((byte)0x79);
            o.Write(0);
            o.Done(0xFE, 0, 0, 0);
        }

        // COLMETADATA, the ROWs and their DONE/DONEINPROC; returns the row count.
        static long Result(TdsWriter o, JObject set, byte doneToken)
        {
            var cols = (JArray)set["columns"];
            var rows = ((JArray)set["rows"] ?? new JArray()).Select(r => ((JArray)r).Select(v => (v as JValue)?.Value).ToArray()).ToList();
            var types = cols.Select((c, i) => SqlType.FromName((string)c[1], rows.Select(r => i < r.Length ? r[i] : null).ToList())).ToArray();
            o.Write((byte)0x81);
            o.Write((ushort)cols.Count);
            for (int i = 0; i < cols.Count; i++)
            {
                o.Write(0u);
                o.Write((ushort)1); // nullable
                types[i].Write(o);
                // Text, ntext and image columns always name the table T, where SQL Server sends
                // the real table name.
                if (types[i].NeedsTableName) { o.Write((byte)1); o.USVar("T"); }
                o.BVar((string)cols[i][0]);
            }
            foreach (var row in rows)
            {
                o.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++) types[i].WriteValue(o, i < row.Length ? row[i] : null);
            }
            o.Done(doneToken, 0x11, 0xC1, rows.Count);
            return rows.Count;
        }

        void TransactionRequest(byte[] data, TdsWriter o)
        {
            var r = new TdsReader(data);
            var c = new Call { Kind = "tm", Tx = Headers(r) };
            switch (r.ReadUInt16())
            {
                case 5:
                    r.ReadByte(); // isolation level
                    c.Name = "begin"; c.Text = r.BVar();
                    tx = nextTransaction();
                    savepoints.Clear();
                    o.EnvBin(8, BitConverter.GetBytes(tx), new byte[0]);
                    break;
                case 7:
                    c.Name = "commit"; c.Text = r.BVar();
                    o.EnvBin(9, new byte[0], BitConverter.GetBytes(tx));
                    tx = 0;
                    break;
                case 8:
                    c.Name = "rollback"; c.Text = r.BVar();
                    if (c.Text.Length > 0 && savepoints.Contains(c.Text)) break;
                    o.EnvBin(10, new byte[0], BitConverter.GetBytes(tx));
                    tx = 0;
                    break;
                case 9:
                    c.Name = "save"; c.Text = r.BVar();
                    savepoints.Add(c.Text);
                    break;
                default:
                    throw new NotSupportedException("transaction request");
            }
            if (c.Text == "") c.Text = null;
            rules.Log(c, null);
            o.Done(0xFD, 0, 0, 0);
        }
    }

    sealed class TdsReader : BinaryReader
    {
        public TdsReader(byte[] data) : base(new MemoryStream(data), Encoding.Unicode) { }
        public bool More => BaseStream.Position < BaseStream.Length;
        public string BVar() => Encoding.Unicode.GetString(ReadBytes(ReadByte() * 2));
        public string USVar() => Encoding.Unicode.GetString(ReadBytes(ReadUInt16() * 2));
    }

    sealed class TdsWriter : BinaryWriter
    {
        public TdsWriter() : base(new MemoryStream(), Encoding.Unicode) { }
        public byte[] ToArray() => ((MemoryStream)BaseStream).ToArray();
        public void BVar(string s) { s = s ?? ""; Write((byte)s.Length); Write(Encoding.Unicode.GetBytes(s)); }
        public void USVar(string s) { s = s ?? ""; Write((ushort)s.Length); Write(Encoding.Unicode.GetBytes(s)); }

        // A token with a ushort length: Begin writes it with a placeholder, End fills the length in.
        public long Begin(byte token) { Write(token); long p = BaseStream.Position; Write((ushort)0); return p; }
        public void End(long p)
        {
            long e = BaseStream.Position;
            BaseStream.Position = p;
            Write((ushort)(e - p - 2));
            BaseStream.Position = e;
        }

        public void Done(byte token, ushort status, ushort command, long rows) { Write(token); Write(status); Write(command); Write(rows); }

        public void EnvStr(byte type, string now, string before) { long p = Begin(0xE3); Write(type); BVar(now); BVar(before); End(p); }

        public void EnvBin(byte type, byte[] now, byte[] before)
        {
            long p = Begin(0xE3);
            Write(type); Write((byte)now.Length); Write(now); Write((byte)before.Length); Write(before);
            End(p);
        }

        public void Error(int number, string message, string proc)
        {
            long p = Begin(0xAA);
            Write(number); Write((byte)1); Write((byte)16);
            USVar(message); BVar("SqlServerStandIn"); BVar(proc); Write(1);
            End(p);
        }
    }
}
