/*
 * Drives the service management library against the repository database. It covers the
 * execution-case helpers, credential lookup for databases and data sources, and
 * clsServiceBasicDataOpr's host registration, dispatch, preconditions, status updates, logs and
 * generator-file pick-up. The helpers cover resolving working databases, expanding customized
 * parameters and sub-query marks in SQL text, and checking task status and data version. Cases,
 * tasks and parameters come from the statically imported ExecutionTests and PackageTests helpers,
 * and each test keys its rows with a fresh mark so runs do not collide. Query and Slave read the
 * tables directly to check what the providers wrote. The two further classes join other test
 * collections because they touch worker and schedule-centre rows those collections also use.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using Xunit;
using static BISuit.Tests.ExecutionTests;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// The service management library (007) that the suite's service calls: execution cases
    /// (clsExecCaseProvider), credentials (clsResourceProvider), and clsServiceBasicDataOpr with the
    /// service hosts of stubs/SuiteServices; and the Windows impersonation of 005, through the Windows
    /// logon stand-in (stubs/WindowsLogon).
    /// </summary>
    public class ServiceOperationTests
    {
        private static DataTable Query(string sql, params object[] values)
        {
            SqlCommand cmd = new SqlCommand(sql);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return Repository.NewProvider().ExecuteTable(cmd);
        }

        /// <summary>
        /// Single throws unless exactly one non-deleted host row matches the category pair and URL.
        /// The checks after a host registers again rely on that registration updating its existing
        /// row.
        /// </summary>
        private static DataRow Slave(string serviceCategory, string taskCategory, string url)
        {
            return Query("select [ServiceID], [IsFailed], [ErrMsg], [HostName] from [PLT].[ServiceSlave] where [ServiceCategory] = @p0 and [TaskCategory] = @p1 and [ServiceURL] = @p2 and [IsDeleted] = 0", serviceCategory, taskCategory, url).Rows.Cast<DataRow>().Single();
        }

        [Fact]
        public void ExecCaseProviderGivesWorkingDatabasesParsesScriptsAndChecksTasks()
        {
            string m = Repository.NewMark();
            clsExecCaseProvider exec = new clsExecCaseProvider(Repository.ConnectionString);
            // The mark is used whole as the task ID and, with its first character replaced, as
            // database IDs. Each value is unique to the run yet easy to compare in the asserts.
            string caseID = NewCase("ExecOnDatabaseID", "w" + m.Substring(1));
            string taskID = NewTask(caseID, "TaskID", m, "TaskName", "t" + m, "DstDatabaseID", "d" + m.Substring(1), "TaskStatus", "Processing", "TaskDataVersion", 1);
            string name, id;
            Assert.Equal("w" + m.Substring(1), exec.GetExecCaseWorkingDBID(caseID));
            // A blank case ID gives an empty string rather than throwing, as does the unknown task
            // below.
            Assert.Equal(string.Empty, exec.GetExecCaseWorkingDBID(" "));
            // The task's destination database is returned, and the task's ID and name come back
            // through the out parameters.
            Assert.Equal("d" + m.Substring(1), exec.GetExecTaskWorkingDBID(taskID, out id, out name));
            Assert.Equal(m + " t" + m, id + " " + name);
            Assert.Equal(string.Empty, exec.GetExecTaskWorkingDBID("unknown", out id, out name));

            // Month is flagged as the business date, Region is a plain value, and Db is flagged as
            // a database parameter.
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Month", "ParameterValue", "202401", "IsBizDate", 1);
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Region", "ParameterValue", "north");
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Db", "ParameterValue", "x", "IsDatabase", 1);
            string script, bizDate;
            // Each #Name# that matches a case parameter is replaced by its value, and the
            // IsBizDate value also comes out as bizDate. #a b# is no parameter and stays as it is.
            // The blank line is dropped and each line ends in a newline, so line breaks are
            // normalised before comparing.
            Assert.True(exec.ParseSQLScriptByCustomizedParameters(caseID, "select '#Region#' -- #a b#\r\n\r\nwhere m = #Month#", out script, out bizDate));
            Assert.Equal("select 'north' -- #a b#\nwhere m = 202401\n", script.Replace(Environment.NewLine, "\n"));
            Assert.Equal("202401", bizDate);
            // A null script is accepted and comes back empty; this overload has no bizDate output.
            Assert.True(exec.ParseSQLScriptByCustomizedParameters(caseID, null, out script));
            Assert.Equal(string.Empty, script);
            // A parameter flagged IsDatabase is not substituted, so using it in the text throws.
            Assert.Equal("Can't find the customized the parameter for Db", Assert.Throws<Exception>(() => exec.ParseSQLScriptByCustomizedParameters(caseID, "#Db#", out script)).Message);

            string sub;
            int count;
            bool isInt;
            // A sub-query is written as ({count;type;query}). The mark becomes ##SubQuery##, the
            // space between the outer parentheses is closed up, and the three fields come back
            // separately. STR gives isInt false.
            exec.ParseSQLScriptForSubQuery("select * from t\r\nwhere id in ( ({5;STR;select id from k}) ) and x = 1", out script, out count, out isInt, out sub);
            Assert.Equal("select * from t\nwhere id in ((##SubQuery##)) and x = 1\n", script.Replace(Environment.NewLine, "\n"));
            Assert.Equal("5 False select id from k", count + " " + isInt + " " + sub.Trim());
            // A closing mark at the start of its own line ends a sub-query that spans lines.
            exec.ParseSQLScriptForSubQuery("select * from t where id in ( ({5;INT;select id\r\nfrom k\r\n}) ) and x = 1", out script, out count, out isInt, out sub);
            Assert.Equal("select * from t where id in ((##SubQuery##)\n ) and x = 1", script.Replace(Environment.NewLine, "\n"));
            // INT gives isInt true, and the sub-query keeps its inner line break.
            Assert.Equal("5 True select id\nfrom k", count + " " + isInt + " " + sub.Trim().Replace(Environment.NewLine, "\n"));
            // A count that is not a number, and a mark without its three fields, each throw with
            // the messages asserted.
            Assert.StartsWith("Invalid item count qty", Assert.Throws<Exception>(() => exec.ParseSQLScriptForSubQuery("in ( ({x;INT;y}) )", out script, out count, out isInt, out sub)).Message);
            Assert.StartsWith("Invalid sub Query String", Assert.Throws<Exception>(() => exec.ParseSQLScriptForSubQuery("in ( ({y}) )", out script, out count, out isInt, out sub)).Message);

            // Ready counts as ready and Failed does not. A status the method does not know throws
            // instead of returning false.
            Assert.True(exec.CheckTaskStatusIsReadyForProduce("Ready"));
            Assert.False(exec.CheckTaskStatusIsReadyForProduce("Failed"));
            Assert.Equal("Undefined task status:Bogus", Assert.Throws<Exception>(() => exec.CheckTaskStatusIsReadyForProduce("Bogus")).Message);
            // The task was saved with TaskDataVersion 1, so version 1 passes silently. Version 2
            // throws a clsException whose action name is VersionTracking.
            exec.CheckExecTaskDataVersionIsAligned(taskID, 1);
            Assert.Equal("VersionTracking", Assert.Throws<clsException>(() => exec.CheckExecTaskDataVersionIsAligned(taskID, 2)).mActionName);
            // A credential built with no values makes the clean-up throw.
            Assert.Throws<Exception>(() => exec.CleanExistingDataBeforeSynchronize(new clsConnectionCredential(), ""));
        }

        [Fact]
        public void ResourceProviderGivesCredentialsOfDatabasesAndDataSources()
        {
            clsResourceProvider res = new clsResourceProvider(Repository.ConnectionString);
            // Element 0 is used for its DataSourceID and element 1 for its DatabaseID. Both
            // register the repository under PostgreSQL.
            Hashtable[] pg = CommDataTests.RepositoryAsPostgreSQL();
            clsConnectionCredential cred = res.GetConnectionCredForDatabase((string)pg[1]["DatabaseID"], enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly);
            // The asserted fields show which read-only account was chosen and on which port.
            Assert.Equal("PostgreSQL BISuit postgres 55432", cred.DataSourceCategory + " " + cred.DatabaseName + " " + cred.AccountName + " " + cred.ServicePort);
            using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
            {
                // The credential is turned into a working access object by running a trivial
                // query. A share folder is refused with its category in the message.
                Assert.Equal(1, Convert.ToInt32(opr.GetSpeicalDataSourceAccessOpr(cred).ExecuteScalar("select 1")));
                Assert.Equal("Not supported Data Source:ShareFolder", Assert.Throws<Exception>(() => opr.GetSpeicalDataSourceAccessOpr(enuDataSourceCategory.ShareFolder, "")).Message);
            }
            // Asking by data source with the super-account level yields the same postgres account.
            Assert.Equal("postgres", res.GetConnectionCredForDataSource((string)pg[0]["DataSourceID"], enuAccountCategory.DatabaseAccount, enuDataAccessLevel.D_SuperAccount).AccountName);
            // No enabled NT service account exists for that source, so the lookup throws a
            // clsException rather than returning null.
            clsException ex = Assert.Throws<clsException>(() => res.GetConnectionCredForDataSource((string)pg[0]["DataSourceID"], enuAccountCategory.NTServiceAccount, enuDataAccessLevel.B_ReadOnly));
            Assert.StartsWith("No enabled NTServiceAccount account", ex.Message);
            // An unknown database gives a plain Exception whose message names the category and
            // level that were asked for.
            Assert.Equal("Can't found the DatabaseAccount and C_ReadAndWrite level account for unknown database",
                Assert.Throws<Exception>(() => res.GetConnectionCredForDatabase("unknown", enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite)).Message);
        }

        [Fact]
        public void HostsRegisterFromTheirConfigurationAndAreDispatchedByTheirRunningTasks()
        {
            string m = Repository.NewMark(), url, errMsg;
            using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
            {
                Assert.Equal("http://127.0.0.1:8091", opr.GetCurrentHostName());
                // Each service in the BISuit configuration section is registered under the current
                // host name. Dispatch for its category pair, with an empty task ID, then returns
                // that registration's ID and its invoke URL.
                foreach (TaskCategoryItem item in BISuitServiceDefineSection.GetConfig().ServiceProviderConfig)
                {
                    opr.RegisterHostService(item.ServiceCategory, item.TaskCategory, opr.GetCurrentHostName(), item.ServiceInvokeURL, item.InvokeMethod);
                    Assert.Equal(Slave(item.ServiceCategory, item.TaskCategory, item.ServiceInvokeURL)["ServiceID"], opr.Get_Slave_Service(item.ServiceCategory, item.TaskCategory, "", out url));
                    Assert.Equal(item.ServiceInvokeURL, url);
                }

                // The host with the fewest running tasks comes first: the dead one, which is then
                // marked failed, and so the live one that runs a task.
                string live = Repository.SuiteUrl + "DataFlow", dead = "http://127.0.0.1:9/DataFlow";
                // Three hosts share a task category named by the mark. The one with an empty URL
                // is not stored, as the count of 2 below shows.
                opr.RegisterHostService("DataFlowService", m, "a", live, "WCF");
                opr.RegisterHostService("DataFlowService", m, "b", dead, "WCF");
                opr.RegisterHostService("DataFlowService", m, "c", "", "WCF");
                string liveID = (string)Slave("DataFlowService", m, live)["ServiceID"];
                // One running task on the live host leaves the dead host with fewer. errMsg is
                // shown if this registration fails.
                Assert.True(opr.Register_Service_Invokeing_Item(liveID, live, m, "t1", out errMsg), errMsg);
                Assert.Equal(liveID, opr.Get_Slave_Service("DataFlowService", m, "prod", out url));
                // The failure is recorded on the dead host's own row, both as the flag and as an
                // error message.
                Assert.Equal(1, Slave("DataFlowService", m, dead)["IsFailed"]);
                Assert.NotEmpty((string)Slave("DataFlowService", m, dead)["ErrMsg"]);
                // A host that registers again is no longer failed.
                opr.RegisterHostService("DataFlowService", m, "b2", dead, "WCF");
                // The same row, found by its URL, has its failure flag cleared and its host name
                // replaced.
                Assert.Equal("0 b2", Slave("DataFlowService", m, dead)["IsFailed"] + " " + Slave("DataFlowService", m, dead)["HostName"]);

                Assert.Equal(2, Query("select [ServiceID] from [PLT].[ServiceSlave] where [TaskCategory] = @p0", m).Rows.Count);
                // Invoking items are keyed by case and task, here m and t1, and releasing them
                // removes the row.
                Assert.Equal(1, Query("select [ExecTaskID] from [PLT].[ServiceInvokingItem] where [ExecCaseID] = @p0", m).Rows.Count);
                opr.Release_Service_Invoke_Item(m, "t1");
                Assert.Equal(0, Query("select [ExecTaskID] from [PLT].[ServiceInvokingItem] where [ExecCaseID] = @p0", m).Rows.Count);
                // An unregistered host ID is refused through errMsg rather than an exception.
                Assert.False(opr.Register_Service_Invokeing_Item("unknown", live, m, "t1", out errMsg));
                Assert.Contains("The service host unknown is not registered.", errMsg);
                // No host is registered for this category pair, so both the ID and the URL come
                // back empty.
                Assert.Equal(string.Empty, opr.Get_Slave_Service("WeiXinService", m, "", out url) + url);
            }
        }

        [Fact]
        public void TaskStatusPreConditionsAndLogsAreKept()
        {
            string m = Repository.NewMark();
            string caseID = NewCase("CaseStatus", "Processing");
            string taskID = NewTask(caseID, "TaskID", m, "TaskStatus", "Processing");
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterName", "Amount", "ParameterValue", "12");
            string regionID = Save(new dtPKGParameterSet(Repository.Admin()), "PackageID", m, "ParamName", "Region");
            Save(new dtEXECParameterSet(Repository.Admin()), "ExecCaseID", caseID, "ParameterID", regionID, "ParameterName", "Region", "ParameterValue", "South");
            string amountID = Save(new dtPKGParameterSet(Repository.Admin()), "PackageID", m, "ParamName", "Amount");
            string other = "o" + m.Substring(1);
            // Saves one precondition item whose task and condition set are both set. The extra
            // field pairs are appended, and the saved item's ID is returned so a group can be a
            // parent.
            Func<string, object[], string> item = (set, pairs) => Save(new dtPKGTaskConditionItems(Repository.Admin()),
                new object[] { "TaskID", set, "ConditionSetID", set, "ConditionCategory", "precondition" }.Concat(pairs).ToArray());
            // Amount > 9.5 and (Region = north or Region contains "ou"); for the other task Amount <= 5.
            Save(new dtPKGTaskPreCondition(Repository.Admin()), "TaskID", m, "LogicType", "AND");
            item(m, new object[] { "ParameterID", amountID, "CompareType", "MoreThan", "CompareValue", "9.5" });
            // A group item carries no comparison of its own. Its children, linked by
            // ParentConditionItemID, are joined with OR.
            string group = item(m, new object[] { "IsGroup", 1, "LogicType", "OR" });
            item(m, new object[] { "ParentConditionItemID", group, "ParameterID", regionID, "CompareType", "Equal", "CompareValue", "north" });
            // For the case: 12 > 9.5 holds. South is not north but contains OU regardless of case,
            // so the OR group holds too and the case may go ahead.
            item(m, new object[] { "ParentConditionItemID", group, "ParameterID", regionID, "CompareType", "Contain", "CompareValue", "OU" });
            // The other task has only this item and no precondition row, yet it is still checked:
            // 12 NotMoreThan 5 fails.
            item(other, new object[] { "ParameterID", amountID, "CompareType", "NotMoreThan", "CompareValue", "5" });

            using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
            {
                string desc;
                Assert.Equal(1, opr.Check_ExecutionCase_PreCondition(caseID, m, out desc));
                Assert.Equal("GoAhead", desc);
                Assert.Equal(0, opr.Check_ExecutionCase_PreCondition(caseID, other, out desc));
                Assert.Equal("PreCondition not met: Amount (12) NotMoreThan 5", desc);
                // A task with no conditions passes with 1.
                Assert.Equal(1, opr.Check_ExecutionCase_PreCondition(caseID, "NONE", out desc));
                // An unknown case gives 0 and a message, not an exception.
                Assert.Equal(0, opr.Check_ExecutionCase_PreCondition("unknown", m, out desc));
                Assert.Equal("The execution case unknown does not exist.", desc);

                // The task was created Processing, so the processing check passes now. After the
                // Completed update the same check throws with the caller's action name.
                Assert.Equal(enuTaskStatusCategory.Processing, opr.Check_ExecTask_CurrentStatus(taskID));
                opr.Check_ExecTask_IsProcessing("Act", taskID);
                // Status, result text and data quantity are written in one call and read back
                // below.
                opr.Update_ExecTask_Status(taskID, enuTaskStatusCategory.Completed, "done", 5);
                Hashtable task = Read(new dtEXECTaskList(Repository.Admin()), taskID);
                Assert.Equal("Completed done 5", task["TaskStatus"] + " " + task["ResultDesc"] + " " + task["QtyOfTaskData"]);
                Assert.Equal("Act", Assert.Throws<clsException>(() => opr.Check_ExecTask_IsProcessing("Act", taskID)).mActionName);
                // An unknown task gives NotDefined rather than throwing.
                Assert.Equal(enuTaskStatusCategory.NotDefined, opr.Check_ExecTask_CurrentStatus("unknown"));

                // The true flag records Completed and the warning call records Warning. The
                // machine name and the calling class name end up in the row, as the query below
                // shows.
                opr.Record_SvcOpsLog("DataFlowService", m, caseID, taskID, m, "t", "Act1", "data", 2, true, "ok", 4);
                opr.Record_SvcOpsWarning("DataFlowService", m, caseID, taskID, m, "t", "Act2", "", 2, "warn", 0);
                opr.Record_SysOpsLog_Invoke(m, "slave down");
                opr.Record_SysOpsLog(m, "Act3", 2, "Error", "failed", caseID);
            }
            DataTable svc = Query("select [Action], [TaskStatus], [ResultDescription], [ImpactedRecords], [HostServerName], [DLLCalssName] from [LOG].[ServiceOperation] where [TaskCategory] = @p0 order by [Action]", m);
            Assert.Equal("Act1 Completed ok 4 " + Dns.GetHostName() + " ServiceOperationTests", string.Join(" ", svc.Rows[0].ItemArray));
            Assert.Equal("Act2 Warning warn 0", string.Join(" ", svc.Rows[1].ItemArray.Take(4)));
            // The two system log calls put the mark in different columns, hence the OR. Ordering
            // by priority puts the invoke entry, priority 1, first.
            DataTable sys = Query("select [FunctionName], [Action], [Priority], [MessageContent], [ExecCaseID] from [LOG].[SystemOperation] where [FunctionName] = @p0 or [Action] = @p0 order by [Priority]", m);
            Assert.Equal("SlaveTaskInvoke " + m + " 1 slave down |" + m + " Act3 2 failed " + caseID, string.Join(" ", sys.Rows[0].ItemArray) + "|" + string.Join(" ", sys.Rows[1].ItemArray));
        }

        [Fact]
        public void GeneratorFileIsReadAsThePlatformsFolderAccount()
        {
            string genID = Repository.NewMark();
            // The task's JSON return data points at the workbook written into the returned folder
            // under genID.
            string folder = NewWorkbook(genID);
            string caseID = NewCase("CaseStatus", "Completed");
            NewTask(caseID, "TaskID", genID, "TaskStatus", "Completed", "TaskReturnData", "{\"FilePath\":\"" + folder + "\",\"FileName\":\"" + genID + ".xlsx\"}");
            // A second completed task has no return data, so it is no generator output.
            NewTask(caseID, "TaskID", "q" + genID.Substring(1), "TaskStatus", "Completed");
            string fileName = null;
            using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
            {
                Assert.Equal(Query("select [FolderForGenerator] from [PLT].[PlatformConfigure]").Rows[0][0], opr.Get_Platform_Configuration().mFolderForGenerator);
                // The file comes back as bytes, and its name comes back in fileName.
                Assert.Equal("workbook " + genID, System.Text.Encoding.UTF8.GetString(opr.PickUpGeneratorFile(genID, caseID, out fileName)));
                Assert.Equal(genID + ".xlsx", fileName);
                // A task without file data, and a case that does not hold the task, are told apart
                // by their messages.
                Assert.Equal("The attachment doesn't be created by Generator", Assert.Throws<clsException>(() => opr.PickUpGeneratorFile("q" + genID.Substring(1), caseID, out fileName)).Message);
                Assert.Equal("Invalid Generator Task in ExecCase", Assert.Throws<clsException>(() => opr.PickUpGeneratorFile(genID, "unknown", out fileName)).Message);
            }
            File.Delete(Path.Combine(folder, genID + ".xlsx"));
        }

        [Fact]
        public void WindowsAccountsAreImpersonatedAndAnEmptyAccountNameFailsToLogOn()
        {
            // Start and end succeed with an account name set. An empty name makes the logon fail
            // as an Exception carrying the error number.
            clsSecurityManager manager = new clsSecurityManager { UserName = "u", Domain = "d", Password = "p" };
            manager.StartImpersonation();
            manager.EndImpersonation();
            manager.UserName = "";
            Assert.Equal("Logon failed with error number 1326", Assert.Throws<Exception>(() => manager.StartImpersonation()).Message);

            // Both Windows account categories impersonate on this machine when given a name.
            // Without a name they fail with the same number, here as a Win32Exception's native
            // code.
            foreach (enuAccountCategory category in new[] { enuAccountCategory.NTServiceAccount, enuAccountCategory.LocalServiceAccount })
            {
                using (clsSecurityManagerExt ext = new clsSecurityManagerExt(new clsConnectionCredential(enuDataSourceCategory.ShareFolder, "s", "f", category, Environment.MachineName, "u", "p")))
                {
                    ext.BeginImpersonate();
                }
                using (clsSecurityManagerExt ext = new clsSecurityManagerExt(new clsConnectionCredential(enuDataSourceCategory.ShareFolder, "s", "f", category, Environment.MachineName, "", "p")))
                {
                    Assert.Equal(1326, Assert.Throws<System.ComponentModel.Win32Exception>(() => ext.BeginImpersonate()).NativeErrorCode);
                }
            }
            // A database account is not impersonated at all.
            using (clsSecurityManagerExt ext = new clsSecurityManagerExt(new clsConnectionCredential("s", "db", "u", "p")))
            {
                // The test passes as long as no exception is raised here.
                ext.BeginImpersonate();
            }
        }
    }

    /// <summary>
    /// A working database for a case on a SQL farm worker (clsResourceProvider.ApplyNewWorkingDB):
    /// the worker here is the test's own, so the test runs in the collection of
    /// DatabaseProviderTests, whose worker the dispatcher could take as well.
    /// </summary>
    [Collection("Test collection for BISuit.Tests.DatabaseProviderTests")]
    public class SqlFarmWorkerTests
    {
        [Fact]
        public void NewWorkingDatabaseGetsTheSuperAccountOfTheLeastBusyWorker()
        {
            clsResourceProvider res = new clsResourceProvider(Repository.ConnectionString);
            // The worker is the repository's own server, and its super account is the connection
            // string's login, both taken from the connection string.
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(Repository.ConnectionString);
            string worker = Save(new dtCOMMDataSource(Repository.Admin()), "DataSourceCategory", "MSSqlServer", "SourceName", cs.DataSource, "IsSQLFarmWorker", 1);
            try
            {
                // The super account is attached to a database row named * rather than to a real
                // database on the worker.
                string all = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", worker, "DatabaseName", "*");
                Save(new dtCOMMDatabaseAccount(Repository.Admin()), "DatabaseID", all, "AccountCategory", "DatabaseAccount", "DataAccessLevel", "D_SuperAccount", "Account", cs.UserID, "Password", cs.Password);
                // The credential's data source ID, name and account show that this worker and its
                // super account were chosen.
                clsConnectionCredential cred = res.ApplyNewWorkingDB(Repository.NewMark());
                Assert.Equal(worker + " " + cs.DataSource + " " + cs.UserID, cred.DataSourceID + " " + cred.DataSourceName + " " + cred.AccountName);
            }
            finally
            {
                // Marking the worker deleted in finally keeps it out of later dispatch even when
                // the assertion fails.
                CommDataTests.Exec("update [COMM].[DataSource] set [IsDeleted] = 1 where [DataSourceID] = @p0", worker);
            }
        }
    }

    /// <summary>
    /// The next step of a case goes to the schedule centre that start.sh registers; in the collection
    /// of SchedulerTests, which takes the schedule centres out of service while it runs.
    /// </summary>
    [Collection("Test collection for BISuit.Tests.SchedulerTests")]
    public class NextStepTests
    {
        [Fact]
        public void NextStepIsRegisteredAtTheScheduleCentre()
        {
            // The call with the case ID must then appear in the suite's log in the run folder.
            string caseID = NewCase("CaseStatus", "Processing"), errMsg;
            using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
            {
                Assert.True(opr.Register_NextStepTask(caseID, out errMsg), errMsg);
            }
            Assert.Contains("RegisterNextStepTask " + caseID, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/suite.log")));
        }

        [Fact]
        public void NextStepFailsWithoutAScheduleCentre()
        {
            string caseID = NewCase("CaseStatus", "Processing"), errMsg;
            // Every enabled schedule-centre host is disabled for the test and re-enabled in
            // finally, so later tests keep their hosts.
            string[] centres = Repository.NewProvider().ExecuteTable(new SqlCommand("select [ServiceID] from [PLT].[ServiceSlave] where [ServiceCategory] = 'ScheduleService' and [TaskCategory] = 'RegisterSchedule' and [IsEnabled] = 1"))
                .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
            foreach (string id in centres) CommDataTests.Exec("update [PLT].[ServiceSlave] set [IsEnabled] = 0 where [ServiceID] = @p0", id);
            try
            {
                using (clsServiceBasicDataOpr opr = new clsServiceBasicDataOpr())
                {
                    // With no enabled host the call returns false and names the missing category
                    // pair instead of throwing.
                    Assert.False(opr.Register_NextStepTask(caseID, out errMsg));
                    Assert.Equal("No enabled service host for ScheduleService / RegisterSchedule.", errMsg);
                }
            }
            finally
            {
                foreach (string id in centres) CommDataTests.Exec("update [PLT].[ServiceSlave] set [IsEnabled] = 1 where [ServiceID] = @p0", id);
            }
        }
    }
}
