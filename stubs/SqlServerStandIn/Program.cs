// Stand-in for SQL Server used on this machine. It speaks the part of TDS 7.4 that Mono's
// System.Data.SqlClient uses (no TLS: PRELOGIN answers ENCRYPTION = NOT_SUP) and hands all the work
// on to a local PostgreSQL through Npgsql. It is not a database server: it keeps nothing but in
// PostgreSQL and has no security of its own, and it accepts ANY SQL login name and password (the
// PostgreSQL credentials come from --pg; logins it is told to create are PostgreSQL roles that
// grant nothing here). Windows/integrated logins are not supported (Mono fails them before
// connecting).
//
// Settings (command line, or environment variables as fallback):
//   --port N        TDS port on 127.0.0.1 (SQLSTANDIN_PORT, default 14330)
//   --pg "connstr"  Npgsql connection string of the PostgreSQL server (SQLSTANDIN_PG), e.g.
//                   "Host=127.0.0.1;Port=55432;Username=postgres;Database=postgres". The database of
//                   the login (Initial Catalog) replaces its Database; if no database of that exact
//                   name exists, the lower-cased name is tried. Without Initial Catalog the Database
//                   of this string is used. One PostgreSQL connection per client connection (to the
//                   database in use), and one more while a statement works in another database.
//   --lcid N        LCID of the collation announced to clients (SQLSTANDIN_LCID, default 1033 =
//                   SQL_Latin1_General_CP1_CI_AS; 2052 = Chinese_PRC_CI_AS). It decides the code page
//                   in which the client sends VARCHAR parameters. Results are always sent as NVARCHAR.
//   --verbose       log each request and its PostgreSQL translation to stderr
//
// Stored procedures (RPC by name: [S].[P], S.P or P):
//   * The procedure S.P is the PostgreSQL FUNCTION "S"."P" (schema dbo = public; without a schema
//     the search_path is used). Schema and function names are matched case-insensitively.
//   * It is called with named notation: select * from "S"."P"("ArgName" => $1, ...). The parameter
//     @Name goes to the IN (or INOUT) argument whose name equals Name without the @, compared
//     case-insensitively (write the argument names like the parameters, e.g. "HostServerName").
//     A parameter sent with no value (SqlParameter.Value = null) is left out, so the function's
//     DEFAULT applies (declare DEFAULT NULL where the T-SQL procedure had "= NULL"); a missing
//     argument without default gives error 201, an unknown parameter error 8145.
//   * OUTPUT parameters are read from the function's result columns of the same name (OUT/INOUT
//     arguments or RETURNS TABLE columns), from the first row, and sent back as RETURNVALUE.
//   * If the function RETURNS SETOF/TABLE, its rows are sent as a result set; otherwise (OUT
//     arguments, scalar or void) no result set is sent.
//   * A function returning a plain integer (not a set, no OUT arguments) gives the procedure's
//     return value (RETURN_VALUE); in every other case the return status is 0.
//
// T-SQL translated to PostgreSQL (SqlTranslator.cs): [x] and bare identifiers -> "x" with the case
// kept; [dbo]. -> public.; db..t -> t; N'..' -> '..'; TOP n / TOP (n) -> LIMIT n; Convert(type, x
// [, style]) -> CAST or to_char (styles 0-5, 8, 10-12, 20, 21, 23, 100-105, 108, 110-112, 120, 121,
// 126); Cast(x AS type) with T-SQL types mapped; IsNull -> coalesce; Len -> length; CharIndex(a, b)
// -> strpos(b, a); GetDate() -> localtimestamp; Count(..) -> integer; LIKE -> ILIKE; WITH (NOLOCK)
// and other table hints dropped; @@ROWCOUNT, @@TRANCOUNT; SET options ignored (FMTONLY ON returns
// column metadata only, NOCOUNT ON drops row counts); BEGIN TRAN / COMMIT / ROLLBACK; CREATE
// DATABASE [x] [COLLATE locale]; ALTER DATABASE ... ignored; DROP PROC[EDURE] -> DROP FUNCTION;
// CREATE TABLE with T-SQL column types and IDENTITY(1,1); SqlBulkCopy (select @@trancount /
// FMTONLY / sp_tablecollations_100, INSERT BULK, bulk load rows).
// Done by the stand-in itself (Session.cs):
//   * IF <condition> <statement or BEGIN ... END> [ELSE ...]: PostgreSQL evaluates the condition
//     (EXISTS (...), OBJECT_ID(N'x') IS NOT NULL, ...); BEGIN ... END blocks.
//   * Databases: each SQL Server database is the PostgreSQL database of that name; master is
//     postgres. USE [db] switches the session's PostgreSQL connection to db (back to the login's
//     database on a pooled connection's reset); a statement or EXEC naming db.schema.object of
//     another database runs there, on a connection of its own. DROP DATABASE [x] closes the
//     stand-in's own pooled connections first and fails with 3702 while x is in use.
//   * EXEC [db.][schema.]proc [@name =] value, ... in SQL text: as the stored procedure below,
//     with literal, NULL, DEFAULT or parameter values; sp_* not found in the database is master's.
//   * CREATE LOGIN [x] FROM WINDOWS | WITH PASSWORD = '..' (a PostgreSQL role), DROP LOGIN [x],
//     CREATE USER [x] FROM|FOR LOGIN [x] (CONNECT on the database).
//   * SQL Server's catalog, made by Catalog.sql in every database on the first connection to it:
//     sys.schemas, sys.objects, sys.extended_properties, sys.databases (collation: datcollate),
//     sys.sysusers, syslogins, systypes, syscolumns, syscomments, sysobjects, sysindexes,
//     sysindexkeys, COLUMNPROPERTY, OBJECT_ID, sp_addrolemember (db_owner, db_datareader,
//     db_datawriter as grants), the text "+" operator; in master (postgres) also the linked
//     servers: sysservers, sys.linked_logins, sp_addlinkedserver, sp_dropserver,
//     sp_addlinkedsrvlogin (kept as told; nothing reaches the servers they name).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Program
{
    const string Help = @"SqlServerStandIn - a SQL Server (TDS 7.4) stand-in that runs the work on PostgreSQL.
Accepts any SQL Server login; listens on 127.0.0.1 only.

Usage: SqlServerStandIn [--port N] [--pg ""npgsql connection string""] [--lcid N] [--verbose]
  --port N      TDS port (env SQLSTANDIN_PORT, default 14330)
  --pg CONN     PostgreSQL connection string (env SQLSTANDIN_PG), e.g.
                ""Host=127.0.0.1;Port=55432;Username=postgres;Database=postgres""
                The SQL Server database of the login selects the PostgreSQL database of that name
                (or its lower-case form).
  --lcid N      collation LCID announced to clients (env SQLSTANDIN_LCID, default 1033)
  --verbose     log requests and their PostgreSQL translation to stderr
  --help        this text";

    static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var cfg = new Settings();
        string env(string n) => Environment.GetEnvironmentVariable(n);
        if (int.TryParse(env("SQLSTANDIN_PORT"), out int ep)) cfg.Port = ep;
        if (!string.IsNullOrEmpty(env("SQLSTANDIN_PG"))) cfg.PgConnectionString = env("SQLSTANDIN_PG");
        if (int.TryParse(env("SQLSTANDIN_LCID"), out int el)) cfg.Lcid = el;
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{a} needs a value");
            try
            {
                switch (a)
                {
                    case "--help": case "-h": case "-?": Console.WriteLine(Help); return 0;
                    case "--port": cfg.Port = int.Parse(Next()); break;
                    case "--pg": cfg.PgConnectionString = Next(); break;
                    case "--lcid": cfg.Lcid = int.Parse(Next()); break;
                    case "--verbose": cfg.Verbose = true; break;
                    default: Console.Error.WriteLine($"unknown argument {a}\n\n{Help}"); return 2;
                }
            }
            catch (Exception ex) when (ex is ArgumentException or FormatException)
            {
                Console.Error.WriteLine(ex.Message); return 2;
            }
        }
        TypeInfo.DefaultCollation = Session.CollationFor(cfg.Lcid);
        var listener = new TcpListener(IPAddress.Loopback, cfg.Port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{cfg.Port}");
        int next = 0;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var session = new Session(cfg, client, Interlocked.Increment(ref next));
            new Thread(session.Run) { IsBackground = true, Name = "tds-" + next }.Start();
        }
    }
}
