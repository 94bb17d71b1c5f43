/*
 * Drives clsSchedulerProvider end to end against the repository and the suite services. The first
 * test records every enabled ScheduleService slave, disables them and registers its own: first one
 * expected to fail, then two at SuiteUrl. Its finally deactivates the capped schedules, logically
 * deletes its slaves and re-enables the originals, so while it runs the portal finds only the
 * slaves it chose. Calls that reach the schedule centre are checked as lines in .run/suite.log.
 * xUnit runs the methods of one class one after another, so the HTTP test never meets the slaves
 * disabled.
 */
using System;
using System.Collections;
using System.IO;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// Schedules and execution cases handed to the schedule centre (clsSchedulerProvider): the
    /// stand-in of stubs/SuiteServices, reached through the service slaves registered with
    /// clsPlatformProvider. The test takes the registered schedule centres out of service while it
    /// runs, so that it decides which ones the portal finds.
    /// </summary>
    public class SchedulerTests
    {
        private static clsSchedulerProvider Scheduler()
        {
            clsSchedulerProvider provider = new clsSchedulerProvider();
            provider.ResetUserInfo(Repository.Admin());
            return provider;
        }

        public static clsPlatformProvider Platform()
        {
            clsPlatformProvider provider = new clsPlatformProvider();
            provider.ResetUserInfo(Repository.Admin());
            return provider;
        }

        private static Hashtable NewSlave(string taskCategory, string url)
        {
            // Registers a ScheduleService slave for one TaskCategory on loopback. Saved returns
            // the stored row, whose ServiceID is used by the later lookup and the logical delete.
            return Saved(Platform().Set_Platform_ServiceSlave_Update(Row("ServiceCategory", "ScheduleService", "TaskCategory", taskCategory, "HostName", "127.0.0.1", "ServiceURL", url)));
        }

        private static void SetEnabled(ArrayList slaves, int enabled)
        {
            // The update goes straight through dtBaseOpr by ServiceID, so it also works for slaves
            // the test did not create.
            dtBaseOpr opr = new dtBaseOpr(new dtPLTServiceSlave(Repository.Admin()), Repository.NewProvider());
            foreach (Hashtable slave in slaves)
            {
                clsQuery query = opr.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsEnabled", enabled);
                query.mWhereSet.AddItem("ServiceID", (string)slave["ServiceID"]);
                opr.Update(query);
            }
        }

        private static object Value(dtBase record, string id, string column)
        {
            return ExecutionTests.Read(record, id)[column];
        }

        [Fact]
        public void SchedulesAndCasesGoToTheScheduleCentreOfARegisteredSlave()
        {
            string m = Repository.NewMark();
            clsPackageProvider pkg = PackageTests.Provider();
            string packageID = NewPackage(pkg, m);
            Hashtable recurring = Saved(pkg.Set_Package_Scheduler_Update(Row("PackageID", packageID, "ScheduleName", m + "R", "CronFrequency", "Recurring", "CronOrSimpleIntervalVal", "0 0 7 * * ?")));
            Hashtable inTime = Saved(pkg.Set_Package_Scheduler_Update(Row("PackageID", packageID, "ScheduleName", m + "I", "CronFrequency", "InTime")));
            ArrayList both = new ArrayList { recurring, inTime };
            // The failed case holds one failed task at data version 1 and one completed task, so
            // the rerun checks can tell a reset task from a kept one.
            string failed = ExecutionTests.NewCase("PackageID", packageID, "CaseStatus", "Failed");
            string failedTask = ExecutionTests.NewTask(failed, "TaskStatus", "Failed", "TaskDataVersion", 1);
            string doneTask = ExecutionTests.NewTask(failed, "TaskStatus", "Completed");
            string running = ExecutionTests.NewCase("PackageID", packageID, "CaseStatus", "Processing");
            string runningTask = ExecutionTests.NewTask(running, "TaskStatus", "Processing");
            // Five levels up from the test output directory; the assertions search this file's
            // text for the calls the schedule centre received.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/suite.log");
            string errMsg;

            dtBaseOpr slaves = new dtBaseOpr(new dtPLTServiceSlave(Repository.Admin()), Repository.NewProvider());
            clsQuery query = slaves.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("ServiceCategory", "ScheduleService");
            query.mWhereSet.AddItem("IsEnabled", 1);
            query.mWhereSet.AddItem("IsDeleted", 0);
            // The slaves that are enabled and not deleted are the ones this test switches off and,
            // in finally, back on.
            ArrayList registered = slaves.SearchIntoArrayList(query);
            ArrayList mine = new ArrayList();
            ArrayList capped = new ArrayList();
            // Runs before the try, so the finally re-enables exactly this list.
            SetEnabled(registered, 0);
            try
            {
                // No schedule centre: the case is reset all the same, but nothing hands it on, and
                // the rerun says so.
                Assert.False(Scheduler().Activity_ExecCase_Rerun(failed, out errMsg));
                Assert.Equal("No schedule service is registered to rerun the case", errMsg);
                // Even with nothing to hand the case to, the rerun has already reset it: status
                // Processing, the failed task NotStart with its version raised from 1 to 2, and
                // the completed task untouched.
                Assert.Equal("Processing", Value(new dtEXECExecution(Repository.Admin()), failed, "CaseStatus"));
                Assert.Equal("NotStart", Value(new dtEXECTaskList(Repository.Admin()), failedTask, "TaskStatus"));
                Assert.Equal(2, Value(new dtEXECTaskList(Repository.Admin()), failedTask, "TaskDataVersion"));
                Assert.Equal("Completed", Value(new dtEXECTaskList(Repository.Admin()), doneTask, "TaskStatus"));
                Hashtable dead = NewSlave("RegisterSchedule", "http://127.0.0.1:9/ScheduleCenter");
                mine.Add(dead);
                // With only the failing slave, activation returns nothing, yet errMsg stays empty;
                // the failure is recorded on the slave row as IsFailed 1 with an ErrMsg.
                Assert.Empty(Scheduler().Activity_Activate_Scheduler(both, true, false, out errMsg));
                Assert.Equal(string.Empty, errMsg);
                Hashtable deadNow = Platform().Get_Platform_ServiceSlaveItem((string)dead["ServiceID"]);
                Assert.Equal(1, deadNow["IsFailed"]);
                Assert.NotEmpty((string)deadNow["ErrMsg"]);

                mine.Add(NewSlave("RegisterSchedule", Repository.SuiteUrl + "ScheduleCenter"));
                mine.Add(NewSlave("GetNextStep", Repository.SuiteUrl + "ScheduleCenter"));
                // With a RegisterSchedule slave that answers, both schedules come back, but only
                // the recurring one is marked activated, and the log line carries its ID and cron
                // text.
                Assert.Equal(2, Scheduler().Activity_Activate_Scheduler(both, true, false, out errMsg).Count);
                Assert.Equal(1, Value(new dtPKGSchedule(Repository.Admin()), (string)recurring["ScheduleID"], "IsActivated"));
                Assert.Equal(0, Value(new dtPKGSchedule(Repository.Admin()), (string)inTime["ScheduleID"], "IsActivated"));
                Assert.Contains("RegisterRecurringSchedule ScheduleService " + recurring["ScheduleID"] + " 0 0 7 * * ?", File.ReadAllText(log));
                Assert.Single(Scheduler().Activity_Activate_Scheduler(new ArrayList { recurring }, false, false, out errMsg));
                // The third argument true leaves the recurring schedule not activated and logs a
                // RegisterInTimeSchedule call for its ID.
                Assert.Single(Scheduler().Activity_Activate_Scheduler(new ArrayList { recurring }, false, true, out errMsg));
                Assert.Equal(0, Value(new dtPKGSchedule(Repository.Admin()), (string)recurring["ScheduleID"], "IsActivated"));
                Assert.Contains("RegisterInTimeSchedule ScheduleService " + recurring["ScheduleID"], File.ReadAllText(log));
                // A stale SYS_UpdatedKey makes activation skip the schedule.
                Assert.Empty(Scheduler().Activity_Activate_Scheduler(new ArrayList { Row("ScheduleID", recurring["ScheduleID"], "SYS_UpdatedKey", "stale") }, true, false, out errMsg));

                // The recurring schedules stop at the cap of an unregistered platform.
                int limit = Scheduler().GetAuthenticatedLimitation();
                clsQuery active = new dtBaseOpr(new dtPKGSchedule(Repository.Admin()), Repository.NewProvider()).mCurDataInfo.GetQuerySet();
                active.mWhereSet.AddItem("IsDeleted", 0);
                active.mWhereSet.AddItem("IsEnabled", 1);
                active.mWhereSet.AddItem("IsActivated", 1);
                active.mWhereSet.AddItem("CronFrequency", enuSQLCompare.enuNotEqual, "InTime");
                // room counts the recurring activations left before the cap, and the loop saves
                // room + 1 schedules. Example: a limit of 10 with 7 already active gives room 3,
                // so four new schedules are saved, three are activated and the fourth is refused
                // with the cap message.
                int room = Math.Max(0, limit - Repository.NewProvider().ExecuteCount(active));
                for (int i = 0; i <= room; i++)
                {
                    capped.Add(Saved(pkg.Set_Package_Scheduler_Update(Row("PackageID", packageID, "ScheduleName", m + i, "CronFrequency", "Recurring"))));
                }
                Assert.Equal(room, Scheduler().Activity_Activate_Scheduler(capped, true, false, out errMsg).Count);
                Assert.Equal("ActivateScheduler-The recurrent task setting exceeds the upper limit(10), please upgrade to enterprise edition", errMsg);

                // Cancel and rerun with the schedule centre there.
                Assert.True(Scheduler().Activity_ExecCase_Cancel(failed, out errMsg), errMsg);
                // The running case and its processing task both end as Cancelled, so a second
                // cancel is refused because the case has ended.
                Assert.True(Scheduler().Activity_ExecCase_Cancel(running, out errMsg), errMsg);
                Assert.Equal("Cancelled", Value(new dtEXECExecution(Repository.Admin()), running, "CaseStatus"));
                Assert.Equal("Cancelled", Value(new dtEXECTaskList(Repository.Admin()), runningTask, "TaskStatus"));
                Assert.False(Scheduler().Activity_ExecCase_Cancel(running, out errMsg));
                Assert.StartsWith("The execution case has already ended (Cancelled).", errMsg);
                // The cancelled failed case can be rerun, and the rerun sets it to Processing,
                // which is why the next rerun is refused as still running.
                Assert.True(Scheduler().Activity_ExecCase_Rerun(failed, out errMsg), errMsg);
                Assert.Contains("RegisterNextStepTask " + failed, File.ReadAllText(log));
                Assert.False(Scheduler().Activity_ExecCase_Rerun(failed, out errMsg));
                Assert.StartsWith("The execution case is still running (Processing).", errMsg);
                // Unknown, empty and null IDs are each refused with their own message; Cancel
                // gives the same empty-ID text as Rerun.
                Assert.False(Scheduler().Activity_ExecCase_Rerun("unknown", out errMsg));
                Assert.StartsWith("The execution case unknown does not exist.", errMsg);
                Assert.False(Scheduler().Activity_ExecCase_Rerun(string.Empty, out errMsg));
                Assert.Equal("The ExecCaseID is empty", errMsg);
                Assert.False(Scheduler().Activity_ExecCase_Cancel(null, out errMsg));
                Assert.Equal("The ExecCaseID is empty", errMsg);
            }
            finally
            {
                // Cleanup deactivates the capped schedules, logically deletes the test's slaves,
                // then re-enables the slaves switched off at the start.
                Scheduler().Activity_Activate_Scheduler(capped, false, false, out errMsg);
                Platform().Set_Platform_ServiceSlave_LogicDelete(mine, out errMsg);
                SetEnabled(registered, 1);
            }
        }

        [Fact]
        public void ThePackagePageRerunsAFailedCaseThroughTheScheduleCentreStartShRegistered()
        {
            // This case has no PackageID and the test registers no slave, so the rerun relies on
            // the slaves already in the repository.
            string failed = ExecutionTests.NewCase("CaseStatus", "Failed");
            ExecutionTests.NewTask(failed, "TaskStatus", "Failed");
            PortalHttpTests http = new PortalHttpTests();
            http.Call("Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo", "UserName=admin&Password=admin&LoginMode=user");
            // Login comes first on the same PortalHttpTests instance. An empty response body from
            // the page means the rerun went through; any text is the error message.
            Assert.Equal(string.Empty, http.Call("Data/svcPackageProvider.ashx?method=ExecCase_Rerun&ExecCaseID=" + failed, null));
            // The page's rerun leaves the case Processing and logs RegisterNextStepTask for it,
            // the same effects as the provider call in the test above.
            Assert.Equal("Processing", Value(new dtEXECExecution(Repository.Admin()), failed, "CaseStatus"));
            Assert.Contains("RegisterNextStepTask " + failed, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../.run/suite.log")));
            Assert.Equal("The ExecCaseID is empty", http.Call("Data/svcPackageProvider.ashx?method=ExecCase_Rerun&ExecCaseID=", null));
        }
    }
}
