// Stand-in for SQL Server, used only for development and tests (no SQL Server runs here).
// This file turns the T-SQL the program sends into SQLite SQL: a small lexer, a statement splitter,
// and rewrites of only what SQLite lacks (TOP, dbo., NOLOCK, IDENTITY, T-SQL functions, ...).
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Lex turns a batch into tokens, SplitStatements cuts the tokens into statements, and Rewrite,
/// CreateTable or CreateIndex turn each statement into SQLite SQL. Rewrite calls itself on the TOP,
/// OFFSET and FETCH expressions it lifts out. It keeps the LIMIT for each parenthesis depth in a
/// dictionary and emits it at the matching ")" or at the end. Literal and ObjectName read EXEC
/// arguments and object names.
/// </summary>
enum K { Word, Ident, Str, Num, Param, Var, Op }

sealed record Tok(K Kind, string Text)
{
    public bool Is(string word) => Kind == K.Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => Kind == K.Op && Text == op;
    public string U => Text.ToUpperInvariant();
    /// <summary>The identifier without its quotes ("a" or a bracketed [a] both give a).</summary>
    public string Name => Kind == K.Ident ? Text[1..^1].Replace("\"\"", "\"") : Text;
    public override string ToString() => Text;
}

static class SqlRewriter
{
    static readonly Tok End = new(K.Op, "");
    static readonly string[] TwoCharOps = { "<=", ">=", "<>", "!=", "!<", "!>", "||", "==" };
    static readonly HashSet<string> StatementStarts = new(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "SET", "DECLARE", "BEGIN", "COMMIT",
          "ROLLBACK", "CREATE", "ALTER", "DROP", "PRINT", "USE", "IF", "SAVE" };
    static readonly HashSet<string> DateFunctions = new(StringComparer.OrdinalIgnoreCase) { "DATEADD", "DATEDIFF", "DATEPART", "DATENAME" };
    static readonly HashSet<string> CharTypes = new(StringComparer.OrdinalIgnoreCase) { "NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "NTEXT", "TEXT" };
    const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
    const string UtcNow = "strftime('%Y-%m-%d %H:%M:%f','now')";

    public static Tok W(string text) => new(K.Word, text);
    public static Tok S(string value) => new(K.Str, "'" + value.Replace("'", "''") + "'");
    public static Tok At(List<Tok> t, int i) => i < t.Count ? t[i] : End;
    public static string Join(IEnumerable<Tok> toks) => string.Join(" ", toks.Select(t => t.Text));

    /// <summary>Splits a script on lines holding only GO (schema files; harmless elsewhere).</summary>
    public static IEnumerable<string> SplitGo(string script)
    {
        var sb = new StringBuilder();
        foreach (var line in script.Split('\n'))
        {
            if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase)) { yield return sb.ToString(); sb.Clear(); }
            else sb.Append(line).Append('\n');
        }
        yield return sb.ToString();
    }

    public static List<Tok> Lex(string s)
    {
        var list = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            char d = i + 1 < n ? s[i + 1] : '\0';
            int start = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && d == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            if ((c == 'N' || c == 'n') && d == '\'') { start = ++i; c = '\''; }          // N'..' is just '..'
            if (c == '\'') { i = EndQuoted(s, i, '\''); list.Add(new(K.Str, s[start..i])); continue; }
            if (c == '"') { i = EndQuoted(s, i, '"'); list.Add(new(K.Ident, s[start..i])); continue; }
            if (c == '[')
            {
                i = EndQuoted(s, i, ']');
                var name = s[(start + 1)..Math.Max(start + 1, i - 1)].Replace("]]", "]");
                list.Add(new(K.Ident, "\"" + name.Replace("\"", "\"\"") + "\""));
                continue;
            }
            if (c == '0' && (d == 'x' || d == 'X'))
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                list.Add(new(K.Str, "X'" + s[(start + 2)..i] + "'"));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] is '+' or '-'))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                list.Add(new(K.Num, s[start..i]));
                continue;
            }
            if (c == '@')
            {
                bool sys = d == '@';
                i += sys ? 2 : 1;
                while (i < n && IsWordChar(s[i])) i++;
                list.Add(sys ? new(K.Var, s[start..i].ToUpperInvariant()) : new(K.Param, s[start..i].ToLowerInvariant()));
                continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && IsWordChar(s[i])) i++;
                list.Add(new(K.Word, s[start..i]));
                continue;
            }
            var two = i + 1 < n ? s.Substring(i, 2) : "";
            if (TwoCharOps.Contains(two)) { list.Add(new(K.Op, two)); i += 2; continue; }
            list.Add(new(K.Op, c.ToString()));
            i++;
        }
        return list;
    }

    static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '$' or '#';

    /// <summary>From the opening quote at i, returns the index after the closing one (a doubled one is an escape).</summary>
    static int EndQuoted(string s, int i, char close)
    {
        for (i++; i < s.Length; i++)
            if (s[i] == close) { if (i + 1 < s.Length && s[i + 1] == close) i++; else return i + 1; }
        return s.Length;
    }

    /// <summary>Index of the ")" matching the "(" at index open (or the last index).</summary>
    public static int Match(List<Tok> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) depth++;
            else if (t[i].IsOp(")") && --depth == 0) return i;
        }
        return t.Count - 1;
    }

    /// <summary>Splits tokens on commas outside parentheses.</summary>
    public static List<List<Tok>> SplitCommas(List<Tok> t)
    {
        var res = new List<List<Tok>> { new() };
        int depth = 0;
        foreach (var x in t)
        {
            if (x.IsOp("(")) depth++; else if (x.IsOp(")")) depth--;
            if (depth == 0 && x.IsOp(",")) res.Add(new()); else res[^1].Add(x);
        }
        return res.Where(e => e.Count > 0).ToList();
    }

    static bool HasTopLevel(List<Tok> t, params string[] words)
    {
        int depth = 0;
        foreach (var x in t)
        {
            if (x.IsOp("(")) depth++; else if (x.IsOp(")")) depth--;
            else if (depth == 0 && words.Any(x.Is)) return true;
        }
        return false;
    }

    static bool IsProcedureHeader(List<Tok> t)
    {
        int i = t[0].Is("CREATE") && At(t, 1).Is("OR") ? 3 : 1;                  // CREATE OR ALTER PROC
        return (t[0].Is("CREATE") || t[0].Is("ALTER")) && (At(t, i).Is("PROC") || At(t, i).Is("PROCEDURE")
            || At(t, i).Is("FUNCTION") || At(t, i).Is("TRIGGER"));
    }

    /// <summary>
    /// Splits a batch into statements: on ";" and, as T-SQL allows, where a new statement starts without
    /// one (e.g. "SET NOCOUNT ON SELECT ..." or "INSERT ... VALUES (...) SELECT SCOPE_IDENTITY()").
    /// BEGIN/END block markers are dropped; a CREATE PROCEDURE takes the rest of the batch.
    /// </summary>
    public static List<List<Tok>> SplitStatements(List<Tok> toks)
    {
        var res = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0, cases = 0;
        void Flush() { if (cur.Count > 0) res.Add(cur); cur = new(); cases = 0; }
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (cur.Count > 0 && IsProcedureHeader(cur)) { cur.Add(t); continue; }
            if (t.IsOp("(")) depth++; else if (t.IsOp(")")) depth--;
            if (depth == 0)
            {
                if (t.IsOp(";")) { Flush(); continue; }
                if (t.Is("CASE")) cases++;
                else if (t.Is("END") && cases > 0) cases--;
                else if (t.Is("END")) { Flush(); if (At(toks, i + 1).Is("TRAN") || At(toks, i + 1).Is("TRANSACTION")) i++; continue; }
                else if (t.Is("BEGIN") && !(At(toks, i + 1).Is("TRAN") || At(toks, i + 1).Is("TRANSACTION"))) { Flush(); continue; }
                else if (cur.Count > 0 && StartsStatement(cur, t)) Flush();
            }
            cur.Add(t);
        }
        Flush();
        return res;
    }

    static bool StartsStatement(List<Tok> cur, Tok t)
    {
        if (t.Kind != K.Word || !StatementStarts.Contains(t.Text)) return false;
        var first = cur[0];
        var prev = cur[^1];
        if (prev.Is("OR")) return false;                                              // CREATE OR ALTER
        if (t.Is("SELECT"))
        {
            if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) return false;
            if (first.Is("CREATE") || first.Is("ALTER")) return false;               // CREATE VIEW v AS SELECT
            if (first.Is("INSERT")) return HasTopLevel(cur, "VALUES", "SELECT");     // INSERT ... SELECT continues
            if (first.Is("WITH")) return HasTopLevel(cur, "SELECT", "INSERT", "UPDATE", "DELETE");
            return true;
        }
        if (t.Is("SET")) return !(HasTopLevel(cur, "UPDATE") && !HasTopLevel(cur, "SET")) && !first.Is("ALTER");
        if (t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE"))
            return !(first.Is("WITH") && !HasTopLevel(cur, "SELECT", "INSERT", "UPDATE", "DELETE"));
        return true;
    }

    /// <summary>
    /// Rewrites the expression-level T-SQL SQLite lacks: TOP and OFFSET/FETCH to LIMIT, dbo. prefixes,
    /// table hints, SCOPE_IDENTITY()/@@IDENTITY, GETDATE(), ISNULL, CAST/CONVERT, date-part arguments, and
    /// "+" next to a string literal or a string parameter (isText) to "||" (e.g. NHibernate's like ('%'+@p0+'%')).
    /// </summary>
    public static List<Tok> Rewrite(List<Tok> input, Func<Tok, bool> isText = null)
    {
        var s = new List<Tok>(input);
        var o = new List<Tok>();
        var limits = new Dictionary<int, List<Tok>>();
        int depth = 0;
        for (int i = 0; i < s.Count; i++)
        {
            Tok t = s[i], n1 = At(s, i + 1), n2 = At(s, i + 2);
            if ((t.Is("dbo") || t.Text.Equals("\"dbo\"", StringComparison.OrdinalIgnoreCase)) && n1.IsOp(".")) { i++; continue; }
            if (t.Is("WITH") && n1.IsOp("(")) { i = Match(s, i + 1); continue; }     // table/index hints
            if (t.IsOp("(") && (n1.Is("NOLOCK") || n1.Is("READUNCOMMITTED")) && n2.IsOp(")")) { i += 2; continue; }
            if (t.Is("ON") && (n1.Is("PRIMARY") || n1.Text.Equals("\"PRIMARY\"", StringComparison.OrdinalIgnoreCase))) { i++; continue; }
            // Every named collation except NOCASE and BINARY becomes NOCASE. A case-sensitive
            // collation such as Latin1_General_CS_AS therefore compares case-insensitively here,
            // which differs from SQL Server.
            if (t.Is("COLLATE") && n1.Kind is K.Word or K.Ident && !n1.Is("NOCASE") && !n1.Is("BINARY")) { o.Add(t); o.Add(W("NOCASE")); i++; continue; }
            if (t.IsOp("(")) depth++;
            if (t.IsOp(")"))
            {
                if (limits.Remove(depth, out var lim)) { o.Add(W("LIMIT")); o.AddRange(lim); }
                depth--;
            }
            if (t.IsOp("+") && o.Count > 0 && (o[^1].Kind == K.Str || n1.Kind == K.Str || isText?.Invoke(o[^1]) == true || isText?.Invoke(n1) == true))
            {
                o.Add(new(K.Op, "||"));
                continue;
            }
            if (t.Kind == K.Var)
            {
                // These are fixed values: @@SPID, @@SERVERNAME and @@LANGUAGE are constants, and
                // @@TRANCOUNT is always 0 even inside a transaction, where SQL Server counts the
                // open transactions. @@ROWCOUNT maps to SQLite's changes(), which counts only rows
                // changed by the last INSERT, UPDATE or DELETE, while SQL Server's also counts the
                // rows a SELECT returned.
                o.Add(W(t.Text switch
                {
                    "@@IDENTITY" => "last_insert_rowid()",
                    "@@ROWCOUNT" => "changes()",
                    "@@VERSION" => "'Microsoft SQL Server 2019 (SQLite stand-in)'",
                    "@@SPID" => "51",
                    "@@TRANCOUNT" => "0",
                    "@@SERVERNAME" => "'localhost'",
                    "@@LANGUAGE" => "'us_english'",
                    _ => t.Text
                }));
                continue;
            }
            if (t.Kind == K.Word && n1.IsOp("("))
            {
                var f = t.U;
                if (n2.IsOp(")") && f is "GETDATE" or "SYSDATETIME" or "GETUTCDATE" or "SYSUTCDATETIME" or "SCOPE_IDENTITY")
                {
                    // SQL Server returns datetime values here, but this gives text in the form
                    // 'yyyy-mm-dd hh:mm:ss.fff'. It uses local time unless the function name
                    // contains UTC. SYSDATETIME therefore gets millisecond text, not datetime2
                    // precision.
                    o.Add(W(f == "SCOPE_IDENTITY" ? "last_insert_rowid()" : f.Contains("UTC") ? UtcNow : Now));
                    i += 2;
                    continue;
                }
                if (f == "ISNULL") { o.Add(W("IFNULL")); continue; }
                if (f is "LEFT" or "RIGHT") { o.Add(W(f + "_")); continue; }
                if (DateFunctions.Contains(f) && n2.Kind == K.Word) s[i + 2] = S(n2.Text);   // DATEADD(day, ..) -> DATEADD('day', ..)
                if (f is "CONVERT" or "TRY_CONVERT" && n2.Kind != K.Str)
                {
                    int c = i + 2;
                    while (c < s.Count && !s[c].IsOp(",")) c = s[c].IsOp("(") ? Match(s, c) + 1 : c + 1;
                    var type = S(Join(s.GetRange(i + 2, c - i - 2)));
                    s.RemoveRange(i + 2, c - i - 2);
                    s.Insert(i + 2, type);
                    s[i] = W("CONVERT");
                    t = s[i];
                }
                if (f is "CAST" or "TRY_CAST")                                        // CAST(x AS t) -> CONVERT('t', x)
                {
                    int close = Match(s, i + 1), d = 0, asAt = -1;
                    for (int k = i + 1; k < close; k++)
                    {
                        if (s[k].IsOp("(")) d++; else if (s[k].IsOp(")")) d--;
                        else if (d == 1 && s[k].Is("AS")) asAt = k;
                    }
                    if (asAt > 0)
                    {
                        var type = S(Join(s.GetRange(asAt + 1, close - asAt - 1)));
                        var expr = s.GetRange(i + 2, asAt - i - 2);
                        var repl = new List<Tok> { W("CONVERT"), new(K.Op, "("), type, new(K.Op, ",") };
                        repl.AddRange(expr);
                        repl.Add(new(K.Op, ")"));
                        s.RemoveRange(i, close - i + 1);
                        s.InsertRange(i, repl);
                        t = s[i];
                    }
                }
            }
            if (t.Is("DEFAULT") && n1.Kind == K.Word && n2.IsOp("("))               // DEFAULT f() -> DEFAULT (f())
            {
                s.Insert(Match(s, i + 2) + 1, new(K.Op, ")"));
                s.Insert(i + 1, new(K.Op, "("));
            }
            if (t.Is("SELECT"))
            {
                o.Add(t);
                if (n1.Is("DISTINCT") || n1.Is("ALL")) o.Add(s[++i]);
                if (At(s, i + 1).Is("TOP"))
                {
                    int from = i + 2, to = At(s, from).IsOp("(") ? Match(s, from) : from;
                    limits[depth] = Rewrite(s.GetRange(from, to - from + 1));
                    i = to;
                    // PERCENT and WITH TIES are skipped. TOP 10 PERCENT becomes LIMIT 10, which is
                    // ten rows rather than ten percent of the rows. Rows tied with the last one
                    // past the limit are left out, where SQL Server would include them.
                    if (At(s, i + 1).Is("PERCENT")) i++;
                    if (At(s, i + 1).Is("WITH") && At(s, i + 2).Is("TIES")) i += 2;
                }
                continue;
            }
            if (t.Is("OFFSET"))                                                       // OFFSET n ROWS FETCH NEXT m ROWS ONLY
            {
                int r = i + 1;
                while (r < s.Count && !(s[r].Is("ROWS") || s[r].Is("ROW")) && !s[r].IsOp(")") && !s[r].IsOp(";")) r++;
                if (r < s.Count && (s[r].Is("ROWS") || s[r].Is("ROW")))
                {
                    var offset = Rewrite(s.GetRange(i + 1, r - i - 1));
                    var count = new List<Tok> { new(K.Num, "-1") };
                    i = r;
                    if (At(s, r + 1).Is("FETCH"))
                    {
                        int e = r + 3;
                        while (e < s.Count && !(s[e].Is("ROWS") || s[e].Is("ROW"))) e++;
                        count = Rewrite(s.GetRange(r + 3, e - r - 3));
                        i = At(s, e + 1).Is("ONLY") ? e + 1 : e;
                    }
                    o.Add(W("LIMIT")); o.AddRange(count); o.Add(W("OFFSET")); o.AddRange(offset);
                    continue;
                }
            }
            o.Add(t);
        }
        if (limits.Remove(0, out var last)) { o.Add(W("LIMIT")); o.AddRange(last); }
        return o;
    }

    /// <summary>
    /// CREATE TABLE: adds IF NOT EXISTS (so a schema can run again), turns an IDENTITY column into
    /// INTEGER PRIMARY KEY AUTOINCREMENT, drops (MAX) and storage clauses, and makes text columns
    /// case-insensitive as SQL Server's default collation is.
    /// </summary>
    public static List<Tok> CreateTable(List<Tok> s)
    {
        int open = s.FindIndex(t => t.IsOp("("));
        if (open < 0) return Rewrite(s);
        var head = s.GetRange(0, open);
        // A CREATE TABLE for a table that already exists does nothing here, where SQL Server
        // raises an error.
        if (!head.Any(t => t.Is("EXISTS"))) head.InsertRange(2, new[] { W("IF"), W("NOT"), W("EXISTS") });
        var elements = SplitCommas(s.GetRange(open + 1, Match(s, open) - open - 1));
        bool identity = elements.Any(e => e.Any(t => t.Is("IDENTITY")));
        var output = new List<List<Tok>>();
        foreach (var el in elements)
        {
            var e = el.Where(t => !(t.Is("CLUSTERED") || t.Is("NONCLUSTERED") || t.Is("ROWGUIDCOL") || t.Is("SPARSE"))).ToList();
            if (e[0].Is("CONSTRAINT") || e[0].Is("PRIMARY") || e[0].Is("UNIQUE") || e[0].Is("FOREIGN") || e[0].Is("CHECK") || e[0].Is("INDEX"))
            {
                bool pk = e.Take(3).Any(t => t.Is("PRIMARY"));
                if (!(e[0].Is("INDEX") || (pk && identity))) output.Add(e);
                continue;
            }
            if (At(e, 1).Kind == K.Ident) e[1] = W(e[1].Name);                         // [nvarchar](100)
            if (At(e, 2).IsOp("(") && At(e, 3).Is("MAX") && At(e, 4).IsOp(")")) e.RemoveRange(2, 3);
            int id = e.FindIndex(t => t.Is("IDENTITY"));
            if (id > 0)
            {
                int after = At(e, id + 1).IsOp("(") ? Match(e, id + 1) + 1 : id + 1;
                var rest = e.Skip(after).ToList();
                int pk = rest.FindIndex(t => t.Is("PRIMARY"));
                if (pk >= 0)
                {
                    int from = pk >= 2 && rest[pk - 2].Is("CONSTRAINT") ? pk - 2 : pk;
                    rest.RemoveRange(from, pk + 2 - from);
                }
                e = new List<Tok> { e[0], W("INTEGER PRIMARY KEY AUTOINCREMENT") }.Concat(rest).ToList();
            }
            int col = e.FindIndex(t => t.Is("COLLATE"));
            if (col > 0) e.RemoveRange(col, 2);
            if (id < 0 && e.Count > 1 && CharTypes.Contains(e[1].Name))
            {
                e.InsertRange(At(e, 2).IsOp("(") ? Match(e, 2) + 1 : 2, new[] { W("COLLATE"), W("NOCASE") });
            }
            output.Add(e);
        }
        var res = new List<Tok>(head) { new(K.Op, "(") };
        for (int i = 0; i < output.Count; i++)
        {
            if (i > 0) res.Add(new(K.Op, ","));
            res.AddRange(output[i]);
        }
        res.Add(new(K.Op, ")"));
        return Rewrite(res);
    }

    /// <summary>CREATE INDEX: IF NOT EXISTS, without CLUSTERED, INCLUDE (...) and options.</summary>
    public static List<Tok> CreateIndex(List<Tok> s)
    {
        var e = s.Where(t => !(t.Is("CLUSTERED") || t.Is("NONCLUSTERED"))).ToList();
        int inc = e.FindIndex(t => t.Is("INCLUDE"));
        if (inc > 0 && At(e, inc + 1).IsOp("(")) e.RemoveRange(inc, Match(e, inc + 1) - inc + 1);
        int idx = e.FindIndex(t => t.Is("INDEX"));
        // A duplicate index name is likewise skipped silently here instead of failing as it does
        // in SQL Server.
        if (!At(e, idx + 1).Is("IF")) e.InsertRange(idx + 1, new[] { W("IF"), W("NOT"), W("EXISTS") });
        return Rewrite(e);
    }

    /// <summary>Reads a literal (or @parameter) of an EXEC argument or a procedure parameter default.</summary>
    public static object Literal(List<Tok> v, IDictionary<string, object> args)
    {
        v = v.Where(t => !(t.Is("OUTPUT") || t.Is("OUT"))).ToList();
        if (v.Count == 0 || (v.Count == 1 && v[0].Is("NULL"))) return DBNull.Value;
        bool neg = v[0].IsOp("-");
        var t = neg ? At(v, 1) : v[0];
        switch (t.Kind)
        {
            case K.Str: return t.Text[1..^1].Replace("''", "'");
            case K.Param: return args != null && args.TryGetValue(t.Text, out var x) ? x : DBNull.Value;
            case K.Num when !t.Text.Contains('.') && !t.Text.Contains('e') && !t.Text.Contains('E'):
                var l = long.Parse(t.Text, CultureInfo.InvariantCulture); return neg ? -l : l;
            case K.Num:
                var d = double.Parse(t.Text, CultureInfo.InvariantCulture); return neg ? -d : d;
            default: return t.Name;                                                 // EXEC p abc: a bare word is a string
        }
    }

    /// <summary>Procedure or object name without dbo. and quotes.</summary>
    public static string ObjectName(string name)
    {
        var parts = name.Split('.').Select(p => p.Trim().Trim('[', ']', '"')).ToArray();
        return parts[^1];
    }
}
