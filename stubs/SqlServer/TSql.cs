// The T-SQL side of the stand-in: splits a batch into statements, runs the control flow
// (IF, WHILE, BEGIN/END, variables, procedures, EXEC, sp_executesql) itself, and hands each
// plain statement to SQLite after rewriting the T-SQL-only syntax it uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// Lexer turns the batch text into tokens. Parser groups those tokens into a tree of statement
/// objects. Session walks that tree with one Frame of variables per batch, dynamic EXEC or
/// procedure call. It evaluates each condition and expression by wrapping it in a SELECT on the
/// SQLite connection, and it sends any result rows to the Session's ISink.
/// </summary>
enum TK { Word, Name, Str, Num, Var, Op, Hex }

class Tok
{
    public TK K; public string T; public bool N; public int Pos, End;
    public bool W(string w) => K == TK.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public bool O(string o) => K == TK.Op && T == o;
    public string U => K == TK.Word ? T.ToUpperInvariant() : null;
    public override string ToString() => T;
}

class SqlError : Exception
{
    public int Number;
    public SqlError(string m, int n = 50000) : base(m) { Number = n; }
}

class ReturnEx : Exception { public long Status; public ReturnEx(long s) { Status = s; } }
class LoopEx : Exception { public bool Break; public LoopEx(bool b) { Break = b; } }

static class Lexer
{
    static bool IdStart(char c) => char.IsLetter(c) || c == '_' || c == '#';
    static bool IdPart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || c == '@';

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                while (i < n)
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { i += 2; if (--depth == 0) break; }
                    else i++;
                }
                continue;
            }
            var t = new Tok { Pos = st };
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') { t.N = true; i++; }
                t.K = TK.Str; t.T = Quoted(s, ref i, '\'', '\'');
            }
            else if (c == '[') { t.K = TK.Name; t.T = Quoted(s, ref i, '[', ']'); }
            else if (c == '"') { t.K = TK.Name; t.T = Quoted(s, ref i, '"', '"'); }
            else if (c == '@')
            {
                i++;
                if (i < n && s[i] == '@') i++;
                while (i < n && IdPart(s[i])) i++;
                t.K = TK.Var; t.T = s.Substring(st, i - st);
            }
            else if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2;
                while (i < n && Uri.IsHexDigit(s[i])) i++;
                t.K = TK.Hex; t.T = s.Substring(st + 2, i - st - 2);
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && char.IsDigit(s[i])) i++;
                if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '-' || s[i + 1] == '+') && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                t.K = TK.Num; t.T = s.Substring(st, i - st);
            }
            else if (IdStart(c))
            {
                while (i < n && IdPart(s[i])) i++;
                t.K = TK.Word; t.T = s.Substring(st, i - st);
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two == "<>" || two == "!=" || two == ">=" || two == "<=" || two == "||" || two == "+=" || two == "-=" || two == "!<" || two == "!>")
                { t.T = two; i += 2; }
                else { t.T = c.ToString(); i++; }
                t.K = TK.Op;
            }
            t.End = i;
            r.Add(t);
        }
        return r;
    }

    static string Quoted(string s, ref int i, char open, char close)
    {
        var sb = new StringBuilder();
        i++;
        while (true)
        {
            if (i >= s.Length) throw new SqlError("Unclosed quotation mark after the character string '" + sb + "'.", 105);
            if (s[i] == close)
            {
                if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                i++; return sb.ToString();
            }
            sb.Append(s[i++]);
        }
    }
}

abstract class Stmt { }
class SBlock : Stmt { public List<Stmt> L = new List<Stmt>(); }
class SIf : Stmt { public List<Tok> Cond; public Stmt Then, Else; }
class SWhile : Stmt { public List<Tok> Cond; public Stmt Body; }
class SDeclare : Stmt { public List<(string Name, string Type, List<Tok> Init)> Vars = new List<(string, string, List<Tok>)>(); }
class SSet : Stmt { public string Var; public string Op; public List<Tok> Expr; }
class SReturn : Stmt { public List<Tok> Expr; }
class SExec : Stmt { public List<Tok> Dynamic; public string Proc; public string ProcVar; public string StatusVar; public List<ExecArg> Args = new List<ExecArg>(); }
class ExecArg { public string Name; public List<Tok> Value; public bool Output; }
class SProc : Stmt { public string Name, Params, Body; public bool Create, Alter; }
class SDropProc : Stmt { public List<string> Names = new List<string>(); public bool IfExists; }
class SRaise : Stmt { public List<List<Tok>> Args; }
class SLoop : Stmt { public bool Break; }
class SSql : Stmt { public List<Tok> T; }
class SNop : Stmt { }

class Parser
{
    readonly List<Tok> t; readonly string src; int p;
    Parser(List<Tok> toks, string s) { t = toks; src = s; }

    static readonly HashSet<string> Starts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
        "SELECT","INSERT","UPDATE","DELETE","CREATE","DROP","ALTER","IF","BEGIN","DECLARE","SET","EXEC","EXECUTE",
        "RETURN","WHILE","PRINT","TRUNCATE","COMMIT","ROLLBACK","BREAK","CONTINUE","RAISERROR","THROW","USE","MERGE" };

    public static SBlock Parse(string s)
    {
        var ps = new Parser(Lexer.Lex(s), s);
        var b = new SBlock();
        while (true)
        {
            ps.SkipSemis();
            if (ps.p >= ps.t.Count) break;
            if (ps.Peek.W("END") || ps.Peek.W("ELSE")) throw new SqlError("Incorrect syntax near '" + ps.Peek.T + "'.", 156);
            b.L.Add(ps.Stmt());
        }
        return b;
    }

    Tok Peek => p < t.Count ? t[p] : null;
    Tok At(int k) => p + k < t.Count ? t[p + k] : null;
    void SkipSemis() { while (p < t.Count && t[p].O(";")) p++; }
    bool PeekW(string w) => Peek != null && Peek.W(w);
    bool AtStmtEnd => Peek == null || Peek.O(";") || (Peek.K == TK.Word && (Starts.Contains(Peek.T) || Peek.W("END") || Peek.W("ELSE")));

    Stmt Stmt()
    {
        SkipSemis();
        var k = Peek;
        if (k == null) throw new SqlError("Incorrect syntax near the end of the batch.", 102);
        switch (k.U)
        {
            case "BEGIN":
                if (At(1) != null && (At(1).W("TRAN") || At(1).W("TRANSACTION")))
                {
                    p += 2; if (Peek != null && (Peek.K == TK.Word || Peek.K == TK.Name) && !AtStmtEnd) p++;
                    // BEGIN TRAN becomes a plain SQLite BEGIN and any transaction name is dropped,
                    // so a second BEGIN TRAN goes to SQLite instead of nesting, unlike SQL Server,
                    // where it raises @@TRANCOUNT.
                    return new SSql { T = Lexer.Lex("BEGIN") };
                }
                if (At(1) != null && (At(1).W("TRY") || At(1).W("CATCH"))) throw new SqlError("TRY/CATCH is not supported by this stand-in.");
                {
                    p++;
                    var b = new SBlock();
                    while (true)
                    {
                        SkipSemis();
                        if (Peek == null) throw new SqlError("Incorrect syntax: missing END.", 102);
                        if (PeekW("END")) { p++; break; }
                        b.L.Add(Stmt());
                    }
                    return b;
                }
            case "IF":
                {
                    p++;
                    var s = new SIf { Cond = Until() };
                    s.Then = Stmt();
                    int save = p; SkipSemis();
                    if (PeekW("ELSE")) { p++; s.Else = Stmt(); } else p = save;
                    return s;
                }
            case "WHILE":
                { p++; var s = new SWhile { Cond = Until() }; s.Body = Stmt(); return s; }
            case "BREAK": case "CONTINUE":
                p++; return new SLoop { Break = k.W("BREAK") };
            case "DECLARE":
                {
                    p++;
                    var s = new SDeclare();
                    while (true)
                    {
                        if (Peek == null || Peek.K != TK.Var) throw new SqlError("Incorrect syntax near 'DECLARE'.", 102);
                        string name = Peek.T; p++;
                        if (PeekW("AS")) p++;
                        int ts = p;
                        int depth = 0;
                        while (Peek != null && (depth > 0 || !(Peek.O("=") || Peek.O(",") || AtStmtEnd)))
                        { if (Peek.O("(")) depth++; else if (Peek.O(")")) depth--; p++; }
                        string type = TypeText(ts, p);
                        if (type.StartsWith("TABLE", StringComparison.OrdinalIgnoreCase)) throw new SqlError("Table variables are not supported by this stand-in.");
                        List<Tok> init = null;
                        if (Peek != null && Peek.O("=")) { p++; init = Until(true); }
                        s.Vars.Add((name, type, init));
                        if (Peek != null && Peek.O(",")) { p++; continue; }
                        break;
                    }
                    return s;
                }
            case "SET":
                if (At(1) != null && At(1).K == TK.Var && At(2) != null && (At(2).O("=") || At(2).O("+=") || At(2).O("-=")))
                {
                    var s = new SSet { Var = At(1).T, Op = At(2).T };
                    p += 3; s.Expr = Until(); return s;
                }
                // Only variable assignments with =, += and -= are kept. SET options such as
                // NOCOUNT, and compound forms such as *= or /=, are read and thrown away here,
                // whereas SQL Server applies them.
                p++; Until(); return new SNop();
            case "PRINT": case "USE":
                // PRINT output is discarded and USE does not switch databases; SQL Server acts on
                // both.
                p++; Until(); return new SNop();
            case "RAISERROR": case "THROW":
                {
                    p++;
                    var e = Until();
                    if (e.Count > 0 && e[0].O("(") && e[e.Count - 1].O(")")) e = e.GetRange(1, e.Count - 2);
                    var args = SplitTop(e, 0, e.Count);
                    // THROW keeps only its message, so the error number the script passes is lost
                    // and the SqlError gets 50000, while SQL Server raises THROW with the given
                    // number.
                    if (k.W("THROW") && args.Count >= 2) args = new List<List<Tok>> { args[1], Lexer.Lex("16") };
                    // WITH options after the closing parenthesis are ignored
                    return new SRaise { Args = args };
                }
            case "RETURN":
                { p++; var s = new SReturn(); if (!AtStmtEnd) s.Expr = Until(); return s; }
            case "EXEC": case "EXECUTE":
                return Exec();
            case "CREATE": case "ALTER":
                {
                    int q = 1; bool orAlter = false;
                    if (At(1) != null && At(1).W("OR") && At(2) != null && At(2).W("ALTER")) { q = 3; orAlter = true; }
                    if (At(q) != null && (At(q).W("PROC") || At(q).W("PROCEDURE")))
                    {
                        p += q + 1;
                        var s = new SProc { Name = ObjName(), Create = k.W("CREATE") && !orAlter, Alter = k.W("ALTER") || orAlter };
                        if (Peek != null && Peek.O(";")) { p++; p++; }
                        int ps = p, depth = 0;
                        while (Peek != null && (depth > 0 || !(PeekW("AS") || PeekW("WITH"))))
                        { if (Peek.O("(")) depth++; else if (Peek.O(")")) depth--; p++; }
                        int pe = p;
                        while (Peek != null && !PeekW("AS")) p++;
                        if (Peek == null) throw new SqlError("Incorrect syntax near the end of CREATE PROCEDURE.", 102);
                        s.Params = ps < pe ? src.Substring(t[ps].Pos, t[pe - 1].End - t[ps].Pos) : "";
                        s.Body = src.Substring(t[p].End);
                        p = t.Count;
                        return s;
                    }
                    return Generic();
                }
            case "DROP":
                if (At(1) != null && (At(1).W("PROC") || At(1).W("PROCEDURE")))
                {
                    p += 2;
                    var s = new SDropProc();
                    if (PeekW("IF") && At(1) != null && At(1).W("EXISTS")) { p += 2; s.IfExists = true; }
                    while (true) { s.Names.Add(ObjName()); if (Peek != null && Peek.O(",")) { p++; continue; } break; }
                    return s;
                }
                return Generic();
            default:
                return Generic();
        }
    }

    string TypeText(int a, int b) => a < b ? src.Substring(t[a].Pos, t[b - 1].End - t[a].Pos) : "";

    string ObjName()
    {
        var parts = new List<string>();
        while (Peek != null && (Peek.K == TK.Word || Peek.K == TK.Name))
        {
            parts.Add(Peek.T); p++;
            if (Peek != null && Peek.O(".")) { p++; continue; }
            break;
        }
        if (parts.Count == 0) throw new SqlError("Incorrect syntax: object name expected.", 102);
        return parts[parts.Count - 1];
    }

    Stmt Exec()
    {
        p++;
        var s = new SExec();
        if (Peek != null && Peek.O("("))
        {
            int m = Match(t, p);
            s.Dynamic = t.GetRange(p + 1, m - p - 1);
            p = m + 1;
            return s;
        }
        if (Peek != null && Peek.K == TK.Var && At(1) != null && At(1).O("=")) { s.StatusVar = Peek.T; p += 2; }
        if (Peek != null && Peek.K == TK.Var) { s.ProcVar = Peek.T; p++; }
        else s.Proc = ObjName();
        if (AtStmtEnd) return s;
        var args = Until();
        foreach (var a in SplitTop(args, 0, args.Count))
        {
            var ea = new ExecArg();
            int i = 0;
            if (a.Count > 1 && a[0].K == TK.Var && a[1].O("=")) { ea.Name = a[0].T; i = 2; }
            int e = a.Count;
            if (e > i && (a[e - 1].W("OUTPUT") || a[e - 1].W("OUT"))) { ea.Output = true; e--; }
            ea.Value = a.GetRange(i, e - i);
            s.Args.Add(ea);
        }
        return s;
    }

    // Tokens up to the start of the next statement (depth 0), used for conditions and expressions.
    List<Tok> Until(bool stopAtComma = false)
    {
        int s = p, depth = 0, cases = 0;
        while (Peek != null)
        {
            var k = Peek;
            if (depth == 0)
            {
                if (k.O(";") || (stopAtComma && k.O(","))) break;
                if (k.K == TK.Word)
                {
                    if (k.W("CASE")) cases++;
                    else if (k.W("END")) { if (cases == 0) break; cases--; }
                    else if (cases == 0 && (k.W("ELSE") || Starts.Contains(k.T)) && p > s) break;
                }
            }
            if (k.O("(")) depth++; else if (k.O(")")) depth--;
            p++;
        }
        return t.GetRange(s, p - s);
    }

    // A plain statement: runs until a new statement starts, keeping the continuations that belong to it.
    Stmt Generic()
    {
        int s = p;
        string kind = Peek.U ?? "";
        bool sawValues = false, sawSelect = kind == "SELECT", sawSet = false, sawMain = false;
        if (kind == "CREATE" && At(1) != null && (At(1).W("VIEW") || At(1).W("TRIGGER") || At(1).W("FUNCTION")))
        { p = t.Count; return new SSql { T = t.GetRange(s, p - s) }; }
        p++;
        int depth = 0, cases = 0;
        while (Peek != null)
        {
            var k = Peek;
            var prev = t[p - 1];
            if (depth == 0 && cases == 0)
            {
                if (k.O(";")) break;
                if (k.W("ELSE") || k.W("END")) break;
                if (k.K == TK.Word && Starts.Contains(k.T))
                {
                    bool cont = false;
                    string u = k.U;
                    bool afterSetOp = prev.W("UNION") || prev.W("ALL") || prev.W("EXCEPT") || prev.W("INTERSECT");
                    if (u == "SELECT")
                        cont = afterSetOp || (kind == "INSERT" && !sawValues && !sawSelect) || (kind == "WITH" && !sawMain) || (prev.O("("));
                    else if (u == "SET")
                        cont = (kind == "UPDATE" && !sawSet) || prev.W("DELETE") || prev.W("UPDATE");
                    else if (u == "INSERT" || u == "UPDATE" || u == "DELETE" || u == "MERGE")
                        cont = (kind == "WITH" && !sawMain) || prev.W("ON") || prev.W("FOR") || prev.W("AFTER") || prev.O(",");
                    else if (u == "IF")
                        cont = prev.W("TABLE") || prev.W("VIEW") || prev.W("INDEX") || prev.W("TRIGGER") || prev.W("PROCEDURE") || prev.W("PROC") || prev.W("FUNCTION");
                    else if (u == "DROP" || u == "ALTER")
                        cont = kind == "ALTER";
                    else if (u == "CREATE")
                        cont = false;
                    if (!cont) break;
                    if (u == "SELECT") sawSelect = true;
                    if (u == "SET") sawSet = true;
                    if (u == "SELECT" || u == "INSERT" || u == "UPDATE" || u == "DELETE") sawMain = true;
                }
                if (k.W("VALUES")) sawValues = true;
            }
            if (k.W("CASE")) cases++;
            else if (k.W("END") && cases > 0) cases--;
            if (k.O("(")) depth++; else if (k.O(")")) depth--;
            p++;
        }
        return new SSql { T = t.GetRange(s, p - s) };
    }

    public static int Match(List<Tok> t, int i)
    {
        int d = 0;
        for (int j = i; j < t.Count; j++)
        {
            if (t[j].O("(")) d++;
            else if (t[j].O(")") && --d == 0) return j;
        }
        throw new SqlError("Incorrect syntax: missing ')'.", 102);
    }

    public static List<List<Tok>> SplitTop(List<Tok> t, int a, int b)
    {
        var r = new List<List<Tok>>();
        int d = 0, s = a, cases = 0;
        for (int i = a; i < b; i++)
        {
            if (t[i].O("(")) d++;
            else if (t[i].O(")")) d--;
            else if (t[i].W("CASE")) cases++;
            else if (t[i].W("END") && cases > 0) cases--;
            else if (d == 0 && cases == 0 && t[i].O(",")) { r.Add(t.GetRange(s, i - s)); s = i + 1; }
        }
        if (b > s || r.Count > 0) r.Add(t.GetRange(s, b - s));
        return r;
    }
}

class Var { public string Type; public object Val; }

class Frame
{
    public Dictionary<string, Var> V = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
    public long RowCount;
    public int Depth;
}

interface ISink
{
    void Rows(SqliteDataReader columns, List<object[]> rows);
    void Done(long? count);
}

class NullSink : ISink
{
    public void Rows(SqliteDataReader c, List<object[]> rows) { }
    public void Done(long? count) { }
}

class Session : IDisposable
{
    public SqliteConnection Db;
    public ISink Sink = new NullSink();

    public Session(string file)
    {
        Db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 60 }.ToString());
        Db.Open();
        Db.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
        Db.CreateFunction("__objname", (string n) => ObjName(n));
        Run("PRAGMA busy_timeout = 30000");
        Run("PRAGMA journal_mode = WAL");
        Run("CREATE TABLE IF NOT EXISTS __procedures(name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)");
        Run("CREATE TEMP VIEW IF NOT EXISTS sysobjects AS SELECT rowid AS id, name, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype, 1 AS uid " +
            "FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND name <> '__procedures' " +
            "UNION ALL SELECT rowid + 1000000, name, 'P', 1 FROM main.__procedures");
        Run("CREATE TEMP VIEW IF NOT EXISTS sysusers AS SELECT 1 AS uid, 'dbo' AS name UNION ALL SELECT 0, 'public'");
    }

    public void Dispose() => Db.Dispose();

    // A pooled connection handed to a new user: drop any transaction left open.
    public void Reset()
    {
        try { Run("ROLLBACK"); } catch (SqliteException) { }
    }

    void Run(string sql) { using var c = Db.CreateCommand(); c.CommandText = sql; c.ExecuteNonQuery(); }

    static string ObjName(string n)
    {
        if (n == null) return null;
        var toks = Lexer.Lex(n);
        var last = toks.LastOrDefault(x => x.K == TK.Word || x.K == TK.Name);
        return last?.T;
    }

    // ---- batches and statements ----

    public void Batch(string sql, Frame f)
    {
        var b = Parser.Parse(sql);
        try { Exec(b, f); }
        catch (ReturnEx) { }
        catch (LoopEx) { throw new SqlError("Cannot use a BREAK or CONTINUE statement outside the scope of a WHILE statement.", 135); }
    }

    void Exec(Stmt s, Frame f)
    {
        switch (s)
        {
            case SBlock b: foreach (var x in b.L) Exec(x, f); break;
            case SIf i:
                if (Truth(i.Cond, f)) Exec(i.Then, f);
                else if (i.Else != null) Exec(i.Else, f);
                break;
            case SWhile w:
                while (Truth(w.Cond, f))
                {
                    try { Exec(w.Body, f); }
                    catch (LoopEx e) { if (e.Break) break; }
                }
                break;
            case SLoop l: throw new LoopEx(l.Break);
            case SDeclare d:
                foreach (var v in d.Vars)
                {
                    // Declaring a name already in the frame reuses that variable, keeping its old
                    // type and, without an initializer, its old value. SQL Server instead fails on
                    // a duplicate declaration.
                    if (f.V.TryGetValue(v.Name, out var old)) { if (v.Init != null) old.Val = Coerce(old.Type, Eval(v.Init, f)); continue; }
                    f.V[v.Name] = new Var { Type = v.Type, Val = v.Init == null ? null : Coerce(v.Type, Eval(v.Init, f)) };
                }
                break;
            case SSet st:
                {
                    var v = GetVar(f, st.Var);
                    object val = Eval(st.Expr, f);
                    if (st.Op == "+=") val = IsText(v.Type) ? (object)(ToStr(v.Val) + ToStr(val)) : Scalar("SELECT @a + @b", v.Val, val);
                    else if (st.Op == "-=") val = Scalar("SELECT @a - @b", v.Val, val);
                    // An assignment leaves f.RowCount as it was, whereas in SQL Server a SET
                    // assignment sets @@ROWCOUNT to 1.
                    v.Val = Coerce(v.Type, val);
                    break;
                }
            case SReturn r: throw new ReturnEx(r.Expr == null ? 0 : Convert.ToInt64(Eval(r.Expr, f) ?? 0L, CultureInfo.InvariantCulture));
            case SRaise r:
                {
                    string msg = r.Args.Count > 0 ? ToStr(Eval(r.Args[0], f)) : "";
                    if (r.Args.Count > 3)
                    {   // printf-style arguments: %s and %d
                        var sb = new StringBuilder(); int ai = 3;
                        for (int i = 0; i < msg.Length; i++)
                        {
                            // Only %s, %d and %i are replaced, and width, precision and flag
                            // modifiers are not read; SQL Server's RAISERROR also accepts %u, %o,
                            // %x and those modifiers.
                            if (msg[i] == '%' && i + 1 < msg.Length && ai < r.Args.Count && (msg[i + 1] == 's' || msg[i + 1] == 'd' || msg[i + 1] == 'i'))
                            { sb.Append(ToStr(Eval(r.Args[ai++], f))); i++; }
                            else sb.Append(msg[i]);
                        }
                        msg = sb.ToString();
                    }
                    // Every RAISERROR here aborts with number 50000 whatever its severity, while
                    // SQL Server treats severity 10 or lower as an informational message that does
                    // not stop the batch.
                    throw new SqlError(msg);
                }
            case SExec e: ExecStmt(e, f); break;
            case SProc pr: CreateProc(pr); f.RowCount = 0; Sink.Done(null); break;
            case SDropProc dp:
                foreach (var n in dp.Names)
                {
                    using var c = Db.CreateCommand();
                    c.CommandText = "DELETE FROM __procedures WHERE name = @n";
                    c.Parameters.AddWithValue("@n", n);
                    if (c.ExecuteNonQuery() == 0 && !dp.IfExists)
                        throw new SqlError("Cannot drop the procedure '" + n + "', because it does not exist or you do not have permission.", 3701);
                }
                Sink.Done(null);
                break;
            case SSql q: Sql(q.T, f); break;
            case SNop _: break;
        }
    }

    Var GetVar(Frame f, string name)
    {
        if (!f.V.TryGetValue(name, out var v)) throw new SqlError("Must declare the scalar variable \"" + name + "\".", 137);
        return v;
    }

    bool Truth(List<Tok> cond, Frame f)
    {
        var v = Query("SELECT CASE WHEN " + Rewrite(cond, f, out var used) + " THEN 1 ELSE 0 END", used, f, null);
        return v.Count > 0 && Convert.ToInt64(v[0][0]) == 1;
    }

    object Eval(List<Tok> expr, Frame f)
    {
        if (expr.Count == 1 && expr[0].K == TK.Var && !expr[0].T.StartsWith("@@")) return GetVar(f, expr[0].T).Val;
        var rows = Query("SELECT " + Rewrite(expr, f, out var used), used, f, null);
        return rows.Count > 0 ? Norm(rows[0][0]) : null;
    }

    object Scalar(string sql, object a, object b)
    {
        using var c = Db.CreateCommand();
        c.CommandText = sql;
        c.Parameters.AddWithValue("@a", a ?? DBNull.Value);
        c.Parameters.AddWithValue("@b", b ?? DBNull.Value);
        return Norm(c.ExecuteScalar());
    }

    static object Norm(object o) => o is DBNull ? null : o;

    // Runs SQL, returns the rows; if sink given and the statement returns columns, sends them as a result set.
    List<object[]> Query(string sql, HashSet<string> used, Frame f, Action<SqliteDataReader, List<object[]>> onRows, Action<int> onCount = null)
    {
        using var c = Db.CreateCommand();
        c.CommandText = sql;
        foreach (var n in used)
        {
            var v = GetVar(f, n);
            c.Parameters.AddWithValue("@" + n.Substring(1).ToLowerInvariant(), Bindable(v.Val));
        }
        var rows = new List<object[]>();
        using var r = c.ExecuteReader();
        if (r.FieldCount > 0)
        {
            while (r.Read())
            {
                var row = new object[r.FieldCount];
                r.GetValues(row);
                rows.Add(row);
            }
            onRows?.Invoke(r, rows);
        }
        else onCount?.Invoke(r.RecordsAffected);
        return rows;
    }

    static object Bindable(object v)
    {
        switch (v)
        {
            case null: return DBNull.Value;
            case bool b: return b ? 1L : 0L;
            case decimal d: return d == Math.Floor(d) && Math.Abs(d) < long.MaxValue ? (object)(long)d : (double)d;
            case DateTime dt: return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            case Guid g: return g.ToString().ToUpperInvariant();
            default: return v;
        }
    }

    void Sql(List<Tok> t, Frame f)
    {
        if (t.Count == 0) return;
        string first = t[0].U;
        // SELECT @a = expr, @b = expr ... assigns variables from the last row and returns no result set
        if (first == "SELECT")
        {
            var assigned = new List<string>();
            var rest = new List<Tok> { t[0] };
            int i = 1, depth = 0;
            if (i < t.Count && (t[i].W("DISTINCT") || t[i].W("ALL"))) rest.Add(t[i++]);
            if (i < t.Count && t[i].W("TOP"))
            {
                rest.Add(t[i++]);
                if (i < t.Count && t[i].O("(")) { int m = Parser.Match(t, i); rest.AddRange(t.GetRange(i, m - i + 1)); i = m + 1; }
                else if (i < t.Count) rest.Add(t[i++]);
            }
            bool itemStart = true, stop = false;
            for (; i < t.Count; i++)
            {
                var k = t[i];
                if (depth == 0 && !stop && k.K == TK.Word && (k.W("FROM") || k.W("WHERE") || k.W("GROUP") || k.W("ORDER") || k.W("HAVING") || k.W("UNION") || k.W("INTO"))) stop = true;
                if (!stop && depth == 0 && itemStart && k.K == TK.Var && !k.T.StartsWith("@@") && i + 1 < t.Count && t[i + 1].O("="))
                { assigned.Add(k.T); i++; itemStart = false; continue; }
                itemStart = depth == 0 && k.O(",");
                if (k.O("(")) depth++; else if (k.O(")")) depth--;
                rest.Add(k);
            }
            if (assigned.Count > 0)
            {
                foreach (var a in assigned) GetVar(f, a);
                var rows = Query(Rewrite(rest, f, out var used), used, f, null);
                if (rows.Count > 0)
                {
                    var last = rows[rows.Count - 1];
                    for (int j = 0; j < assigned.Count && j < last.Length; j++)
                    { var v = GetVar(f, assigned[j]); v.Val = Coerce(v.Type, Norm(last[j])); }
                }
                f.RowCount = rows.Count;
                Sink.Done(rows.Count);
                return;
            }
        }
        if (first == "CREATE" && t.Count > 1 && t[1].W("TABLE")) t = CreateTable(t);
        // TRUNCATE TABLE runs as DELETE, so an AUTOINCREMENT column keeps counting from its last
        // value, where SQL Server's TRUNCATE resets the identity to its seed.
        if (first == "TRUNCATE" && t.Count > 1 && t[1].W("TABLE")) t = Lexer.Lex("DELETE FROM").Concat(t.Skip(2)).ToList();
        if (first == "COMMIT" || first == "ROLLBACK")
        {
            // A stray ROLLBACK gets number 3902 here, the same as COMMIT, while SQL Server uses
            // 3903 for it.
            try { Query(first, new HashSet<string>(), f, null); }
            catch (SqliteException) { throw new SqlError("The " + first + " TRANSACTION request has no corresponding BEGIN TRANSACTION.", 3902); }
            Sink.Done(null);
            return;
        }
        string sql = Rewrite(t, f, out var used2);
        bool dml = first == "INSERT" || first == "UPDATE" || first == "DELETE" || first == "WITH" || first == "MERGE";
        bool gotRows = false;
        var result = Query(sql, used2, f, (r, rows) => { gotRows = true; Sink.Rows(r, rows); }, n => f.RowCount = dml ? n : 0);
        if (gotRows) { f.RowCount = result.Count; Sink.Done(result.Count); }
        else Sink.Done(dml ? f.RowCount : (long?)null);
    }

    // CREATE TABLE: identity columns become INTEGER PRIMARY KEY AUTOINCREMENT; CLUSTERED and ON [PRIMARY] go.
    List<Tok> CreateTable(List<Tok> t)
    {
        int open = t.FindIndex(x => x.O("("));
        if (open < 0) return t;
        int close = Parser.Match(t, open);
        var defs = Parser.SplitTop(t, open + 1, close);
        string identCol = null;
        var outDefs = new List<List<Tok>>();
        foreach (var d in defs)
        {
            int id = d.FindIndex(x => x.W("IDENTITY"));
            if (id >= 0 && d.Count > 0)
            {
                identCol = d[0].T;
                var nd = new List<Tok> { d[0] };
                // The seed and increment of IDENTITY(seed, increment) are discarded, so
                // IDENTITY(100, 5) still yields 1, 2, 3 from SQLite's AUTOINCREMENT sequence
                // instead of 100, 105, 110.
                nd.AddRange(Lexer.Lex("INTEGER PRIMARY KEY AUTOINCREMENT"));
                outDefs.Add(nd);
                continue;
            }
            outDefs.Add(d);
        }
        var res = t.GetRange(0, open + 1);
        bool firstDef = true;
        foreach (var d in outDefs)
        {
            var dd = d.Where(x => !x.W("CLUSTERED") && !x.W("NONCLUSTERED")).ToList();
            int pk = dd.FindIndex(x => x.W("PRIMARY"));
            bool tableConstraint = dd.Count > 0 && (dd[0].W("CONSTRAINT") || dd[0].W("PRIMARY"));
            // When an identity column exists, any table-level PRIMARY KEY constraint is removed,
            // so the identity column becomes the key even where SQL Server's definition put the
            // key on other columns.
            if (identCol != null && tableConstraint && pk >= 0) continue;
            if (tableConstraint)
            {   // WITH (...) and ON [PRIMARY] inside a constraint
                int w = dd.FindIndex(x => x.W("WITH") || x.W("ON"));
                if (w > 0 && !(dd[w].W("ON") && w + 1 < dd.Count && (dd[w + 1].W("DELETE") || dd[w + 1].W("UPDATE")))) dd = dd.GetRange(0, w);
            }
            if (!firstDef) res.Add(new Tok { K = TK.Op, T = "," });
            res.AddRange(dd);
            firstDef = false;
        }
        res.Add(t[close]);
        return res;
    }

    // ---- procedures ----

    void CreateProc(SProc p)
    {
        using var c = Db.CreateCommand();
        if (p.Create)
        {
            c.CommandText = "SELECT count(*) FROM __procedures WHERE name = @n";
            c.Parameters.AddWithValue("@n", p.Name);
            // The existing-name check covers only stored procedures, so a procedure may share a
            // name with a table or view, which SQL Server rejects with 2714.
            if (Convert.ToInt64(c.ExecuteScalar()) > 0) throw new SqlError("There is already an object named '" + p.Name + "' in the database.", 2714);
            c.Parameters.Clear();
        }
        c.CommandText = "INSERT OR REPLACE INTO __procedures(name, params, body) VALUES (@n, @p, @b)";
        c.Parameters.AddWithValue("@n", p.Name);
        c.Parameters.AddWithValue("@p", p.Params);
        c.Parameters.AddWithValue("@b", p.Body);
        c.ExecuteNonQuery();
    }

    class PDef { public string Name, Type; public List<Tok> Default; public bool Output; }

    static List<PDef> ParseParams(string text)
    {
        var t = Lexer.Lex(text ?? "");
        if (t.Count > 1 && t[0].O("(") && Parser.Match(t, 0) == t.Count - 1) t = t.GetRange(1, t.Count - 2);
        var r = new List<PDef>();
        foreach (var d in Parser.SplitTop(t, 0, t.Count))
        {
            if (d.Count == 0) continue;
            if (d[0].K != TK.Var) throw new SqlError("Incorrect syntax in parameter list near '" + d[0].T + "'.", 102);
            var pd = new PDef { Name = d[0].T };
            int i = 1;
            if (i < d.Count && d[i].W("AS")) i++;
            int ts = i, depth = 0;
            while (i < d.Count && (depth > 0 || !(d[i].O("=") || d[i].W("OUTPUT") || d[i].W("OUT") || d[i].W("READONLY") || d[i].W("VARYING"))))
            { if (d[i].O("(")) depth++; else if (d[i].O(")")) depth--; i++; }
            pd.Type = string.Join(" ", d.Skip(ts).Take(i - ts).Select(x => x.T));
            if (i < d.Count && d[i].O("="))
            {
                i++; int ds = i;
                while (i < d.Count && !(d[i].W("OUTPUT") || d[i].W("OUT") || d[i].W("READONLY"))) i++;
                pd.Default = d.GetRange(ds, i - ds);
            }
            for (; i < d.Count; i++) if (d[i].W("OUTPUT") || d[i].W("OUT")) pd.Output = true;
            r.Add(pd);
        }
        return r;
    }

    public class Arg { public string Name; public object Value; public bool Output; public bool Given = true; public object Result; }

    // Calls a stored procedure; output arguments get their final values in Arg.Result.
    public long CallProc(string name, List<Arg> args, Frame caller)
    {
        string ps, body;
        using (var c = Db.CreateCommand())
        {
            c.CommandText = "SELECT params, body FROM __procedures WHERE name = @n";
            c.Parameters.AddWithValue("@n", name);
            using var r = c.ExecuteReader();
            if (!r.Read()) throw new SqlError("Could not find stored procedure '" + name + "'.", 2812);
            ps = r.IsDBNull(0) ? "" : r.GetString(0); body = r.GetString(1);
        }
        var defs = ParseParams(ps);
        var nf = new Frame { Depth = (caller?.Depth ?? 0) + 1 };
        if (nf.Depth > 32) throw new SqlError("Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).", 217);
        Bind(defs, args, nf, name);
        long status = 0;
        try { Exec(Parser.Parse(body), nf); }
        catch (ReturnEx e) { status = e.Status; }
        catch (LoopEx) { throw new SqlError("Cannot use a BREAK or CONTINUE statement outside the scope of a WHILE statement.", 135); }
        CopyOut(defs, args, nf);
        if (caller != null) caller.RowCount = nf.RowCount;
        return status;
    }

    void Bind(List<PDef> defs, List<Arg> args, Frame nf, string proc)
    {
        int pos = 0;
        var matched = new Dictionary<PDef, Arg>();
        foreach (var a in args)
        {
            PDef d;
            if (string.IsNullOrEmpty(a.Name)) { if (pos >= defs.Count) throw new SqlError("Procedure or function " + proc + " has too many arguments specified.", 8144); d = defs[pos++]; }
            else
            {
                d = defs.FirstOrDefault(x => string.Equals(x.Name, a.Name, StringComparison.OrdinalIgnoreCase));
                if (d == null) throw new SqlError("'" + a.Name + "' is not a parameter for procedure " + proc + ".", 8145);
            }
            matched[d] = a;
        }
        foreach (var d in defs)
        {
            object val;
            if (matched.TryGetValue(d, out var a) && a.Given) val = a.Value;
            else if (d.Default != null) val = Eval(d.Default, nf);
            else if (matched.ContainsKey(d) && d.Output) val = null;
            else throw new SqlError("Procedure or function '" + proc + "' expects parameter '" + d.Name + "', which was not supplied.", 201);
            nf.V[d.Name] = new Var { Type = d.Type, Val = Coerce(d.Type, val) };
        }
    }

    static void CopyOut(List<PDef> defs, List<Arg> args, Frame nf)
    {
        int pos = 0;
        foreach (var a in args)
        {
            PDef d = string.IsNullOrEmpty(a.Name) ? defs[pos++] : defs.First(x => string.Equals(x.Name, a.Name, StringComparison.OrdinalIgnoreCase));
            if (a.Output) a.Result = nf.V[d.Name].Val;
        }
    }

    // sp_executesql: statement, parameter definitions, arguments.
    public void ExecuteSql(string stmt, string paramDefs, List<Arg> args, Frame caller)
    {
        var defs = ParseParams(paramDefs);
        var nf = new Frame { Depth = (caller?.Depth ?? 0) + 1 };
        Bind(defs, args, nf, "sp_executesql");
        Batch(stmt ?? "", nf);
        CopyOut(defs, args, nf);
        if (caller != null) caller.RowCount = nf.RowCount;
    }

    void ExecStmt(SExec e, Frame f)
    {
        if (e.Dynamic != null)
        {
            string sql = ToStr(Eval(e.Dynamic, f));
            var nf = new Frame { Depth = f.Depth + 1 };
            Batch(sql ?? "", nf);
            f.RowCount = nf.RowCount;
            return;
        }
        string name = e.Proc ?? ObjName(ToStr(GetVar(f, e.ProcVar).Val));
        var args = new List<Arg>();
        var outVars = new List<(Arg, string)>();
        foreach (var a in e.Args)
        {
            var arg = new Arg { Name = a.Name, Output = a.Output };
            if (a.Value.Count == 1 && a.Value[0].W("DEFAULT")) arg.Given = false;
            else if (a.Value.Count == 1 && a.Value[0].K == TK.Word) arg.Value = a.Value[0].T; // bare word is a string in EXEC
            else arg.Value = Eval(a.Value, f);
            if (a.Output)
            {
                if (a.Value.Count != 1 || a.Value[0].K != TK.Var) throw new SqlError("The formal parameter was declared as OUTPUT but the actual parameter is not a variable.", 179);
                outVars.Add((arg, a.Value[0].T));
            }
            args.Add(arg);
        }
        long status = 0;
        if (string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            if (args.Count == 0) throw new SqlError("Procedure expects parameter '@statement', which was not supplied.", 201);
            string stmt = ToStr(args[0].Value);
            string defs = args.Count > 1 && string.IsNullOrEmpty(args[1].Name) ? ToStr(args[1].Value) : (args.Count > 1 && string.Equals(args[1].Name, "@params", StringComparison.OrdinalIgnoreCase) ? ToStr(args[1].Value) : null);
            var rest = args.Skip(defs != null ? 2 : 1).ToList();
            ExecuteSql(stmt, defs, rest, f);
        }
        else status = CallProc(name, args, f);
        foreach (var (arg, v) in outVars) { var vv = GetVar(f, v); vv.Val = Coerce(vv.Type, arg.Result); }
        if (e.StatusVar != null) GetVar(f, e.StatusVar).Val = status;
    }

    // ---- values ----

    static string BaseType(string type)
    {
        if (string.IsNullOrEmpty(type)) return "";
        var t = Lexer.Lex(type);
        var w = t.FirstOrDefault(x => x.K == TK.Word || x.K == TK.Name);
        return w == null ? "" : w.T.ToLowerInvariant();
    }

    static bool IsText(string type)
    {
        string b = BaseType(type);
        return b.Contains("char") || b == "text" || b == "ntext" || b == "sysname" || b == "xml" || b == "uniqueidentifier" || b.StartsWith("date") || b == "time" || b == "smalldatetime";
    }

    public static string ToStr(object v)
    {
        switch (v)
        {
            case null: return null;
            case string s: return s;
            case double d: return d.ToString("R", CultureInfo.InvariantCulture);
            case byte[] b: return Encoding.Unicode.GetString(b);
            case IFormattable x: return x.ToString(null, CultureInfo.InvariantCulture);
            default: return v.ToString();
        }
    }

    public static object Coerce(string type, object v)
    {
        if (v == null || v is DBNull) return null;
        string b = BaseType(type);
        try
        {
            switch (b)
            {
                // All four integer types become long with no range check, so a tinyint of 300 or
                // an int past 2147483647 is kept, where SQL Server raises an overflow error.
                case "int": case "bigint": case "smallint": case "tinyint":
                    if (v is long) return v;
                    if (v is double d) return (long)Math.Truncate(d);
                    // A string such as '1.5' is truncated to 1 through double.Parse, while SQL
                    // Server's conversion of '1.5' to int fails with error 245.
                    if (v is string s) { s = s.Trim(); if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l; return (long)Math.Truncate(double.Parse(s, CultureInfo.InvariantCulture)); }
                    return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case "bit":
                    if (v is string bs) { bs = bs.Trim(); if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L; if (bs.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L; }
                    return Convert.ToDouble(v is string ? double.Parse((string)v, CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture) != 0 ? 1L : 0L;
                // Decimal, numeric and money values are held as double with no precision or scale.
                // DECLARE @m decimal(5,2) = 1.005 therefore keeps 1.005 here, while SQL Server
                // rounds it to 1.01.
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    if (v is long || v is double) return v;
                    if (v is string ns) return double.Parse(ns.Trim(), CultureInfo.InvariantCulture);
                    return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case "binary": case "varbinary": case "image":
                    if (v is byte[]) return v;
                    // Strings become UTF-16 bytes even for varchar types, whereas SQL Server
                    // converts a varchar value to its single-byte code-page bytes, for example 3
                    // bytes for 'abc' rather than 6.
                    if (v is string bt) return Encoding.Unicode.GetBytes(bt);
                    return v;
                default:
                    // Date and time types stay as the unchecked text they were given, while SQL
                    // Server validates the value and stores it as a date.
                    if (IsText(type)) return ToStr(v);
                    return v;
            }
        }
        catch (FormatException)
        {
            throw new SqlError("Conversion failed when converting the value '" + ToStr(v) + "' to data type " + b + ".", 245);
        }
    }

    // ---- rewriting T-SQL tokens into SQLite text ----

    public string Rewrite(List<Tok> t, Frame f, out HashSet<string> used)
    {
        used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var sb = new StringBuilder();
        RW(t, 0, t.Count, f, used, sb);
        return sb.ToString();
    }

    static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "NOLOCK", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "READUNCOMMITTED", "READCOMMITTED", "PAGLOCK", "XLOCK", "NOWAIT" };
    static readonly HashSet<string> TypeWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "varchar", "nvarchar", "varbinary", "char", "nchar", "binary" };

    void RW(List<Tok> t, int a, int b, Frame f, HashSet<string> used, StringBuilder sb)
    {
        string limit = null;
        for (int i = a; i < b; i++)
        {
            var k = t[i];
            var next = i + 1 < b ? t[i + 1] : null;
            // dbo. prefix
            if ((k.K == TK.Word || k.K == TK.Name) && k.T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && next != null && next.O(".") && i + 2 < b && (t[i + 2].K == TK.Word || t[i + 2].K == TK.Name))
            { i++; continue; }
            if (k.O("("))
            {
                int m = Parser.Match(t, i);
                // (max) after a type name
                if (m == i + 2 && t[i + 1].W("max") && i > a && TypeWords.Contains(t[i - 1].T)) { i = m; continue; }
                sb.Append('(');
                RW(t, i + 1, m, f, used, sb);
                sb.Append(") ");
                i = m;
                continue;
            }
            // Table hints such as WITH (NOLOCK) are removed and have no effect on locking; only
            // SQLite's own transaction locking applies.
            if (k.W("WITH") && next != null && next.O("(") && i + 2 < b && Hints.Contains(t[i + 2].T)) { i = Parser.Match(t, i + 1); continue; }
            if (k.W("CLUSTERED") || k.W("NONCLUSTERED")) continue;
            if (k.W("SELECT") && next != null)
            {
                int j = i + 1;
                if (t[j].W("DISTINCT") || t[j].W("ALL")) j++;
                if (j < b && t[j].W("TOP"))
                {
                    var lsb = new StringBuilder();
                    int e;
                    if (j + 1 < b && t[j + 1].O("(")) { e = Parser.Match(t, j + 1); RW(t, j + 2, e, f, used, lsb); }
                    else { e = j + 1; RW(t, j + 1, j + 2, f, used, lsb); }
                    if (e + 1 < b && t[e + 1].W("PERCENT")) throw new SqlError("TOP ... PERCENT is not supported by this stand-in.");
                    limit = lsb.ToString();
                    sb.Append("SELECT ");
                    if (j > i + 1) sb.Append(t[i + 1].T).Append(' ');
                    i = e;
                    continue;
                }
            }
            if ((k.W("UNION") || k.W("EXCEPT") || k.W("INTERSECT")) && limit != null)
            { sb.Append("LIMIT ").Append(limit).Append(' '); limit = null; }
            if (k.K == TK.Word && next != null && next.O("(") && Func(t, i, b, f, used, sb, out int end)) { i = end; continue; }
            // + becomes concatenation only when a neighbouring token is a string literal or a text
            // variable. Two text columns joined with + stay an addition, which SQLite evaluates
            // numerically, counting non-numeric text as 0, unlike SQL Server's string
            // concatenation.
            if (k.O("+") && i > a && (IsStringy(t, i - 1, a, f) || IsStringy(t, i + 1, a, f)))
            { sb.Append("|| "); continue; }
            Emit(k, f, used, sb);
        }
        if (limit != null) sb.Append("LIMIT ").Append(limit).Append(' ');
    }

    bool IsStringy(List<Tok> t, int i, int a, Frame f)
    {
        if (i < a || i >= t.Count) return false;
        var k = t[i];
        if (k.K == TK.Str) return true;
        if (k.K == TK.Var && !k.T.StartsWith("@@") && f.V.TryGetValue(k.T, out var v)) return IsText(v.Type) || (v.Type == null && v.Val is string);
        return false;
    }

    void Emit(Tok k, Frame f, HashSet<string> used, StringBuilder sb)
    {
        switch (k.K)
        {
            case TK.Str: sb.Append('\'').Append(k.T.Replace("'", "''")).Append("' "); break;
            case TK.Name: sb.Append('"').Append(k.T.Replace("\"", "\"\"")).Append("\" "); break;
            case TK.Hex: sb.Append("X'").Append(k.T.Length % 2 == 1 ? "0" + k.T : k.T).Append("' "); break;
            case TK.Var:
                if (k.T.StartsWith("@@"))
                {
                    switch (k.T.ToUpperInvariant())
                    {
                        case "@@IDENTITY": sb.Append("last_insert_rowid() "); break;
                        case "@@ROWCOUNT": sb.Append(f.RowCount).Append(' '); break;
                        // These are always 0 here, while SQL Server reports the last statement's
                        // error number and the count of open transactions.
                        case "@@ERROR": case "@@TRANCOUNT": sb.Append("0 "); break;
                        case "@@SPID": sb.Append("1 "); break;
                        case "@@VERSION": sb.Append("'SQL stand-in on SQLite " + Db.ServerVersion + "' "); break;
                        default: throw new SqlError("Unsupported global variable " + k.T + ".");
                    }
                    break;
                }
                GetVar(f, k.T);
                used.Add(k.T);
                sb.Append('@').Append(k.T.Substring(1).ToLowerInvariant()).Append(' ');
                break;
            default:
                if (k.W("CURRENT_TIMESTAMP")) { sb.Append("strftime('%Y-%m-%d %H:%M:%f','now','localtime') "); break; }
                sb.Append(k.T).Append(' ');
                break;
        }
    }

    string Sub(List<Tok> t, Frame f, HashSet<string> used)
    {
        var sb = new StringBuilder();
        RW(t, 0, t.Count, f, used, sb);
        return sb.ToString();
    }

    static string SqliteType(string type)
    {
        string b = BaseType(type);
        if (b.Contains("int") || b == "bit") return "INTEGER";
        if (b == "float" || b == "real") return "REAL";
        if (b == "decimal" || b == "numeric" || b == "money" || b == "smallmoney") return "NUMERIC";
        if (b.Contains("binary") || b == "image") return "BLOB";
        return "TEXT";
    }

    // Function calls that SQLite spells differently. Returns false to leave the call as written.
    bool Func(List<Tok> t, int i, int b, Frame f, HashSet<string> used, StringBuilder sb, out int end)
    {
        end = Parser.Match(t, i + 1);
        string name = t[i].T.ToLowerInvariant();
        if (i > 0 && t[i - 1].O(".")) return false;
        var args = Parser.SplitTop(t, i + 2, end);
        string A(int n) => n < args.Count ? Sub(args[n], f, used) : "NULL";
        switch (name)
        {
            case "isnull": sb.Append("ifnull(").Append(A(0)).Append(", ").Append(A(1)).Append(") "); return true;
            case "len": sb.Append("length(rtrim(").Append(A(0)).Append(")) "); return true;
            // The count is in bytes of SQLite's text encoding, UTF-8 by default. A 3-character
            // ASCII nvarchar value gives 3 here but 6 in SQL Server.
            case "datalength": sb.Append("length(CAST(").Append(A(0)).Append(" AS BLOB)) "); return true;
            // The current time comes back as text such as 'YYYY-MM-DD HH:MM:SS.SSS', not as SQL
            // Server's datetime type.
            case "getdate": case "sysdatetime": sb.Append("strftime('%Y-%m-%d %H:%M:%f','now','localtime') "); return true;
            case "getutcdate": case "sysutcdatetime": sb.Append("strftime('%Y-%m-%d %H:%M:%f','now') "); return true;
            // Both functions give the connection's last inserted rowid. IDENT_CURRENT's table
            // argument is ignored, and SCOPE_IDENTITY gives 0 rather than SQL Server's NULL when
            // nothing has been inserted.
            case "scope_identity": case "ident_current": sb.Append("last_insert_rowid() "); return true;
            case "ceiling": sb.Append("CAST(ceiling(").Append(A(0)).Append(") AS INTEGER) "); return true;
            // OBJECT_ID ignores any object-type argument and strips schema and database prefixes.
            // It finds only the tables, views and procedures listed in the sysobjects view, whose
            // ids are rowids rather than SQL Server object ids.
            case "object_id": sb.Append("(SELECT id FROM sysobjects WHERE name = __objname(").Append(A(0)).Append(") COLLATE NOCASE) "); return true;
            case "objectproperty":
                {
                    string prop = args.Count > 1 && args[1].Count == 1 && args[1][0].K == TK.Str ? args[1][0].T.ToLowerInvariant() : "";
                    string x = prop == "isusertable" || prop == "istable" ? "U" : prop == "isprocedure" ? "P" : prop == "isview" ? "V" : "";
                    sb.Append("(SELECT CASE WHEN xtype = '").Append(x).Append("' THEN 1 ELSE 0 END FROM sysobjects WHERE id = (").Append(A(0)).Append(")) ");
                    return true;
                }
            case "charindex":
                if (args.Count > 2)
                    sb.Append("(CASE WHEN instr(substr(").Append(A(1)).Append(", ").Append(A(2)).Append("), ").Append(A(0)).Append(") > 0 THEN instr(substr(").Append(A(1)).Append(", ").Append(A(2)).Append("), ").Append(A(0)).Append(") + (").Append(A(2)).Append(") - 1 ELSE 0 END) ");
                else sb.Append("instr(").Append(A(1)).Append(", ").Append(A(0)).Append(") ");
                return true;
            case "left": sb.Append("substr(").Append(A(0)).Append(", 1, ").Append(A(1)).Append(") "); return true;
            case "right": sb.Append("substr(").Append(A(0)).Append(", -(").Append(A(1)).Append(")) "); return true;
            case "year": sb.Append("CAST(strftime('%Y', ").Append(A(0)).Append(") AS INTEGER) "); return true;
            case "month": sb.Append("CAST(strftime('%m', ").Append(A(0)).Append(") AS INTEGER) "); return true;
            case "day": sb.Append("CAST(strftime('%d', ").Append(A(0)).Append(") AS INTEGER) "); return true;
            // Only styles 23, 108 and 112 change the text. Any other style, such as 101, is a
            // plain cast here, where SQL Server formats the date in that style.
            case "convert":
                {
                    string type = string.Join(" ", args[0].Select(x => x.T));
                    string st = SqliteType(type);
                    if (st == "TEXT" && args.Count > 2 && BaseType(type).Contains("char"))
                    {   // date styles: 23/120/121 are ISO text already; 112 is yyyymmdd
                        string style = args[2].Count == 1 ? args[2][0].T : "";
                        if (style == "23") { sb.Append("substr(").Append(A(1)).Append(", 1, 10) "); return true; }
                        if (style == "112") { sb.Append("strftime('%Y%m%d', ").Append(A(1)).Append(") "); return true; }
                        if (style == "108") { sb.Append("strftime('%H:%M:%S', ").Append(A(1)).Append(") "); return true; }
                    }
                    // A length such as the 3 in varchar(3) is dropped, so nothing is truncated. A
                    // non-numeric string cast to INTEGER gives 0 in SQLite, where SQL Server
                    // raises conversion error 245.
                    sb.Append("CAST(").Append(A(1)).Append(" AS ").Append(st).Append(") ");
                    return true;
                }
            case "cast":
                {
                    int asAt = -1, d = 0;
                    for (int j = i + 2; j < end; j++)
                    {
                        if (t[j].O("(")) d++; else if (t[j].O(")")) d--;
                        else if (d == 0 && t[j].W("AS")) asAt = j;
                    }
                    if (asAt < 0) return false;
                    sb.Append("CAST(");
                    RW(t, i + 2, asAt, f, used, sb);
                    // As with CONVERT, lengths are dropped and date types map to TEXT, so a cast
                    // to datetime returns the text without checking it.
                    sb.Append(" AS ").Append(SqliteType(string.Join(" ", t.Skip(asAt + 1).Take(end - asAt - 1).Select(x => x.T)))).Append(") ");
                    return true;
                }
            default: return false;
        }
    }
}
