/*
 * Runs the steps of an execution case one by one through clsDatabaseProvider and judges each step
 * by the status and result text written to its task row. The first test registers the repository's
 * SQL Server as a SQL farm worker and the repository as a PostgreSQL source. It builds a package
 * with two users, a six-field table, a linked server and scripts, then runs eight steps in order.
 * Later steps need what earlier ones made: the working database before its table, the linked
 * server before the view that names it, and ReviseParameter before ExecSQL uses the revised value.
 * The second test gives steps tasks with missing or wrong settings and checks the exact failure
 * text.
 */
using System;
using System.Collections;
using System.Linq;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using PrilaNor.BISuit.Utilities.Database;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// 002 clsDatabaseProvider, as the suite's service runs the steps of an execution case: each
    /// step writes the status of its task. The working database is made on a SQL farm worker, the
    /// SQL Server stand-in; the repository as a PostgreSQL database is a source.
    /// </summary>
    public class DatabaseProviderTests
    {
        /// <summary>
        /// Makes a Processing task of the given category for the case; extra name/value pairs are
        /// appended to those defaults.
        /// </summary>
        static string Task(string caseID, string category, params object[] pairs)
        {
            return ExecutionTests.NewTask(caseID, new object[] { "TaskCategory", category, "TaskStatus", "Processing" }.Concat(pairs).ToArray());
        }

        /// <summary>Status and result of the task.</summary>
        static string Result(string taskID)
        {
            Hashtable task = ExecutionTests.Read(new dtEXECTaskList(Repository.Admin()), taskID);
            // Read as one string such as "Completed: ..." or "Failed: ...", so checks can match
            // the prefix or the whole text.
            return task["TaskStatus"] + ": " + task["ResultDesc"];
        }

        [Fact]
        public void StepsMakeTheWorkingDatabaseOfACase()
        {
            // m8 is the mark's first eight characters, used in the package and linked server
            // names.
            string m = Repository.NewMark(), m8 = m.Substring(0, 8);
            typLoginUserInfo admin = Repository.Admin();
            clsCommProvider comm = CommDataTests.Comm(null);
            // The SQL farm worker: the stand-in's server, its database '*' with the repository's login.
            clsConnectionCredential server = DatabaseHelperTests.Server(null);
            // farm[0] is the data-source row and farm[1] its '*' database row.
            Hashtable[] farm = CommDataTests.NewDatabase("MSSqlServer", server.DataSourceName, 0, "*", server.AccountName, server.AccountPwd, "D_SuperAccount");
            Hashtable[] pg = CommDataTests.RepositoryAsPostgreSQL();
            // The update passes the row's SYS_UpdatedKey along with the worker flag.
            comm.Set_DataSource_Update(new Hashtable { { "DataSourceID", farm[0]["DataSourceID"] }, { "SYS_UpdatedKey", farm[0]["SYS_UpdatedKey"] }, { "IsSQLFarmWorker", 1 } });
            // From here on the worker is registered, so the finally block removes it whatever
            // happens.
            try
            {
                string owner = @"DOM\o" + m, user = @"DOM\u" + m;
                // The package owner and a package user are saved with NT accounts; GrantAccess
                // later makes both of them database users.
                string pkg = NewPackage(Provider(), m8, "PackageOwnerID", Save(new dtCOMMUser(admin), "Name", owner, "NTAccount", owner));
                Provider().Set_Package_User_Update(Row("PackageID", pkg, "EmployeeID", Save(new dtCOMMUser(admin), "Name", user, "NTAccount", user)));
                ArrayList fields = new ArrayList { Row("FieldName", "Name", "FieldDBType", "NVARCHAR", "FieldLength", 50, "FieldOrdinal", 1, "IsEnabled", 1),
                    Row("FieldName", "Qty", "FieldDBType", "INT", "FieldOrdinal", 2, "IsEnabled", 1),
                    // A lower-case max suffix; date defaults quoted, unquoted and an expression.
                    Row("FieldName", "Note", "FieldDBType", "nvarchar(max)", "IsLong", 1, "FieldOrdinal", 3, "IsEnabled", 1, "IsNullable", 1),
                    Row("FieldName", "D1", "FieldDBType", "DATE", "DefaultValue", "'2020-01-02'", "FieldOrdinal", 4, "IsEnabled", 1, "IsNullable", 1),
                    Row("FieldName", "D2", "FieldDBType", "DATE", "DefaultValue", "2020-01-03", "FieldOrdinal", 5, "IsEnabled", 1, "IsNullable", 1),
                    Row("FieldName", "D3", "FieldDBType", "DATETIME", "DefaultValue", "getdate()", "FieldOrdinal", 6, "IsEnabled", 1, "IsNullable", 1) };
                // The table is defined on the farm worker's '*' database.
                string tableID = (string)CommDataTests.Row(comm.Set_DataTable_Update(Row("DatabaseID", farm[1]["DatabaseID"], "DataTableSchema", "dbo", "DataTableName", "T" + m), fields))["DataTableID"];
                string caseID = ExecutionTests.NewCase("PackageID", pkg, "ExecCaseName", m, "CaseStatus", "Processing");
                // P1 starts as v1 and the view script reads that value; ReviseParameter later sets
                // it to v2 before ExecSQL inserts it.
                Save(new dtEXECParameterSet(admin), "ExecCaseID", caseID, "ParameterName", "P1", "ParameterValue", "v1");
                // Each task names what it works on through TaskID or a database ID and is matched
                // to a step below by its position.
                string[] tasks =
                {
                    Task(caseID, "CreateWorkingDB"),
                    Task(caseID, "CreateTable", "TaskID", tableID),
                    Task(caseID, "CreateDBLinkServer", "TaskName", "Lnk" + m, "TaskID", Save(new dtPKGLinkedServer(admin), "PackageID", pkg,
                        "DBLinkedServerName", "LSɯ" + m8, "DatabaseID", pg[1]["DatabaseID"])),
                    // The linked server's task name becomes its name, then #P1# the parameter's value.
                    Task(caseID, "CreateSQLScript", "TaskID", Save(new dtPKGDBScript(admin), "PackageID", pkg, "ScriptName", "dbo.vs" + m, "ScriptCategory", "VIEW",
                        "ScriptContent", "CREATE VIEW dbo.vs" + m + " AS SELECT N'#P1#' + N'|' + N'Lnk" + m + "' AS v")),
                    Task(caseID, "CreateSysPreSQLScript", "TaskID", Save(new dtPLTPlatformConfigurePreScript(admin), "Title", "dbo.vp" + m, "ScriptCategory", "VIEW",
                        "ScriptContent", "CREATE VIEW dbo.vp" + m + " AS SELECT 1 AS a")),
                    Task(caseID, "GrantAccess"),
                    Task(caseID, "ReviseParameter", "SrcDatabaseID", pg[1]["DatabaseID"], "ScriptOnSrc", "select 'v2' as \"p1\", 3 as \"Other\""),
                    // The farm worker's database '*' stands for the working database.
                    Task(caseID, "ExecSQL", "DstDatabaseID", farm[1]["DatabaseID"], "ScriptOnSrc", "insert into dbo.T" + m + " (Name, Qty) values (N'#P1#', 7)")
                };
                clsDatabaseProvider db = new clsDatabaseProvider();
                // The steps run in this order: the working database comes first, so that later
                // steps can work in it.
                db.CreateDBInstance(caseID, tasks[0]);
                db.CreateTableStructure(caseID, tasks[1]);
                db.CreateDBLinkedServer(caseID, tasks[2]);
                db.CreateDBScript(caseID, tasks[3]);
                db.CreatePreSQLScript(caseID, tasks[4]);
                db.GrantAccessForDBInstance(caseID, tasks[5]);
                // The last two steps take the task category as a third argument.
                db.ReviseParameter(caseID, tasks[6], "ReviseParameter");
                db.ExecuteSQLScript(caseID, tasks[7], "ExecSQL");
                foreach (string task in tasks) Assert.StartsWith("Completed", Result(task));
                // The source query has two output columns, and only p1 matches a case parameter
                // (P1, despite the case), so one parameter is revised.
                Assert.Equal("Completed: Output 2 result, and 1 customzied parameters have been revised.", Result(tasks[6]));

                // The working database's name is found through the case's ExecOnDatabaseID.
                string wkDB = (string)ExecutionTests.Read(new dtCOMMDatabase(admin), (string)ExecutionTests.Read(new dtEXECExecution(admin), caseID)["ExecOnDatabaseID"])["DatabaseName"];
                // The linked server is named per case: LS, m8, an underscore and the upper-cased
                // case ID; the step returns that name as its task data.
                string link = "LS" + m8 + "_" + caseID.ToUpper();
                Assert.Equal(link, ExecutionTests.Read(new dtEXECTaskList(admin), tasks[2])["TaskReturnData"]);
                Assert.Equal("127.0.0.1", DatabaseHelperTests.Scalar(null, "select datasource from master.dbo.sysservers where srvname = @p0", link));
                // The view holds v1, the value P1 had when the script ran, with the task name
                // replaced by the case's link name.
                Assert.Equal("v1|" + link, DatabaseHelperTests.Scalar(wkDB, "select v from dbo.vs" + m));
                Assert.Equal(1, DatabaseHelperTests.Scalar(wkDB, "select a from dbo.vp" + m));
                // The row was inserted with v2, so ExecSQL saw the revision; Note is null, the
                // quoted and unquoted date defaults both land as dates, and getdate() filled D3.
                Assert.Equal("v2", DatabaseHelperTests.Scalar(wkDB, "select Name from dbo.T" + m + " where Qty = 7 and Note is null and D1 = '2020-01-02' and D2 = '2020-01-03' and D3 > '2024-01-01'"));
                // GrantAccess made both package accounts users of the working database.
                Assert.Equal(2, DatabaseHelperTests.Scalar(wkDB, "select count(*) from sys.sysusers where name in (@p0, @p1)", owner, user));

                DatabaseHelperTests.Drop(new[] { wkDB }, link, owner, user);
            }
            finally
            {
                // The farm worker goes, so that no one's case is dispatched to it.
                CommDataTests.Exec("update [COMM].[DataSource] set [IsDeleted] = 1 where [DataSourceID] in (@p0, @p1)", farm[0]["DataSourceID"], pg[0]["DataSourceID"]);
            }
        }

        [Fact]
        public void StepsFailTheirTaskWhenItsSettingsAreMissing()
        {
            string m = Repository.NewMark();
            Hashtable[] pg = CommDataTests.RepositoryAsPostgreSQL();
            object pgDB = pg[1]["DatabaseID"];
            // The case has no package, which is what makes GrantAccess fail with "Invalid Package
            // ID" below.
            string caseID = ExecutionTests.NewCase("ExecCaseName", m, "CaseStatus", "Processing");
            clsDatabaseProvider db = new clsDatabaseProvider();
            // Makes a task with the given pairs, runs one step on it and expects "Failed: "
            // followed by the exact message.
            Action<string, Action<string>, object[]> fails = (expected, step, task) =>
            {
                string taskID = Task(caseID, "Step", task);
                step(taskID);
                Assert.Equal("Failed: " + expected, Result(taskID));
            };
            // m as the case ID names no case.
            fails("Invalid ExecCaseID", t => db.CreateDBInstance(m, t), new object[0]);
            fails("The related linkedServer infor is empty.", t => db.CreateDBLinkedServer(caseID, t), new object[0]);
            // m as TaskID names no linked server.
            fails("The task's LinkedServer Infor is invalid", t => db.CreateDBLinkedServer(caseID, t), new object[] { "DstDatabaseID", pgDB, "TaskID", m });
            fails("The related scriptID is empty", t => db.CreateDBScript(caseID, t), new object[] { "DstDatabaseID", pgDB });
            // m as TaskID names no script.
            fails("Invalid related DBScript IT", t => db.CreateDBScript(caseID, t), new object[] { "DstDatabaseID", pgDB, "TaskID", m });
            fails("Can't get the working DB or related scriptID Infor", t => db.CreatePreSQLScript(caseID, t), new object[] { "TaskID", m });
            fails("Invalid preScript ID", t => db.CreatePreSQLScript(caseID, t), new object[] { "DstDatabaseID", pgDB, "TaskID", m });
            fails("Can't obtain the related WorkingDB ID", t => db.GrantAccessForDBInstance(caseID, t), new object[0]);
            fails("Invalid Package ID", t => db.GrantAccessForDBInstance(caseID, t), new object[] { "DstDatabaseID", pgDB });
            fails("Invalid ExecCaseID", t => db.GrantAccessForDBInstance(m, t), new object[] { "DstDatabaseID", pgDB });
            fails("No customized parameter which will be revised.", t => db.ReviseParameter(caseID, t, "ReviseParameter"), new object[] { "SrcDatabaseID", pgDB });
            // A destination database ID that isn't registered fails on looking up its read-only
            // account.
            fails("Can't found the DatabaseAccount and B_ReadOnly level account for " + m + " database", t => db.ExecuteSQLScript(caseID, t, "ExecSQL"), new object[] { "DstDatabaseID", m });
            // A task that is no longer Processing is refused as changed.
            fails("Data version or status has been changed.", t => db.ExecuteSQLScript(caseID, t, "ExecSQL"), new object[] { "DstDatabaseID", pgDB, "TaskStatus", "Pending" });
            // A field of a type the table can't take fails the task; no table is made without it.
            Hashtable[] ms = CommDataTests.RepositoryAsMSSql();
            string tableID = (string)CommDataTests.Row(CommDataTests.Comm(null).Set_DataTable_Update(Row("DatabaseID", ms[1]["DatabaseID"], "DataTableSchema", "dbo", "DataTableName", "T" + m),
                new ArrayList { Row("FieldName", "Name", "FieldDBType", "INT", "IsEnabled", 1), Row("FieldName", "At", "FieldDBType", "datetime2(3)", "IsEnabled", 1) }))["DataTableID"];
            // The message names the refused type.
            fails("Unsupport data type:datetime2(3)", t => db.CreateTableStructure(caseID, t), new object[] { "DstDatabaseID", ms[1]["DatabaseID"], "TaskID", tableID });

            // An unknown task has no status to write: the service log keeps the failure.
            db.CreateTableStructure(caseID, m);
            // The log row is found by the unknown task ID m.
            Assert.Equal("Invlaid ExecTaskID", DatabaseHelperTests.Scalar(null, "select ResultDescription from LOG.ServiceOperation where ExecTaskID = @p0 and TaskStatus = 'Failed'", m));
            string msg;
            // Both registered sources are logic-deleted at the end.
            CommDataTests.Comm(null).Set_DataSource_LogicDelete(new ArrayList { pg[0], ms[0] }, out msg);
        }
    }
}
