// Stand-in for SQL Server, used only for development and tests (no SQL Server runs here).
// This file runs T-SQL batches on SQLite: statement by statement, with transactions, stored procedures
// (kept in the table __procedures), T-SQL functions registered as SQLite functions, and results typed
// for the wire from the columns' declared types (or from the values).
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using static SqlServerStandIn.SqlRewriter;

namespace SqlServerStandIn;

enum Kind { Int, BigInt, Bit, Float, Decimal, DateTime, DateTime2, Date, Guid, NVarChar, VarBinary }

sealed class ResultSet
{
    public string[] Names;
    public Kind[] Kinds;
    public byte[] Scales;
    public List<object[]> Rows = new();
}

/// <summary>What one statement gave: a result set, or a count of affected rows (-1: none to report).</summary>
sealed record Result(ResultSet Set, int Rows = -1);

sealed class SqlError(string message) : Exception(message);

sealed class SqlEngine : IDisposable
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly Regex DateText = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");         // as dates are stored
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    readonly SqliteConnection db;
    bool inTransaction, writing;   // the client's transaction; whether SQLite's own (write) transaction is open
    public bool SchemaMode;        // running schema files: INSERT OR IGNORE, re-added columns skipped
    public string Database = "lms";
    public Action<string> Log;

    public SqlEngine(string file)
    {
        db = new SqliteConnection($"Data Source={file};Pooling=False;Default Timeout=60");
        db.Open();
        Run("PRAGMA journal_mode=WAL; PRAGMA busy_timeout=60000;");
        // SqlClient's GetSchema (NHibernate asks it for reserved words) reads SQL Server's catalog: an empty one.
        Run("ATTACH DATABASE ':memory:' AS sys; CREATE TABLE sys.assemblies (name, assembly_id);" +
            "CREATE TABLE sys.assembly_types (assembly_id, assembly_class, is_nullable, is_fixed_length, max_length);" +
            "CREATE TABLE sys.types (name, is_nullable, max_length, is_table_type);");
        RegisterFunctions();
    }

    public void Dispose() => db.Dispose();

    void Run(string sql)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    // Transactions. A client transaction takes SQLite's write lock only at its first write, so reads in a
    // long-open transaction (the program's ReadUncommitted unit of work) never hold back other connections.
    public void Begin() => inTransaction = true;
    public void Commit() => End("COMMIT");
    public void Rollback() => End("ROLLBACK");
    void End(string sql)
    {
        if (writing && SQLitePCL.raw.sqlite3_get_autocommit(db.Handle) == 0) Run(sql);   // (an error may have ended it)
        inTransaction = writing = false;
    }
    public bool InTransaction => inTransaction;

    /// <summary>Runs a T-SQL text (one or more statements; GO lines allowed) with the given @parameters.</summary>
    public void Execute(string sql, IDictionary<string, object> args, Action<Result> emit)
    {
        Log?.Invoke(sql);
        args ??= new Dictionary<string, object>();
        foreach (var batch in SplitGo(sql))
            foreach (var st in SplitStatements(Lex(batch)))
                Statement(st, args, emit);
    }

    void Statement(List<Tok> s, IDictionary<string, object> args, Action<Result> emit)
    {
        Tok t0 = s[0], t1 = At(s, 1);
        int kw = t0.Is("CREATE") && t1.Is("OR") ? 3 : 1;                             // CREATE OR ALTER x
        Tok what = At(s, kw);
        if (t0.Is("SET") && t1.Kind == K.Param) throw new SqlError("Variables are not supported by the SQL stand-in.");
        // SQL Server acts on these statements: SET changes session options, PRINT sends a message,
        // USE switches database and SAVE sets a savepoint. This stub drops them silently.
        if (t0.Is("SET") || t0.Is("PRINT") || t0.Is("USE") || t0.Is("SAVE")) return;
        // Any statement whose first word is BEGIN opens the transaction. The transaction is one
        // flag, not SQL Server's counted @@TRANCOUNT, so a single COMMIT or ROLLBACK ends every
        // nesting level.
        if (t0.Is("BEGIN")) { Begin(); return; }
        if (t0.Is("COMMIT")) { Commit(); return; }
        if (t0.Is("ROLLBACK")) { Rollback(); return; }
        if (t0.Is("EXEC") || t0.Is("EXECUTE")) { Exec(s, args, emit); return; }
        if ((t0.Is("CREATE") || t0.Is("ALTER")) && (what.Is("PROC") || what.Is("PROCEDURE"))) { CreateProcedure(s, kw + 1); return; }
        if (t0.Is("DROP") && (t1.Is("PROC") || t1.Is("PROCEDURE")))
        {
            EnsureProcedureTable();
            // Dropping a procedure that does not exist deletes no row and raises nothing. SQL
            // Server raises an error unless IF EXISTS is given.
            Sqlite($"DELETE FROM __procedures WHERE name = {S(ObjectName(Join(s.Skip(At(s, 2).Is("IF") ? 4 : 2)))).Text}", null, emit, false);
            return;
        }
        if ((t0.Is("CREATE") || t0.Is("ALTER")) && what.Is("VIEW"))
        {
            int asAt = s.FindIndex(t => t.Is("AS"));
            var name = s.GetRange(kw + 1, asAt - kw - 1).TakeWhile(t => !t.Is("WITH")).ToList();
            // The view is dropped first, so a plain CREATE VIEW over an existing view succeeds.
            // SQL Server raises an error instead.
            Sqlite("DROP VIEW IF EXISTS " + Join(Rewrite(name.TakeWhile(t => !t.IsOp("(")).ToList())), null, emit, false);
            Sqlite("CREATE VIEW " + Join(Rewrite(name)) + " AS " + Join(Rewrite(s.Skip(asAt + 1).ToList())), null, emit, false);
            return;
        }
        string sql;
        if (t0.Is("CREATE") && t1.Is("TABLE")) sql = Join(CreateTable(s));
        else if (t0.Is("CREATE") && s.Take(4).Any(t => t.Is("INDEX"))) sql = Join(CreateIndex(s));
        else
        {
            var r = Rewrite(s, t => t.Kind == K.Param && args.TryGetValue(t.Text, out var v) && v is string);
            // In SchemaMode a duplicate seed row is skipped, where SQL Server would fail on the
            // key.
            if (SchemaMode && t0.Is("INSERT")) r.Insert(1, W("OR IGNORE"));          // seed rows: a re-run keeps them once
            sql = Join(r);
        }
        try { Sqlite(sql, args, emit, t0.Is("INSERT") || t0.Is("UPDATE") || t0.Is("DELETE") || t0.Is("WITH")); }
        catch (SqliteException e) when (SchemaMode && (e.Message.Contains("duplicate column") || e.Message.Contains("already exists"))) { }
        if (t0.Is("CREATE") && t1.Is("TABLE")) StoreDatesAsParameters(ObjectName(Join(s.Skip(2).TakeWhile(t => !t.IsOp("(")))));
    }

    /// <summary>
    /// Triggers that keep a date written as a literal ('2024-04-10', '2024-04-10 14:30') in the one form a
    /// date parameter gets, so that comparisons and CONVERT read both alike, as SQL Server's datetime does.
    /// </summary>
    void StoreDatesAsParameters(string table)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = $"SELECT name FROM pragma_table_info('{table}') WHERE upper(type) IN ('DATE', 'DATETIME', 'DATETIME2', 'SMALLDATETIME')";
        var columns = new List<string>();
        using (var reader = cmd.ExecuteReader()) while (reader.Read()) columns.Add($"\"{reader.GetString(0)}\"");
        if (columns.Count == 0) return;
        var update = $"UPDATE \"{table}\" SET {string.Join(", ", columns.Select(c => $"{c} = STOREDDATE({c})"))} WHERE rowid = NEW.rowid;";
        Run($"CREATE TRIGGER IF NOT EXISTS \"{table}__dates_i\" AFTER INSERT ON \"{table}\" BEGIN {update} END;" +
            $"CREATE TRIGGER IF NOT EXISTS \"{table}__dates_u\" AFTER UPDATE OF {string.Join(", ", columns)} ON \"{table}\" BEGIN {update} END;");
    }

    void Sqlite(string sql, IDictionary<string, object> args, Action<Result> emit, bool counts)
    {
        bool readOnly = sql.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase) || sql.StartsWith("PRAGMA", StringComparison.OrdinalIgnoreCase);
        if (inTransaction && !writing && !readOnly) { Run("BEGIN IMMEDIATE"); writing = true; }
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        if (args != null)
            foreach (var (name, value) in args)
                cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
        using var reader = cmd.ExecuteReader();
        if (reader.FieldCount == 0) { emit(new Result(null, counts ? reader.RecordsAffected : -1)); return; }
        var set = new ResultSet { Names = new string[reader.FieldCount] };
        for (int i = 0; i < set.Names.Length; i++) set.Names[i] = reader.GetName(i);
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            set.Rows.Add(row);
        }
        Type(set, Enumerable.Range(0, set.Names.Length).Select(reader.GetDataTypeName).ToArray());
        emit(new Result(set));
    }

    // ---- Result types: from the declared column type; for expressions (no declared type), from the values.

    void Type(ResultSet set, string[] declared)
    {
        int n = set.Names.Length;
        set.Kinds = new Kind[n];
        set.Scales = new byte[n];
        for (int c = 0; c < n; c++)
        {
            var values = set.Rows.Select(r => r[c]).Where(v => v is not DBNull).ToList();
            var kind = DeclaredKind(declared[c].ToUpperInvariant(), values) ?? ValueKind(values);
            set.Kinds[c] = kind;
            foreach (var row in set.Rows) row[c] = row[c] is DBNull ? DBNull.Value : Convert(row[c], kind);
            if (kind == Kind.Decimal)
                set.Scales[c] = (byte)set.Rows.Select(r => r[c] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max();
        }
    }

    static Kind? DeclaredKind(string decl, List<object> values)
    {
        bool all<T>() => values.All(v => v is T);
        bool dates() => values.All(v => v is string s && ParseDate(s) != null);
        // Every integer column type is reported as int or bigint, so smallint and tinyint columns
        // reach the client as int. MONEY and SMALLMONEY come as decimal, not as SQL Server's money
        // types.
        Kind? kind = decl switch
        {
            "INT" or "INTEGER" or "SMALLINT" or "TINYINT" when all<long>() =>
                values.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? Kind.Int : Kind.BigInt,
            "BIGINT" when all<long>() => Kind.BigInt,
            "BIT" when all<long>() => Kind.Bit,
            "DECIMAL" or "NUMERIC" or "MONEY" or "SMALLMONEY" when values.All(v => v is long or double) => Kind.Decimal,
            "FLOAT" or "REAL" or "DOUBLE" when values.All(v => v is long or double) => Kind.Float,
            "DATETIME" or "SMALLDATETIME" when dates() => Kind.DateTime,
            "DATETIME2" or "DATETIMEOFFSET" when dates() => Kind.DateTime2,
            "DATE" when dates() => Kind.Date,
            "UNIQUEIDENTIFIER" when values.All(v => v is string s && System.Guid.TryParse(s, out _)) => Kind.Guid,
            "NVARCHAR" or "VARCHAR" or "NCHAR" or "CHAR" or "NTEXT" or "XML" => Kind.NVarChar,
            "VARBINARY" or "BINARY" or "IMAGE" when all<byte[]>() => Kind.VarBinary,
            _ => null
        };
        return kind;
    }

    static Kind ValueKind(List<object> values)
    {
        if (values.Count == 0) return Kind.NVarChar;
        if (values.All(v => v is byte[])) return Kind.VarBinary;
        if (values.Any(v => v is string or byte[]))
            return values.All(v => v is string s && DateText.IsMatch(s)) ? Kind.DateTime : Kind.NVarChar;  // e.g. GETDATE()
        if (values.Any(v => v is double)) return Kind.Float;
        return values.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? Kind.Int : Kind.BigInt;
    }

    static object Convert(object v, Kind k) => k switch
    {
        Kind.Int => (int)(long)v,
        Kind.BigInt => (long)v,
        Kind.Bit => (long)v != 0,
        Kind.Float => System.Convert.ToDouble(v, Inv),
        Kind.Decimal => System.Convert.ToDecimal(v, Inv),
        Kind.DateTime or Kind.DateTime2 or Kind.Date => ParseDate((string)v).Value,
        Kind.Guid => System.Guid.Parse((string)v),
        Kind.VarBinary => v,
        _ => v is byte[] b ? System.Convert.ToHexString(b) : System.Convert.ToString(v, Inv)
    };

    public static DateTime? ParseDate(object v) =>
        v is string s && DateTime.TryParse(s, Inv, DateTimeStyles.None, out var d) ? d : null;

    // ---- Stored procedures: CREATE PROCEDURE keeps name, parameter list and body; EXEC runs the body.

    void EnsureProcedureTable() => Run("CREATE TABLE IF NOT EXISTS __procedures (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)");

    void CreateProcedure(List<Tok> s, int nameAt)
    {
        int asAt = s.FindIndex(nameAt, t => t.Is("AS"));
        int paramEnd = asAt;
        int nameEnd = nameAt + 1;
        while (At(s, nameEnd).IsOp(".")) nameEnd += 2;                              // dbo.Name
        var name = ObjectName(string.Concat(s.GetRange(nameAt, nameEnd - nameAt).Select(t => t.Name)));
        var ps = s.GetRange(nameEnd, paramEnd - nameEnd).TakeWhile(t => !t.Is("WITH")).ToList();
        if (ps.Count > 0 && ps[0].IsOp("(")) ps = ps.GetRange(1, Math.Max(0, Match(ps, 0) - 1));
        EnsureProcedureTable();
        using var cmd = db.CreateCommand();
        // INSERT OR REPLACE lets a plain CREATE PROCEDURE overwrite an existing procedure without
        // error, unlike SQL Server. The body is only stored, not checked, until EXEC runs it.
        cmd.CommandText = "INSERT OR REPLACE INTO __procedures (name, params, body) VALUES ($n, $p, $b)";
        cmd.Parameters.AddWithValue("$n", name);
        cmd.Parameters.AddWithValue("$p", Join(ps));
        cmd.Parameters.AddWithValue("$b", Join(s.Skip(asAt + 1)));
        cmd.ExecuteNonQuery();
    }

    void Exec(List<Tok> s, IDictionary<string, object> args, Action<Result> emit)
    {
        int i = 1;
        // The return value is never assigned to @rc in this stub.
        if (At(s, 1).Kind == K.Param && At(s, 2).IsOp("=")) i = 3;                    // EXEC @rc = proc
        int nameEnd = i + 1;
        while (At(s, nameEnd).IsOp(".")) nameEnd += 2;
        var name = ObjectName(string.Concat(s.GetRange(i, Math.Min(nameEnd, s.Count) - i).Select(t => t.Name)));
        var call = new List<(string, object)>();
        foreach (var a in SplitCommas(s.Skip(nameEnd).ToList()))
            call.Add(a[0].Kind == K.Param && At(a, 1).IsOp("=") ? (a[0].Text, Literal(a.Skip(2).ToList(), args)) : (null, Literal(a, args)));
        Call(name, call, emit);
    }

    /// <summary>Runs a procedure with named ("@x") or positional (null name) arguments; also sp_executesql.</summary>
    public void Call(string name, List<(string Name, object Value)> call, Action<Result> emit)
    {
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            // The parameter definition string (the second argument) is ignored, so arguments keep
            // their own types rather than the declared ones.
            var named = call.Skip(2).Where(a => a.Name != null).ToDictionary(a => a.Name.ToLowerInvariant(), a => a.Value);
            Execute(call[0].Value as string ?? "", named, emit);
            return;
        }
        string ps = null, body = null;
        EnsureProcedureTable();
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = "SELECT params, body FROM __procedures WHERE name = $n";
            cmd.Parameters.AddWithValue("$n", ObjectName(name));
            using var r = cmd.ExecuteReader();
            if (r.Read()) { ps = r.GetString(0); body = r.GetString(1); }
        }
        if (body == null) throw new SqlError($"Could not find stored procedure '{name}'.");
        var local = new Dictionary<string, object>();
        var decls = SplitCommas(Lex(ps));
        for (int i = 0; i < decls.Count; i++)
        {
            var d = decls[i];
            int eq = d.FindIndex(t => t.IsOp("="));
            var pname = d[0].Text;
            int found = call.FindIndex(a => string.Equals(a.Name, pname, StringComparison.OrdinalIgnoreCase));
            // A parameter with no argument and no default gets NULL here. SQL Server raises an
            // error that the procedure expects the parameter.
            local[pname] = found >= 0 ? call[found].Value
                : i < call.Count && call[i].Name == null ? call[i].Value
                : eq > 0 ? Literal(d.Skip(eq + 1).ToList(), null) : DBNull.Value;
        }
        Execute(body, local, emit);
    }

    // ---- T-SQL functions SQLite lacks (dates are ISO text "yyyy-MM-dd HH:mm:ss.fff").

    void RegisterFunctions()
    {
        // SQL Server's default collation ignores case for all letters (SQLite's NOCASE and LIKE only for ASCII).
        db.CreateCollation("NOCASE", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
        db.CreateFunction("LIKE", (string pattern, object v) => v is null or DBNull || pattern == null ? null : (object)Like(pattern, Text(v)), true);
        // Always NULL in this stub.
        db.CreateFunction("ASSEMBLYPROPERTY", (object a, object b) => (object)null, true);
        db.CreateFunction("LEN", (object v) => v is null or DBNull ? null : (object)Text(v).TrimEnd(' ').Length, true);
        // Every non-binary value counts two bytes per character, so a varchar value gives twice
        // SQL Server's length.
        db.CreateFunction("DATALENGTH", (object v) => v is null or DBNull ? null : (object)(v is byte[] b ? b.Length : Text(v).Length * 2), true);
        db.CreateFunction("CHARINDEX", (object[] a) => a[0] is null or DBNull || a[1] is null or DBNull ? null
            : (object)(Text(a[1]).IndexOf(Text(a[0]), a.Length > 2 ? Math.Max(0, (int)(long)a[2] - 1) : 0, StringComparison.OrdinalIgnoreCase) + 1), true);
        db.CreateFunction("LEFT_", (object v, long? n) => v is null or DBNull || n is null ? null : (object)new string(Text(v).Take((int)n).ToArray()), true);
        db.CreateFunction("RIGHT_", (object v, long? n) => v is null or DBNull || n is null ? null : (object)new string(Text(v).TakeLast((int)n).ToArray()), true);
        db.CreateFunction("CONCAT", (object[] a) => string.Concat(a.Select(x => x is null or DBNull ? "" : Text(x))), true);
        db.CreateFunction("NEWID", () => System.Guid.NewGuid().ToString().ToUpperInvariant(), false);
        db.CreateFunction("DB_NAME", () => Database, false);
        // Fixed answers. An unknown property gives the machine name, where SQL Server returns
        // NULL.
        db.CreateFunction("SERVERPROPERTY", (string p) => p.ToUpperInvariant() switch
        {
            "PRODUCTVERSION" => "15.0.2000.5", "EDITION" => "Developer Edition (64-bit)", "ENGINEEDITION" => (object)3L,
            "PRODUCTLEVEL" => "RTM", _ => Environment.MachineName
        }, true);
        db.CreateFunction("STOREDDATE", (object d) => ParseDate(d) is { } x ? x.ToString(DateFormat, Inv) : d, true);
        // A value that does not parse as a date gives NULL here. SQL Server raises a conversion
        // error instead.
        db.CreateFunction("YEAR", (object d) => ParseDate(d)?.Year, true);
        db.CreateFunction("MONTH", (object d) => ParseDate(d)?.Month, true);
        db.CreateFunction("DAY", (object d) => ParseDate(d)?.Day, true);
        db.CreateFunction("DATEPART", (string p, object d) => ParseDate(d) is { } x ? DatePart(p, x) : null, true);
        db.CreateFunction("DATENAME", (string p, object d) => ParseDate(d) is { } x
            ? Part(p) == "month" ? x.ToString("MMMM", Inv) : Part(p) == "weekday" ? x.DayOfWeek.ToString() : DatePart(p, x)?.ToString() : null, true);
        db.CreateFunction("DATEADD", (string p, object n, object d) => ParseDate(d) is { } x && n is long or double
            ? DateAdd(p, (int)System.Convert.ToDouble(n, Inv), x).ToString(DateFormat, Inv) : null, true);
        db.CreateFunction("DATEDIFF", (string p, object a, object b) => ParseDate(a) is { } x && ParseDate(b) is { } y ? (long?)DateDiff(p, x, y) : null, true);
        db.CreateFunction("CONVERT", (object[] a) => ConvertTo(Text(a[0]), a[1], a.Length > 2 && a[2] is long st ? st : 0), true);
    }

    /// <summary>T-SQL LIKE: % _ and [set], ignoring case.</summary>
    static bool Like(string pattern, string value)
    {
        var re = new System.Text.StringBuilder("^");
        for (int i = 0; i < pattern.Length; i++)
        {
            char c = pattern[i];
            int close = c == '[' ? pattern.IndexOf(']', i + 1) : -1;
            if (c == '%') re.Append(".*");
            else if (c == '_') re.Append('.');
            else if (close > i + 1) { re.Append('[').Append(pattern[(i + 1)..close].Replace("\\", "\\\\")).Append(']'); i = close; }
            else re.Append(Regex.Escape(c.ToString()));
        }
        return Regex.IsMatch(value, re.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }

    static string Text(object v) => v is byte[] b ? System.Text.Encoding.Unicode.GetString(b) : System.Convert.ToString(v, Inv);

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond",
        var x => throw new SqlError($"'{x}' is not a recognized datepart option.")
    };

    static long? DatePart(string p, DateTime d) => Part(p) switch
    {
        "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear,
        "day" => d.Day, "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
        "weekday" => (int)d.DayOfWeek + 1, "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second,
        _ => d.Millisecond
    };

    static DateTime DateAdd(string p, int n, DateTime d) => Part(p) switch
    {
        "year" => d.AddYears(n), "quarter" => d.AddMonths(3 * n), "month" => d.AddMonths(n), "week" => d.AddDays(7 * n),
        "dayofyear" or "day" or "weekday" => d.AddDays(n), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n),
        "second" => d.AddSeconds(n), _ => d.AddMilliseconds(n)
    };

    /// <summary>As SQL Server: the number of part boundaries crossed between a and b.</summary>
    static long DateDiff(string p, DateTime a, DateTime b)
    {
        long Trunc(DateTime d, long unit) => d.Ticks / unit;
        return Part(p) switch
        {
            "year" => b.Year - a.Year,
            "quarter" => (b.Year * 4 + (b.Month - 1) / 3) - (a.Year * 4 + (a.Month - 1) / 3),
            "month" => (b.Year * 12 + b.Month) - (a.Year * 12 + a.Month),
            "week" => (b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7,
            "hour" => Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour),
            "minute" => Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute),
            "second" => Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond),
            "millisecond" => Trunc(b, TimeSpan.TicksPerMillisecond) - Trunc(a, TimeSpan.TicksPerMillisecond),
            _ => (b.Date - a.Date).Days
        };
    }

    /// <summary>CONVERT(type, value[, style]) and CAST(value AS type).</summary>
    static object ConvertTo(string type, object v, long style)
    {
        if (v is null or DBNull) return null;
        var t = type.ToUpperInvariant().Replace(" ", "");
        var size = Regex.Match(t, @"\((\d+)(,(\d+))?\)");
        var baseType = Regex.Replace(t, @"\(.*\)", "");
        switch (baseType)
        {
            case "DATE" or "DATETIME" or "DATETIME2" or "SMALLDATETIME":
                var d = v is string ? ParseDate(v) : null;
                // Only text converts to a date here. SQL Server also accepts numbers, as day
                // counts.
                if (d == null) throw new SqlError($"Conversion failed when converting '{Text(v)}' to {type.ToLowerInvariant()}.");
                return (baseType == "DATE" ? d.Value.Date : d.Value).ToString(DateFormat, Inv);
            case "INT" or "INTEGER" or "BIGINT" or "SMALLINT" or "TINYINT" or "BIT":
                var l = v is string s ? long.Parse(s.Trim(), Inv) : (long)Math.Truncate(System.Convert.ToDouble(v, Inv));
                return baseType == "BIT" ? (l != 0 ? 1L : 0L) : l;
            case "DECIMAL" or "NUMERIC" or "MONEY" or "FLOAT" or "REAL":
                var x = System.Convert.ToDouble(v, Inv);
                int scale = size.Groups[3].Success ? int.Parse(size.Groups[3].Value) : baseType == "MONEY" ? 4 : baseType is "DECIMAL" or "NUMERIC" ? 0 : -1;
                return scale >= 0 ? Math.Round(x, scale, MidpointRounding.AwayFromZero) : x;
            case "VARBINARY" or "BINARY":
                return v is byte[] ? v : System.Text.Encoding.Unicode.GetBytes(Text(v));
            default:                                                                  // character types, uniqueidentifier
                var text = v is string ds && style != 0 && DateText.IsMatch(ds) ? FormatDate(ParseDate(ds).Value, style) : Text(v);
                // With no length given, the text is not cut. SQL Server's CONVERT to a character
                // type without a length cuts at 30 characters.
                return size.Success && !size.Groups[2].Success && text.Length > int.Parse(size.Groups[1].Value)
                    ? text[..int.Parse(size.Groups[1].Value)] : text;
        }
    }

    /// <summary>
    /// Style 0 never reaches here; it returns the stored text unchanged. Any style not listed falls
    /// back to the stored ISO form. SQL Server has its own formats for many of these styles and
    /// rejects invalid ones.
    /// </summary>
    static string FormatDate(DateTime d, long style) => d.ToString(style switch
    {
        101 => "MM/dd/yyyy", 103 => "dd/MM/yyyy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy", 108 => "HH:mm:ss",
        110 => "MM-dd-yyyy", 111 => "yyyy/MM/dd", 112 => "yyyyMMdd", 114 => "HH:mm:ss:fff", 120 => "yyyy-MM-dd HH:mm:ss",
        126 => "yyyy-MM-ddTHH:mm:ss.fff", 23 => "yyyy-MM-dd", 3 => "dd/MM/yy", 1 => "MM/dd/yy", _ => DateFormat
    }, Inv);

    /// <summary>A .NET value from the wire as SQLite stores it (dates as ISO text, GUIDs as upper-case text).</summary>
    public static object ToSqlite(object v) => v switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => d.ToString(DateFormat, Inv),
        Guid g => g.ToString().ToUpperInvariant(),
        decimal m => (double)m,
        int or short or byte => System.Convert.ToInt64(v),
        float f => (double)f,
        _ => v
    };

    /// <summary>The magnitude of a decimal at a scale, as the 16 little-endian bytes the wire uses.</summary>
    public static byte[] DecimalBytes(decimal d, int scale)
    {
        var digits = Math.Round(Math.Abs(d), scale, MidpointRounding.AwayFromZero).ToString("F" + scale, Inv).Replace(".", "");
        var bytes = BigInteger.Parse(digits, Inv).ToByteArray();
        var res = new byte[16];
        Array.Copy(bytes, res, Math.Min(16, bytes.Length));
        return res;
    }
}
