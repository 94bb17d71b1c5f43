/*
 * Exercises the master-data side of clsCommProvider against the repository database: pick-list
 * strings built from enumerations, departments and users, key values, announcements, approver
 * groups with their members, and the shared report and date-parameter look-ups. Each test saves
 * its rows with the provider's Set_*_Update calls and takes the saved row out of the result with
 * Row. Every name carries a fresh Repository.NewMark, so list checks can filter out rows left by
 * other tests. Lists are read back through Values. Most tests finish by logic-deleting their rows,
 * after which those rows drop out of the same lists.
 */
using System.Collections;
using System.Linq;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Comm;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.CommDataTests;

namespace BISuit.Tests
{
    /// <summary>
    /// svcCommProvider's pick lists, users, departments, key values, announcements, approver
    /// groups and shared look-ups through clsCommProvider, as the page calls them.
    /// </summary>
    public class CommMasterDataTests
    {
        /// <summary>
        /// Wraps saved rows in an ArrayList, the shape the LogicDelete and Delete calls take as
        /// their rows to remove.
        /// </summary>
        private static ArrayList Keys(params Hashtable[] rows) { return new ArrayList(rows); }

        [Fact]
        public void PickListsNameTheEnumMembers()
        {
            clsCommProvider comm = Comm(null);
            // Id and text are quoted JSON strings, and both equal the enumeration member's name.
            Assert.Contains("{\"id\":\"PostgreSQL\",\"text\":\"PostgreSQL\"}", comm.Get_DataSourceCategoryList());
            Assert.Contains("\"B_ReadOnly\"", comm.Get_DataAccessLevelList());
            Assert.Contains("\"Male\"", comm.Get_SexList());
            // The task category list depends on the service category passed in; an unrecognised
            // one gives an empty string, not an empty array.
            Assert.Contains("\"FetchDB\"", comm.Get_TaskCategoryList("dataflowservice"));
            Assert.Contains("\"Token_Get\"", comm.Get_TaskCategoryList("WeiXinService"));
            Assert.Equal(string.Empty, comm.Get_TaskCategoryList("unknown"));
            // This list is written with unquoted keys, unlike the others, so it is compared whole.
            Assert.Equal("[{id:\"Ignore\", text:\"Ignore\"},{id:\"Failed\", text:\"Failed\"}]", comm.Get_PreConditionFailureDirectionList());
            // Each remaining list is only checked for opening as a JSON array of id/text objects.
            foreach (string list in new[] { comm.Get_DBScriptCategoryList(), comm.Get_AccountCategoryList(), comm.Get_LocationList(),
                comm.Get_EmployeeStatusList(), comm.Get_KeyValuesCategoryList(), comm.Get_ParamServeObjCategoryList(), comm.Get_ParamCategoryList(),
                comm.Get_FrequencyList(), comm.Get_ServiceCategoryList(), comm.Get_ServiceMethodCategoryList(), comm.Get_TaskStatusCategoryList(), comm.Get_LogicTypeList() })
            {
                Assert.StartsWith("[{\"id\":", list);
            }
        }

        [Fact]
        public void UsersAndDepartmentsAreSavedListedReadAndLogicDeleted()
        {
            clsCommProvider comm = Comm(null);
            // The mark makes this run's names unique; msg receives the reason text from each logic
            // delete.
            string mark = Repository.NewMark(), msg;
            // Top is saved first so that its generated DepartmentID can be Sub's parent.
            Hashtable top = Row(comm.Set_Department_Update(new Hashtable { { "Name", "Top" + mark }, { "PreferOrder", 1 } }));
            string topID = (string)top["DepartmentID"];
            Hashtable sub = Row(comm.Set_Department_Update(new Hashtable { { "Name", "Sub" + mark }, { "ParentDepartmentID", topID } }));
            int count;
            // Filtering on the mark leaves this test's two departments, expected with Top ahead of
            // Sub.
            ArrayList depts = comm.Get_DepartmentList(-1, -1, out count);
            Assert.Equal(new[] { "Top" + mark, "Sub" + mark }, Values(depts, "Name").Where(n => n.EndsWith(mark)));
            // The structure path is the ancestors' IDs joined with no separator, root first: Sub's
            // path is Top's ID followed by its own.
            Assert.Equal(topID + sub["DepartmentID"], comm.Get_Department_Item((string)sub["DepartmentID"])["DepartmentStructurePath"]);
            // An unknown ID gives null rather than an empty row.
            Assert.Null(comm.Get_Department_Item("unknown"));

            // Ann gets a birthday with a time part and an e-mail; Bob gets neither.
            Hashtable ann = Row(comm.Set_User_Update(new Hashtable { { "Name", "Ann" + mark }, { "Email", "ann" + mark + "@example.com" }, { "EmployeeNo", "E1" },
                { "Sex", "Female" }, { "BirthDay", "1990-02-03 10:00:00" }, { "DepartmentID", topID } }));
            Hashtable bob = Row(comm.Set_User_Update(new Hashtable { { "Name", "Bob" + mark }, { "EmployeeNo", "E2" }, { "DepartmentID", sub["DepartmentID"] } }));
            // With the mark as search text the list holds only Ann and Bob, Ann first.
            Assert.Equal(new[] { "Ann" + mark, "Bob" + mark }, Values(comm.Get_UserList(mark, null, 0, 10, out count), "Name"));
            // DepartmentName matches part of the name ('Sub' in 'Sub' + mark), an ArrayList
            // EmployeeNo matches any of its values, and the unknown key does not make the query
            // fail.
            Hashtable filters = new Hashtable { { "DepartmentName", "Sub" }, { "EmployeeNo", new ArrayList { "E2", "E3" } }, { "Unknown", "x" } };
            Assert.Equal(new[] { "Bob" + mark }, Values(comm.Get_UserList(mark, filters, 0, 10, out count), "Name"));
            Hashtable item = comm.Get_User_Item((string)ann["UserID"]);
            // The item gives BirthDay as a date without its time, an empty string for the unset
            // OnboardDate, and the department's name joined in.
            Assert.Equal(new[] { "1990-02-03", "", "Top" + mark }, new[] { item["BirthDay"], item["OnboardDate"], item["DepartmentName"] });
            // Looked up by Bob's UserID, the shared employee list returns just that employee.
            Assert.Equal(new[] { "Bob" + mark }, Values(comm.Get_Shared_EmployeeList((string)bob["UserID"], -1, -1, out count), "Name"));

            // The return value is the count of rows deleted, and the deleted user then leaves the
            // list.
            Assert.Equal(1, comm.Set_User_LogicDelete(Keys(ann), out msg));
            Assert.Equal(new[] { "Bob" + mark }, Values(comm.Get_UserList(mark, null, 0, 10, out count), "Name"));
            // A department with a department under it stays.
            Assert.Equal(0, comm.Set_Department_LogicDelete(Keys(top), out msg));
            // The refusal comes back as text in msg, with a count of 0.
            Assert.Equal("子目录不为空.", msg);
            // Deleting the child first frees the parent, so the same call on Top then succeeds.
            Assert.Equal(1, comm.Set_Department_LogicDelete(Keys(sub), out msg));
            Assert.Equal(1, comm.Set_Department_LogicDelete(Keys(top), out msg));
            Assert.DoesNotContain("Top" + mark, Values(comm.Get_DepartmentList(-1, -1, out count), "Name"));
        }

        [Fact]
        public void KeyValuesAreSavedListedReadAndLogicDeleted()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), msg;
            ArrayList rows = new ArrayList();
            // One enabled row in each of four categories, each feeding one of the shared lists
            // below.
            foreach (string category in new[] { "PackageCategory", "BusinessRegion", "SpecialRoleForDept", "EmployeeCategory" })
                rows.Add(Row(comm.Set_KeyValues_Update(new Hashtable { { "Category", category }, { "ItemValue", category + mark }, { "IsEnabled", 1 } })));
            int count;
            // A null category lists every category, and the mark as search text narrows the result
            // to the four rows.
            Assert.Equal(4, comm.Get_KeyValuesList(null, mark, 0, 10, out count).Count);
            Assert.Equal(new[] { "BusinessRegion" + mark }, Values(comm.Get_KeyValuesList("BusinessRegion", mark, 0, 10, out count), "ItemValue"));
            // Row(rows) is the first saved row, the PackageCategory one.
            Assert.Equal("PackageCategory", comm.Get_KeyValues_Item((string)Row(rows)["KeyValueID"])["Category"]);
            Assert.Null(comm.Get_KeyValues_Item("unknown"));
            // The special list is a script-style array with unquoted keys and single-quoted
            // values, with id and text both the item value.
            Assert.Contains("{id:'PackageCategory" + mark + "',text:'PackageCategory" + mark + "'}", comm.Get_KeyValues_SpecialList(enuKeyValuesCategory.PackageCategory));
            // Each shared list serves one category, so each one finds the row saved under it.
            Assert.Contains("BusinessRegion" + mark, Values(comm.Get_Shared_BusinessRegionList(), "ItemValue"));
            Assert.Contains("SpecialRoleForDept" + mark, Values(comm.Get_Shared_DeptSpecialRoleList(), "ItemValue"));
            Assert.Contains("EmployeeCategory" + mark, Values(comm.Get_Shared_EmployeeCategory(), "ItemValue"));

            // All four are removed in one call; removed rows leave both the searched and the
            // shared lists.
            Assert.Equal(4, comm.Set_KeyValues_LogicDelete(rows, out msg));
            Assert.Empty(comm.Get_KeyValuesList(null, mark, 0, 10, out count));
            Assert.DoesNotContain("BusinessRegion" + mark, Values(comm.Get_Shared_BusinessRegionList(), "ItemValue"));
        }

        [Fact]
        public void AnnouncementsAreListedAsMessagesUntilTheUserHasReadThem()
        {
            // The reader gets a fresh user ID, so no announcement has been checked by it yet.
            clsCommProvider comm = Comm(null), reader = Comm(new typLoginUserInfo { mUserID = Repository.NewMark() });
            string mark = Repository.NewMark(), msg;
            // Other tests' announcements may also be unread, so the count is taken as a baseline
            // instead of expecting zero.
            int unread = reader.Get_AnnouncementMessageList(true).Count;
            Hashtable now = Row(comm.Set_Announcement_Update(new Hashtable { { "Title", "Now" + mark }, { "Content", "c" }, { "StartDate", "2000-01-01" }, { "IsEnabled", 1 } }));
            // Now started in the past and Later starts far in the future.
            Hashtable later = Row(comm.Set_Announcement_Update(new Hashtable { { "Title", "Later" + mark }, { "StartDate", "2999-01-01" }, { "IsEnabled", 1 } }));
            int count;
            // The plain list shows both whatever their start date; sorting keeps the check
            // independent of list order.
            Assert.Equal(new[] { "Later" + mark, "Now" + mark }, Values(comm.Get_AnnouncementList(-1, -1, out count), "Title").Where(t => t.EndsWith(mark)).OrderBy(t => t));
            Assert.Equal("c", comm.Get_Announcement_Item((string)now["AnnounceID"])["Content"]);
            // An empty ID gives null.
            Assert.Null(comm.Get_Announcement_Item(""));

            // Only Now is added to the unread messages, because Later hasn't started.
            Assert.Equal(unread + 1, reader.Get_AnnouncementMessageList(true).Count);
            // Checking the announcement as the reader removes it from that reader's unread list.
            reader.Set_AnnouncementChecked((string)now["AnnounceID"]);
            Assert.Equal(unread, reader.Get_AnnouncementMessageList(true).Count);
            // With false, read announcements are included, and Now comes back with IsChecked set
            // to 1.
            Hashtable message = reader.Get_AnnouncementMessageList(false).Cast<Hashtable>().Single(m => m["AnnounceID"].Equals(now["AnnounceID"]));
            Assert.Equal(1, message["IsChecked"]);

            Assert.Equal(2, comm.Set_Announcement_LogicDelete(Keys(now, later), out msg));
            // Once deleted, the announcement is no longer a message even in the full list.
            Assert.DoesNotContain("Now" + mark, Values(reader.Get_AnnouncementMessageList(false), "Title"));
        }

        [Fact]
        public void ApproverGroupsAndTheirMembersAreSavedListedAndDeleted()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), msg;
            Hashtable a = Row(comm.Set_ApproverGroup_Update(new Hashtable { { "ApproverGroupName", "A" + mark }, { "GroupType", "Finance" }, { "IsEnabled", 1 } }));
            // B is disabled, which tells the shared list (enabled groups only) apart from the
            // plain list.
            Hashtable b = Row(comm.Set_ApproverGroup_Update(new Hashtable { { "ApproverGroupName", "B" + mark }, { "GroupType", "Finance" }, { "IsEnabled", 0 } }));
            string groupID = (string)a["ApproverGroupID"];
            int count;
            Assert.Equal(new[] { "A" + mark, "B" + mark }, Values(comm.Get_ApproverGroupList(mark, 0, 10, out count), "ApproverGroupName"));
            Assert.Equal(new[] { "A" + mark }, Values(comm.Get_Shared_ApproverGroupList(mark, -1, -1, out count), "ApproverGroupName"));
            // The shared list also matches on the group ID itself.
            Assert.Single(comm.Get_Shared_ApproverGroupList(groupID, 0, 10, out count));
            Assert.Equal("Finance", comm.Get_ApproverGroup_Item(groupID)["GroupType"]);
            Assert.Null(comm.Get_ApproverGroup_Item("unknown"));

            foreach (string name in new[] { "Zed", "Amy" })
            {
                // A user saved with only a name is enough to become a group member.
                string userID = (string)Row(comm.Set_User_Update(new Hashtable { { "Name", name + mark } }))["UserID"];
                // The first add returns the new member row; adding the same user again returns
                // nothing, so no duplicate member is made.
                Assert.Single(comm.Set_ApproverGroupItem_Update(userID, groupID));
                Assert.Empty(comm.Set_ApproverGroupItem_Update(userID, groupID));
            }
            ArrayList members = comm.Get_ApproverGroupItem_List(groupID);
            // Members are listed by employee name, so Amy comes before Zed although she was added
            // second.
            Assert.Equal(new[] { "Amy" + mark, "Zed" + mark }, Values(members, "EmployeeName"));
            // Row(members) is Amy's row, the first one listed.
            Assert.Equal(1, comm.Set_ApproverGroupItem_Delete(Keys(Row(members)), out msg));
            Assert.Equal(new[] { "Zed" + mark }, Values(comm.Get_ApproverGroupItem_List(groupID), "EmployeeName"));
            // An item that is not a row deletes nothing and leaves a non-empty message instead of
            // throwing.
            Assert.Equal(0, comm.Set_ApproverGroupItem_Delete(new ArrayList { "not a row" }, out msg));
            Assert.NotEqual(string.Empty, msg);

            // Groups are logic-deleted whether enabled or not, and both leave the list.
            Assert.Equal(2, comm.Set_ApproverGroup_LogicDelete(Keys(a, b), out msg));
            Assert.Empty(comm.Get_ApproverGroupList(mark, 0, 10, out count));
        }

        [Fact]
        public void ReportsAndDateParametersAreLookedUp()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark();
            // Reports and date parameters are written straight through dtBaseOpr with admin rights
            // and a new provider, not through clsCommProvider.
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            ArrayList ids = new ArrayList();
            // FulfillUserOperate collects the new key into ids, which the ID look-up below reads.
            new dtBaseOpr(new dtRPTReport(Repository.Admin()), provider).FulfillUserOperate(new Hashtable { { "Name", "Sales" + mark }, { "ReportNo", "R" + mark }, { "IsEnabled", 1 } }, ids);
            // Old is disabled and has no ReportNo, and the shared report list leaves it out.
            new dtBaseOpr(new dtRPTReport(Repository.Admin()), provider).FulfillUserOperate(new Hashtable { { "Name", "Old" + mark }, { "IsEnabled", 0 } }, ids);
            // One parameter in the CstDate category and one in Other.
            foreach (string[] param in new[] { new[] { "CstDate", "MonthEnd" }, new[] { "Other", "Other" } })
                new dtBaseOpr(new dtPLTCustomizedDateParameterSet(Repository.Admin()), provider).FulfillUserOperate(
                    new Hashtable { { "ParamCategory", param[0] }, { "ParamName", param[1] + mark }, { "IsEnabled", 1 } }, null);
            int count;
            Assert.Equal(new[] { "Sales" + mark }, Values(comm.Get_Shared_ReportList(mark, 0, 10, out count), "Name"));
            // Looked up by its ReportID, the report comes back alone.
            Assert.Single(comm.Get_Shared_ReportList((string)Row(ids)["ReportID"], -1, -1, out count));
            // A category of one space gives only the CstDate parameter; naming Other gives only
            // Other's.
            Assert.Equal(new[] { "MonthEnd" + mark }, Values(comm.Get_Shared_CustBizDateParameterList(mark, " ", 0, 10, out count), "ParamName"));
            Assert.Equal(new[] { "Other" + mark }, Values(comm.Get_Shared_CustBizDateParameterList(mark, "Other", 0, 10, out count), "ParamName"));
        }
    }
}
