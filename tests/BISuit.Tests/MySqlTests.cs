/*
 * Runs the MySQL parts of the suite against a throwaway MariaDB server. MariaDbServer is an xUnit
 * class fixture: its constructor sets up a data folder, starts mariadbd, polls the port until it
 * answers and seeds src.Items with three rows. Dispose stops the server and removes the folder.
 * MySqlTests registers that server as a MySQL database through CommDataTests.NewDatabase. It then
 * reads a table's structure, creates a working database on the server, and runs a fetch task that
 * copies rows of Items into a SQL Server target table.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using MySql.Data.MySqlClient;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.DatabaseHelper;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Utilities.Database;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// A MariaDB server of the tests' own on loopback (its own data folder under the temp folder,
    /// port MYSQL_TEST_PORT, default 53306, an abstract socket so that no temp path is too long for it), with the database src and its table Items; stopped
    /// and removed after the tests.
    /// </summary>
    public class MariaDbServer : IDisposable
    {
        /// <summary>
        /// The same port goes into the server arguments, the readiness probe and every connection
        /// string.
        /// </summary>
        public readonly int Port = int.Parse(Environment.GetEnvironmentVariable("MYSQL_TEST_PORT") ?? "53306");
        /// <summary>
        /// A new GUID per fixture gives each run its own data folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "bisuit-mariadb-" + Guid.NewGuid().ToString("N"));
        private readonly Process _server;

        public MariaDbServer()
        {
            string user = Environment.UserName;
            // Sets up the data directory without the test database. Run fails the test if the tool
            // exits with a non-zero code.
            Run("mariadb-install-db", "--no-defaults --datadir=" + _folder + "/data --user=" + user + " --auth-root-authentication-method=normal --skip-test-db");
            _server = Process.Start(new ProcessStartInfo("mariadbd", "--no-defaults --datadir=" + _folder + "/data --port=" + Port
                + " --bind-address=127.0.0.1 --skip-name-resolve --socket=@bisuit-mariadb-" + Port + " --pid-file=" + _folder + "/pid --log-error=" + _folder + "/error.log --user=" + user)
            { UseShellExecute = false });
            // Tries a TCP connect every 200 ms, up to 301 attempts (about a minute). If the server
            // process exits or the attempts run out, it throws with the server's error log in the
            // message.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) break; }
                catch (SocketException) when (i < 300 && !_server.HasExited) { Thread.Sleep(200); }
                catch (SocketException e) { throw new InvalidOperationException("MariaDB did not start: " + File.ReadAllText(_folder + "/error.log"), e); }
            }
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";Uid=root;Pwd=;"))
            {
                conn.Open();
                // Three rows let the fetch test select a subset with ID < 3.
                new MySqlCommand("CREATE DATABASE src; CREATE TABLE src.Items (ID int NOT NULL, Name varchar(40), Amount decimal(18,2)); "
                    + "INSERT INTO src.Items VALUES (1, 'a', 1.5), (2, 'b', 2.25), (3, 'c', 3)", conn).ExecuteNonQuery();
            }
        }

        private static void Run(string file, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Reading standard output to the end before WaitForExit keeps the child process
                // from blocking on a full pipe.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        public void Dispose()
        {
            // Pools are cleared first, so no pooled connection is left pointing at the server when
            // it is killed.
            MySqlConnection.ClearAllPools();
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    /// <summary>
    /// MySQL data sources (005's clsMySQLAccessOpr, MySql.Data) on the MariaDB of MariaDbServer:
    /// the portal's table structure and the suite's fetch from a MySQL source.
    /// </summary>
    public class MySqlTests : IClassFixture<MariaDbServer>
    {
        private readonly string _databaseID;
        private readonly int _port;

        public MySqlTests(MariaDbServer server)
        {
            _port = server.Port;
            // xUnit makes a new test class instance for each test, so each test registers its own
            // database entry. Element 1 of the returned list holds the new DatabaseID.
            _databaseID = (string)CommDataTests.NewDatabase("MySQL", "127.0.0.1", server.Port, "src", "root", "", "D_SuperAccount")[1]["DatabaseID"];
        }

        [Fact]
        public void TableStructureIsReadFromMySQL()
        {
            string msg;
            ArrayList fields = CommDataTests.Comm(null).Get_TableStructure_ByTable(_databaseID, "src", "Items", out msg);
            Assert.Equal(string.Empty, msg);
            // Each field is flattened to name, type, length, precision, scale and nullability. For
            // example, Amount decimal(18,2) reads as length 0, precision 18, scale 2, nullable 1.
            Assert.Equal("ID INT 0 10 0 0|Name VARCHAR 40 0 0 1|Amount DECIMAL 0 18 2 1", string.Join("|", fields.Cast<clsDataFiled>()
                .Select(f => string.Join(" ", f.FieldName, f.FieldDBType, f.FieldLength, f.FieldPrecision, f.FieldScale, f.IsNullable))));
        }

        [Fact]
        public void WorkingDatabaseIsMadeOnMySQL()
        {
            string m = Repository.NewMark(), name, script;
            // The new mark serves both as the DataSourceID and as the first argument of
            // CreateNewDBInstance. The name that call returns is then looked up in
            // information_schema to show the database exists on the server.
            clsConnectionCredential wkr = new clsConnectionCredential(enuDataSourceCategory.MySQL, "127.0.0.1", "src", enuAccountCategory.DatabaseAccount, "", "root", "") { ServicePort = _port, DataSourceID = m };
            new clsDatabaseHelper(Repository.NewProvider()).CreateNewDBInstance(m, "1", wkr, out name, out script);
            clsMySQLAccessOpr my = new clsMySQLAccessOpr(wkr.GetConnectionString());
            Assert.Equal(name, my.ExecuteScalar("select schema_name from information_schema.schemata where schema_name = '" + name + "'"));
            // Dropped afterwards because the fixture's server is shared by all tests of the class.
            my.ExecuteNonQuery("DROP DATABASE `" + name + "`");
        }

        [Fact]
        public void FetchFromDatabaseReadsAMySQLSource()
        {
            string m = Repository.NewMark();
            string[] wk = FetchTests.NewWorkingDB(m, m);
            // The case and the task are stored as Processing before FetchFromDatabase runs them.
            string caseID = ExecutionTests.NewCase("ExecCaseName", m, "CaseStatus", "Processing");
            string taskID = ExecutionTests.NewTask(caseID, "TaskID", m, "TaskName", "fetch", "TaskCategory", "FetchDB", "TaskStatus", "Processing",
                "TaskDataVersion", 1, "SrcDatabaseID", _databaseID, "DstDatabaseID", wk[0], "DstDataTableID", wk[1], "IsCleanDstDataTableBeforeSyncData", 1,
                "ScriptOnSrc", "select ID as id, Name as name, Amount as amount from Items where ID < 3");

            // The target table is cleaned before the sync, and only IDs 1 and 2 pass the script's
            // filter. Exactly two rows are expected, with Amount 1.5 shown as 1.50.
            new clsFetchDBProvider().FetchFromDatabase(caseID, taskID, "FetchDB");

            DataTable rows = FetchTests.Query(m, "select [ID], [Name], [Amount] from [dbo].[Target] order by [ID]");
            Assert.Equal("1 a 1.50|2 b 2.25", string.Join("|", rows.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
            Assert.Contains("FetchData Completed Data sync completed", FetchTests.Log(taskID));
            FetchTests.DropWorkingDB(m);
        }
    }
}
