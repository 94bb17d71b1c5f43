/*
 * Runs clsPlatformProvider against the live repository for three things: service slaves, the
 * platform's settings and registration check, and the daily summaries of the service operation
 * log. The row helpers come from PackageTests through using static, and the provider itself comes
 * from SchedulerTests. The settings test changes the one shared configuration row and always
 * writes back the values it read first.
 */
using System;
using System.Collections;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.LogData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// Service slaves, the platform's settings and registration, and the summaries of the service
    /// log (clsPlatformProvider).
    /// </summary>
    public class PlatformTests
    {
        private static clsPlatformProvider Platform()
        {
            // A new provider is made on each call, built the same way SchedulerTests builds it.
            return SchedulerTests.Platform();
        }

        [Fact]
        public void ServiceSlavesAreSavedListedReadAndLogicDeleted()
        {
            string m = Repository.NewMark();
            // Slave a is saved as failed, with an error message.
            Hashtable a = Saved(Platform().Set_Platform_ServiceSlave_Update(Row("ServiceCategory", "DataFlowService", "TaskCategory", m + "A", "HostName", "h2", "ServiceURL", "http://h2/", "IsFailed", 1, "ErrMsg", "down")));
            Hashtable b = Saved(Platform().Set_Platform_ServiceSlave_Update(Row("ServiceCategory", "WeiXinService", "TaskCategory", m + "B", "HostName", "h1", "ServiceURL", "http://h1/")));

            int count;
            // Searching by the mark lists both slaves, and count reports 2.
            Assert.Equal(a["ServiceID"] + "," + b["ServiceID"], Column(Platform().Get_Platform_ServiceSlaveList(null, null, m, 0, 10, out count), "ServiceID"));
            Assert.Equal(2, count);
            // Filtering by service category and task category narrows the list to b alone.
            Assert.Equal(b["ServiceID"], Column(Platform().Get_Platform_ServiceSlaveList("WeiXinService", m + "B", null, 0, 10, out count), "ServiceID"));
            Assert.Equal("down", Platform().Get_Platform_ServiceSlaveItem((string)a["ServiceID"])["ErrMsg"]);

            // A slave that is no longer failed loses its error.
            a = Saved(Platform().Set_Platform_ServiceSlave_Update(Row("ServiceID", a["ServiceID"], "SYS_UpdatedKey", a["SYS_UpdatedKey"], "IsFailed", 0, "ErrMsg", "down")));
            Assert.True(string.IsNullOrEmpty(Platform().Get_Platform_ServiceSlaveItem((string)a["ServiceID"])["ErrMsg"] as string));
            // The stale key makes the update return null.
            Assert.Null(Platform().Set_Platform_ServiceSlave_Update(Row("ServiceID", a["ServiceID"], "SYS_UpdatedKey", "stale", "HostName", "x")));
            Assert.Null(Platform().Get_Platform_ServiceSlaveItem("unknown"));

            AssertLogicDelete(Platform().Set_Platform_ServiceSlave_LogicDelete, a);
            Assert.Equal(b["ServiceID"], Column(Platform().Get_Platform_ServiceSlaveList(null, null, m, 0, 10, out count), "ServiceID"));
        }

        [Fact]
        public void SettingsAreUpdatedAndNoEnteredRegistrationCodePasses()
        {
            Hashtable before = Platform().Get_PlatformConfigure_Item();
            string m = Repository.NewMark();
            // The expiry is one year from today, in the yyyy-MM-dd form that the settings take.
            string expiry = DateTime.Today.AddYears(1).ToString("yyyy-MM-dd");
            // A random base64 value, used as a code that the validation below refuses.
            string code = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            // The generator folder's account and domain are left to the tests that read workbooks as it.
            Hashtable saved = Saved(Platform().Set_PlatformConfigure_Update(Row("PlatformID", before["PlatformID"], "SYS_UpdatedKey", before["SYS_UpdatedKey"],
                "FolderForGeneratorPwd", m, "AuthenticatedCompanyName", "Co " + m, "AuthenticatedExpiredDate", expiry, "AuthenticatedCode", code)));
            try
            {
                Hashtable now = Platform().Get_PlatformConfigure_Item();
                Assert.Equal(m, now["FolderForGeneratorPwd"]);
                Assert.Equal(before["FolderForGenerator"], now["FolderForGenerator"]);
                // The stale key is refused, and a null result comes back.
                Assert.Null(Platform().Set_PlatformConfigure_Update(Row("PlatformID", before["PlatformID"], "SYS_UpdatedKey", "stale", "FolderForGeneratorPwd", "x")));

                // The random code, a code that is not base64, and all nulls each return false
                // without throwing.
                Assert.False(Platform().Authentication_Validation("Co " + m, expiry, code));
                Assert.False(Platform().Authentication_Validation("Co " + m, expiry, "not base64"));
                Assert.False(Platform().Authentication_Validation(null, null, null));
                // With no valid code entered, both the platform provider and clsBasicBizOpr report
                // a limitation of 10.
                Assert.Equal(10, Platform().GetAuthenticatedLimitation());
                Assert.Equal(10, new clsBasicBizOpr(Repository.Admin()).GetAuthenticatedLimitation());
            }
            finally
            {
                // The restore uses the SYS_UpdatedKey from the first update, since that update
                // changed the key. The old key from before would be refused as stale.
                Platform().Set_PlatformConfigure_Update(Row("PlatformID", before["PlatformID"], "SYS_UpdatedKey", saved["SYS_UpdatedKey"],
                    "FolderForGeneratorPwd", before["FolderForGeneratorPwd"], "AuthenticatedCompanyName", before["AuthenticatedCompanyName"],
                    "AuthenticatedExpiredDate", before["AuthenticatedExpiredDate"], "AuthenticatedCode", before["AuthenticatedCode"]));
            }
        }

        [Fact]
        public void SummariesCountTheServiceLogOfTheDays()
        {
            string m = Repository.NewMark();
            clsServiceOpeartionLog log = new clsServiceOpeartionLog(Repository.ConnectionString);
            foreach (string taskID in new[] { m + "1", m + "2" })
            {
                // Two log entries share the mark as their task category and case, and each logs a
                // FetchData of 3 records.
                log.RecordServiceOpeartionLog(new dtLOGServiceOperation(new typLoginUserInfo())
                {
                    mServiceCategory = "DataFlowService", mTaskCategory = m, mExecCaseID = m, mExecTaskID = taskID.Substring(1),
                    mAction = "FetchData", mTaskStatus = "Completed", mImpactedRecords = 3
                });
            }
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // The summary for today through today, and the one with unusable bounds, both include
            // today's rows for this mark.
            foreach (ArrayList days in new[] { Platform().Get_Reporting_TaskSummary(today, today), Platform().Get_Reporting_TaskSummary(null, "no date") })
            {
                Hashtable mine = (Hashtable)Array.Find(days.ToArray(), d => (string)((Hashtable)d)["TaskCategory"] == m);
                // Two invocations were logged above, so InvokedQty is 2.
                Assert.Equal(2, mine["InvokedQty"]);
                Assert.Equal(today, mine["OperationDay"]);
            }
            ArrayList summary = Platform().Get_Reporting_ExecutionSummary(today, null);
            Assert.Equal(today, ((Hashtable)summary[0])["OperationDay"]);
            // The two entries add 6 fetched records, and other tests' entries for today can only
            // raise the total, hence ">=".
            Assert.True((int)((Hashtable)summary[0])["FetchDataVolune"] >= 6);
            // A range with nothing logged gives an empty list from both summaries.
            Assert.Empty(Platform().Get_Reporting_ExecutionSummary("2000-01-01", "2000-01-02"));
            Assert.Empty(Platform().Get_Reporting_TaskSummary("2000-01-01", "2000-01-02"));
        }
    }
}
