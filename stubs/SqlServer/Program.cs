// A stand-in for SQL Server, for development and tests: a small TDS server that accepts the
// connections System.Data.SqlClient makes and runs the SQL it receives on SQLite (one SQLite
// file per database). It is not a database server: no security, no TLS, only the T-SQL that
// the project sends.
//
// Usage: SqlServer <port> <dataFolder> [<database>=<file.sql> ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

static class Program
{
    static string dataFolder;

    static int Main(string[] args)
    {
        if (args.Length < 2) { Console.Error.WriteLine("usage: SqlServer <port> <dataFolder> [<database>=<file.sql> ...]"); return 2; }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = int.Parse(args[0], CultureInfo.InvariantCulture);
        dataFolder = args[1];
        Directory.CreateDirectory(dataFolder);
        foreach (var a in args.Skip(2))
        {
            int eq = a.IndexOf('=');
            if (eq <= 0) { Console.Error.WriteLine("expected <database>=<file.sql>: " + a); return 2; }
            string db = a.Substring(0, eq), file = a.Substring(eq + 1);
            using var s = new Session(DbFile(db));
            var batch = new StringBuilder();
            int n = 0;
            foreach (var line in File.ReadAllLines(file).Append("GO"))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    n++;
                    if (batch.ToString().Trim().Length > 0)
                    {
                        try { s.Batch(batch.ToString(), new Frame()); }
                        catch (Exception e) when (e is SqlError || e is SqliteException)
                        { Console.Error.WriteLine(file + ": batch " + n + ": " + e.Message); return 1; }
                    }
                    batch.Clear();
                }
                else batch.AppendLine(line);
            }
        }
        // Only the loopback address is bound, so unlike SQL Server, no other machine can connect.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        Console.Out.Flush();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Conn(client).Serve()) { IsBackground = true }.Start();
        }
    }

    public static string DbFile(string db)
    {
        foreach (var c in Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':' }))
            db = db.Replace(c, '_');
        // database names are case-insensitive: reuse an existing file whatever its case
        var existing = Directory.GetFiles(dataFolder, "*.db").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), db, StringComparison.OrdinalIgnoreCase));
        return existing ?? Path.Combine(dataFolder, db + ".db");
    }
}

// Writes TDS tokens into a buffer.
class W
{
    public MemoryStream M = new MemoryStream();
    public void B(int b) => M.WriteByte((byte)b);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Bytes(byte[] b) => M.Write(b, 0, b.Length);
    public void BVar(string s) { s ??= ""; B(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void USVar(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void Plp(byte[] b)
    {
        if (b == null) { I64(-1); return; }
        I64(b.Length);
        if (b.Length > 0) { I32(b.Length); Bytes(b); }
        I32(0);
    }

    public void Done(int token, int status, long count) { B(token); U16(status); U16(0); I64(count); }

    public void Error(int number, string msg, int cls = 16, string proc = "")
    {
        var t = new W();
        t.I32(number); t.B(1); t.B(cls); t.USVar(msg); t.BVar("sqlite"); t.BVar(proc); t.I32(1);
        // The state is always 1, the line number always 1 and the server name always sqlite. SQL
        // Server reports its own server name and the line of the failing statement.
        B(0xAA); U16((int)t.M.Length); Bytes(t.M.ToArray());
    }

    public void EnvChange(int type, string nv, string ov)
    {
        var t = new W(); t.B(type); t.BVar(nv); t.BVar(ov);
        B(0xE3); U16((int)t.M.Length); Bytes(t.M.ToArray());
    }
}

// Type information of a parameter as the client sent it (kept raw so output values go back typed the same way).
class TI
{
    public byte T; public int Len; public byte Prec, Scale; public byte[] Coll; public bool Plp; public byte[] Raw;

    static readonly Dictionary<byte, int> Fixed = new Dictionary<byte, int> {
        { 0x1F, 0 }, { 0x30, 1 }, { 0x32, 1 }, { 0x34, 2 }, { 0x38, 4 }, { 0x3A, 4 }, { 0x3B, 4 }, { 0x3C, 8 }, { 0x3D, 8 }, { 0x3E, 8 }, { 0x7A, 4 }, { 0x7F, 8 } };

    public bool IsFixed => Fixed.ContainsKey(T);

    public static TI Read(byte[] d, ref int p)
    {
        int s = p;
        var ti = new TI { T = d[p++] };
        switch (ti.T)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x25: case 0x2D:
                ti.Len = d[p++]; break;
            case 0x27: case 0x2F:
                ti.Len = d[p++]; ti.Coll = d.Skip(p).Take(5).ToArray(); p += 5; break;
            case 0x6A: case 0x6C:
                ti.Len = d[p++]; ti.Prec = d[p++]; ti.Scale = d[p++]; break;
            case 0x28: ti.Len = 3; break;
            case 0x29: case 0x2A: case 0x2B: ti.Scale = d[p++]; break;
            case 0xA5: case 0xAD:
                ti.Len = BitConverter.ToUInt16(d, p); p += 2; ti.Plp = ti.Len == 0xFFFF; break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                ti.Len = BitConverter.ToUInt16(d, p); p += 2; ti.Plp = ti.Len == 0xFFFF;
                ti.Coll = d.Skip(p).Take(5).ToArray(); p += 5; break;
            case 0x22: ti.Len = BitConverter.ToInt32(d, p); p += 4; break;
            case 0x23: case 0x63:
                ti.Len = BitConverter.ToInt32(d, p); p += 4; ti.Coll = d.Skip(p).Take(5).ToArray(); p += 5; break;
            case 0xF1:
                ti.Plp = true;
                if (d[p++] != 0) { p += 1 + d[p] * 2; p += 1 + d[p] * 2; p += 2 + BitConverter.ToUInt16(d, p) * 2; }
                break;
            default:
                if (Fixed.TryGetValue(ti.T, out int n)) { ti.Len = n; break; }
                throw new SqlError("Parameter data type 0x" + ti.T.ToString("X2") + " is not supported by this stand-in.");
        }
        ti.Raw = d.Skip(s).Take(p - s).ToArray();
        return ti;
    }

    public Encoding Enc()
    {
        // Only a few language ids map to their own code pages here. Any other id, or a non-zero
        // sort id, falls back to 1252, while SQL Server uses the code page of each collation.
        if (Coll == null) return Encoding.GetEncoding(1252);
        int lcid = Coll[0] | Coll[1] << 8 | (Coll[2] & 0x0F) << 16;
        if (Coll[4] != 0) return Encoding.GetEncoding(1252);
        if ((Coll[3] & 0x04) != 0) return Encoding.UTF8;
        int cp;
        switch (lcid & 0x3FF)
        {
            case 0x04: cp = lcid == 0x0404 || lcid == 0x0C04 || lcid == 0x1404 ? 950 : 936; break;
            case 0x11: cp = 932; break;
            case 0x12: cp = 949; break;
            case 0x19: case 0x22: case 0x23: case 0x02: cp = 1251; break;
            default: cp = 1252; break;
        }
        return Encoding.GetEncoding(cp);
    }

    static readonly DateTime D1900 = new DateTime(1900, 1, 1), D1 = new DateTime(1, 1, 1);
    const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";

    // Reads a value into long, double, string, byte[] or null.
    public object ReadValue(byte[] d, ref int p)
    {
        int n;
        if (IsFixed) n = Len;
        else if (Plp)
        {
            ulong total = BitConverter.ToUInt64(d, p); p += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int c = BitConverter.ToInt32(d, p); p += 4;
                if (c == 0) break;
                ms.Write(d, p, c); p += c;
            }
            return Decode(ms.ToArray());
        }
        else if (T == 0xA5 || T == 0xAD || T == 0xA7 || T == 0xAF || T == 0xE7 || T == 0xEF)
        {
            n = BitConverter.ToUInt16(d, p); p += 2;
            if (n == 0xFFFF) return null;
        }
        else if (T == 0x22 || T == 0x23 || T == 0x63)
        {
            n = BitConverter.ToInt32(d, p); p += 4;
            if (n < 0) return null;
        }
        else
        {
            n = d[p++];
            if (n == 0 && T != 0x25 && T != 0x27) return null;
        }
        var b = new byte[n];
        Array.Copy(d, p, b, 0, n); p += n;
        return Decode(b);
    }

    object Decode(byte[] b)
    {
        switch (T)
        {
            case 0x1F: return null;
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
            case 0x32: case 0x68: return b[0] != 0 ? 1L : 0L;
            case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
            case 0x3C: case 0x7A: case 0x6E:
                if (b.Length == 4) return BitConverter.ToInt32(b, 0) / 10000.0;
                return (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000.0;
            case 0x3A: case 0x3D: case 0x6F:
                if (b.Length == 4) return D1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2)).ToString(DateFmt, CultureInfo.InvariantCulture);
                return D1900.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0)).ToString(DateFmt, CultureInfo.InvariantCulture);
            case 0x28: return D1.AddDays(b[0] | b[1] << 8 | b[2] << 16).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            case 0x29: return new DateTime(TimeTicks(b, b.Length)).ToString("HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            case 0x2A:
            case 0x2B:
                {
                    int tl = T == 0x2A ? b.Length - 3 : b.Length - 5;
                    var dt = D1.AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16).AddTicks(TimeTicks(b, tl));
                    if (T == 0x2A) return dt.ToString(DateFmt, CultureInfo.InvariantCulture);
                    int off = BitConverter.ToInt16(b, tl + 3);
                    return dt.AddMinutes(off).ToString(DateFmt, CultureInfo.InvariantCulture) + (off < 0 ? " -" : " +") + TimeSpan.FromMinutes(Math.Abs(off)).ToString("hh\\:mm");
                }
            case 0x24: return new Guid(b).ToString().ToUpperInvariant();
            case 0x6A: case 0x6C:
                {
                    var mag = new BigInteger(b.Skip(1).Concat(new byte[] { 0 }).ToArray());
                    if (b[0] == 0) mag = -mag;
                    if (Scale == 0 && mag >= long.MinValue && mag <= long.MaxValue) return (long)mag;
                    return (double)mag / Math.Pow(10, Scale);
                }
            case 0xE7: case 0xEF: case 0x63: case 0xF1: return Encoding.Unicode.GetString(b);
            case 0xA7: case 0xAF: case 0x23: case 0x27: case 0x2F: return Enc().GetString(b);
            default: return b;
        }
    }

    long TimeTicks(byte[] b, int len)
    {
        long v = 0;
        for (int i = len - 1; i >= 0; i--) v = v << 8 | b[i];
        for (int i = Scale; i < 7; i++) v *= 10;
        return v;
    }

    // Writes a value in this type (for RETURNVALUE).
    public void WriteValue(W w, object v)
    {
        if (v is DBNull) v = null;
        var inv = CultureInfo.InvariantCulture;
        if (IsFixed && v == null) throw new SqlError("NULL for a fixed-length output parameter.");
        switch (T)
        {
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                {
                    if (v == null) { w.B(0); return; }
                    long l = Convert.ToInt64(Session.Coerce("bigint", v), inv);
                    if (T == 0x26) w.B(Len);
                    for (int i = 0; i < Len; i++) w.B((int)(l >> (8 * i)));
                    return;
                }
            case 0x32: case 0x68:
                if (v == null) { w.B(0); return; }
                if (T == 0x68) w.B(1);
                w.B(Convert.ToInt64(Session.Coerce("bit", v)) != 0 ? 1 : 0); return;
            case 0x3B: case 0x3E: case 0x6D:
                {
                    if (v == null) { w.B(0); return; }
                    double x = Convert.ToDouble(Session.Coerce("float", v), inv);
                    if (T == 0x6D) w.B(Len);
                    w.Bytes(Len == 4 ? BitConverter.GetBytes((float)x) : BitConverter.GetBytes(x));
                    return;
                }
            case 0x3C: case 0x7A: case 0x6E:
                {
                    if (v == null) { w.B(0); return; }
                    long m = (long)Math.Round(Convert.ToDouble(Session.Coerce("float", v), inv) * 10000);
                    if (T == 0x6E) w.B(Len);
                    if (Len == 4) w.I32((int)m); else { w.I32((int)(m >> 32)); w.I32((int)m); }
                    return;
                }
            case 0x3A: case 0x3D: case 0x6F:
                {
                    if (v == null) { w.B(0); return; }
                    var dt = ToDate(v);
                    if (T == 0x6F) w.B(Len);
                    if (Len == 4) { w.U16((dt - D1900).Days); w.U16((int)dt.TimeOfDay.TotalMinutes); }
                    else { w.I32((dt.Date - D1900).Days); w.I32((int)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3)); }
                    return;
                }
            case 0x28:
                if (v == null) { w.B(0); return; }
                { int days = (ToDate(v).Date - D1).Days; w.B(3); w.B(days); w.B(days >> 8); w.B(days >> 16); }
                return;
            case 0x29: case 0x2A: case 0x2B:
                {
                    if (v == null) { w.B(0); return; }
                    var dt = ToDate(v);
                    int tl = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                    long tv = dt.TimeOfDay.Ticks;
                    for (int i = Scale; i < 7; i++) tv /= 10;
                    w.B(tl + (T == 0x29 ? 0 : T == 0x2A ? 3 : 5));
                    for (int i = 0; i < tl; i++) w.B((int)(tv >> (8 * i)));
                    if (T != 0x29) { int days = (dt.Date - D1).Days; w.B(days); w.B(days >> 8); w.B(days >> 16); }
                    // The time-zone offset is always written as zero, whereas SQL Server returns
                    // the offset stored in the value.
                    if (T == 0x2B) w.U16(0);
                    return;
                }
            case 0x6A: case 0x6C:
                {
                    if (v == null) { w.B(0); return; }
                    var c = Session.Coerce("float", v);
                    decimal dv = c is long cl ? cl : (decimal)Convert.ToDouble(c, inv);
                    var mag = new BigInteger(Math.Round(Math.Abs(dv) * (decimal)Math.Pow(10, Scale)));
                    var mb = mag.ToByteArray();
                    w.B(Len); w.B(dv < 0 ? 0 : 1);
                    for (int i = 0; i < Len - 1; i++) w.B(i < mb.Length ? mb[i] : 0);
                    return;
                }
            case 0x24:
                if (v == null) { w.B(0); return; }
                w.B(16); w.Bytes(v is byte[] gb && gb.Length == 16 ? gb : Guid.Parse(Session.ToStr(v)).ToByteArray()); return;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xF1:
                {
                    string s = Session.ToStr(v);
                    byte[] b = s == null ? null : (T == 0xE7 || T == 0xEF || T == 0xF1 ? Encoding.Unicode.GetBytes(s) : Enc().GetBytes(s));
                    if (Plp) w.Plp(b);
                    else if (b == null) w.U16(0xFFFF);
                    else { w.U16(b.Length); w.Bytes(b); }
                    return;
                }
            case 0xA5: case 0xAD:
                {
                    byte[] b = v == null ? null : v as byte[] ?? (byte[])Session.Coerce("varbinary", v);
                    if (Plp) w.Plp(b);
                    else if (b == null) w.U16(0xFFFF);
                    else { w.U16(b.Length); w.Bytes(b); }
                    return;
                }
            default:
                throw new SqlError("Output parameter data type 0x" + T.ToString("X2") + " is not supported by this stand-in.");
        }
    }

    static DateTime ToDate(object v) => v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces) : D1900.AddDays(Convert.ToDouble(v, CultureInfo.InvariantCulture));
}

// Sends result sets and DONE tokens for the statements a session runs.
class TdsSink : ISink
{
    public W Out = new W();
    public bool InProc;
    static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    public static byte[] DefaultCollation => Collation;

    public void Done(long? count) => Out.Done(InProc ? 0xFF : 0xFD, 0x01 | (count != null ? 0x10 : 0), count ?? 0);

    public void Rows(SqliteDataReader r, List<object[]> rows)
    {
        int n = r.FieldCount;
        var kind = new char[n]; // I int, L bigint, T bit, F float, S text, M text(max), B blob
        var w = Out;
        for (int c = 0; c < n; c++)
        {
            bool l = false, d = false, s = false, b = false, big = false, notBit = false;
            int maxLen = 0;
            foreach (var row in rows)
            {
                switch (row[c])
                {
                    case long x: l = true; if (x < int.MinValue || x > int.MaxValue) big = true; if (x != 0 && x != 1) notBit = true; break;
                    case double _: d = true; break;
                    case string x: s = true; maxLen = Math.Max(maxLen, x.Length); break;
                    case byte[] x: b = true; maxLen = Math.Max(maxLen, x.Length * 2 + 2); break;
                }
            }
            string decl = "";
            try { decl = (r.GetDataTypeName(c) ?? "").ToLowerInvariant(); } catch (Exception) { }
            char k;
            // Column types come only from the values and SQLite's declared type, so only int,
            // bigint, bit, float, nvarchar and varbinary(max) are ever described. SQL Server
            // reports each column's declared type, and date or decimal columns arrive here as one
            // of these instead.
            if (s || (b && (l || d))) k = maxLen > 4000 ? 'M' : 'S';
            else if (b) k = 'B';
            else if (d) k = 'F';
            else if (l) k = decl == "bit" && !notBit ? 'T' : big || decl.Contains("bigint") ? 'L' : 'I';
            else if (decl == "bit") k = 'T';
            else if (decl.Contains("int")) k = decl.Contains("bigint") ? 'L' : 'I';
            else if (decl.Contains("real") || decl.Contains("floa") || decl.Contains("doub")) k = 'F';
            else if (decl.Contains("binary") || decl.Contains("image")) k = 'B';
            else k = 'S';
            kind[c] = k;
        }
        w.B(0x81); w.U16(n);
        for (int c = 0; c < n; c++)
        {
            w.I32(0); w.U16(0x0001 | 0x0008);
            switch (kind[c])
            {
                case 'I': w.B(0x26); w.B(4); break;
                case 'L': w.B(0x26); w.B(8); break;
                case 'T': w.B(0x68); w.B(1); break;
                case 'F': w.B(0x6D); w.B(8); break;
                case 'S': w.B(0xE7); w.U16(8000); w.Bytes(Collation); break;
                case 'M': w.B(0xE7); w.U16(0xFFFF); w.Bytes(Collation); break;
                case 'B': w.B(0xA5); w.U16(0xFFFF); break;
            }
            // an expression without an alias has no name on SQL Server (SQLite names it by its text)
            string name = r.GetName(c);
            bool ident = name.Length > 0 && !char.IsDigit(name[0]) && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '$' || ch == '#' || ch == '@' || ch == ' ');
            // A name that begins with a digit or @, or that holds other characters, is sent empty.
            // SQL Server keeps any alias the query gives.
            w.BVar(ident && !name.StartsWith("@") ? name : "");
        }
        foreach (var row in rows)
        {
            w.B(0xD1);
            for (int c = 0; c < n; c++)
            {
                object v = row[c] is DBNull ? null : row[c];
                switch (kind[c])
                {
                    case 'I': if (v == null) w.B(0); else { w.B(4); w.I32((int)(long)v); } break;
                    case 'L': if (v == null) w.B(0); else { w.B(8); w.I64((long)v); } break;
                    case 'T': if (v == null) w.B(0); else { w.B(1); w.B((long)v != 0 ? 1 : 0); } break;
                    case 'F': if (v == null) w.B(0); else { w.B(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); } break;
                    case 'B': w.Plp((byte[])v); break;
                    default:
                        {
                            string s = v is byte[] bb ? "0x" + Convert.ToHexString(bb) : Session.ToStr(v);
                            byte[] sb = s == null ? null : Encoding.Unicode.GetBytes(s);
                            if (kind[c] == 'M') w.Plp(sb);
                            else if (sb == null) w.U16(0xFFFF);
                            else { w.U16(sb.Length); w.Bytes(sb); }
                            break;
                        }
                }
            }
        }
    }
}

// One client connection.
class Conn
{
    readonly TcpClient client;
    readonly NetworkStream ns;
    int packetSize = 4096;
    Session session;
    byte packetId;

    public Conn(TcpClient c) { client = c; ns = c.GetStream(); client.NoDelay = true; }

    public void Serve()
    {
        try
        {
            while (true)
            {
                var msg = ReadMessage(out byte type);
                if (msg == null) break;
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(msg); break;
                    case 0x01: Request(msg, false); break;
                    case 0x03: Request(msg, true); break;
                    case 0x06: { var w = new W(); w.Done(0xFD, 0x20, 0); Send(w); break; }
                    // The transaction manager request begins, commits or rolls back nothing here.
                    // It also returns no transaction descriptor, unlike SQL Server, which
                    // SqlClient uses for BeginTransaction.
                    case 0x0E: { var w = new W(); w.Done(0xFD, 0, 0); Send(w); break; }
                    // Other packet types, such as the bulk load that SQL Server accepts, get error
                    // 50000 here.
                    default: { var w = new W(); w.Error(50000, "Unsupported TDS packet type " + type + "."); w.Done(0xFD, 0x02, 0); Send(w); break; }
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("connection error: " + e); }
        finally { session?.Dispose(); client.Close(); }
    }

    bool reset;

    byte[] ReadMessage(out byte type)
    {
        type = 0;
        reset = false;
        var ms = new MemoryStream();
        var h = new byte[8];
        while (true)
        {
            if (!ReadFull(h, 8)) return null;
            type = h[0];
            if ((h[1] & 0x18) != 0) reset = true;
            int len = h[2] << 8 | h[3];
            var body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return null;
            ms.Write(body, 0, body.Length);
            if ((h[1] & 0x01) != 0) return ms.ToArray();
        }
    }

    bool ReadFull(byte[] b, int n)
    {
        int got = 0;
        while (got < n)
        {
            int k = ns.Read(b, got, n - got);
            if (k <= 0) return false;
            got += k;
        }
        return true;
    }

    void Send(W w)
    {
        var data = w.M.ToArray();
        int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            bool last = off + n >= data.Length;
            var p = new byte[n + 8];
            p[0] = 0x04; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[4] = 0; p[5] = 0x33; p[6] = ++packetId; p[7] = 0;
            Array.Copy(data, off, p, 8, n);
            ns.Write(p, 0, p.Length);
            off += n;
        } while (off < data.Length);
        ns.Flush();
    }

    void PreLogin()
    {
        var w = new W();
        // options: VERSION, ENCRYPTION, INSTOPT, THREADID, MARS
        int[] lens = { 6, 1, 1, 4, 1 };
        int off = 5 * 5 + 1;
        for (int i = 0; i < 5; i++) { w.B(i); w.B(off >> 8); w.B(off); w.B(0); w.B(lens[i]); off += lens[i]; }
        w.B(0xFF);
        // The client's PRELOGIN options are never read and this reply is fixed. SQL Server answers
        // with its real version.
        w.Bytes(new byte[] { 11, 0, 0x0B, 0xB8, 0, 0 }); // version 11.0.3000
        w.B(0x02);                                    // ENCRYPT_NOT_SUP
        w.B(0);                                       // instance ok
        w.I32(Environment.CurrentManagedThreadId);
        w.B(0);                                       // no MARS
        Send(w);
    }

    void Login(byte[] d)
    {
        // Only the TDS version, packet size and database are read from LOGIN7. User name and
        // password are never checked, where SQL Server rejects a bad login with error 18456.
        uint version = BitConverter.ToUInt32(d, 4);
        int reqSize = BitConverter.ToInt32(d, 8);
        string Str(int at) { int o = BitConverter.ToUInt16(d, at), l = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, o, l * 2); }
        string db = Str(68);
        if (string.IsNullOrEmpty(db)) db = "master";
        var w = new W();
        try { session = new Session(Program.DbFile(db)); }
        catch (Exception e)
        {
            w.Error(4060, "Cannot open database \"" + db + "\" requested by the login. " + e.Message, 11);
            w.Done(0xFD, 0x02, 0); Send(w); return;
        }
        w.EnvChange(1, db, "master");
        {   // collation
            var t = new W(); t.B(7); t.B(5); t.Bytes(TdsSink.DefaultCollation); t.B(0);
            w.B(0xE3); w.U16((int)t.M.Length); w.Bytes(t.M.ToArray());
        }
        w.EnvChange(2, "us_english", "");
        {   // LOGINACK
            var t = new W();
            t.B(1);
            t.B((int)(version >> 24)); t.B((int)(version >> 16)); t.B((int)(version >> 8)); t.B((int)version);
            t.BVar("SQLite stand-in");
            t.B(11); t.B(0); t.B(0x0B); t.B(0xB8);
            w.B(0xAD); w.U16((int)t.M.Length); w.Bytes(t.M.ToArray());
        }
        int size = reqSize >= 512 && reqSize <= 32767 ? reqSize : 4096;
        w.EnvChange(4, size.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        w.Done(0xFD, 0, 0);
        Send(w);
        packetSize = size;
    }

    void Request(byte[] d, bool rpc)
    {
        var sink = new TdsSink();
        var w = sink.Out;
        if (session == null) { w.Error(18456, "Login required."); w.Done(0xFD, 0x02, 0); Send(w); return; }
        session.Sink = sink;
        if (reset) session.Reset();
        int p = 0;
        if (d.Length >= 4)
        {
            int hl = BitConverter.ToInt32(d, 0);
            if (hl >= 4 && hl <= d.Length) p = hl;
        }
        if (!rpc)
        {
            string sql = Encoding.Unicode.GetString(d, p, d.Length - p);
            try { session.Batch(sql, new Frame()); w.Done(0xFD, 0, 0); }
            catch (Exception e) when (e is SqlError || e is SqliteException || e is FormatException || e is InvalidCastException || e is OverflowException)
            { w.Error(e is SqlError se ? se.Number : 50000, e.Message); w.Done(0xFD, 0x02, 0); }
            Send(w);
            return;
        }
        sink.InProc = true;
        while (p < d.Length)
        {
            bool ok = RunRpc(d, ref p, w);
            if (!ok) break;
            if (p < d.Length && (d[p] == 0xFF || d[p] == 0x80)) p++;
        }
        Send(w);
    }

    bool RunRpc(byte[] d, ref int p, W w)
    {
        string name;
        int nl = BitConverter.ToUInt16(d, p); p += 2;
        if (nl == 0xFFFF)
        {
            int id = BitConverter.ToUInt16(d, p); p += 2;
            name = id == 10 ? "sp_executesql" : "#" + id;
        }
        else { name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2; }
        p += 2; // option flags
        var ps = new List<(Session.Arg Arg, TI Ti)>();
        bool more;
        try
        {
            while (p < d.Length && d[p] != 0xFF && d[p] != 0x80)
            {
                int l = d[p++];
                string pn = Encoding.Unicode.GetString(d, p, l * 2); p += l * 2;
                byte status = d[p++];
                var ti = TI.Read(d, ref p);
                var v = ti.ReadValue(d, ref p);
                if (pn.Length > 0 && pn[0] != '@') pn = "@" + pn;
                ps.Add((new Session.Arg { Name = pn, Value = v, Output = (status & 1) != 0, Given = (status & 2) == 0 }, ti));
            }
            more = p < d.Length;
            var args = ps.Select(x => x.Arg).ToList();
            long rs = 0;
            string proc = Lexer.Lex(name).LastOrDefault(x => x.K == TK.Word || x.K == TK.Name)?.T ?? name;
            if (name.StartsWith("#")) throw new SqlError("RPC procedure id " + name.Substring(1) + " is not supported by this stand-in.");
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                if (args.Count == 0) throw new SqlError("Procedure expects parameter '@statement', which was not supplied.", 201);
                string stmt = Session.ToStr(args[0].Value);
                int skip = 1;
                string defs = null;
                if (args.Count > 1 && (args[1].Name == "" || args[1].Name == "@" || args[1].Name.Equals("@params", StringComparison.OrdinalIgnoreCase)))
                { defs = Session.ToStr(args[1].Value); skip = 2; }
                foreach (var a in args) if (a.Name == "@") a.Name = "";
                session.ExecuteSql(stmt, defs, args.Skip(skip).ToList(), null);
            }
            else rs = session.CallProc(proc, args, null);
            w.B(0x79); w.I32((int)rs);
            for (int i = 0; i < ps.Count; i++)
            {
                var (a, ti) = ps[i];
                if (!a.Output) continue;
                w.B(0xAC); w.U16(i); w.BVar(a.Name); w.B(1); w.I32(0); w.U16(0x0001);
                w.Bytes(ti.Raw);
                ti.WriteValue(w, a.Result);
            }
            w.Done(0xFE, more ? 0x01 : 0, 0);
            return true;
        }
        catch (Exception e) when (e is SqlError || e is SqliteException || e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        {
            w.Error(e is SqlError se ? se.Number : 50000, e.Message, 16, name);
            w.Done(0xFE, 0x02, 0);
            return false;
        }
    }
}
