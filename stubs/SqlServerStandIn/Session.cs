// Stand-in for SQL Server used on this machine: one TDS client connection, handed on to one
// PostgreSQL connection (Npgsql) to the database in use. Handles PRELOGIN, LOGIN7, SQL batches
// (with IF/BEGIN/END, EXEC, USE, DROP DATABASE, logins and users), RPC (sp_executesql and stored
// procedures mapped to PostgreSQL functions), transaction manager requests, bulk load and
// attention. Any user name and password are accepted. On its first connection to a database it
// creates its SQL Server catalog there (Catalog.sql).
using System.Collections.Concurrent;
using System.Data;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

/// <summary>
/// Serves requests strictly one after another on one thread and one PostgreSQL connection, and
/// simplifies several SQL Server behaviours along the way. Unlike SQL Server, it offers no
/// encryption or MARS in PRELOGIN and allows only one open transaction at a time. It reports
/// errors, column nullability and date/time types in a simplified form.
/// </summary>
sealed class Settings
{
    public int Port = 14330;
    public string PgConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres";
    public int Lcid = 1033;
    public bool Verbose;
}

sealed class RpcParam
{
    public string Name; public byte Status; public TypeInfo Type; public object Value; public int Ordinal;
    public bool ByRef => (Status & 0x01) != 0;
    public bool IsDefault => (Status & 0x02) != 0;
    public string Bare => Name.StartsWith('@') ? Name.Substring(1) : Name;
}

sealed class ProcInfo
{
    public string Schema, Name, RetType; public string[] ArgNames, ArgModes; public bool RetSet; public int NumDefaults;
}

/// <summary>A SQL Server error to send to the client as an ERROR token.</summary>
sealed class TdsError : Exception
{
    public int Number;
    public TdsError(int number, string msg) : base(msg) { Number = number; }
}

sealed class Session
{
    const string ServerName = "SQLSTANDIN";
    static readonly ConcurrentDictionary<string, bool> Bootstrapped = new();
    static readonly byte[] NoBytes = Array.Empty<byte>();

    readonly Settings _cfg;
    readonly TcpClient _tcp;
    readonly TdsReader _rd;
    readonly TdsWriter _wr;
    readonly int _id;
    NpgsqlConnection _pg;
    NpgsqlTransaction _tx;
    byte[] _txDescriptor = NoBytes;
    long _txCounter;
    string _db = "master", _loginDb;
    bool _fmtOnly, _noCount;
    long _lastRows;
    string _bulkTable;
    readonly Dictionary<string, ProcInfo> _procCache = new(StringComparer.OrdinalIgnoreCase);

    // pending DONE-type token, written with DONE_MORE when another follows
    (byte tok, ushort status, ushort cmd, long rows)? _pendingDone;

    public Session(Settings cfg, TcpClient tcp, int id)
    {
        _cfg = cfg; _tcp = tcp; _id = id;
        var ns = tcp.GetStream();
        _rd = new TdsReader(ns); _wr = new TdsWriter(ns);
    }

    void Log(string s) { if (_cfg.Verbose) Console.Error.WriteLine($"[{_id}] {s}"); }

    public void Run()
    {
        try
        {
            while (_rd.NextMessage())
            {
                if (_pg == null && _rd.Type is not (0x12 or 0x10)) { Log("request before login"); return; }
                switch (_rd.Type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: if (!Login()) return; break;
                    case 0x01: ResetIfAsked(); SqlBatch(); break;
                    case 0x03: ResetIfAsked(); Rpc(); break;
                    case 0x0E: TransactionRequest(); break;
                    case 0x07: BulkLoad(); break;
                    // An attention is read only after the previous request has been fully
                    // answered, so it never cancels a statement that is still running, unlike SQL
                    // Server, which stops the current batch when attention arrives.
                    case 0x06: Log("attention"); _rd.ReadToEnd(); _wr.Begin(0x04); _wr.Done(0xFD, TdsWriter.DoneAttn, 0, 0); _wr.End(); break;
                    default:
                        _rd.ReadToEnd();
                        _wr.Begin(0x04); SendError(new TdsError(50000, $"TDS message type 0x{_rd.Type:X2} is not supported by the stand-in"));
                        _wr.Done(0xFD, TdsWriter.DoneError, 0, 0); _wr.End();
                        break;
                }
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException or EndOfStreamException)
        {
            Log("connection ended: " + ex.Message);
        }
        catch (Exception ex) { Console.Error.WriteLine($"[{_id}] session failed: {ex}"); }
        finally
        {
            try { _tx?.Dispose(); } catch { }
            try { _pg?.Dispose(); } catch { }
            _tcp.Close();
        }
    }

    /// <summary>RESETCONNECTION (0x08) / RESETCONNECTIONSKIPTRAN (0x10) from a pooled client: start afresh.</summary>
    void ResetIfAsked()
    {
        if ((_rd.Status & 0x18) == 0) return;
        Log("reset connection");
        _fmtOnly = _noCount = false;
        _bulkTable = null;
        if ((_rd.Status & 0x08) != 0 && _tx != null) { try { _tx.Rollback(); } catch { } _tx.Dispose(); _tx = null; _txDescriptor = NoBytes; }
        if (_db != _loginDb && _tx == null) { var pg = Open(_loginDb); _pg.Dispose(); _pg = pg; _db = _loginDb; }   // back to the login's database
    }

    // ------------------------------------------------------------------ login

    void PreLogin()
    {
        _rd.ReadToEnd();
        // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
        var opts = new (byte tok, byte[] data)[]
        {
            (0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }),
            (0x01, new byte[] { 0x02 }),
            (0x02, new byte[] { 0x00 }),
            (0x03, NoBytes),
            (0x04, new byte[] { 0x00 }),
        };
        _wr.Begin(0x04);
        int off = opts.Length * 5 + 1;
        foreach (var (tok, data) in opts)
        {
            _wr.WriteByte(tok); _wr.WriteByte((byte)(off >> 8)); _wr.WriteByte((byte)off);
            _wr.WriteByte((byte)(data.Length >> 8)); _wr.WriteByte((byte)data.Length);
            off += data.Length;
        }
        _wr.WriteByte(0xFF);
        foreach (var (_, data) in opts) _wr.Write(data);
        _wr.End();
    }

    bool Login()
    {
        var b = _rd.ReadToEnd();
        string Str(int at) { int o = BitConverter.ToUInt16(b, at), n = BitConverter.ToUInt16(b, at + 2); return n == 0 ? "" : Encoding.Unicode.GetString(b, o, n * 2); }
        int packetSize = BitConverter.ToInt32(b, 8);
        string user = Str(40), app = Str(48), db = Str(68);
        Log($"LOGIN7 user={user} app={app} db={db} packet={packetSize}");
        _wr.Begin(0x04);
        try
        {
            _pg = Open(db);
            _db = _loginDb = string.IsNullOrEmpty(db) ? _pg.Database : db;
        }
        catch (Exception ex)
        {
            Log("login failed: " + ex.Message);
            _wr.Message(true, 4060, 1, 11, $"Cannot open database \"{db}\" requested by the login. The login failed. ({ex.Message})", ServerName, "", 1);
            _wr.Done(0xFD, TdsWriter.DoneError, 0, 0);
            _wr.End();
            return false;
        }
        _wr.EnvChange(1, _db, "master");
        _wr.EnvChangeBytes(7, Collation(), NoBytes);
        _wr.EnvChange(2, "us_english", "");
        // LOGINACK: interface SQL_TSQL, TDS 7.4, program name and version 15.0.2000
        const string prog = "Microsoft SQL Server";
        _wr.WriteByte(0xAD); _wr.WriteUInt16(1 + 4 + 1 + prog.Length * 2 + 4);
        _wr.WriteByte(1); _wr.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        _wr.WriteBVarChar(prog); _wr.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
        _wr.EnvChange(4, packetSize.ToString(), "4096");
        _wr.Done(0xFD, 0, 0, 0);
        _wr.End();
        _wr.PacketSize = packetSize;
        return true;
    }

    /// <summary>Collation bytes for the LCID setting: case-insensitive, accent-sensitive (CI_AS).</summary>
    public static byte[] CollationFor(int lcid) =>
        new byte[] { (byte)lcid, (byte)(lcid >> 8), (byte)(((lcid >> 16) & 0x0F) | 0xD0), 0, (byte)(lcid == 1033 ? 0x34 : 0) };

    static byte[] Collation() => TypeInfo.DefaultCollation;

    string CollationName() => _cfg.Lcid switch { 1033 => "SQL_Latin1_General_CP1_CI_AS", 2052 => "Chinese_PRC_CI_AS", 1028 => "Chinese_Taiwan_Stroke_CI_AS", 1041 => "Japanese_CI_AS", _ => "Latin1_General_CI_AS" };

    /// <summary>The PostgreSQL database of a SQL Server database name: master is postgres.</summary>
    static string PgName(string db) => string.Equals(db, "master", StringComparison.OrdinalIgnoreCase) ? "postgres" : db;

    /// <summary>A connection to the database of that name (empty: the one of --pg), or of its lower-case form if
    /// no database has the exact name; its catalog made on the first connection.</summary>
    NpgsqlConnection Open(string db)
    {
        var csb = new NpgsqlConnectionStringBuilder(_cfg.PgConnectionString) { IncludeErrorDetail = true };
        if (!string.IsNullOrEmpty(db)) csb.Database = PgName(db);
        var pg = new NpgsqlConnection(csb.ConnectionString);
        try { pg.Open(); }
        catch (PostgresException pe) when (pe.SqlState == "3D000" && csb.Database != csb.Database.ToLowerInvariant())
        {
            pg.Dispose();
            csb.Database = csb.Database.ToLowerInvariant();
            pg = new NpgsqlConnection(csb.ConnectionString); pg.Open();
        }
        Bootstrap(pg);
        return pg;
    }

    bool IsCurrent(string db) => string.Equals(db, _db, StringComparison.OrdinalIgnoreCase) || string.Equals(PgName(db), _pg.Database, StringComparison.OrdinalIgnoreCase);

    static readonly string CatalogSql = new StreamReader(typeof(Session).Assembly.GetManifestResourceStream("Catalog.sql")).ReadToEnd();
    static readonly string CatalogVersion = "stand-in catalog " + Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(CatalogSql)));

    /// <summary>Once per database and process: Catalog.sql, unless the database has this version of it (the part after
    /// "-- @master" only in postgres, which is master).</summary>
    static void Bootstrap(NpgsqlConnection pg)
    {
        if (Bootstrapped.ContainsKey(pg.Database)) return;
        try
        {
            using var tx = pg.BeginTransaction();
            object Run(string sql, bool scalar) { using var c = new NpgsqlCommand(sql, pg, tx); return scalar ? c.ExecuteScalar() : c.ExecuteNonQuery(); }
            Run("select pg_advisory_xact_lock(14330)", true);
            if (Run("select obj_description(to_regnamespace('sys'), 'pg_namespace')", true) as string != CatalogVersion)
            {
                int m = CatalogSql.IndexOf("\n-- @master", StringComparison.Ordinal);
                Run((pg.Database == "postgres" ? CatalogSql : CatalogSql.Substring(0, m)) + $";\ncomment on schema sys is '{CatalogVersion}'", false);
            }
            tx.Commit();
        }
        catch (Exception ex) { Console.Error.WriteLine($"warning: could not make the SQL Server catalog in {pg.Database}: {ex.Message}"); }
        Bootstrapped[pg.Database] = true;
    }

    // ------------------------------------------------------------------ token helpers

    void QueueDone(byte tok, ushort status, ushort cmd, long rows)
    {
        FlushDone(true);
        _pendingDone = (tok, status, cmd, rows);
    }

    void FlushDone(bool more)
    {
        if (_pendingDone is { } d)
        {
            _wr.Done(d.tok, (ushort)(d.status | (more ? TdsWriter.DoneMore : 0) | (_tx != null ? TdsWriter.DoneInXact : 0)), d.cmd, d.rows);
            _pendingDone = null;
        }
    }

    void SendError(Exception ex)
    {
        int number = 50000; string msg = ex.Message;
        if (ex is TdsError te) number = te.Number;
        else if (ex is PostgresException pe)
        {
            msg = pe.MessageText + (string.IsNullOrEmpty(pe.Detail) ? "" : " " + pe.Detail);
            if (pe.SqlState == "42P01") number = 208; else if (pe.SqlState == "42703") number = 207;
            else if (pe.SqlState == "23505") number = 2627; else if (pe.SqlState == "23502") number = 515;
            else if (pe.SqlState == "42883") number = 2812;
            else if (pe.SqlState.StartsWith("15") && int.TryParse(pe.SqlState, out int n)) number = n;   // raised by Catalog.sql
        }
        Log("error: " + msg);
        // Every error goes out with severity 16 and state 1, whereas SQL Server sends each
        // message's own severity and state. Only the PostgreSQL states mapped above get a SQL
        // Server error number; any other failure is reported as 50000.
        _wr.Message(true, number, 1, 16, msg, ServerName, "", 1);
    }

    // ------------------------------------------------------------------ SQL batch

    void SqlBatch()
    {
        _rd.SkipAllHeaders();
        string sql = Encoding.Unicode.GetString(_rd.ReadToEnd());
        Log("batch: " + sql);
        _wr.Begin(0x04);
        _pendingDone = null;
        try
        {
            ExecuteText(sql, new List<RpcParam>(), 0xFD);
            if (_pendingDone == null) QueueDone(0xFD, 0, 0, 0);
            FlushDone(false);
        }
        catch (Exception ex)
        {
            FlushDone(true);
            SendError(ex);
            _wr.Done(0xFD, TdsWriter.DoneError, 0, 0);
        }
        _wr.End();
    }

    /// <summary>Runs the statements of a T-SQL text, writing result sets and DONE/DONEINPROC tokens.</summary>
    void ExecuteText(string sql, List<RpcParam> prms, byte doneTok) => Run(SqlTranslator.Parse(SqlTranslator.Lex(sql)), prms, doneTok);

    void Run(List<Stmt> stmts, List<RpcParam> prms, byte doneTok)
    {
        foreach (var st in stmts)
        {
            if (st.Toks != null) ExecuteStatement(st.Toks, prms, doneTok);
            else if (st.Cond == null || Condition(st.Cond, prms)) Run(st.Then, prms, doneTok);   // BEGIN ... END, or IF
            else if (st.Else != null) Run(st.Else, prms, doneTok);
        }
    }

    TranslateContext Context(List<RpcParam> prms)
    {
        HashSet<string> dbs = null;   // the databases, read when a statement names one (db.schema.object)
        var ctx = new TranslateContext
        {
            TranCount = _tx != null ? 1 : 0, RowCount = _lastRows, IsCurrent = IsCurrent,
            IsDatabase = db => IsCurrent(db) || (dbs ??= Databases()).Contains(PgName(db)) || dbs.Contains(db.ToLowerInvariant()),
        };
        foreach (var p in prms) ctx.ParamIndex[p.Name] = p.Ordinal;
        return ctx;
    }

    HashSet<string> Databases()
    {
        using var cmd = new NpgsqlCommand("select datname::text from pg_database", _pg, _tx);
        using var r = cmd.ExecuteReader();
        var set = new HashSet<string>(StringComparer.Ordinal);
        while (r.Read()) set.Add(r.GetString(0));
        return set;
    }

    List<NpgsqlParameter> Args(TranslateContext ctx, List<RpcParam> prms) =>
        ctx.UsedParams.Select(n => prms.First(p => string.Equals(p.Name, n, StringComparison.OrdinalIgnoreCase))).Select(a => ToPg(a.Value, a.Type)).ToList();

    /// <summary>The condition of an IF, evaluated by PostgreSQL (in the database it names, if another one).</summary>
    bool Condition(List<Tok> cond, List<RpcParam> prms)
    {
        var ctx = Context(prms);
        var toks = SqlTranslator.Lex("SELECT CASE WHEN ").Concat(cond).Concat(SqlTranslator.Lex(" THEN 1 ELSE 0 END")).ToList();
        string pgSql = SqlTranslator.Translate(toks, ctx);
        Log("pg: " + pgSql);
        bool result = false;
        On(ctx.Database, () =>
        {
            using var cmd = new NpgsqlCommand(pgSql, _pg, _tx);
            foreach (var a in Args(ctx, prms)) cmd.Parameters.Add(a);
            result = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
        });
        return result;
    }

    /// <summary>Runs work on another database than the session's (null: the session's), on a connection of its own
    /// and outside the session's transaction.</summary>
    void On(string db, Action work)
    {
        if (db == null || IsCurrent(db)) { work(); return; }
        var (pg, tx) = (_pg, _tx);
        using var other = Open(db);
        (_pg, _tx) = (other, null);
        try { work(); } finally { (_pg, _tx) = (pg, tx); }
    }

    void ExecuteStatement(List<Tok> stmt, List<RpcParam> prms, byte doneTok)
    {
        var sig = SqlTranslator.Sig(stmt);
        var first = sig[0];
        bool Is(int i, string word) => sig.Count > i && sig[i].Is(word);
        if (first.Is("SET")) { SetOption(sig); return; }
        if (first.Is("BEGIN") && (Is(1, "TRAN") || Is(1, "TRANSACTION")))
        { BeginTx(IsolationLevel.ReadCommitted); QueueDone(doneTok, 0, 0xD4, 0); return; }
        if ((first.Is("COMMIT") || first.Is("ROLLBACK")) && (sig.Count == 1 || Is(1, "TRAN") || Is(1, "TRANSACTION") || Is(1, "WORK")))
        {
            // Both COMMIT and ROLLBACK without an open transaction give error 3902 here, whereas
            // SQL Server uses 3902 for COMMIT and 3903 for ROLLBACK.
            if (_tx == null) throw new TdsError(3902, $"The {first.Text.ToUpperInvariant()} TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            EndTx(first.Is("COMMIT")); QueueDone(doneTok, 0, 0xD5, 0); return;
        }
        // Every ALTER DATABASE is answered as done without running anything, so no database option
        // is changed, unlike SQL Server, which applies the statement.
        if (first.Is("ALTER") && Is(1, "DATABASE")) { QueueDone(doneTok, 0, 0, 0); return; }  // recovery model etc.: nothing to do
        if (first.Is("USE")) { Use(sig.Count > 1 ? sig[1].Text : ""); QueueDone(doneTok, 0, 0, 0); return; }
        if (first.Is("DROP") && Is(1, "DATABASE")) { DropDatabase(sig); QueueDone(doneTok, 0, 0, 0); return; }
        // logins (roles) and users (roles that may connect to the database): functions of Catalog.sql
        if (first.Is("CREATE") && Is(1, "LOGIN") && sig.Count > 4 && (Is(3, "FROM") && Is(4, "WINDOWS") || Is(3, "WITH") && Is(4, "PASSWORD")))
        { CatalogCall("select sys.create_login($1, $2)", sig[2].Text, Is(3, "WITH") ? sig.First(t => t.Kind == TokKind.Str).Text : null); QueueDone(doneTok, 0, 0, 0); return; }
        if (first.Is("DROP") && Is(1, "LOGIN")) { CatalogCall("select sys.drop_login($1)", sig[2].Text); QueueDone(doneTok, 0, 0, 0); return; }
        if (first.Is("CREATE") && Is(1, "USER"))
        {
            string login = sig.Count > 5 && (Is(3, "FROM") || Is(3, "FOR")) && Is(4, "LOGIN") ? sig[5].Text : sig[2].Text;
            CatalogCall("select sys.create_user($1, $2)", sig[2].Text, login); QueueDone(doneTok, 0, 0, 0); return;
        }
        if (first.Is("INSERT") && Is(1, "BULK")) { PrepareBulk(stmt); QueueDone(doneTok, 0, 0, 0); return; }
        if (first.Is("EXEC") || first.Is("EXECUTE")) { ExecText(sig, prms, doneTok); return; }
        var ctx = Context(prms);
        string pgSql = SqlTranslator.Translate(stmt, ctx);
        Log("pg: " + pgSql + (ctx.Database != null ? " (on " + ctx.Database + ")" : ""));
        On(ctx.Database, () => RunStatement(pgSql, Args(ctx, prms), CmdOf(first), doneTok));
    }

    void CatalogCall(string sql, params string[] args)
    {
        using var cmd = new NpgsqlCommand(sql, _pg, _tx);
        foreach (var a in args) cmd.Parameters.Add(new NpgsqlParameter { Value = (object)a ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Text });
        cmd.ExecuteNonQuery();
    }

    /// <summary>USE [db]: the session goes on with a connection to that database.</summary>
    void Use(string db)
    {
        if (IsCurrent(db)) return;
        if (_tx != null) throw new TdsError(50000, $"USE [{db}] in a transaction is not supported by the SQL Server stand-in.");
        NpgsqlConnection pg;
        try { pg = Open(db); }
        catch (PostgresException pe) when (pe.SqlState == "3D000") { throw new TdsError(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly."); }
        _pg.Dispose(); _pg = pg;
        _wr.EnvChange(1, db, _db);
        _db = db;
    }

    /// <summary>DROP DATABASE [IF EXISTS] a[, b]: not the one in use (SQL Server's error 3702, also while another
    /// connection uses it); the stand-in's own pooled connections are closed first.</summary>
    void DropDatabase(List<Tok> sig)
    {
        bool ifExists = sig.Count > 3 && sig[2].Is("IF") && sig[3].Is("EXISTS");
        foreach (var t in sig.Skip(ifExists ? 4 : 2).Where(t => t.IsIdent))
        {
            string pgName = PgName(t.Text);
            if (IsCurrent(t.Text)) throw new TdsError(3702, $"Cannot drop database \"{t.Text}\" because it is currently in use.");
            NpgsqlConnection.ClearAllPools();
            try { using var cmd = new NpgsqlCommand($"DROP DATABASE {(ifExists ? "IF EXISTS " : "")}{SqlTranslator.QuoteIdent(pgName)}", _pg, _tx); cmd.ExecuteNonQuery(); }
            catch (PostgresException pe) when (pe.SqlState == "55006") { throw new TdsError(3702, $"Cannot drop database \"{t.Text}\" because it is currently in use."); }
            catch (PostgresException pe) when (pe.SqlState == "3D000") { throw new TdsError(3701, $"Cannot drop the database '{t.Text}', because it does not exist or you do not have permission."); }
            Bootstrapped.TryRemove(pgName, out _);
        }
    }

    /// <summary>EXEC [db.][schema.]proc [@name =] value, ...: a value is a literal, NULL, DEFAULT or a parameter.</summary>
    void ExecText(List<Tok> sig, List<RpcParam> prms, byte doneTok)
    {
        int j = 1;
        var parts = new List<string>();
        for (; j < sig.Count && (sig[j].IsIdent || sig[j].IsOp(".")); j++) if (sig[j].IsIdent) parts.Add(sig[j].Text);
        if (parts.Count == 0) throw new TdsError(2812, "EXEC without a procedure name is not supported by the SQL Server stand-in.");
        if (parts[^1].StartsWith("sp_tablecollations_", StringComparison.OrdinalIgnoreCase))
        { TableCollations(sig.FirstOrDefault(t => t.Kind == TokKind.Str)?.Text ?? "", doneTok); return; }
        var args = new List<RpcParam>();
        foreach (var (s, e) in SqlTranslator.SplitArgs(sig, j, sig.Count))
        {
            if (s >= e) continue;
            var p = new RpcParam { Name = "", Ordinal = args.Count, Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = 0xFFFF } };
            int v = s;
            if (sig[s].Kind == TokKind.Var && e - s >= 3 && sig[s + 1].IsOp("=")) { p.Name = sig[s].Text; v = s + 2; }
            bool minus = sig[v].IsOp("-") && e - v == 2 && sig[v + 1].Kind == TokKind.Num;
            if (e - v != 1 && !minus) throw new TdsError(50000, $"EXEC {string.Join(".", parts)}: only literal, NULL, DEFAULT or parameter values are supported by the SQL Server stand-in.");
            var t = sig[e - 1];
            if (t.Kind == TokKind.Var) { var bp = prms.First(x => string.Equals(x.Name, t.Text, StringComparison.OrdinalIgnoreCase)); p.Type = bp.Type; p.Value = bp.Value; }
            else if (t.Is("NULL")) p.Value = DBNull.Value;
            else if (t.Is("DEFAULT")) p.Status = 0x02;
            else if (t.Kind is TokKind.Str or TokKind.Num) p.Value = (minus ? "-" : "") + t.Text;   // typed by PostgreSQL from the function
            else throw new TdsError(50000, $"EXEC {string.Join(".", parts)}: unsupported value {t.Text}.");
            args.Add(p);
        }
        CallProcedure(parts, args, false);
        QueueDone(doneTok, 0, 0xE0, 0);
    }

    static ushort CmdOf(Tok first) =>
        first.Is("SELECT") || first.Is("WITH") ? (ushort)0xC1 : first.Is("INSERT") ? (ushort)0xC3 : first.Is("DELETE") ? (ushort)0xC4
        : first.Is("UPDATE") ? (ushort)0xC5 : (ushort)0;

    void SetOption(List<Tok> sig)
    {
        // Only FMTONLY and NOCOUNT are honoured, and a SET with fewer than three tokens is
        // dropped. Every other option (ANSI settings, XACT_ABORT, TRANSACTION ISOLATION LEVEL, and
        // so on) is accepted and ignored, whereas SQL Server applies it to the session.
        if (sig.Count < 3) return;
        bool on = sig[^1].Is("ON");
        for (int i = 1; i < sig.Count - 1; i++)
        {
            if (sig[i].Is("FMTONLY")) _fmtOnly = on;
            else if (sig[i].Is("NOCOUNT")) _noCount = on;
        }
    }

    void RunStatement(string pgSql, List<NpgsqlParameter> args, ushort cmdKind, byte doneTok)
    {
        bool schemaOnly = _fmtOnly;
        if (schemaOnly && cmdKind != 0xC1) return;   // FMTONLY: metadata only, nothing is executed
        using var cmd = new NpgsqlCommand(pgSql, _pg, _tx) { CommandTimeout = 0 };
        foreach (var a in args) cmd.Parameters.Add(a);
        using var r = cmd.ExecuteReader(schemaOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default);
        long rows;
        if (r.FieldCount > 0)
        {
            rows = SendResultSet(r, schemaOnly, null);
            QueueDone(doneTok, (ushort)(_noCount || schemaOnly ? 0 : TdsWriter.DoneCount), 0xC1, rows);
        }
        else
        {
            while (r.NextResult()) { }
            rows = r.RecordsAffected;
            ushort st = rows >= 0 && !_noCount ? TdsWriter.DoneCount : (ushort)0;
            QueueDone(doneTok, st, cmdKind, Math.Max(rows, 0));
        }
        _lastRows = Math.Max(rows, 0);
    }

    // ------------------------------------------------------------------ result sets

    sealed class OutCol { public string Name; public TypeInfo Type; public bool FreeNumeric; public bool AsText; }

    List<OutCol> Describe(NpgsqlDataReader r)
    {
        var cols = new List<OutCol>();
        for (int i = 0; i < r.FieldCount; i++)
        {
            string name = r.GetName(i);
            if (name == "?column?") name = "";
            string dt = r.GetDataTypeName(i).ToLowerInvariant();
            var c = new OutCol { Name = name };
            int paren = dt.IndexOf('(');
            string baseName = paren >= 0 ? dt.Substring(0, paren) : dt;
            string mods = paren >= 0 ? dt.Substring(paren + 1, dt.IndexOf(')') - paren - 1) : null;
            switch (baseName)
            {
                case "integer": c.Type = new TypeInfo { Type = TypeInfo.IntN, MaxLen = 4 }; break;
                case "bigint": case "oid": case "xid": c.Type = new TypeInfo { Type = TypeInfo.IntN, MaxLen = 8 }; break;
                case "smallint": c.Type = new TypeInfo { Type = TypeInfo.IntN, MaxLen = 2 }; break;
                case "boolean": c.Type = new TypeInfo { Type = TypeInfo.BitN, MaxLen = 1 }; break;
                case "real": c.Type = new TypeInfo { Type = TypeInfo.FltN, MaxLen = 4 }; break;
                case "double precision": c.Type = new TypeInfo { Type = TypeInfo.FltN, MaxLen = 8 }; break;
                case "money": c.Type = new TypeInfo { Type = TypeInfo.MoneyN, MaxLen = 8 }; break;
                case "uuid": c.Type = new TypeInfo { Type = TypeInfo.Guid, MaxLen = 16 }; break;
                case "bytea": c.Type = new TypeInfo { Type = TypeInfo.BigVarBin, MaxLen = 0xFFFF }; break;
                case "numeric":
                    if (mods != null)
                    {
                        var pr = mods.Split(',');
                        byte p = (byte)Math.Min(38, int.Parse(pr[0])), s = (byte)Math.Min(p, pr.Length > 1 ? int.Parse(pr[1]) : 0);
                        c.Type = new TypeInfo { Type = TypeInfo.DecimalN, Precision = p, Scale = s, MaxLen = 17 };   // SqlClient writes 16-byte decimals in bulk load, so always announce 17
                    }
                    else { c.Type = new TypeInfo { Type = TypeInfo.DecimalN, Precision = 38, Scale = 10, MaxLen = 17 }; c.FreeNumeric = true; }
                    break;
                case "date": case "timestamp without time zone": case "timestamp with time zone": case "time without time zone":
                case "timestamp": case "timestamptz": case "time":
                    // Dates, times and timestamps with or without time zone are all announced as
                    // 8-byte datetime. SQL Server would send date, time and datetimeoffset values
                    // with their own TDS types, keeping time precision and offset.
                    c.Type = new TypeInfo { Type = TypeInfo.DateTimeN, MaxLen = 8 }; break;
                case "character varying": case "character": case "varchar": case "bpchar":
                    if (mods != null && int.TryParse(mods, out int n) && n > 0 && n <= 4000)
                        c.Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = n * 2, Collation = Collation() };
                    else c.Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = 0xFFFF, Collation = Collation() };
                    break;
                default:
                    c.Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = 0xFFFF, Collation = Collation() };
                    c.AsText = baseName != "text" && baseName != "name" && baseName != "citext";
                    break;
            }
            cols.Add(c);
        }
        return cols;
    }

    static object GetValue(NpgsqlDataReader r, int i, OutCol c)
    {
        if (r.IsDBNull(i)) return DBNull.Value;
        object v;
        try { v = r.GetValue(i); }
        catch (Exception) when (c.AsText || c.Type.Type == TypeInfo.DecimalN) { v = r.GetFieldValue<string>(i); }
        if (v == null || v is DBNull) return DBNull.Value;
        if (c.AsText)
        {
            if (v is Array arr && v is not byte[]) return "{" + string.Join(",", arr.Cast<object>()) + "}";
            if (v is IFormattable f) return f.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
            return v.ToString();
        }
        if (v is string s && c.Type.Type == TypeInfo.DecimalN) return decimal.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        return v;
    }

    /// <summary>Writes COLMETADATA and the rows; returns the row count. capture receives the first row's values.</summary>
    long SendResultSet(NpgsqlDataReader r, bool schemaOnly, Action<List<OutCol>, object[]> captureFirst)
    {
        var cols = Describe(r);
        List<object[]> buffered = null;
        if (!schemaOnly && cols.Any(c => c.FreeNumeric))
        {
            // PostgreSQL numeric without precision/scale: read all rows first to pick the scale
            buffered = new List<object[]>();
            while (r.Read()) { var row = new object[cols.Count]; for (int i = 0; i < cols.Count; i++) row[i] = GetValue(r, i, cols[i]); buffered.Add(row); }
            for (int i = 0; i < cols.Count; i++)
            {
                if (!cols[i].FreeNumeric) continue;
                int scale = 0, intDigits = 1;
                foreach (var row in buffered)
                {
                    if (row[i] is not decimal d) continue;
                    scale = Math.Max(scale, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                    intDigits = Math.Max(intDigits, Math.Truncate(Math.Abs(d)).ToString(System.Globalization.CultureInfo.InvariantCulture).Length);
                }
                cols[i].Type.Scale = (byte)Math.Min(scale, Math.Max(0, 38 - intDigits));
            }
        }
        WriteColMetadata(cols);
        if (schemaOnly) return 0;
        long n = 0;
        IEnumerable<object[]> Rows()
        {
            if (buffered != null) { foreach (var b in buffered) yield return b; yield break; }
            while (r.Read()) { var row = new object[cols.Count]; for (int i = 0; i < cols.Count; i++) row[i] = GetValue(r, i, cols[i]); yield return row; }
        }
        foreach (var row in Rows())
        {
            if (n == 0) captureFirst?.Invoke(cols, row);
            _wr.WriteByte(0xD1);
            for (int i = 0; i < cols.Count; i++) cols[i].Type.WriteValue(_wr, row[i]);
            n++;
            _wr.FlushPartial();
        }
        return n;
    }

    void WriteColMetadata(List<OutCol> cols)
    {
        _wr.WriteByte(0x81); _wr.WriteUInt16(cols.Count);
        foreach (var c in cols)
        {
            _wr.WriteUInt32(0);             // UserType
            // Every column is announced as nullable, whatever the PostgreSQL column allows,
            // whereas SQL Server reports each column's real nullability.
            _wr.WriteUInt16(0x0001 | 0x0008); // nullable, updateable unknown
            c.Type.Write(_wr);
            _wr.WriteBVarChar(c.Name);
        }
    }

    // ------------------------------------------------------------------ parameters

    static NpgsqlParameter ToPg(object v, TypeInfo ti)
    {
        var p = new NpgsqlParameter { Value = v ?? DBNull.Value };
        switch (ti.Type)
        {
            case TypeInfo.IntN: case 0x30: case 0x34: case 0x38: case 0x7F:
                if (v is byte b) p.Value = (short)b;
                p.NpgsqlDbType = ti.MaxLen == 8 ? NpgsqlDbType.Bigint : ti.MaxLen == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint; break;
            case TypeInfo.BitN: case 0x32: p.NpgsqlDbType = NpgsqlDbType.Boolean; break;
            case TypeInfo.DecimalN: case TypeInfo.NumericN: case TypeInfo.MoneyN: case 0x3C: case 0x7A: case 0x37: case 0x3F:
                p.NpgsqlDbType = NpgsqlDbType.Numeric; break;
            case TypeInfo.FltN: case 0x3B: case 0x3E: p.NpgsqlDbType = ti.MaxLen == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double; break;
            case TypeInfo.DateTimeN: case 0x3A: case 0x3D: case TypeInfo.DateTime2N: p.NpgsqlDbType = NpgsqlDbType.Timestamp; break;
            case TypeInfo.DateN: p.NpgsqlDbType = NpgsqlDbType.Date; break;
            case TypeInfo.TimeN: p.NpgsqlDbType = NpgsqlDbType.Time; break;
            case TypeInfo.DateTimeOffsetN:
                if (v is DateTimeOffset o) p.Value = o.UtcDateTime;
                p.NpgsqlDbType = NpgsqlDbType.TimestampTz; break;
            case TypeInfo.Guid: p.NpgsqlDbType = NpgsqlDbType.Uuid; break;
            case TypeInfo.BigVarBin: case TypeInfo.BigBinary: case TypeInfo.Image: case 0x25: case 0x2D: p.NpgsqlDbType = NpgsqlDbType.Bytea; break;
            default: p.NpgsqlDbType = NpgsqlDbType.Unknown; if (v is string) p.Value = v; break;  // strings: let PostgreSQL infer, like SQL Server's implicit conversion
        }
        return p;
    }

    List<RpcParam> ReadParams(out bool moreRpc)
    {
        var list = new List<RpcParam>();
        moreRpc = false;
        while (!_rd.AtEnd)
        {
            byte peek = _rd.ReadByte();
            if (peek == 0xFF || peek == 0xFE) { moreRpc = true; break; }  // BatchFlag / NoExecFlag between RPCs
            var nameLen = peek;
            var p = new RpcParam { Name = _rd.ReadUcs2(nameLen), Ordinal = list.Count };
            p.Status = _rd.ReadByte();
            if ((p.Status & 0x08) != 0) throw new TdsError(50000, "encrypted parameters are not supported by the stand-in");
            p.Type = TypeInfo.Read(_rd, false);
            p.Value = p.Type.ReadValue(_rd);
            list.Add(p);
        }
        return list;
    }

    // ------------------------------------------------------------------ RPC

    void Rpc()
    {
        _rd.SkipAllHeaders();
        _wr.Begin(0x04);
        bool more = true;
        try
        {
            while (more)
            {
                ushort nameLen = _rd.ReadUInt16();
                string name = null; int procId = 0;
                if (nameLen == 0xFFFF) procId = _rd.ReadUInt16(); else name = _rd.ReadUcs2(nameLen);
                _rd.ReadUInt16(); // option flags
                var prms = ReadParams(out more);
                Log($"rpc: {(name ?? "procid " + procId)} ({string.Join(", ", prms.Select(p => p.Name + "=" + p.Value))})");
                _pendingDone = null;
                try
                {
                    if (procId == 10 || (name != null && name.TrimStart('[').StartsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)))
                        ExecuteSql(prms);
                    else if (procId != 0) throw new TdsError(2812, $"system procedure id {procId} is not supported by the stand-in");
                    else CallProcedure(SqlTranslator.Sig(SqlTranslator.Lex(name)).Where(t => t.IsIdent).Select(t => t.Text).ToList(), prms, true);
                    _wr.Done(0xFE, (ushort)(more ? TdsWriter.DoneMore : 0), 0, 0);
                }
                catch (Exception ex)
                {
                                FlushDone(true);
                    SendError(ex);
                    _wr.Done(0xFE, (ushort)(TdsWriter.DoneError | (more ? TdsWriter.DoneMore : 0)), 0, 0);
                }
            }
        }
        catch (Exception ex)   // malformed request
        {
            SendError(ex);
            _wr.Done(0xFE, TdsWriter.DoneError, 0, 0);
            if (!_rd.AtEnd) _rd.ReadToEnd();
        }
        _wr.End();
    }

    void ExecuteSql(List<RpcParam> prms)
    {
        if (prms.Count == 0 || prms[0].Value is not string stmt) throw new TdsError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
        int firstUser = 1;
        if (prms.Count > 1 && (prms[1].Name.Equals("@params", StringComparison.OrdinalIgnoreCase) || prms[1].Name == "")) firstUser = 2;
        var user = prms.Skip(firstUser).ToList();
        ExecuteText(stmt, user, 0xFF);
        FlushDone(true);
        _wr.WriteByte(0x79); _wr.WriteInt32(0);   // RETURNSTATUS
        foreach (var p in user.Where(p => p.ByRef)) ReturnValue(p, p.Value);
    }

    void ReturnValue(RpcParam p, object value)
    {
        _wr.WriteByte(0xAC);
        _wr.WriteUInt16(p.Ordinal);
        _wr.WriteBVarChar(p.Name.StartsWith('@') || p.Name == "" ? p.Name : "@" + p.Name);
        _wr.WriteByte(0x01);
        _wr.WriteUInt32(0); _wr.WriteUInt16(0x0001);
        // fixed-length and legacy types are answered with their nullable / (max) equivalents
        var ti = p.Type.Type switch
        {
            0x1F or TypeInfo.Text or TypeInfo.NText => TypeInfo.NVarCharMax(),
            TypeInfo.Image => new TypeInfo { Type = TypeInfo.BigVarBin, MaxLen = 0xFFFF },
            0x32 => new TypeInfo { Type = TypeInfo.BitN, MaxLen = 1 },
            0x3B or 0x3E => new TypeInfo { Type = TypeInfo.FltN, MaxLen = p.Type.MaxLen },
            0x3D or 0x3A => new TypeInfo { Type = TypeInfo.DateTimeN, MaxLen = p.Type.MaxLen },
            0x3C or 0x7A => new TypeInfo { Type = TypeInfo.MoneyN, MaxLen = p.Type.MaxLen },
            0x30 or 0x34 or 0x38 or 0x7F => new TypeInfo { Type = TypeInfo.IntN, MaxLen = p.Type.MaxLen },
            _ => p.Type
        };
        ti.Write(_wr);
        ti.WriteValue(_wr, value);
    }

    ProcInfo LookupProc(string schema, string name)
    {
        string key = _pg.Database + "." + (schema ?? "") + "." + name;
        if (_procCache.TryGetValue(key, out var pi)) return pi;
        const string sql = @"select n.nspname, p.proname, coalesce(p.proargnames, '{}'::text[]), coalesce(p.proargmodes::text[], '{}'::text[]),
  p.proretset, p.prorettype::regtype::text, p.pronargs, p.pronargdefaults
from pg_proc p join pg_namespace n on n.oid = p.pronamespace
where lower(p.proname) = lower($1) and p.prokind = 'f'
  and case when $2 is null then n.nspname = any(current_schemas(false)) else lower(n.nspname) = lower($2) end
order by (p.proname = $1) desc, (n.nspname = coalesce($2, 'public')) desc, p.pronargs desc
limit 1";
        using var cmd = new NpgsqlCommand(sql, _pg, _tx);
        cmd.Parameters.Add(new NpgsqlParameter { Value = name, NpgsqlDbType = NpgsqlDbType.Text });
        cmd.Parameters.Add(new NpgsqlParameter { Value = (object)schema ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Text });
        using (var r = cmd.ExecuteReader())
        {
            if (!r.Read()) throw new TdsError(2812, $"Could not find stored procedure '{(schema == null ? "" : schema + ".")}{name}'. (No PostgreSQL function \"{schema ?? "public"}\".\"{name}\" exists.)");
            int nargs = r.GetInt16(6);
            var names = r.GetFieldValue<string[]>(2); var modes = r.GetFieldValue<string[]>(3);
            if (modes.Length == 0) modes = Enumerable.Repeat("i", nargs).ToArray();
            if (names.Length < modes.Length) names = names.Concat(Enumerable.Repeat("", modes.Length - names.Length)).ToArray();
            pi = new ProcInfo { Schema = r.GetString(0), Name = r.GetString(1), ArgNames = names, ArgModes = modes, RetSet = r.GetBoolean(4), RetType = r.GetString(5), NumDefaults = r.GetInt16(7) };
        }
        _procCache[key] = pi;
        return pi;
    }

    /// <summary>Stored procedure [db].[S].[P] -> PostgreSQL function "S"."P" (of the database db) called with named
    /// arguments (positional ones for parameters without a name); a system procedure sp_* not found is master's. An RPC
    /// gets the return status and output parameters, EXEC in SQL text neither.</summary>
    void CallProcedure(List<string> parts, List<RpcParam> prms, bool rpc)
    {
        if (parts.Count == 0) throw new TdsError(2812, "empty procedure name");
        string name = parts[^1], schema = parts.Count >= 2 ? parts[^2] : null, db = parts.Count >= 3 ? parts[^3] : null;
        if (schema != null && schema.Equals("dbo", StringComparison.OrdinalIgnoreCase)) schema = "public";
        var outs = prms.Where(p => p.ByRef).ToList();
        var outValues = outs.ToDictionary(p => p, p => p.Value);
        int status = 0;
        try { On(db, Call); }
        catch (TdsError e) when (e.Number == 2812 && db == null && name.StartsWith("sp_", StringComparison.OrdinalIgnoreCase)) { On("master", Call); }
        if (!rpc) return;
        FlushDone(true);
        _wr.WriteByte(0x79); _wr.WriteInt32(status);
        foreach (var p in outs) ReturnValue(p, outValues[p]);

        void Call()
        {
            var pi = LookupProc(schema, name);
            string Q(string s) => SqlTranslator.QuoteIdent(s);
            var argSql = new List<string>(); var args = new List<NpgsqlParameter>();
            bool hasOut = pi.ArgModes.Any(m => m is "o" or "b" or "t");
            var inArgs = Enumerable.Range(0, pi.ArgModes.Length).Where(a => pi.ArgModes[a] is "i" or "b" or "v").ToList();
            foreach (var p in prms)
            {
                if (p.IsDefault) continue;
                int k = -1;
                if (p.Name == "") k = p.Ordinal < inArgs.Count ? inArgs[p.Ordinal] : throw new TdsError(8144, $"Procedure or function {name} has too many arguments specified.");
                for (int a = 0; k < 0 && a < pi.ArgNames.Length; a++)
                    if (pi.ArgNames[a].Equals(p.Bare, StringComparison.OrdinalIgnoreCase) && pi.ArgModes[a] is "i" or "b" or "v") { k = a; break; }
                if (k < 0)
                {
                    if (p.ByRef) continue;   // output-only: read from the result columns
                    throw new TdsError(8145, $"{p.Name} is not a parameter for procedure {name}. (PostgreSQL function {pi.Schema}.{pi.Name} has no IN argument named {p.Bare}.)");
                }
                args.Add(ToPg(p.Value, p.Type));
                argSql.Add($"{Q(pi.ArgNames[k])} => ${args.Count}");
            }
            // IN arguments without a default must be supplied (SQL Server error 201)
            foreach (int a in inArgs.Take(inArgs.Count - pi.NumDefaults))
                if (!argSql.Any(x => x.StartsWith(Q(pi.ArgNames[a]) + " =>")))
                    throw new TdsError(201, $"Procedure or function '{name}' expects parameter '@{pi.ArgNames[a]}', which was not supplied.");
            string call = $"{Q(pi.Schema)}.{Q(pi.Name)}({string.Join(", ", argSql)})";
            void Capture(List<OutCol> cols, object[] row)
            {
                foreach (var p in outs)
                {
                    int i = cols.FindIndex(c => c.Name.TrimStart('@').Equals(p.Bare, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) outValues[p] = row[i];
                }
            }
            bool scalarInt = !pi.RetSet && !hasOut && pi.RetType is "integer" or "smallint" or "bigint";
            string sql = pi.RetType == "void" ? $"select {call}" : scalarInt ? $"select {call} as \"@RETURN_VALUE\"" : $"select * from {call}";
            Log("pg: " + sql);
            using (var cmd = new NpgsqlCommand(sql, _pg, _tx) { CommandTimeout = 0 })
            {
                foreach (var a in args) cmd.Parameters.Add(a);
                if (pi.RetType == "void") cmd.ExecuteNonQuery();
                else
                {
                    using var r = cmd.ExecuteReader();
                    if (pi.RetSet)
                    {
                        long rows = SendResultSet(r, false, Capture);
                        QueueDone(0xFF, _noCount ? (ushort)0 : TdsWriter.DoneCount, 0xC1, rows);
                    }
                    else if (r.Read())
                    {
                        var cols = Describe(r);
                        var row = new object[cols.Count];
                        for (int i = 0; i < cols.Count; i++) row[i] = GetValue(r, i, cols[i]);
                        if (scalarInt) status = row[0] is DBNull ? 0 : Convert.ToInt32(row[0]);
                        else Capture(cols, row);
                    }
                }
            }
        }
    }

    // ------------------------------------------------------------------ transactions

    void BeginTx(IsolationLevel level)
    {
        // A second BEGIN TRANSACTION fails here, unlike SQL Server, which raises @@TRANCOUNT and
        // commits only at the outermost COMMIT.
        if (_tx != null) throw new TdsError(50000, "a transaction is already open on this connection (nested transactions are not supported by the stand-in)");
        _tx = _pg.BeginTransaction(level);
        _txDescriptor = BitConverter.GetBytes(++_txCounter + ((long)_id << 32));
        _wr.EnvChangeBytes(8, _txDescriptor, NoBytes);
    }

    void EndTx(bool commit)
    {
        var old = _txDescriptor;
        try { if (commit) _tx.Commit(); else _tx.Rollback(); }
        finally { _tx.Dispose(); _tx = null; _txDescriptor = NoBytes; _wr.EnvChangeBytes(commit ? (byte)9 : (byte)10, NoBytes, old); }
    }

    /// <summary>Transaction names in transaction manager requests: a byte count, then UCS-2.</summary>
    string TmName() => Encoding.Unicode.GetString(_rd.ReadBytes(_rd.ReadByte()));

    void TransactionRequest()
    {
        _rd.SkipAllHeaders();
        ushort type = _rd.ReadUInt16();
        Log("transaction manager request " + type);
        _wr.Begin(0x04);
        try
        {
            switch (type)
            {
                case 5: // TM_BEGIN_XACT
                    {
                        byte iso = _rd.ReadByte(); TmName();
                        BeginTx(iso switch { 1 => IsolationLevel.ReadUncommitted, 3 => IsolationLevel.RepeatableRead, 4 => IsolationLevel.Serializable, 5 => IsolationLevel.Snapshot, _ => IsolationLevel.ReadCommitted });
                        break;
                    }
                case 7: case 8: // TM_COMMIT_XACT / TM_ROLLBACK_XACT
                    {
                        string name = TmName();
                        byte flags = _rd.AtEnd ? (byte)0 : _rd.ReadByte();
                        if (type == 8 && name.Length > 0 && _tx != null) { _tx.Rollback(name); break; }
                        if (_tx != null) EndTx(type == 7);
                        // The transaction begun after a commit or rollback is serializable for
                        // level 4 and read committed for every other level. Unlike TM_BEGIN_XACT
                        // above and SQL Server, it does not honour the other requested levels.
                        if ((flags & 0x01) != 0) { byte iso = _rd.ReadByte(); TmName(); BeginTx(iso == 4 ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted); }
                        break;
                    }
                case 9: // TM_SAVE_XACT
                    {
                        string name = TmName();
                        if (_tx == null) throw new TdsError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                        _tx.Save(name);
                        break;
                    }
                default:
                    throw new TdsError(50000, $"transaction manager request {type} is not supported by the stand-in");
            }
            if (!_rd.AtEnd) _rd.ReadToEnd();
            _wr.Done(0xFD, 0, 0, 0);
        }
        catch (Exception ex)
        {
            if (!_rd.AtEnd) _rd.ReadToEnd();
            SendError(ex);
            _wr.Done(0xFD, TdsWriter.DoneError, 0, 0);
        }
        _wr.End();
    }

    // ------------------------------------------------------------------ bulk copy (SqlBulkCopy)

    /// <summary>Answers "exec ..sp_tablecollations_100 N'[s].[t]'" with one row per column of the table.</summary>
    void TableCollations(string table, byte doneTok)
    {
        string rel = SqlTranslator.Translate(SqlTranslator.Lex(table), new TranslateContext()).Trim();
        const string sql = @"select a.attnum::int, a.attname::text, case when t.typcategory = 'S' then $2 end
from pg_attribute a join pg_type t on t.oid = a.atttypid
where a.attrelid = to_regclass($1) and a.attnum > 0 and not a.attisdropped order by a.attnum";
        using var cmd = new NpgsqlCommand(sql, _pg, _tx);
        cmd.Parameters.Add(new NpgsqlParameter { Value = rel, NpgsqlDbType = NpgsqlDbType.Text });
        cmd.Parameters.Add(new NpgsqlParameter { Value = CollationName(), NpgsqlDbType = NpgsqlDbType.Text });
        var cols = new List<OutCol>
        {
            new() { Name = "colid", Type = new TypeInfo { Type = TypeInfo.IntN, MaxLen = 4 } },
            new() { Name = "name", Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = 256, Collation = Collation() } },
            new() { Name = "tds_collation_100", Type = new TypeInfo { Type = TypeInfo.BigVarBin, MaxLen = 5 } },
            new() { Name = "collation_name", Type = new TypeInfo { Type = TypeInfo.NVarChar, MaxLen = 256, Collation = Collation() } },
        };
        WriteColMetadata(cols);
        long n = 0;
        using (var r = cmd.ExecuteReader())
            while (r.Read())
            {
                bool str = !r.IsDBNull(2);
                _wr.WriteByte(0xD1);
                cols[0].Type.WriteValue(_wr, r.GetInt32(0));
                cols[1].Type.WriteValue(_wr, r.GetString(1));
                cols[2].Type.WriteValue(_wr, str ? Collation() : null);
                cols[3].Type.WriteValue(_wr, str ? r.GetString(2) : null);
                n++;
            }
        QueueDone(doneTok, TdsWriter.DoneCount, 0xC1, n);
    }

    void PrepareBulk(List<Tok> stmt)
    {
        var sig = SqlTranslator.Sig(stmt);
        int i = 2; var name = new List<Tok>();
        while (i < sig.Count && (sig[i].IsIdent || sig[i].IsOp("."))) name.Add(sig[i++]);
        _bulkTable = SqlTranslator.Translate(name, new TranslateContext()).Trim();
        Log("bulk target: " + _bulkTable);
    }

    void BulkLoad()
    {
        _wr.Begin(0x04);
        long total = 0;
        try
        {
            if (_bulkTable == null) throw new TdsError(50000, "bulk load data arrived without INSERT BULK");
            var names = new List<string>(); var types = new List<TypeInfo>();
            var rows = new List<object[]>();
            while (!_rd.AtEnd)
            {
                byte tok = _rd.ReadByte();
                if (tok == 0x81)
                {
                    int count = _rd.ReadUInt16();
                    if (count == 0xFFFF) count = 0;
                    for (int c = 0; c < count; c++)
                    {
                        _rd.ReadUInt32(); _rd.ReadUInt16();
                        // Mono's SqlBulkCopy writes one extra zero byte after the column count; 0x00 is
                        // never a TDS type, so zero bytes before the type are skipped.
                        types.Add(TypeInfo.Read(_rd, true, skipZeros: true));
                        names.Add(_rd.ReadBVarChar());
                    }
                }
                else if (tok == 0xD1 || tok == 0xD2)
                {
                    var row = new object[types.Count];
                    byte[] nulls = tok == 0xD2 ? _rd.ReadBytes((types.Count + 7) / 8) : null;
                    for (int c = 0; c < types.Count; c++)
                        row[c] = nulls != null && (nulls[c / 8] & (1 << (c % 8))) != 0 ? DBNull.Value : types[c].ReadValue(_rd);
                    rows.Add(row);
                    if (rows.Count * Math.Max(1, types.Count) >= 30000) { total += InsertRows(names, types, rows); rows.Clear(); }
                }
                else if (tok == 0xFD) { _rd.ReadToEnd(); }   // DONE (Mono writes a 4-byte row count here)
                else throw new TdsError(4815, $"after {rows.Count} rows: unexpected token 0x{tok:X2} in bulk load data");
            }
            total += InsertRows(names, types, rows);
            _wr.Done(0xFD, TdsWriter.DoneCount, 0, total);
        }
        catch (Exception ex)
        {
            if (!_rd.AtEnd) _rd.ReadToEnd();
            SendError(ex);
            _wr.Done(0xFD, TdsWriter.DoneError, 0, 0);
        }
        _bulkTable = null;
        _wr.End();
    }

    long InsertRows(List<string> names, List<TypeInfo> types, List<object[]> rows)
    {
        if (rows.Count == 0) return 0;
        // The rows go in as an ordinary INSERT, so PostgreSQL always checks constraints and fires
        // triggers. PrepareBulk stops after the table name and never reads the INSERT BULK
        // options, whereas SQL Server's bulk load skips both unless CHECK_CONSTRAINTS or
        // FIRE_TRIGGERS is given.
        var sb = new StringBuilder($"INSERT INTO {_bulkTable} (").Append(string.Join(", ", names.Select(SqlTranslator.QuoteIdent))).Append(") VALUES ");
        using var cmd = new NpgsqlCommand { Connection = _pg, Transaction = _tx, CommandTimeout = 0 };
        int k = 0;
        for (int r = 0; r < rows.Count; r++)
        {
            if (r > 0) sb.Append(',');
            sb.Append('(');
            for (int c = 0; c < names.Count; c++)
            {
                if (c > 0) sb.Append(',');
                sb.Append('$').Append(++k);
                cmd.Parameters.Add(ToPg(rows[r][c], types[c]));
            }
            sb.Append(')');
        }
        cmd.CommandText = sb.ToString();
        return cmd.ExecuteNonQuery();
    }
}
