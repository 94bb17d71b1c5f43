/*
 * Tests the two fetch paths of clsFetchDBProvider: from a database source script, and from csv and
 * xlsx files in a share folder. Both load rows into a table of a working database that the test
 * creates. NewWorkingDB creates and registers that database and maps fields to the task's TaskID,
 * so it runs before the task is saved under that TaskID. Each test runs the fetch, then checks the
 * table, the task row and the service log. Log turns the log into text lines, Task reads task
 * columns, and DropWorkingDB removes the database at the end. Failing variants then check which
 * log step reports the failure.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.DBHelper;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Utilities.Database;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// The suite's fetch tasks (clsFetchDBProvider, 002): from a PostgreSQL data source (the
    /// repository's own database) and from csv and xlsx files of a share folder into a working
    /// database that the test makes behind the SQL Server stand-in, with SqlBulkCopy.
    /// </summary>
    public class FetchTests
    {
        /// <summary>The working database's connection string (the stand-in, database wk+mark).</summary>
        private static string Working(string m)
        {
            // Only the catalog changes, so the working database is reached with the repository's
            // server and credentials.
            return new SqlConnectionStringBuilder(Repository.ConnectionString) { InitialCatalog = "wk" + m }.ConnectionString;
        }

        internal static DataTable Query(string m, string sql)
        {
            // Runs the SQL against the working database and returns the whole result as a
            // DataTable.
            return new clsMSSqlAccessOpr(Working(m)).ExecuteTable(sql);
        }

        /// <summary>
        /// Makes the working database wk+mark with the tables Target (one stale row) and Keys, registers it
        /// as an MSSqlServer database with a read-write account, and maps the source fields ID, Name and
        /// Amount of the tasks to Target; gives the database's and Target's IDs.
        /// </summary>
        internal static string[] NewWorkingDB(string m, params string[] taskIDs)
        {
            // The new database can't be connected to yet, so it is created through the repository
            // connection.
            using (SqlConnection conn = new SqlConnection(Repository.ConnectionString))
            {
                conn.Open();
                new SqlCommand("CREATE DATABASE [wk" + m + "]", conn).ExecuteNonQuery();
            }
            using (SqlConnection conn = new SqlConnection(Working(m)))
            {
                conn.Open();
                // The stale row 99 only disappears if the target is cleaned before the sync. Keys
                // starts empty, and the fetch's pre-script fills it.
                new SqlCommand("CREATE TABLE [dbo].[Target] ([ID] int, [Name] nvarchar(50), [Amount] decimal(18,2), [Note] nvarchar(50)); "
                    + "CREATE TABLE [dbo].[Keys] ([ID] int); INSERT INTO [dbo].[Target] ([ID]) VALUES (99)", conn).ExecuteNonQuery();
            }
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(Repository.ConnectionString);
            // Element 1 of the result holds the registered database row, and its DatabaseID is
            // kept.
            string dbID = (string)CommDataTests.NewDatabase("MSSqlServer", cs.DataSource, 0, "wk" + m, cs.UserID, cs.Password, "C_ReadAndWrite")[1]["DatabaseID"];
            string tableID = Save(new dtCOMMDataTable(Repository.Admin()), "DatabaseID", dbID, "DataTableSchema", "dbo", "DataTableName", "Target");
            // Note is registered but never mapped, so only the final script fills it.
            foreach (string[] f in new[] { new[] { "ID", "int" }, new[] { "Name", "nvarchar" }, new[] { "Amount", "decimal" }, new[] { "Note", "nvarchar" } })
            {
                string fieldID = Save(new dtCOMMDataTableField(Repository.Admin()), "DataTableID", tableID, "FieldName", f[0], "FieldDBType", f[1]);
                foreach (string taskID in f[0] == "Note" ? new string[0] : taskIDs)
                    Save(new dtPKGTaskDBMapping(Repository.Admin()), "TaskID", taskID, "TableFieldID", fieldID, "SrcFieldName", f[0].ToLower());
            }
            return new[] { dbID, tableID };
        }

        /// <summary>The service log of a task: "Action TaskStatus ResultDescription ImpactedRecords" lines in order.</summary>
        internal static string Log(string execTaskID)
        {
            // SvcLogID breaks ties between rows with the same timestamp, so the line order stays
            // stable.
            DataTable log = Repository.NewProvider().ExecuteTable(new SqlCommand("select [Action], [TaskStatus], [ResultDescription], [ImpactedRecords] from [LOG].[ServiceOperation] where [ExecTaskID] = @p0 order by [OpearationDateTime], [SvcLogID]")
            { Parameters = { new SqlParameter("@p0", execTaskID) } });
            string text = string.Empty;
            // Each row becomes its four values joined by spaces, e.g. "FetchData Completed Data
            // sync completed 4".
            foreach (DataRow row in log.Rows) text += string.Join(" ", row.ItemArray) + "\n";
            return text;
        }

        internal static void DropWorkingDB(string m)
        {
            // Pooled connections to the working database would keep it in use and make the drop
            // fail.
            SqlConnection.ClearAllPools();
            string err = null;
            Assert.True(clsDBHelper.DeleteDBInstance(DatabaseHelperTests.Server("wk" + m), ref err), err);
        }

        private static object Task(string execTaskID, string column)
        {
            return ExecutionTests.Read(new dtEXECTaskList(Repository.Admin()), execTaskID)[column];
        }

        [Fact]
        public void FetchFromDatabaseRunsTheScriptsAndSubQueryBatchesIntoTheWorkingTable()
        {
            string m = Repository.NewMark();
            // The mark is also used as the task's TaskID, which is the key the field mappings were
            // saved under.
            string[] wk = NewWorkingDB(m, m);
            // The repository is registered as a PostgreSQL source, so the script uses PostgreSQL
            // quoting and the || operator.
            string pgDB = (string)CommDataTests.RepositoryAsPostgreSQL()[1]["DatabaseID"];
            string caseID = ExecutionTests.NewCase("ExecCaseName", m, "CaseStatus", "Processing");
            // The Suffix parameter replaces #Suffix# in the source script and in the final script.
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Suffix", "ParameterValue", "-x");
            // The values of the sub query (Keys, in the working database) go into the source script in
            // batches of 2: keys 1, 2, 3 run it twice.
            string script = "select v.\"ID\" as id, v.\"Name\" || '#Suffix#' as name, v.\"Amount\" as amount\r\n"
                + "from (values (1, 'a', 1.5), (2, 'b', 2.25), (3, 'c', 3), (4, 'd', 4)) v(\"ID\", \"Name\", \"Amount\")\r\n"
                + "where v.\"ID\" in ( ({2;INT;select [ID] from [dbo].[Keys]}) )";
            // The pre-script must fill Keys before the sub query reads them. Row 4 is never
            // fetched because 4 is not in Keys.
            string taskID = ExecutionTests.NewTask(caseID, "TaskID", m, "TaskName", "fetch", "TaskCategory", "FetchDB", "TaskStatus", "Processing",
                "TaskDataVersion", 3, "SrcDatabaseID", pgDB, "DstDatabaseID", wk[0], "DstDataTableID", wk[1], "IsCleanDstDataTableBeforeSyncData", 1,
                "ScriptOnSrc", script, "PreScriptOnDst", "INSERT INTO [dbo].[Keys] ([ID]) VALUES (1), (2), (3)",
                "FinScriptOnDst", "UPDATE [dbo].[Target] SET [Note] = '#Suffix#'");

            new clsFetchDBProvider().FetchFromDatabase(caseID, taskID, "FetchDB");

            DataTable rows = Query(m, "select [ID], [Name], [Amount], [Note] from [dbo].[Target] order by [ID]");
            // Row 99 is gone after the clean, names carry the suffix, decimal(18,2) shows 1.5 as
            // 1.50, and Note comes from the final script.
            Assert.Equal("1 a-x 1.50 -x|2 b-x 2.25 -x|3 c-x 3.00 -x", string.Join("|", rows.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
            Assert.Equal("Completed", Task(taskID, "TaskStatus"));
            Assert.Equal(3, Task(taskID, "QtyOfTaskData"));
            string log = Log(taskID);
            Assert.Contains("TaskPreScript Completed Task Pre Script executed.", log);
            Assert.Contains("CleanTargetTable Completed", log);
            // Three keys in batches of two give two sub query runs, so two log lines.
            Assert.Equal(2, log.Split('\n').Count(l => l.StartsWith("SubQueryExecution")));
            Assert.Contains("SyncData Completed Total 3 records has been syncronized", log);
            Assert.Contains("FetchData Completed Data sync completed", log);

            // The checks before any data moves: no source script, a task not ready, no field mapping, no account.
            foreach (string[] f in new[] {
                new[] { m, "", "Processing", pgDB, "PickUpTaskInfo Failed Invalid task or content." },
                new[] { m, "select 1", "Failed", pgDB, "ValidateStatus Failed Current task is not ready for producing." },
                new[] { "n" + m.Substring(1), "select 1", "Ready", pgDB, "DataMapping Failed Can't find column mapping information" },
                new[] { m, "select 1", "Processing", "unknown", "FetchData Failed Can't found the DatabaseAccount and C_ReadAndWrite level account for unknown database" } })
            {
                string bad = ExecutionTests.NewTask(caseID, "TaskID", f[0], "ScriptOnSrc", f[1], "TaskStatus", f[2], "SrcDatabaseID", f[3], "DstDatabaseID", wk[0], "DstDataTableID", wk[1]);
                new clsFetchDBProvider().FetchFromDatabase(caseID, bad, "FetchDB");
                Assert.Contains(f[4], Log(bad));
                // Each failing variant also leaves its task marked Failed.
                Assert.Equal("Failed", Task(bad, "TaskStatus"));
            }
            DropWorkingDB(m);
        }

        [Fact]
        public void FetchDataFromShareFolderReadsItsCsvAndXlsxFilesIntoTheWorkingTable()
        {
            string m = Repository.NewMark();
            // Mappings are saved for the main task and for the "p" task used in the missing-column
            // case.
            string[] wk = NewWorkingDB(m, m, "p" + m.Substring(1));
            // The share source needs a registered account, or the fetch would fail before it reads
            // any file.
            string share = (string)CommDataTests.NewDatabase("ShareFolder", @"\\127.0.0.1", 0, "share", "reader", "p", "C_ReadAndWrite")[1]["DatabaseID"];
            string folder = Path.Combine(Path.GetTempPath(), m);
            Directory.CreateDirectory(Path.Combine(folder, "2024"));
            Directory.CreateDirectory(Path.Combine(folder, "empty"));
            // Pipe-separated data to match the CSVSeparator in the task's file settings.
            File.WriteAllText(Path.Combine(folder, "2024", "a.csv"), "id|name|amount\n5|e|5.5\n6|f|6\n");
            // This file is named like a lock file and is skipped: only two files are counted as
            // fetched.
            File.WriteAllText(Path.Combine(folder, "2024", "~$b.xlsx"), "lock");
            using (ExcelPackage book = new ExcelPackage(new FileInfo(Path.Combine(folder, "2024", "b.xlsx"))))
            {
                ExcelWorksheet sheet = book.Workbook.Worksheets.Add("Data");
                // The extra "Other" column has no mapping and is ignored.
                object[][] cells = { new object[] { "Other", "ID", "Name", "Amount" }, new object[] { "x", 7, "g", 7.25 }, new object[] { "y", 8, "h", 8 } };
                for (int r = 0; r < cells.Length; r++)
                    for (int c = 0; c < cells[r].Length; c++) sheet.Cells[r + 1, c + 1].Value = cells[r][c];
                book.Save();
            }
            string caseID = ExecutionTests.NewCase("ExecCaseName", m, "CaseStatus", "Processing");
            // Year fills #Year# in the folder template (folder\2024) and in the final script
            // (y2024).
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Year", "ParameterValue", "2024");
            // The folder template is an absolute path here, which Path.Combine takes instead of the share's UNC root.
            Save(new dtPKGTaskFile(Repository.Admin()), "TaskID", m, "FolderNameTemplate", Path.Combine(folder, "#Year#") + "\r\n", "CSVSeparator", "|");
            string taskID = ExecutionTests.NewTask(caseID, "TaskID", m, "TaskName", "files", "TaskCategory", "FetchShareFolder", "TaskStatus", "Processing",
                "TaskDataVersion", 1, "SrcDatabaseID", share, "DstDatabaseID", wk[0], "DstDataTableID", wk[1], "IsCleanDstDataTableBeforeSyncData", 1,
                "FinScriptOnDst", "UPDATE [dbo].[Target] SET [Note] = 'y#Year#'");

            new clsFetchDBProvider().FetchDataFromShareFolder(caseID, taskID, "FetchShareFolder");

            DataTable rows = Query(m, "select [ID], [Name], [Amount], [Note] from [dbo].[Target] order by [ID]");
            // Four rows: 5 and 6 from the csv, 7 and 8 from the xlsx. Row 99 was cleaned away.
            Assert.Equal("5 e 5.50 y2024|6 f 6.00 y2024|7 g 7.25 y2024|8 h 8.00 y2024", string.Join("|", rows.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
            Assert.Equal("Completed", Task(taskID, "TaskStatus"));
            string log = Log(taskID);
            // The final number is ImpactedRecords, here the two files that were read.
            Assert.Contains("FetchFileContent Completed File content fetch completed 2", log);
            Assert.Contains("FetchData Completed Data sync completed 4", log);

            // A task without its file settings, an empty folder, a file without a mapped column.
            Save(new dtPKGTaskFile(Repository.Admin()), "TaskID", "q" + m.Substring(1), "FolderNameTemplate", Path.Combine(folder, "empty"));
            // Comma-separated with no amount column. It sits at the top of the folder that the "p"
            // task's template points to.
            File.WriteAllText(Path.Combine(folder, "bad.csv"), "id,name\n1,a\n");
            Save(new dtPKGTaskFile(Repository.Admin()), "TaskID", "p" + m.Substring(1), "FolderNameTemplate", folder);
            // The "n" task has no file settings row, so it fails before any folder is opened.
            foreach (string[] f in new[] { new[] { "n" + m.Substring(1), "FetchFile Failed Need to configure the target files infor." },
                new[] { "q" + m.Substring(1), "FetchFile Failed The source share folder is empty." },
                new[] { "p" + m.Substring(1), "FetchFileContent Failed the data file missed these fileds" } })
            {
                string bad = ExecutionTests.NewTask(caseID, "TaskID", f[0], "TaskStatus", "Processing", "SrcDatabaseID", share, "DstDatabaseID", wk[0], "DstDataTableID", wk[1]);
                new clsFetchDBProvider().FetchDataFromShareFolder(caseID, bad, "FetchShareFolder");
                Assert.Contains(f[1], Log(bad));
            }
            // Removes the temporary folder tree, then the working database.
            Directory.Delete(folder, true);
            DropWorkingDB(m);
        }
    }
}
