/*
 * Reads the type info and values of client parameters, and writes the type info and values of
 * result columns and output parameters. SQL Server sends the real type of each column; here a
 * column's type comes from the name given in a rule, and FromName sizes it from that rule's
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    // A TDS TYPE_INFO (type byte, length, precision/scale, collation) with its value codec.
    sealed class SqlType
    {
        public byte Tds;
        public int Len;
        public byte Prec, Scale;
        public byte[] Collation;

        // SQL_Latin1_General_CP1_CI_AS: code page 1252.
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Encoding Ansi = GetAnsi();

        static Encoding GetAnsi()
        {
            try { return Encoding.GetEncoding(1252); } catch { return Encoding.GetEncoding(28591); }
        }

        static int Fixed(byte t)
        {
            switch (t)
            {
                case 0x1F: return 0;
                case 0x30: case 0x32: return 1;
                case 0x34: return 2;
                case 0x38: case 0x3A: case 0x3B: case 0x7A: return 4;
                case 0x3C: case 0x3D: case 0x3E: case 0x7F: return 8;
                default: return -1;
            }
        }

        static bool UShort(byte t) => t == 0xA5 || t == 0xA7 || t == 0xAD || t == 0xAF || t == 0xE7 || t == 0xEF;
        static bool Long(byte t) => t == 0x22 || t == 0x23 || t == 0x63 || t == 0x62;
        static bool HasCollation(byte t) => t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF || t == 0x23 || t == 0x63;
        bool Plp => (UShort(Tds) && Len == 0xFFFF) || Tds == 0xF1;
        bool Unicode => Tds == 0xE7 || Tds == 0xEF || Tds == 0x63 || Tds == 0xF1;
        public bool NeedsTableName => Tds == 0x22 || Tds == 0x23 || Tds == 0x63;

        public string Name
        {
            get
            {
                string n(int l) => Len == 0xFFFF ? "max" : l.ToString(Inv);
                switch (Tds)
                {
                    case 0x30: return "tinyint";
                    case 0x34: return "smallint";
                    case 0x38: return "int";
                    case 0x7F: return "bigint";
                    case 0x26: return Len == 1 ? "tinyint" : Len == 2 ? "smallint" : Len == 4 ? "int" : "bigint";
                    case 0x32: case 0x68: return "bit";
                    case 0x3B: return "real";
                    case 0x3E: return "float";
                    case 0x6D: return Len == 4 ? "real" : "float";
                    case 0x7A: return "smallmoney";
                    case 0x3C: return "money";
                    case 0x6E: return Len == 4 ? "smallmoney" : "money";
                    case 0x3A: return "smalldatetime";
                    case 0x3D: return "datetime";
                    case 0x6F: return Len == 4 ? "smalldatetime" : "datetime";
                    case 0x6A: case 0x6C: return $"decimal({Prec},{Scale})";
                    case 0x24: return "uniqueidentifier";
                    case 0x28: return "date";
                    case 0x29: return $"time({Scale})";
                    case 0x2A: return $"datetime2({Scale})";
                    case 0xA7: return $"varchar({n(Len)})";
                    case 0xAF: return $"char({Len})";
                    case 0xE7: return $"nvarchar({n(Len / 2)})";
                    case 0xEF: return $"nchar({Len / 2})";
                    case 0xA5: return $"varbinary({n(Len)})";
                    case 0xAD: return $"binary({Len})";
                    case 0x23: return "text";
                    case 0x63: return "ntext";
                    case 0x22: return "image";
                    case 0x62: return "sql_variant";
                    case 0xF1: return "xml";
                    default: return "0x" + Tds.ToString("X2");
                }
            }
        }

        // A column type named in a rule ("int", "varchar", "decimal(18,2)", ...), sized to fit its values.
        public static SqlType FromName(string spec, IList<object> values)
        {
            var m = Regex.Match(spec.Trim().ToLowerInvariant(), @"^(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?$");
            if (!m.Success) throw new FormatException("unknown column type " + spec);
            string a = m.Groups[2].Value;
            int declared = a == "max" ? 0xFFFF : a.Length > 0 ? int.Parse(a, Inv) : 0;
            SqlType t(byte tds, int len) => new SqlType { Tds = tds, Len = len };
            switch (m.Groups[1].Value)
            {
                case "int": return t(0x26, 4);
                case "bigint": return t(0x26, 8);
                case "smallint": return t(0x26, 2);
                case "tinyint": return t(0x26, 1);
                case "bit": return t(0x68, 1);
                case "float": return t(0x6D, 8);
                case "real": return t(0x6D, 4);
                case "money": return t(0x6E, 8);
                case "datetime": return t(0x6F, 8);
                case "smalldatetime": return t(0x6F, 4);
                case "date": return t(0x28, 3);
                case "datetime2": return new SqlType { Tds = 0x2A, Scale = 7 };
                case "uniqueidentifier": return t(0x24, 16);
                case "text": return t(0x23, int.MaxValue);
                case "ntext": return t(0x63, 0x7FFFFFFE);
                case "image": return t(0x22, int.MaxValue);
                case "decimal":
                case "numeric":
                    int scale = m.Groups[3].Success ? int.Parse(m.Groups[3].Value, Inv)
                        : values.Where(v => v != null).Select(v => (decimal.GetBits(Convert.ToDecimal(v, Inv))[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max();
                    // With no precision given, a decimal column is sent as precision 38. With no
                    // scale given, it takes the largest scale among the values, so values 1.5 and
                    // 2.25 give decimal(38,2). SQL Server sends the precision and scale declared
                    // for the column.
                    return new SqlType { Tds = 0x6A, Len = 17, Prec = (byte)(declared > 0 ? declared : 38), Scale = (byte)scale };
            }
            var s = new SqlType { Len = 8000 };
            switch (m.Groups[1].Value)
            {
                case "char": s.Tds = 0xAF; break;
                case "varchar": s.Tds = 0xA7; break;
                case "nchar": s.Tds = 0xEF; break;
                case "nvarchar": s.Tds = 0xE7; break;
                case "binary": s.Tds = 0xAD; break;
                case "varbinary": s.Tds = 0xA5; break;
                default: throw new FormatException("unknown column type " + spec);
            }
            int longest = values.Where(v => v != null).Select(v => s.Encode(v).Length).DefaultIfEmpty(0).Max();
            bool fixedLen = s.Tds == 0xAF || s.Tds == 0xEF || s.Tds == 0xAD;
            // With no declared length, a varchar, nvarchar or varbinary column is sent as 8000
            // bytes, or as max once any value passes 8000 bytes. A char, nchar or binary column
            // takes the longest value's byte length. SQL Server sends the length declared for the
            // column.
            if (declared > 0) s.Len = declared == 0xFFFF ? declared : s.Unicode ? declared * 2 : declared;
            else if (fixedLen) s.Len = Math.Max(s.Unicode ? 2 : 1, longest);
            else s.Len = longest > 8000 ? 0xFFFF : 8000;
            return s;
        }

        public static SqlType Read(TdsReader r)
        {
            var t = new SqlType { Tds = r.ReadByte() };
            byte x = t.Tds;
            int f = Fixed(x);
            if (f >= 0) t.Len = f;
            else if (x == 0x28) t.Len = 3;
            else if (x == 0x29 || x == 0x2A) t.Scale = r.ReadByte();
            else if (x == 0x6A || x == 0x6C) { t.Len = r.ReadByte(); t.Prec = r.ReadByte(); t.Scale = r.ReadByte(); }
            else if (UShort(x)) t.Len = r.ReadUInt16();
            else if (Long(x)) t.Len = r.ReadInt32();
            else if (x == 0xF1) { if (r.ReadByte() != 0) { r.BVar(); r.BVar(); r.USVar(); } t.Len = 0xFFFF; }
            else if (x == 0x24 || x == 0x26 || x == 0x68 || x == 0x6D || x == 0x6E || x == 0x6F) t.Len = r.ReadByte();
            else throw new NotSupportedException($"TDS type 0x{x:X2}");
            if (HasCollation(x)) t.Collation = r.ReadBytes(5);
            return t;
        }

        public void Write(TdsWriter w)
        {
            w.Write(Tds);
            if (Fixed(Tds) >= 0 || Tds == 0x28) { }
            else if (Tds == 0x29 || Tds == 0x2A) w.Write(Scale);
            else if (Tds == 0x6A || Tds == 0x6C) { w.Write((byte)Len); w.Write(Prec); w.Write(Scale); }
            else if (UShort(Tds)) w.Write((ushort)Len);
            else if (Long(Tds)) w.Write(Len);
            else if (Tds == 0xF1) w.Write((byte)0);
            else w.Write((byte)Len);
            // FromName never sets Collation, so every result column goes out with the default
            // collation, where SQL Server sends each column's own collation.
            if (HasCollation(Tds)) w.Write(Collation ?? DefaultCollation);
        }

        public object ReadValue(TdsReader r)
        {
            byte[] b;
            int f = Fixed(Tds);
            if (f >= 0) b = r.ReadBytes(f);
            else if (Plp)
            {
                if (r.ReadUInt64() == ulong.MaxValue) return null;
                var ms = new MemoryStream();
                for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n), 0, n);
                b = ms.ToArray();
            }
            else if (UShort(Tds)) { int n = r.ReadUInt16(); if (n == 0xFFFF) return null; b = r.ReadBytes(n); }
            else if (Tds == 0x62)
            {
                int n = r.ReadInt32();
                if (n == 0) return null;
                var bt = new SqlType { Tds = r.ReadByte() };
                int pc = r.ReadByte();
                byte[] props = r.ReadBytes(pc);
                if (bt.Tds == 0x6A || bt.Tds == 0x6C) { bt.Prec = props[0]; bt.Scale = props[1]; }
                else if (pc == 1) bt.Scale = props[0];
                b = r.ReadBytes(n - 2 - pc);
                bt.Len = b.Length;
                return bt.Decode(b);
            }
            else if (Long(Tds)) { int n = r.ReadInt32(); if (n == -1) return null; b = r.ReadBytes(n); }
            else { int n = r.ReadByte(); if (n == 0) return null; b = r.ReadBytes(n); }
            return Decode(b);
        }

        public void WriteValue(TdsWriter w, object v)
        {
            if (Tds == 0x62)
            {
                // A sql_variant is always sent as nvarchar(8000) holding the value's text,
                // whatever its type. SQL Server sends the stored value with its own base type.
                if (v == null) { w.Write(0); return; }
                byte[] s = Encoding.Unicode.GetBytes(Str(v));
                w.Write(s.Length + 9); w.Write((byte)0xE7); w.Write((byte)7);
                w.Write(DefaultCollation); w.Write((ushort)8000); w.Write(s);
                return;
            }
            byte[] b = v == null ? null : Encode(v);
            if (Fixed(Tds) >= 0) w.Write(b ?? new byte[Fixed(Tds)]);
            else if (Plp)
            {
                if (b == null) { w.Write(ulong.MaxValue); return; }
                w.Write((ulong)b.Length);
                if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                w.Write(0);
            }
            else if (UShort(Tds))
            {
                if (b == null) { w.Write((ushort)0xFFFF); return; }
                b = Fit(b);
                w.Write((ushort)b.Length); w.Write(b);
            }
            else if (Long(Tds))
            {
                if (b == null) { w.Write((byte)0); return; }
                // Text, ntext and image values carry an all-zero 16-byte text pointer and 8-byte
                // timestamp, where SQL Server sends real ones.
                w.Write((byte)16); w.Write(new byte[16]); w.Write(new byte[8]); w.Write(b.Length); w.Write(b);
            }
            else if (b == null) w.Write((byte)0);
            else { w.Write((byte)b.Length); w.Write(b); }
        }

        // char/nchar/binary are padded to their length; every ushort-length value is cut to it.
        byte[] Fit(byte[] b)
        {
            if (b.Length > Len) return b.Take(Len).ToArray();
            if (Tds != 0xAF && Tds != 0xEF && Tds != 0xAD) return b;
            var o = new byte[Len];
            for (int i = b.Length; i < Len; i++) o[i] = Tds == 0xAD || (Tds == 0xEF && i % 2 == 1) ? (byte)0 : (byte)0x20;
            Buffer.BlockCopy(b, 0, o, 0, b.Length);
            return o;
        }

        object Decode(byte[] b)
        {
            switch (Tds)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case 0x32: case 0x68:
                    return b[0] != 0 ? 1 : 0;
                case 0x3B: case 0x3E: case 0x6D:
                    return b.Length == 4 ? double.Parse(BitConverter.ToSingle(b, 0).ToString("R", Inv), Inv) : BitConverter.ToDouble(b, 0);
                case 0x7A: case 0x3C: case 0x6E:
                    return (b.Length == 4 ? BitConverter.ToInt32(b, 0) : ((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case 0x3A: case 0x3D: case 0x6F:
                    return b.Length == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                        : new SqlDateTime(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4)).Value;
                case 0x6A: case 0x6C:
                    var bits = new int[4];
                    Buffer.BlockCopy(b, 1, bits, 0, b.Length - 1);
                    var sd = new SqlDecimal(Prec, Scale, b[0] == 1, bits);
                    try { return sd.Value; } catch (OverflowException) { return sd.ToString(); }
                case 0x24: return new Guid(b).ToString();
                case 0x28: return Day(b, 0);
                case 0x29: return Time(b, b.Length).ToString();
                case 0x2A: return Day(b, b.Length - 3) + Time(b, b.Length - 3);
                case 0xA5: case 0xAD: case 0x22: return b;
                default: return (Unicode ? Encoding.Unicode : Ansi).GetString(b);
            }
        }

        byte[] Encode(object v)
        {
            switch (Tds)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                    long x = Convert.ToInt64(v is string ? decimal.Parse((string)v, Inv) : v, Inv);
                    return Len == 1 ? new[] { (byte)x } : Len == 2 ? BitConverter.GetBytes((short)x) : Len == 4 ? BitConverter.GetBytes((int)x) : BitConverter.GetBytes(x);
                case 0x32: case 0x68:
                    bool on = v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v, Inv);
                    return new[] { (byte)(on ? 1 : 0) };
                case 0x3B: case 0x3E: case 0x6D:
                    double d = Convert.ToDouble(v, Inv);
                    return Len == 4 ? BitConverter.GetBytes((float)d) : BitConverter.GetBytes(d);
                case 0x7A: case 0x3C: case 0x6E:
                    long m = (long)Math.Round(Convert.ToDecimal(v, Inv) * 10000m);
                    return Len == 4 ? BitConverter.GetBytes((int)m) : BitConverter.GetBytes((int)(m >> 32)).Concat(BitConverter.GetBytes((uint)m)).ToArray();
                case 0x3A: case 0x3D: case 0x6F:
                    DateTime dt = Date(v);
                    if (Len == 4)
                    {
                        var since = dt - new DateTime(1900, 1, 1);
                        return BitConverter.GetBytes((ushort)since.Days).Concat(BitConverter.GetBytes((ushort)(since.Hours * 60 + since.Minutes))).ToArray();
                    }
                    var sdt = new SqlDateTime(dt);
                    return BitConverter.GetBytes(sdt.DayTicks).Concat(BitConverter.GetBytes(sdt.TimeTicks)).ToArray();
                case 0x6A: case 0x6C:
                    var sd = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(v, Inv)), Prec, Scale);
                    var o = new byte[Len];
                    o[0] = (byte)(sd.IsPositive ? 1 : 0);
                    Buffer.BlockCopy(sd.Data, 0, o, 1, Len - 1);
                    return o;
                case 0x24: return Guid.Parse(Str(v)).ToByteArray();
                case 0x28: return LE((Date(v) - DateTime.MinValue).Days, 3);
                case 0x29: case 0x2A:
                    var when = Date(v);
                    int tn = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                    var time = LE(when.TimeOfDay.Ticks / Pow10(7 - Scale), tn);
                    return Tds == 0x29 ? time : time.Concat(LE((when.Date - DateTime.MinValue).Days, 3)).ToArray();
                case 0xA5: case 0xAD: case 0x22:
                    if (v is byte[] raw) return raw;
                    string h = Str(v);
                    return h.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                        ? Enumerable.Range(0, (h.Length - 2) / 2).Select(i => Convert.ToByte(h.Substring(2 + 2 * i, 2), 16)).ToArray()
                        : Convert.FromBase64String(h);
                default:
                    return (Unicode ? Encoding.Unicode : Ansi).GetBytes(Str(v));
            }
        }

        public static string Str(object v)
        {
            if (v is DateTime dt) return dt.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv);
            if (v is byte[] b) return "0x" + BitConverter.ToString(b).Replace("-", "");
            return Convert.ToString(v, Inv);
        }

        static DateTime Date(object v) => v is DateTime d ? d : DateTime.Parse(Str(v), Inv, DateTimeStyles.RoundtripKind);
        static long Pow10(int n) { long p = 1; while (n-- > 0) p *= 10; return p; }
        static byte[] LE(long v, int n) => Enumerable.Range(0, n).Select(i => (byte)(v >> (8 * i))).ToArray();
        static long ReadLE(byte[] b, int off, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[off + i]; return v; }
        static DateTime Day(byte[] b, int off) => DateTime.MinValue.AddDays(ReadLE(b, off, 3));
        TimeSpan Time(byte[] b, int n) => TimeSpan.FromTicks(ReadLE(b, 0, n) * Pow10(7 - Scale));
    }
}
