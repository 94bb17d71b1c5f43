// Stand-in for SQL Server used on this machine: parses a T-SQL batch into its statements (IF
// conditions and BEGIN ... END blocks too) and translates each into PostgreSQL, which does the real
// work. Token based; string literals are never changed.
// Rules (see Program.cs for the full list): [x] and bare identifiers become "x" with their case
// kept; [dbo] becomes public; db.schema.object names the database db (a statement naming another
// database than the session's runs there); TOP n becomes LIMIT n; Convert/Cast/IsNull/Len/
// CharIndex/GetDate are mapped; LIKE becomes ILIKE; N'..' becomes '..'; table hints such as
// WITH (NOLOCK) are dropped.
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Rewrites T-SQL into PostgreSQL text rather than running it. Lex turns the batch into tokens,
/// Parse groups them into statements with IF and BEGIN ... END nesting, and Translate emits each
/// statement. Emit recurses into parentheses and hands words to EmitWord and EmitFunction.
/// TranslateContext supplies the session's parameter names, which become $1..$n in order of first
/// use, and receives the one other database a statement names. Constructs it cannot map throw
/// NotSupportedException.
/// </summary>
enum TokKind { Space, Str, QIdent, Word, Var, Num, Op }

sealed record Tok(TokKind Kind, string Text)
{
    public bool Is(string word) => (Kind == TokKind.Word) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string op) => Kind == TokKind.Op && Text == op;
    public bool IsIdent => Kind == TokKind.QIdent || Kind == TokKind.Word;
    public override string ToString() => Text;
}

/// <summary>Per-statement translation context supplied by the session.</summary>
sealed class TranslateContext
{
    public Dictionary<string, int> ParamIndex = new(StringComparer.OrdinalIgnoreCase); // "@name" -> position in ParamOrder
    public List<string> UsedParams = new();   // names in $1..$n order for this statement
    public int TranCount;
    public long RowCount;
    public Func<string, bool> IsDatabase = _ => false, IsCurrent = _ => true;   // a database of the server; the session's
    public string Database;   // out: the other database the statement names (db.schema.object), or null
}

/// <summary>A statement of a batch: plain (Toks), IF Cond Then [ELSE Else], or a BEGIN ... END block (Then).</summary>
sealed class Stmt
{
    public List<Tok> Toks, Cond;
    public List<Stmt> Then, Else;
}

static class SqlTranslator
{
    // ---------------- lexer ----------------

    public static List<Tok> Lex(string sql)
    {
        var toks = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c))
            {
                int s = i; while (i < n && char.IsWhiteSpace(sql[i])) i++;
                toks.Add(new Tok(TokKind.Space, sql.Substring(s, i - s)));
            }
            else if (c == '-' && i + 1 < n && sql[i + 1] == '-')
            {
                while (i < n && sql[i] != '\n') i++;
                toks.Add(new Tok(TokKind.Space, "\n"));
            }
            else if (c == '/' && i + 1 < n && sql[i + 1] == '*')
            {
                int depth = 0;
                do
                {
                    if (i + 1 < n && sql[i] == '/' && sql[i + 1] == '*') { depth++; i += 2; }
                    else if (i + 1 < n && sql[i] == '*' && sql[i + 1] == '/') { depth--; i += 2; }
                    else i++;
                } while (i < n && depth > 0);
                toks.Add(new Tok(TokKind.Space, " "));
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder(); i++;
                while (i < n)
                {
                    if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(sql[i++]);
                }
                toks.Add(new Tok(TokKind.Str, sb.ToString()));
            }
            else if (c == '[' && i + 1 < n && sql[i + 1] == ']') { toks.Add(new Tok(TokKind.Op, "[]")); i += 2; }   // PostgreSQL array type suffix
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                var sb = new StringBuilder(); i++;
                while (i < n)
                {
                    if (sql[i] == close) { if (i + 1 < n && sql[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(sql[i++]);
                }
                toks.Add(new Tok(TokKind.QIdent, sb.ToString()));
            }
            else if (c == '@' || c == '#' || char.IsLetter(c) || c == '_')
            {
                int s = i; i++;
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                var w = sql.Substring(s, i - s);
                toks.Add(new Tok(c == '@' ? TokKind.Var : TokKind.Word, w));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                int s = i;
                while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                { i += 2; while (i < n && char.IsDigit(sql[i])) i++; }
                toks.Add(new Tok(TokKind.Num, sql.Substring(s, i - s)));
            }
            else
            {
                string two = i + 1 < n ? sql.Substring(i, 2) : "";
                if (two is "<>" or "<=" or ">=" or "!=" or "!<" or "!>" or "::" or "||") { toks.Add(new Tok(TokKind.Op, two)); i += 2; }
                else { toks.Add(new Tok(TokKind.Op, c.ToString())); i++; }
            }
        }
        return toks;
    }

    // ---------------- statement splitting ----------------

    /// <summary>Parses a batch into statements: they end at top-level semicolons, around "SET option ON|OFF" (which T-SQL
    /// allows without a semicolon: SqlClient itself sends "SET FMTONLY ON select ..."), and before the END or ELSE of an
    /// enclosing block or IF; IF takes the condition up to the next statement's first word.</summary>
    public static List<Stmt> Parse(List<Tok> toks) { int i = 0; return ParseList(toks, ref i, false); }

    static List<Stmt> ParseList(List<Tok> toks, ref int i, bool block)
    {
        var list = new List<Stmt>();
        while ((i = NextSig(toks, i)) >= 0)
        {
            if (toks[i].IsOp(";")) { i++; continue; }
            if (block && toks[i].Is("END")) { i++; return list; }
            list.Add(ParseOne(toks, ref i, block));
        }
        if (block) throw new NotSupportedException("BEGIN without END");
        i = toks.Count;
        return list;
    }

    static Stmt ParseOne(List<Tok> toks, ref int i, bool nested)
    {
        int nx = NextSig(toks, i + 1);
        if (toks[i].Is("BEGIN") && !(nx >= 0 && (toks[nx].Is("TRAN") || toks[nx].Is("TRANSACTION") || toks[nx].Is("DISTRIBUTED"))))
        { i++; return new Stmt { Then = ParseList(toks, ref i, true) }; }
        if (toks[i].Is("IF"))
        {
            int s = ++i, depth = 0;
            for (; i < toks.Count && !(depth == 0 && i > s && toks[i].Kind == TokKind.Word && IsStatementStart(toks[i])); i++)
                depth += toks[i].IsOp("(") ? 1 : toks[i].IsOp(")") ? -1 : 0;
            if (i >= toks.Count) throw new NotSupportedException("IF without a statement");
            var st = new Stmt { Cond = toks.GetRange(s, i - s), Then = new List<Stmt> { ParseOne(toks, ref i, true) } };
            int e = NextSig(toks, i);
            if (e >= 0 && toks[e].Is("ELSE")) { i = NextSig(toks, e + 1); st.Else = new List<Stmt> { ParseOne(toks, ref i, true) }; }
            return st;
        }
        if (toks[i].Is("SET") && IsSetOption(toks, i, out int end))
        {
            var set = toks.GetRange(i, end - i + 1);
            i = end + 1;
            return new Stmt { Toks = set };
        }
        var cur = new List<Tok>();
        for (int depth = 0, cases = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsOp("(")) depth++;
            else if (t.IsOp(")")) depth--;
            else if (t.Is("CASE")) cases++;
            else if (depth == 0 && cases == 0 && cur.Count > 0 && (nested && (t.Is("END") || t.Is("ELSE")) || t.Is("SET") && IsSetOption(toks, i, out _))) break;
            else if (t.Is("END")) cases--;
            if (depth == 0 && t.IsOp(";")) { i++; break; }
            cur.Add(t);
        }
        return new Stmt { Toks = cur };
    }

    static bool IsSetOption(List<Tok> toks, int i, out int end)
    {
        end = i;
        // SET TRANSACTION ISOLATION LEVEL ...
        int j = NextSig(toks, i + 1);
        if (j < 0 || toks[j].Kind != TokKind.Word) return false;
        if (toks[j].Is("TRANSACTION"))
        {
            // consume the words of the isolation level name
            int m = j;
            while (true) { int nx = NextSig(toks, m + 1); if (nx < 0 || toks[nx].Kind != TokKind.Word || IsStatementStart(toks[nx])) break; m = nx; }
            end = m; return true;
        }
        // SET opt[, opt...] ON|OFF
        int p = j;
        while (true)
        {
            if (toks[p].Kind != TokKind.Word) return false;
            int nx = NextSig(toks, p + 1);
            if (nx < 0) return false;
            if (toks[nx].Is("ON") || toks[nx].Is("OFF")) { end = nx; return true; }
            if (!toks[nx].IsOp(",")) return false;
            p = NextSig(toks, nx + 1);
            if (p < 0) return false;
        }
    }

    static bool IsStatementStart(Tok t) =>
        t.Is("SELECT") || t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE") || t.Is("SET") || t.Is("EXEC") || t.Is("EXECUTE")
        || t.Is("BEGIN") || t.Is("COMMIT") || t.Is("ROLLBACK") || t.Is("IF") || t.Is("WITH") || t.Is("CREATE") || t.Is("DROP")
        || t.Is("ALTER") || t.Is("USE") || t.Is("TRUNCATE") || t.Is("PRINT") || t.Is("RETURN") || t.Is("GRANT") || t.Is("DECLARE");

    public static int NextSig(List<Tok> toks, int i)
    {
        for (; i < toks.Count; i++) if (toks[i].Kind != TokKind.Space) return i;
        return -1;
    }

    static int PrevSig(List<Tok> toks, int i)
    {
        for (; i >= 0; i--) if (toks[i].Kind != TokKind.Space) return i;
        return -1;
    }

    public static List<Tok> Sig(List<Tok> toks) => toks.Where(t => t.Kind != TokKind.Space).ToList();

    static int MatchParen(List<Tok> toks, int open, int end)
    {
        int depth = 0;
        for (int i = open; i < end; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) { depth--; if (depth == 0) return i; }
        }
        throw new InvalidOperationException("unbalanced parentheses in SQL text");
    }

    /// <summary>Splits [start,end) at top-level commas.</summary>
    public static List<(int s, int e)> SplitArgs(List<Tok> toks, int start, int end)
    {
        var list = new List<(int, int)>(); int depth = 0, s = start;
        for (int i = start; i < end; i++)
        {
            if (toks[i].IsOp("(")) depth++;
            else if (toks[i].IsOp(")")) depth--;
            else if (depth == 0 && toks[i].IsOp(",")) { list.Add((s, i)); s = i + 1; }
        }
        list.Add((s, end));
        return list;
    }

    // ---------------- translation ----------------

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "select","from","where","and","or","not","null","is","in","like","between","exists","case","when","then","else","end",
        "as","on","join","inner","left","right","full","outer","cross","group","by","order","asc","desc","having","distinct",
        "union","all","except","intersect","insert","into","values","update","set","delete","truncate","table","create","drop",
        "alter","view","index","primary","key","foreign","references","default","constraint","unique","check","if","begin",
        "commit","rollback","tran","transaction","with","over","partition","offset","fetch","next","rows","row","only","limit",
        "collate","escape","true","false","any","some","add","column","function","procedure","proc","trigger","schema",
        "current_timestamp","current_date","current_time","localtimestamp","current_user","session_user","user","returning",
        "int","integer","bigint","smallint","tinyint","bit","decimal","numeric","float","real","money","smallmoney","datetime",
        "datetime2","smalldatetime","date","time","datetimeoffset","varchar","nvarchar","char","nchar","text","ntext",
        "varbinary","binary","image","uniqueidentifier","max","double","precision","boolean","timestamp","zone","interval",
        "clustered","nonclustered","identity","nulls","first","last","top","percent","ties","use","exec","execute","cascade",
        "restrict","temporary","temp","database","recursive","lateral","filter","within","similar","ilike","nocheck","cast","convert",
        "year","month","day","hour","minute","second","extract","at","varying","character","bytea","uuid","xml","json","jsonb",
    };

    static readonly HashSet<string> TableHints = new(StringComparer.OrdinalIgnoreCase)
    { "nolock", "readuncommitted", "readcommitted", "rowlock", "updlock", "holdlock", "readpast", "tablock", "tablockx", "paglock", "xlock", "nowait", "serializable", "repeatableread" };

    static readonly Dictionary<int, string> DateStyles = new()
    {
        [1] = "MM/DD/YY", [101] = "MM/DD/YYYY", [2] = "YY.MM.DD", [102] = "YYYY.MM.DD", [3] = "DD/MM/YY", [103] = "DD/MM/YYYY",
        [4] = "DD.MM.YY", [104] = "DD.MM.YYYY", [5] = "DD-MM-YY", [105] = "DD-MM-YYYY", [8] = "HH24:MI:SS", [108] = "HH24:MI:SS",
        [10] = "MM-DD-YY", [110] = "MM-DD-YYYY", [11] = "YY/MM/DD", [111] = "YYYY/MM/DD", [12] = "YYMMDD", [112] = "YYYYMMDD",
        [20] = "YYYY-MM-DD HH24:MI:SS", [120] = "YYYY-MM-DD HH24:MI:SS", [21] = "YYYY-MM-DD HH24:MI:SS.MS",
        [121] = "YYYY-MM-DD HH24:MI:SS.MS", [23] = "YYYY-MM-DD", [126] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS",
        [0] = "Mon DD YYYY HH12:MIAM", [100] = "Mon DD YYYY HH12:MIAM",
    };

    public static string QuoteIdent(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";
    static string QuoteStr(string s) => "'" + s.Replace("'", "''") + "'";

    /// <summary>Translates one statement (already split) to PostgreSQL text.</summary>
    public static string Translate(List<Tok> stmt, TranslateContext ctx)
    {
        var toks = stmt.ToList();
        var sig = Sig(toks);
        // DROP TRIGGER throws in this stub, whereas SQL Server drops a trigger by its name alone.
        if (sig.Count >= 3 && sig[0].Is("DROP"))
        {
            // DROP PROC|PROCEDURE x -> DROP FUNCTION x (a stored procedure is a function here)
            if (sig[1].Is("TRIGGER")) throw new NotSupportedException("DROP TRIGGER needs the table name in PostgreSQL; the stand-in cannot translate it");
            if (sig[1].Is("PROC") || sig[1].Is("PROCEDURE")) toks[toks.IndexOf(sig[1])] = new Tok(TokKind.Word, "FUNCTION");
        }
        // CREATE DATABASE x COLLATE c -> a copy of template0 with the locale c
        if (sig.Count == 5 && sig[0].Is("CREATE") && sig[1].Is("DATABASE") && sig[3].Is("COLLATE"))
            return $"CREATE DATABASE {QuoteIdent(sig[2].Text)} TEMPLATE template0 LC_COLLATE {QuoteStr(sig[4].Text)}";
        if (sig.Count >= 3 && sig[0].Is("CREATE") && sig[1].Is("TABLE")) return EmitCreateTable(toks, ctx);
        return Emit(toks, 0, toks.Count, ctx);
    }


    static string Emit(List<Tok> toks, int start, int end, TranslateContext ctx)
    {
        var sb = new StringBuilder();
        string limit = null;
        for (int i = start; i < end; i++)
        {
            var t = toks[i];
            switch (t.Kind)
            {
                case TokKind.Space: sb.Append(t.Text.Contains('\n') ? "\n" : " "); break;
                case TokKind.Str: sb.Append(QuoteStr(t.Text)); break;
                case TokKind.Num: sb.Append(t.Text); break;
                case TokKind.Var: sb.Append(EmitVar(t.Text, ctx)); break;
                case TokKind.Op:
                    if (t.IsOp("("))
                    {
                        int close = MatchParen(toks, i, end);
                        // table hints: WITH (NOLOCK) or (NOLOCK) after a table name
                        if (IsHintGroup(toks, i + 1, close))
                        {
                            // Hints such as NOLOCK are dropped with no effect, so reads get none
                            // of the dirty-read or locking behaviour the hint asks for in SQL
                            // Server.
                            int p = PrevSig(toks, i - 1);
                            if (p >= start && toks[p].Is("WITH")) TrimWith(sb);
                            i = close; break;
                        }
                        sb.Append('(').Append(Emit(toks, i + 1, close, ctx)).Append(')');
                        i = close;
                    }
                    else if (t.IsOp(".") && i + 1 < end && toks[i + 1].IsOp(".")) { i++; }  // db..table or ..proc
                    else if (t.IsOp("!<")) sb.Append(">=");
                    else if (t.IsOp("!>")) sb.Append("<=");
                    else sb.Append(t.Text);
                    break;
                case TokKind.QIdent:
                    {
                        int skip = SkipDatabase(toks, i, end, ctx);
                        if (skip >= 0) { i = skip; break; }
                        int nx = NextSig(toks, i + 1);
                        bool dotFollows = nx >= 0 && nx < end && toks[nx].IsOp(".");
                        if (dotFollows && nx + 1 < end && toks[nx + 1].IsOp(".")) { i = nx + 1; break; } // [db]..[t]
                        if (dotFollows && string.Equals(t.Text, "dbo", StringComparison.OrdinalIgnoreCase)) sb.Append("public");
                        else sb.Append(QuoteIdent(t.Text));
                        break;
                    }
                case TokKind.Word:
                    i = EmitWord(toks, i, end, ctx, sb, ref limit);
                    break;
            }
        }
        if (limit != null) sb.Append(" LIMIT ").Append(limit);
        return sb.ToString();
    }

    /// <summary>At db in db.schema.object or db..object, db a database of the server: skips "db." (the statement then
    /// runs on db if that is not the session's database); gives the last token skipped, or -1 elsewhere.</summary>
    static int SkipDatabase(List<Tok> toks, int i, int end, TranslateContext ctx)
    {
        int p = PrevSig(toks, i - 1), d = NextSig(toks, i + 1);
        if ((p >= 0 && toks[p].IsOp(".")) || d < 0 || d >= end || !toks[d].IsOp(".")) return -1;
        bool twoDots = d + 1 < end && toks[d + 1].IsOp(".");
        int s = NextSig(toks, d + 1), d2 = s < 0 ? -1 : NextSig(toks, s + 1), o = d2 < 0 ? -1 : NextSig(toks, d2 + 1);
        if (!twoDots && !(o >= 0 && o < end && toks[s].IsIdent && toks[d2].IsOp(".") && toks[o].IsIdent)) return -1;
        if (!ctx.IsDatabase(toks[i].Text)) return twoDots ? d + 1 : -1;
        if (!ctx.IsCurrent(toks[i].Text))
        {
            // SQL Server can use objects of several databases in one statement, but this stub
            // throws once a second database other than the session's is named.
            if (ctx.Database != null && !string.Equals(ctx.Database, toks[i].Text, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException($"a statement over the databases {ctx.Database} and {toks[i].Text} is not supported by the SQL Server stand-in");
            ctx.Database = toks[i].Text;
        }
        return twoDots ? d + 1 : d;
    }

    static void TrimWith(StringBuilder sb)
    {
        var s = sb.ToString().TrimEnd();
        if (s.EndsWith("WITH", StringComparison.OrdinalIgnoreCase)) { sb.Clear(); sb.Append(s.Substring(0, s.Length - 4)).Append(' '); }
    }

    static bool IsHintGroup(List<Tok> toks, int s, int e)
    {
        bool any = false;
        for (int i = s; i < e; i++)
        {
            var t = toks[i];
            if (t.Kind == TokKind.Space || t.IsOp(",")) continue;
            if (t.Kind == TokKind.Word && TableHints.Contains(t.Text)) { any = true; continue; }
            return false;
        }
        return any;
    }

    static string EmitVar(string v, TranslateContext ctx)
    {
        // Only @@TRANCOUNT and @@ROWCOUNT are known here, and they take their values from the
        // context. SQL Server's others, such as @@IDENTITY and @@ERROR, throw in this stub.
        if (v.StartsWith("@@"))
        {
            var n = v.Substring(2).ToLowerInvariant();
            if (n == "trancount") return ctx.TranCount.ToString();
            if (n == "rowcount") return ctx.RowCount.ToString();
            throw new NotSupportedException($"{v} is not supported by the SQL Server stand-in");
        }
        if (ctx.ParamIndex.ContainsKey(v))
        {
            int k = ctx.UsedParams.FindIndex(p => string.Equals(p, v, StringComparison.OrdinalIgnoreCase));
            if (k < 0) { ctx.UsedParams.Add(v); k = ctx.UsedParams.Count - 1; }
            return "$" + (k + 1);
        }
        throw new NotSupportedException($"Must declare the scalar variable \"{v}\".");
    }

    static int EmitWord(List<Tok> toks, int i, int end, TranslateContext ctx, StringBuilder sb, ref string limit)
    {
        var t = toks[i];
        string w = t.Text, lw = w.ToLowerInvariant();
        int nx = NextSig(toks, i + 1); if (nx >= end) nx = -1;
        bool parenFollows = nx >= 0 && toks[nx].IsOp("(");
        bool dotFollows = nx >= 0 && toks[nx].IsOp(".");

        int skip = SkipDatabase(toks, i, end, ctx);
        if (skip >= 0) return skip;
        if (dotFollows && nx + 1 < end && toks[nx + 1].IsOp(".")) return nx + 1;     // db..table
        if (dotFollows && lw == "dbo") { sb.Append("public"); return i; }

        if (lw == "select")
        {
            sb.Append(w);
            // SELECT [DISTINCT|ALL] TOP n | TOP (n) [PERCENT] [WITH TIES]
            int j = nx;
            if (j >= 0 && (toks[j].Is("DISTINCT") || toks[j].Is("ALL"))) { sb.Append(' ').Append(toks[j].Text); j = NextSig(toks, j + 1); }
            if (j >= 0 && j < end && toks[j].Is("TOP"))
            {
                int v = NextSig(toks, j + 1), after;
                if (toks[v].IsOp("("))
                {
                    int c = MatchParen(toks, v, end);
                    limit = Emit(toks, v + 1, c, ctx).Trim();
                    after = c;
                }
                else { limit = toks[v].Kind == TokKind.Var ? EmitVar(toks[v].Text, ctx) : toks[v].Text; after = v; }
                int p = NextSig(toks, after + 1);
                // SQL Server accepts TOP n PERCENT, but this stub throws.
                if (p >= 0 && p < end && toks[p].Is("PERCENT")) throw new NotSupportedException("TOP ... PERCENT is not supported by the SQL Server stand-in");
                // WITH TIES is consumed and only LIMIT is emitted, so rows tied with the last one
                // are left out, unlike SQL Server, which returns them.
                if (p >= 0 && p < end && toks[p].Is("WITH") && NextSig(toks, p + 1) is int q && q >= 0 && toks[q].Is("TIES")) after = q;
                sb.Append(' ');
                return after;
            }
            return j >= 0 && j != nx ? PrevSig(toks, j - 1) : i;
        }
        // ILIKE always ignores case, whereas SQL Server's LIKE follows the collation, so results
        // differ under a case-sensitive collation.
        if (lw == "like") { sb.Append("ILIKE"); return i; }
        bool keyword = Keywords.Contains(lw);
        if (parenFollows)
        {
            int prev = PrevSig(toks, i - 1);
            bool objectName = prev >= 0 && (toks[prev].IsOp(".") || toks[prev].Is("INTO") || toks[prev].Is("TABLE") || toks[prev].Is("FROM")
                || toks[prev].Is("JOIN") || toks[prev].Is("UPDATE") || toks[prev].Is("VIEW") || toks[prev].Is("REFERENCES"));
            if (!objectName && (!keyword || lw is "convert" or "cast" or "left" or "right"))
                return EmitFunction(toks, i, nx, end, ctx, sb);
        }
        // A bare non-keyword word is quoted with its case kept, so PostgreSQL matches it exactly,
        // whereas SQL Server compares names under the database collation, which is
        // case-insensitive by default.
        sb.Append(keyword ? w : QuoteIdent(w));
        return i;
    }

    static int EmitFunction(List<Tok> toks, int i, int open, int end, TranslateContext ctx, StringBuilder sb)
    {
        string name = toks[i].Text, ln = name.ToLowerInvariant();
        int close = MatchParen(toks, open, end);
        var args = SplitArgs(toks, open + 1, close);
        string Arg(int k) => Emit(toks, args[k].s, args[k].e, ctx).Trim();
        bool noArgs = args.Count == 1 && NextSig(toks, args[0].s) is int f && (f < 0 || f >= args[0].e);
        switch (ln)
        {
            // PostgreSQL fixes localtimestamp at the start of the transaction, whereas SQL
            // Server's GETDATE gives the time the statement runs.
            case "getdate": sb.Append("localtimestamp"); return close;
            // SQL Server's ISNULL takes the type of its first argument, so a longer replacement is
            // cut, whereas coalesce uses a type common to both arguments.
            case "isnull": sb.Append("coalesce(").Append(Arg(0)).Append(", ").Append(Arg(1)).Append(')'); return close;
            // SQL Server's LEN ignores trailing spaces, but PostgreSQL's length counts them for
            // varchar and text.
            case "len": sb.Append("length(").Append(Arg(0)).Append(')'); return close;
            case "charindex":
                // SQL Server accepts a third start-position argument, but this stub throws.
                if (args.Count != 2) throw new NotSupportedException("CHARINDEX with a start position is not supported by the SQL Server stand-in");
                sb.Append("strpos(").Append(Arg(1)).Append(", ").Append(Arg(0)).Append(')');
                return close;
            case "count":
                {
                    int after = NextSig(toks, close + 1);
                    string inner = Emit(toks, open + 1, close, ctx);
                    // With OVER the count stays PostgreSQL's bigint, unlike SQL Server, where
                    // COUNT gives int.
                    if (after >= 0 && after < end && toks[after].Is("OVER")) sb.Append("count(").Append(inner).Append(')');
                    else sb.Append("CAST(count(").Append(inner).Append(") AS integer)");
                    return close;
                }
            case "cast":
                {
                    // CAST(expr AS type)
                    int depth = 0, asAt = -1;
                    for (int k = open + 1; k < close; k++)
                    {
                        if (toks[k].IsOp("(")) depth++; else if (toks[k].IsOp(")")) depth--;
                        else if (depth == 0 && toks[k].Is("AS")) asAt = k;
                    }
                    if (asAt < 0) break;
                    sb.Append("CAST(").Append(Emit(toks, open + 1, asAt, ctx).Trim()).Append(" AS ")
                      .Append(MapType(toks, asAt + 1, close, true)).Append(')');
                    return close;
                }
            case "convert":
                {
                    if (args.Count < 2) break;
                    string type = MapType(toks, args[0].s, args[0].e, true);
                    string expr = Arg(1);
                    int style = -1;
                    if (args.Count > 2 && int.TryParse(Arg(2), out int st)) style = st;
                    bool toString = type.StartsWith("varchar") || type.StartsWith("char") || type == "text";
                    // A style missing from DateStyles, or any style when the target is not a
                    // string type, is dropped and a plain CAST is made. SQL Server also applies
                    // styles when parsing strings into dates.
                    if (toString && style >= 0 && DateStyles.TryGetValue(style, out var fmt))
                    {
                        string tc = $"to_char({expr}, '{fmt}')";
                        sb.Append(type == "text" ? tc : $"CAST({tc} AS {type})");
                    }
                    else sb.Append("CAST(").Append(expr).Append(" AS ").Append(type).Append(')');
                    return close;
                }
        }
        sb.Append(name).Append('(');
        if (!noArgs) sb.Append(Emit(toks, open + 1, close, ctx));
        sb.Append(')');
        return close;
    }

    /// <summary>Maps a T-SQL type written in [s,e) (e.g. "nvarchar(50)", "[DECIMAL](18,2)", "int") to PostgreSQL.</summary>
    public static string MapType(List<Tok> toks, int s, int e, bool inCast)
    {
        int a = NextSig(toks, s);
        if (a < 0 || a >= e) return "text";
        string name = toks[a].Text.ToLowerInvariant();
        string arg = null;
        int b = NextSig(toks, a + 1);
        if (name == "double" && b >= 0 && b < e && toks[b].Is("PRECISION")) { name = "double precision"; b = NextSig(toks, b + 1); }
        if (b >= 0 && b < e && toks[b].IsOp("("))
        {
            int c = MatchParen(toks, b, e);
            arg = string.Concat(toks.Skip(b + 1).Take(c - b - 1).Where(t => t.Kind != TokKind.Space).Select(t => t.Text)).ToLowerInvariant();
        }
        return MapTypeName(name, arg, inCast);
    }

    public static string MapTypeName(string name, string arg, bool inCast)
    {
        bool max = arg == "max" || (arg != null && int.TryParse(arg, out int len) && len < 0);
        switch (name)
        {
            case "int": case "integer": return "integer";
            case "bigint": case "long": return "bigint";
            case "smallint": case "tinyint": return "smallint";
            case "bit": case "boolean": return "boolean";
            case "decimal": case "numeric": case "number": return arg == null ? "numeric" : $"numeric({arg})";
            case "money": return "numeric(19,4)";
            case "smallmoney": return "numeric(10,4)";
            case "float": return arg != null && int.TryParse(arg, out int fp) && fp <= 24 ? "real" : "double precision";
            case "double": case "double precision": return "double precision";
            case "real": return "real";
            case "datetime": case "datetime2": case "smalldatetime": case "timestamp": return "timestamp";
            case "date": return "date";
            case "time": return "time";
            // PostgreSQL's timestamptz stores the instant but not the offset, which SQL Server's
            // datetimeoffset keeps.
            case "datetimeoffset": return "timestamptz";
            case "char": case "nchar": case "character":
                // In a cast, char without a length becomes varchar(30). That matches SQL Server's
                // default length of 30 but lacks the blank padding of SQL Server's char(30).
                return max ? "text" : arg == null ? (inCast ? "varchar(30)" : "char(1)") : $"char({arg})";
            case "varchar": case "nvarchar": case "varchar2": case "nvarchar2": case "sysname":
                if (name == "sysname") return "varchar(128)";
                return max ? "text" : arg == null ? (inCast ? "varchar(30)" : "varchar") : $"varchar({arg})";
            case "text": case "ntext": case "clob": case "nclob": case "longvarchar": case "varchar_max": case "nvarchar_max": return "text";
            case "binary": case "varbinary": case "image": case "longvarbinary": case "blob": return "bytea";
            case "uniqueidentifier": case "uuid": return "uuid";
            case "xml": return "xml";
            default: return arg == null ? name : $"{name}({arg})";
        }
    }

    /// <summary>CREATE TABLE with T-SQL column types ([NVARCHAR](50), [INT] IDENTITY(1,1), ...).</summary>
    static string EmitCreateTable(List<Tok> toks, TranslateContext ctx)
    {
        int open = toks.FindIndex(t => t.IsOp("("));
        if (open < 0) return Emit(toks, 0, toks.Count, ctx);
        int close = MatchParen(toks, open, toks.Count);
        var sb = new StringBuilder(Emit(toks, 0, open, ctx).TrimEnd()).Append(" (\n");
        var parts = SplitArgs(toks, open + 1, close);
        var defs = new List<string>();
        foreach (var (s, e) in parts)
        {
            int a = NextSig(toks, s);
            if (a < 0 || a >= e) continue;
            var first = toks[a];
            if (first.Is("CONSTRAINT") || first.Is("PRIMARY") || first.Is("UNIQUE") || first.Is("FOREIGN") || first.Is("CHECK"))
            {
                var keep = toks.Skip(s).Take(e - s).Where(t => !(t.Is("CLUSTERED") || t.Is("NONCLUSTERED") || t.Is("ASC") || t.Is("DESC"))).ToList();
                defs.Add(Emit(keep, 0, keep.Count, ctx).Trim());
                continue;
            }
            // column: name type [(args)] rest
            int ti = NextSig(toks, a + 1);
            if (ti < 0 || ti >= e) { defs.Add(Emit(toks, s, e, ctx).Trim()); continue; }
            int te = ti + 1;
            int p = NextSig(toks, te);
            if (toks[ti].Text.Equals("double", StringComparison.OrdinalIgnoreCase) && p >= 0 && p < e && toks[p].Is("PRECISION")) { te = p + 1; p = NextSig(toks, te); }
            if (p >= 0 && p < e && toks[p].IsOp("(")) te = MatchParen(toks, p, e) + 1;
            var col = new StringBuilder(QuoteIdent(first.Text)).Append(' ').Append(MapType(toks, ti, te, false));
            var rest = new List<Tok>();
            for (int k = te; k < e; k++)
            {
                if (toks[k].Is("IDENTITY"))
                {
                    // The seed and increment of IDENTITY(s,i) are skipped, so the column starts at
                    // 1 and steps by 1. BY DEFAULT also accepts explicit values, which SQL Server
                    // refuses unless IDENTITY_INSERT is ON.
                    col.Append(" GENERATED BY DEFAULT AS IDENTITY");
                    int q = NextSig(toks, k + 1);
                    if (q >= 0 && q < e && toks[q].IsOp("(")) k = MatchParen(toks, q, e);
                    continue;
                }
                // A column's COLLATE clause and its name are skipped, so the column takes the
                // database's default collation instead of the one SQL Server would apply.
                if (toks[k].Is("COLLATE")) { k = NextSig(toks, k + 1); continue; }
                if (toks[k].Is("ROWGUIDCOL") || toks[k].Is("SPARSE")) continue;
                rest.Add(toks[k]);
            }
            if (rest.Count > 0) col.Append(' ').Append(Emit(rest, 0, rest.Count, ctx).Trim());
            defs.Add(col.ToString());
        }
        sb.Append(string.Join(",\n", defs)).Append("\n)");
        return sb.ToString();
    }
}
