/*
 * Runs clsReportProvider against the repository as the admin user. Two reports are saved under a
 * fresh mark and listed by keyword with a count. One is read back with the owner's name and email
 * taken from a saved user, then updated under its SYS_UpdatedKey and logically deleted. Row, Save,
 * Saved, Column and AssertLogicDelete come from PackageTests.
 */
using System.Collections;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// Reports (clsReportProvider).
    /// </summary>
    public class ReportTests
    {
        private static clsReportProvider Reports()
        {
            clsReportProvider provider = new clsReportProvider();
            provider.ResetUserInfo(Repository.Admin());
            return provider;
        }

        [Fact]
        public void ReportsAreSavedListedReadAndLogicDeleted()
        {
            string m = Repository.NewMark();
            string ownerID = Save(new dtCOMMUser(Repository.Admin()), "Name", "Owner " + m, "Email", m + "@example.org");
            Hashtable b = Saved(Reports().Set_Report_Update(Row("ReportNo", "R" + m, "Name", "B", "ReportType", "Excel", "ReportOwnerID", ownerID)));
            Hashtable a = Saved(Reports().Set_Report_Update(Row("ReportNo", "Q" + m, "Name", "A", "ReportType", m)));

            int count;
            // Both reports carry the mark in ReportNo, so a keyword search on m finds two of them
            // and count reports 2.
            Assert.Equal(a["ReportID"] + "," + b["ReportID"], Column(Reports().Get_ReportList(m, 0, 10, out count), "ReportID"));
            Assert.Equal(2, count);
            Assert.Equal(b["ReportID"], Column(Reports().Get_ReportList("R" + m, -1, -1, out count), "ReportID"));
            Hashtable item = Reports().Get_Report_Item((string)b["ReportID"]);
            Assert.Equal("Owner " + m, item["ReportOwnerName"]);
            Assert.Equal(m + "@example.org", item["ReportOwnerEmail"]);
            Assert.Null(Reports().Get_Report_Item("unknown"));

            b = Saved(Reports().Set_Report_Update(Row("ReportID", b["ReportID"], "SYS_UpdatedKey", b["SYS_UpdatedKey"], "Name", "C")));
            Assert.Equal("C", Reports().Get_Report_Item((string)b["ReportID"])["Name"]);
            // A SYS_UpdatedKey that does not match the stored one makes the update return null.
            Assert.Null(Reports().Set_Report_Update(Row("ReportID", b["ReportID"], "SYS_UpdatedKey", "stale", "Name", "D")));

            AssertLogicDelete(Reports().Set_Report_LogicDelete, b);
            // After the logical delete, the same search finds only A.
            Assert.Equal(a["ReportID"], Column(Reports().Get_ReportList(m, 0, 10, out count), "ReportID"));
        }
    }
}
