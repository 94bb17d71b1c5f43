/*
 * Drives clsDatabaseHelper against the SQL Server that the repository connection string names. It
 * makes a working database and records it in the repository, creates a linked server twice, grants
 * Windows accounts access twice, rejects unsupported categories, compares collations and reads an
 * Oracle source's character set. Server and Scalar give each check a connection with the
 * repository's login to any database on that server. Drop removes the databases, linked server and
 * logins the tests make, and the provider tests reuse all three helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Npgsql;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.DatabaseHelper;
using PrilaNor.BISuit.BizLogic.DBHelper;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// 004 clsDatabaseHelper, as the suite's service calls it: a working database made on the SQL
    /// Server stand-in, linked and granted there, collations compared, and the character set of an
    /// Oracle source read (a PostgreSQL database behind the Oracle client stand-in).
    /// </summary>
    public class DatabaseHelperTests
    {
        /// <summary>
        /// Parsed once from the repository connection string; Server reuses its host, database and
        /// login.
        /// </summary>
        static readonly SqlConnectionStringBuilder Repo = new SqlConnectionStringBuilder(Repository.ConnectionString);

        /// <summary>The stand-in's server with the repository's login, on a database (null: the repository).</summary>
        public static clsConnectionCredential Server(string database)
        {
            return new clsConnectionCredential(Repo.DataSource, database ?? Repo.InitialCatalog, Repo.UserID, Repo.Password) { IsIncludDB = true };
        }

        public static object Scalar(string database, string sql, params object[] values)
        {
            // Values bind in order to @p0, @p1 and so on, so the SQL text refers to them by
            // position.
            SqlCommand cmd = new SqlCommand(sql);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return new clsMSSqlAccessOpr(Server(database).GetConnectionString()).ExecuteScalar(cmd);
        }

        /// <summary>Drops what a test made on the server: databases (as the portal drops a case's), a linked server, logins.</summary>
        internal static void Drop(string[] databases, string linkedServer, params string[] logins)
        {
            // Pools are cleared first so that pooled connections don't keep the databases in use
            // while they are deleted.
            SqlConnection.ClearAllPools();
            NpgsqlConnection.ClearAllPools();
            string err = null;
            // Each delete must succeed, and err becomes the assertion message.
            foreach (string db in databases) Assert.True(clsDBHelper.DeleteDBInstance(Server(db), ref err), err);
            // The droplogins option removes the linked server's login mappings along with it.
            Scalar(null, "EXEC master.dbo.sp_dropserver @server = @p0, @droplogins = 'droplogins'", linkedServer);
            foreach (string login in logins) Scalar(null, "DROP LOGIN [" + login + "]");
        }

        [Fact]
        public void WorkingDatabaseIsMadeLinkedGrantedAndComparedOnTheStandIn()
        {
            // owner and reader are Windows-style account names; posix names a database for the
            // collation check.
            string m = Repository.NewMark(), name, script, s1, s2, owner = @"DOM\o" + m, reader = @"DOM\r" + m, posix = "Fc" + m;
            clsDatabaseHelper helper = new clsDatabaseHelper(Repository.NewProvider());
            clsConnectionCredential wkr = Server(null);
            // The new repository row is expected to carry this DataSourceID.
            wkr.DataSourceID = m;
            // CreateNewDBInstance returns the new repository row's key, read back through
            // dtCOMMDatabase, and hands out the generated name and the script it ran.
            Hashtable row = ExecutionTests.Read(new dtCOMMDatabase(Repository.Admin()), helper.CreateNewDBInstance(m, "2024-01 01", wkr, out name, out script));
            // The name is F, today's date, the given date with its separators removed and the
            // upper-cased mark: '2024-01 01' becomes 20240101.
            Assert.Equal(string.Format("F{0:yyyyMMdd}_20240101_{1}", DateTime.Now, m.ToUpper()), name);
            // The row is flagged as a SQL farm database.
            Assert.Equal(new object[] { name, 1, m }, new[] { row["DatabaseName"], row["IsSysSQLFarmDB"], row["DataSourceID"] });
            Assert.StartsWith("CREATE DATABASE [" + name + "];", script);
            // Later steps work in the new database.
            wkr.DatabaseName = name;

            // Made again, the linked server is dropped first with its login; one of SQLONLINESERVER links to the database.
            foreach (string category in new[] { "MSSqlServer", "SQLONLINESERVER" })
                helper.CreateLinkedService(wkr, "LS" + m, "SQLNCLI", "host", "srcdb", category, "u", "p'w", out script);
            // The password's single quote is doubled inside the N'' literal.
            Assert.Contains("@rmtuser=N'u',@rmtpassword=N'p''w';", script);
            // After the SQLONLINESERVER run, the linked server's data source is srcdb.
            Assert.Equal("srcdb", Scalar(name, "select datasource from master.dbo.sysservers where srvname = @p0", "LS" + m));
            // Exactly one login mapping remains, so the drop before re-creating removed the first.
            Assert.Equal(1, Scalar(name, "select count(*) from master.sys.linked_logins l join master.dbo.sysservers s on s.srvid = l.server_id where s.srvname = @p0", "LS" + m));

            Scalar(name, "CREATE TABLE [dbo].[t] ([a] INT)");
            // 1 marks the owner and 0 the reader.
            Dictionary<string, int> accounts = new Dictionary<string, int> { { owner, 1 }, { reader, 0 } };
            helper.GrantDBAccess(wkr, accounts);
            helper.GrantDBAccess(wkr, accounts);   // the logins and users are there already
            Assert.Equal(2, Scalar(null, "select count(*) from master.dbo.syslogins where isntname = 1 and name in (@p0, @p1)", owner, reader));
            Assert.Equal(2, Scalar(name, "select count(*) from sys.sysusers where name in (@p0, @p1)", owner, reader));
            // The owner may create in the database and insert into t; the reader may only select
            // from it.
            Assert.Equal(true, Scalar(name, "select has_database_privilege(@p0, current_database(), 'CREATE') and has_table_privilege(@p0, 'public.t', 'INSERT')"
                + " and has_table_privilege(@p1, 'public.t', 'SELECT') and not has_table_privilege(@p1, 'public.t', 'INSERT')", owner, reader));

            clsConnectionCredential mysql = Server(name);
            mysql.DataSourceCategory = enuDataSourceCategory.MySQL;
            helper.GrantDBAccess(mysql, new Dictionary<string, int>());   // nothing to grant: nothing is checked
            // With accounts to grant, MySQL as the working category throws clsException, and so
            // does a MySQL linked service.
            Assert.Throws<clsException>(() => helper.GrantDBAccess(mysql, accounts));
            Assert.Throws<clsException>(() => helper.CreateLinkedService(mysql, "LS" + m, "p", "h", "d", "MySQL", "u", "p", out s1));
            // An empty mark is refused as well.
            Assert.Throws<clsException>(() => helper.CreateNewDBInstance("", "1", wkr, out s1, out s2));
            wkr.DataSourceCategory = enuDataSourceCategory.Oracle;
            // Oracle as the working category gets this exact message; the category is put back
            // before the collation check.
            Assert.Equal("Not supported working DB category.", Assert.Throws<clsException>(() => helper.CreateNewDBInstance(m, "1", wkr, out s1, out s2)).Message);
            wkr.DataSourceCategory = enuDataSourceCategory.MSSqlServer;

            // A database with a different collation to compare against.
            Scalar(null, "CREATE DATABASE [" + posix + "] COLLATE POSIX");
            // The new database and the repository compare as equal.
            Assert.True(clsDatabaseHelper.CheckSameCollation(wkr, Server(null)));
            Assert.False(clsDatabaseHelper.CheckSameCollation(wkr, Server(posix)));

            // The working database as an Oracle source: NLS_DATABASE_PARAMETERS is a table of it.
            int port = int.Parse(Environment.GetEnvironmentVariable("REPO_PG_PORT") ?? "55432");
            clsConnectionCredential ora = new clsConnectionCredential(enuDataSourceCategory.Oracle, "127.0.0.1", name, enuAccountCategory.DatabaseAccount, "", "postgres", "") { ServicePort = port };
            // Before the parameters table exists, the check throws instead of returning a value.
            Assert.ThrowsAny<Exception>(() => clsDatabaseHelper.CheckOracleCharacterSetIsUTF8(ora));
            // The category is switched only to get a connection string the PostgreSQL accessor
            // takes, then switched back.
            ora.DataSourceCategory = enuDataSourceCategory.PostgreSQL;
            clsPostgreSQLAccessOpr pg = new clsPostgreSQLAccessOpr(ora.GetConnectionString());
            ora.DataSourceCategory = enuDataSourceCategory.Oracle;
            pg.ExecuteNonQuery("create table nls_database_parameters (parameter varchar(30), value varchar(64))");
            Assert.True(clsDatabaseHelper.CheckOracleCharacterSetIsUTF8(ora));   // no row
            pg.ExecuteNonQuery("insert into nls_database_parameters values ('NLS_CHARACTERSET', 'ZHS16GBK')");
            // A non-UTF-8 set gives false; the comparison ignores case, so lower-case al32utf8
            // gives true.
            Assert.False(clsDatabaseHelper.CheckOracleCharacterSetIsUTF8(ora));
            pg.ExecuteNonQuery("update nls_database_parameters set value = 'al32utf8'");
            Assert.True(clsDatabaseHelper.CheckOracleCharacterSetIsUTF8(ora));

            Drop(new[] { name, posix }, "LS" + m, owner, reader);
            // Both databases are gone after Drop.
            Assert.Equal(0, Scalar(null, "select count(*) from sys.databases where name in (@p0, @p1)", name, posix));
        }
    }
}
