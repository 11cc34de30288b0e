// Stand-in for SQL Server, used only for development and tests (no SQL Server runs here): a TDS server
// on 127.0.0.1 that SqlClient, Dapper and NHibernate talk to unchanged (Encrypt=false), running the SQL on SQLite.
//
// Usage:
//   SqlServer serve --port N --db FILE [--schema FILE]... [--verbose]
//       Runs the schema files (T-SQL, GO separators allowed; safe to run again on an existing file),
//       then listens on 127.0.0.1:N, one thread per connection. --verbose prints each SQL text received.
//   SqlServer exec --db FILE --sql "TEXT"
//       Runs one SQL text on the same database file and prints the rows (tab-separated, header line
//       first) or the number of affected rows. Exit code 1 on an error.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

var mode = args.Length > 0 ? args[0] : "";
var options = new Dictionary<string, List<string>>();
for (int i = 1; i < args.Length; i++)
{
    if (!args[i].StartsWith("--")) continue;
    if (!options.TryGetValue(args[i], out var list)) options[args[i]] = list = new List<string>();
    while (i + 1 < args.Length && !args[i + 1].StartsWith("--")) list.Add(args[++i]);
}
string Option(string name) => options.TryGetValue(name, out var v) && v.Count > 0 ? v[0] : null;

var dbFile = Option("--db");
if (dbFile == null || (mode == "serve" && Option("--port") == null) || (mode == "exec" && Option("--sql") == null) || mode is not ("serve" or "exec"))
{
    Console.Error.WriteLine("usage: SqlServer serve --port N --db FILE [--schema FILE]... [--verbose]\n       SqlServer exec --db FILE --sql \"TEXT\"");
    return 2;
}
if (Path.GetDirectoryName(Path.GetFullPath(dbFile)) is { } dir) Directory.CreateDirectory(dir);

if (mode == "exec")
{
    using var engine = new SqlEngine(dbFile);
    try
    {
        engine.Execute(Option("--sql"), null, r =>
        {
            if (r.Set == null) { if (r.Rows >= 0) Console.WriteLine($"{r.Rows} row(s) affected"); return; }
            Console.WriteLine(string.Join('\t', r.Set.Names));
            foreach (var row in r.Set.Rows) Console.WriteLine(string.Join('\t', row.Select(Show)));
        });
        return 0;
    }
    catch (Exception e) when (e is SqlError or Microsoft.Data.Sqlite.SqliteException)
    {
        Console.Error.WriteLine(e.Message);
        return 1;
    }
}

using (var schema = new SqlEngine(dbFile) { SchemaMode = true })
    foreach (var file in options.GetValueOrDefault("--schema") ?? new List<string>())
    {
        try { schema.Execute(File.ReadAllText(file), null, _ => { }); }
        catch (Exception e) when (e is SqlError or Microsoft.Data.Sqlite.SqliteException)
        {
            Console.Error.WriteLine($"{file}: {e.Message}");
            return 1;
        }
    }

bool verbose = options.ContainsKey("--verbose");
var listener = new TcpListener(IPAddress.Loopback, int.Parse(Option("--port")));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{Option("--port")} (database {Path.GetFullPath(dbFile)})");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() =>
    {
        try
        {
            using (client)
            using (var engine = new SqlEngine(dbFile) { Log = verbose ? sql => Console.WriteLine("SQL> " + sql.Trim()) : null })
                new TdsSession(client.GetStream(), engine).Run();
        }
        catch (Exception e) when (e is IOException or SocketException) { }
        catch (Exception e) { Console.Error.WriteLine("connection ended: " + e); }
    }) { IsBackground = true }.Start();
}

static string Show(object v) => v switch
{
    DBNull or null => "NULL",
    DateTime d => d.ToString(SqlEngine.DateFormat, CultureInfo.InvariantCulture),
    bool b => b ? "1" : "0",
    byte[] b => "0x" + Convert.ToHexString(b),
    _ => Convert.ToString(v, CultureInfo.InvariantCulture)
};
