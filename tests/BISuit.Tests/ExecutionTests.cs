/*
 * Tests the execution cases of the package provider. The first test checks how cases are listed by
 * status, name and data role, and how a case's info, tasks, parameters and service log are read.
 * The second checks that deleting cases logically also drops their working databases, and the
 * third checks that a generated workbook can be found and downloaded. NewCase, NewTask and Read
 * write and read EXEC rows with an admin login, so each test makes its own data. Each test marks
 * names with a fresh Repository.NewMark value and filters on it, which keeps rows from other runs
 * out of the results.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.LogData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// The activity page's execution cases (clsPackageProvider). The suite's service makes the
    /// cases, so the tests write their EXEC rows themselves.
    /// </summary>
    public class ExecutionTests
    {
        /// <summary>
        /// Saves one execution case from alternating column/value pairs through PackageTests.Save
        /// and returns its ID, which the tests then use as ExecCaseID.
        /// </summary>
        public static string NewCase(params object[] pairs)
        {
            return Save(new dtEXECExecution(Repository.Admin()), pairs);
        }

        public static string NewTask(string caseID, params object[] pairs)
        {
            // ExecCaseID is set after the pairs are read, so it wins over any ExecCaseID passed
            // among the pairs.
            Hashtable row = Row(pairs);
            row["ExecCaseID"] = caseID;
            ArrayList ids = new ArrayList();
            // FulfillUserOperate adds the saved rows to ids, and the assertion fails the test if
            // the save fails.
            Assert.True(new dtBaseOpr(new dtEXECTaskList(Repository.Admin()), Repository.NewProvider()).FulfillUserOperate(row, ids));
            // The first saved row carries the generated ExecTaskID, which is returned.
            return (string)((Hashtable)ids[0])["ExecTaskID"];
        }

        public static Hashtable Read(dtBase record, string id)
        {
            // A fresh provider reads the record by ID into a Hashtable, and the tests compare its
            // columns directly.
            return new dtBaseOpr(record, Repository.NewProvider()).SearchByIDIntoHashTable(id);
        }

        [Fact]
        public void CasesAreListedByDataRoleWithTheirTasksParametersAndServiceLog()
        {
            string m = Repository.NewMark();
            // The login name takes the first ten characters of the mark, so the mark must be at
            // least that long.
            string accountID = LoginTests.NewAccount("ex" + m.Substring(0, 10), "pw", 1, null);
            typLoginUserInfo user = new typLoginUserInfo { mAccountID = accountID };
            // Package ownership is checked against UserID, not AccountID, so the account row is
            // read to get it.
            user.mUserID = (string)Read(new dtSECAccount(Repository.Admin()), accountID)["UserID"];
            // Only the first package is owned by the new user, which is what the data-role listing
            // filters on.
            string own = NewPackage(Provider(), m + "A", "PackageOwnerID", user.mUserID);
            string other = NewPackage(Provider(), m + "B");
            string c1 = NewCase("PackageID", own, "ExecCaseName", m + "1", "CaseStatus", "Completed", "StartDateTime", "2024-01-01");
            string c2 = NewCase("PackageID", own, "ExecCaseName", m + "2", "CaseStatus", "Failed", "StartDateTime", "2024-01-02");
            string c3 = NewCase("PackageID", other, "ExecCaseName", m + "3", "CaseStatus", "Failed", "StartDateTime", "2024-01-03");
            // This case is flagged IsDeleted and must not show up in any listing below.
            NewCase("PackageID", own, "ExecCaseName", m + "4", "IsDeleted", 1);

            int count;
            // As the user with no status filter, only the owned package's live cases come back,
            // newest StartDateTime first: c2 (Jan 2) before c1 (Jan 1). c3 belongs to the other
            // package and is left out.
            Assert.Equal(c2 + "," + c1, Column(Provider(user).Get_Activity_ExecCaseList(null, m, out count), "ExecCaseID"));
            // The admin sees every package, and the upper-cased mark still matches, so the name
            // search ignores case: c3 (Jan 3), then c2.
            Assert.Equal(c3 + "," + c2, Column(Provider().Get_Activity_ExecCaseList("Failed", m.ToUpper(), out count), "ExecCaseID"));
            Assert.Equal(2, count);
            // A blank status is used as a filter value, not ignored, so nothing matches.
            Assert.Empty(Provider(user).Get_Activity_ExecCaseList(" ", m, out count));

            Hashtable info = Provider().Get_Activity_ExecInfo(c1);
            Assert.Equal(m + "A", info["PackageName"]);
            Assert.Equal("Completed", info["CaseStatus"]);
            // An unknown case ID gives an empty Hashtable, not null.
            Assert.Empty(Provider().Get_Activity_ExecInfo("unknown"));

            // Tasks are inserted out of order to show the list sorts by TaskSequence, then
            // SubTaskSequence: t0 (1,1), t1 (1,2), t2 (2).
            string t2 = NewTask(c1, "TaskName", "b", "TaskSequence", 2);
            string t1 = NewTask(c1, "TaskName", "a2", "TaskSequence", 1, "SubTaskSequence", 2);
            string t0 = NewTask(c1, "TaskName", "a1", "TaskSequence", 1, "SubTaskSequence", 1);
            Assert.Equal(t0 + "," + t1 + "," + t2, Column(Provider().Get_Activity_ExecTaskList(c1, out count), "ExecTaskID"));
            Assert.Equal(3, count);

            // Three parameters, where only A is a system parameter (IsSysParam 1).
            foreach (object[] p in new[] { new object[] { "B", 0 }, new object[] { "A", 1 }, new object[] { "C", 0 } })
            {
                Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", c1, "ParameterName", p[0], "ParameterValue", "v" + p[0], "IsSysParam", p[1]);
            }
            // The first page of two holds B and C with A left out of it, while count still reports
            // all three rows.
            Assert.Equal("B,C", Column(Provider().Get_Exec_ParamList(c1, 0, 2, out count), "ParameterName"));
            Assert.Equal(3, count);

            clsServiceOpeartionLog log = new clsServiceOpeartionLog(Repository.ConnectionString);
            foreach (string taskID in new[] { t0, t1 })
            {
                // One FetchData log row each for t0 and t1, both under case c1.
                log.RecordServiceOpeartionLog(new dtLOGServiceOperation(new typLoginUserInfo())
                {
                    mServiceCategory = "DataFlowService", mExecCaseID = c1, mExecTaskID = taskID, mAction = "FetchData"
                });
            }
            // With a null task filter, every log row of the case is returned.
            Assert.Equal(2, Provider().Get_ExecServiceOperationLog(c1, null, 0, 10, out count).Count);
            // Filtering by t1 leaves exactly its one row.
            Assert.Equal(t1, Column(Provider().Get_ExecServiceOperationLog(c1, t1, 0, 10, out count), "ExecTaskID"));
            Assert.Equal(1, count);
        }

        [Fact]
        public void CasesAreLogicDeletedWithTheirWorkingDatabase()
        {
            string m = Repository.NewMark();
            // Splits the repository connection string so its server, catalog and credentials can
            // be registered as platform data.
            SqlConnectionStringBuilder repo = new SqlConnectionStringBuilder(Repository.ConnectionString);
            // The repository's server is registered as a data source with a read-write account on
            // the repository database. Deleting a case needs that account, as the lost case shows.
            string worker = Save(new dtCOMMDataSource(Repository.Admin()), "DataSourceCategory", "MSSqlServer", "SourceName", repo.DataSource);
            string repoDB = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", worker, "DatabaseName", repo.InitialCatalog);
            Save(new dtCOMMDatabaseAccount(Repository.Admin()), "DatabaseID", repoDB, "AccountCategory", "DatabaseAccount",
                "DataAccessLevel", "C_ReadAndWrite", "Account", repo.UserID, "Password", repo.Password);
            // Both working databases are flagged IsSysSQLFarmDB and are really created just below,
            // so deleting a case has something to drop.
            string wkDB = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", worker, "DatabaseName", "wk" + m, "IsSysSQLFarmDB", 1);
            string busyDB = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", worker, "DatabaseName", "wb" + m, "IsSysSQLFarmDB", 1);
            using (SqlConnection conn = new SqlConnection(Repository.ConnectionString))
            {
                conn.Open();
                new SqlCommand("CREATE DATABASE [wk" + m + "]", conn).ExecuteNonQuery();
                new SqlCommand("CREATE DATABASE [wb" + m + "]", conn).ExecuteNonQuery();
            }
            // A data source with no account, used by the lost case to reach the credential error.
            string noAccount = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID",
                Save(new dtCOMMDataSource(Repository.Admin()), "DataSourceCategory", "MSSqlServer", "SourceName", "none" + m), "DatabaseName", "x");

            string withDB = NewCase("CaseStatus", "Completed", "ExecOnDatabaseID", wkDB);
            string plain = NewCase("CaseStatus", "Failed");
            string running = NewCase("CaseStatus", "Processing");
            string lost = NewCase("CaseStatus", "Failed", "ExecOnDatabaseID", noAccount);

            string errMsg;
            typLoginUserInfo admin = Repository.Admin();
            // A working database in use can't be dropped: the cases after it are left alone.
            string busy = NewCase("CaseStatus", "Failed", "ExecOnDatabaseID", busyDB);
            // Pooling is off so this connection keeps a real session open on the wb database until
            // it is disposed, which stops the drop.
            using (SqlConnection held = new SqlConnection(Repository.ConnectionString.Replace(repo.InitialCatalog, "wb" + m) + ";Pooling=false"))
            {
                held.Open();
                Assert.False(Provider().Set_ExecutionCase_LogicDelete(new ArrayList { Row("ExecCaseID", busy), Row("ExecCaseID", withDB) }, out errMsg));
            }
            Assert.Equal(0, Read(new dtEXECExecution(admin), busy)["IsDeleted"]);
            Assert.Equal(0, Read(new dtEXECExecution(admin), withDB)["IsDeleted"]);
            // errMsg is passed as the assertion message so a failure shows the provider's reason.
            Assert.True(Provider().Set_ExecutionCase_LogicDelete(new ArrayList { Row("ExecCaseID", withDB), Row("ExecCaseID", plain) }, out errMsg), errMsg);
            Assert.Equal(1, Read(new dtEXECExecution(admin), withDB)["IsDeleted"]);
            Assert.Equal(admin.mUserID, Read(new dtEXECExecution(admin), plain)["DeletedByID"]);
            // The working database's platform row is marked deleted along with the case.
            Assert.Equal(1, Read(new dtCOMMDatabase(admin), wkDB)["IsDeleted"]);
            using (SqlConnection conn = new SqlConnection(Repository.ConnectionString.Replace(repo.InitialCatalog, "wk" + m)))
            {
                // Opening the working database now fails because the database was dropped.
                Assert.Throws<SqlException>(() => conn.Open());
            }

            // A case still Processing is refused.
            Assert.False(Provider().Set_ExecutionCase_LogicDelete(new ArrayList { Row("ExecCaseID", running) }, out errMsg));
            Assert.StartsWith("Need to complete the current Execution Case first", errMsg);
            Assert.False(Provider().Set_ExecutionCase_LogicDelete(new ArrayList { Row("ExecCaseID", lost) }, out errMsg));
            // The message names the data source that has no account, and the case stays undeleted.
            Assert.Equal("Can't found the credential info for Working Server:none" + m, errMsg);
            Assert.Equal(0, Read(new dtEXECExecution(admin), lost)["IsDeleted"]);
            Assert.False(Provider().Set_ExecutionCase_LogicDelete(new ArrayList { Row("ExecCaseID", "unknown") }, out errMsg));
            Assert.NotEmpty(errMsg);
            // A null list has nothing to delete and counts as success.
            Assert.True(Provider().Set_ExecutionCase_LogicDelete(null, out errMsg));
        }

        /// <summary>
        /// Puts a workbook in the platform's generator folder and names a Windows account of this
        /// machine (stubs/WindowsLogon) as the folder's account.
        /// </summary>
        public static string NewWorkbook(string m)
        {
            // Sets the generator folder's account and domain to "portal" and this machine's name
            // before the folder path is read.
            CommDataTests.Exec("update [PLT].[PlatformConfigure] set [FolderForGeneratorAcc] = @p0, [FolderForGeneratorDomain] = @p1", "portal", Environment.MachineName);
            string folder = (string)new clsPlatformProvider().Get_PlatformConfigure_Item()["FolderForGenerator"];
            Directory.CreateDirectory(folder);
            // The file holds plain text, not a real workbook, and the download returns its content
            // unchanged.
            File.WriteAllText(Path.Combine(folder, m + ".xlsx"), "workbook " + m);
            return folder;
        }

        [Fact]
        public void TheGeneratedWorkbookIsFoundAndReadAsTheFolderAccount()
        {
            string m = Repository.NewMark();
            string folder = NewWorkbook(m);
            string caseID = NewCase("CaseStatus", "Completed");
            // TaskReturnData tells the download where the file is: the folder and the file name as
            // JSON.
            string taskID = NewTask(caseID, "TaskReturnData", "{\"FilePath\":\"" + folder + "\",\"FileName\":\"" + m + ".xlsx\"}");

            string filePath, fileName, folderOfPlatform, domain, account, password;
            int local;
            // An empty string means success, and the out values give the file's full path, its
            // name and the platform folder.
            Assert.Equal(string.Empty, Provider().Download_Generate_Excel(taskID, out filePath, out fileName, out folderOfPlatform, out domain, out account, out password, out local));
            Assert.Equal(Path.Combine(folder, m + ".xlsx"), filePath);
            Assert.Equal(m + ".xlsx", fileName);
            Assert.Equal(folder, folderOfPlatform);
            // An unknown task gives a non-empty message and an empty path.
            Assert.NotEmpty(Provider().Download_Generate_Excel("unknown", out filePath, out fileName, out folderOfPlatform, out domain, out account, out password, out local));
            Assert.Equal(string.Empty, filePath);

            PortalHttpTests http = new PortalHttpTests();
            // Logs in as admin first so the handler call runs in a logged-in session.
            http.Call("Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo", "UserName=admin&Password=admin&LoginMode=user");
            Assert.Equal("workbook " + m, http.Call("Data/svcPackageProvider.ashx?method=Download_Generate_Excel&ExecTaskID=" + taskID, null));
            // For an unknown task the handler's response is the null-reference exception message.
            Assert.Equal("Object reference not set to an instance of an object", http.Call("Data/svcPackageProvider.ashx?method=Download_Generate_Excel&ExecTaskID=unknown", null));
            // Only the file is removed, and the generator folder stays.
            File.Delete(Path.Combine(folder, m + ".xlsx"));
        }
    }
}
