/*
 * Runs clsPackageProvider against a live repository and checks what it saves and reads back. Each
 * test takes a fresh mark from Repository.NewMark and puts it into names, categories and search
 * text, so its filters find only that test's rows even though the database is shared. Each test
 * first builds a package and its parts with the provider's Set_*_Update methods, and supporting
 * records with dtBaseOpr. It then checks the Get_* lists, items and counts, and ends with the
 * part's logic delete. AssertLogicDelete takes that delete method as a Remover delegate, so every
 * part is checked the same way.
 */
using System;
using System.Collections;
using System.Linq;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// Packages and their parts through clsPackageProvider, as svcPackageProvider calls it.
    /// </summary>
    public class PackageTests
    {
        /// <summary>
        /// This is the shape of each Set_*_LogicDelete used here. It takes the rows to delete,
        /// returns how many it deleted, and gives back an error text through errMsg.
        /// </summary>
        public delegate int Remover(ArrayList rows, out string errMsg);

        /// <summary>
        /// Builds a provider that acts as the given user, or as Repository.Admin() when none is
        /// given. ResetUserInfo has to come before any other call, because lists such as
        /// Get_PackageList depend on who the current user is, as the first test shows.
        /// </summary>
        public static clsPackageProvider Provider(typLoginUserInfo user = null)
        {
            clsPackageProvider provider = new clsPackageProvider();
            provider.ResetUserInfo(user ?? Repository.Admin());
            return provider;
        }

        /// <summary>
        /// Reads the arguments as key, value, key, value, so Row("A", 1, "B", 2) gives {A:1, B:2}.
        /// A repeated key keeps its last value. An odd count throws on the last key, because
        /// pairs[i + 1] is always read.
        /// </summary>
        public static Hashtable Row(params object[] pairs)
        {
            Hashtable row = new Hashtable();
            for (int i = 0; i < pairs.Length; i += 2) { row[pairs[i]] = pairs[i + 1]; }
            return row;
        }

        /// <summary>The key and SYS_UpdatedKey of the row that a save gives first.</summary>
        public static Hashtable Saved(ArrayList result)
        {
            // A null result from a refused or stale update fails here with a clear message instead
            // of throwing on result[0].
            Assert.NotNull(result);
            return (Hashtable)result[0];
        }

        /// <summary>Saves a record as the common-data pages do; gives its key.</summary>
        public static string Save(dtBase record, params object[] pairs)
        {
            // FulfillUserOperate puts the saved rows into ids. The key is read back under the
            // record's own mTableKeyField, so this helper works for any table.
            ArrayList ids = new ArrayList();
            Assert.True(new dtBaseOpr(record, Repository.NewProvider()).FulfillUserOperate(Row(pairs), ids));
            return (string)((Hashtable)ids[0])[record.mTableKeyField];
        }

        public static string NewDatabase(string mark)
        {
            // Creates a data source and then a database under it. Both names carry the mark, so
            // later reads can be matched to this test: DSName is "srv"+mark and DatabaseName is
            // "db"+mark.
            string sourceID = Save(new dtCOMMDataSource(Repository.Admin()), "DataSourceCategory", "MSSqlServer", "SourceName", "srv" + mark);
            return Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", sourceID, "DatabaseName", "db" + mark);
        }

        public static string NewPackage(clsPackageProvider provider, string name, params object[] pairs)
        {
            // PackageNo and PackageName are set after the pairs are read, so they override any
            // values given in pairs.
            Hashtable row = Row(pairs);
            row["PackageNo"] = name;
            row["PackageName"] = name;
            return (string)Saved(provider.Set_Package_Basic_Update(row))["PackageID"];
        }

        public static string Column(ArrayList rows, string column)
        {
            // Joins one column from each row with commas, in list order. An assert on the result
            // therefore checks both which rows came back and their order. A missing value becomes
            // an empty string, because that is what Convert.ToString gives for null.
            return string.Join(",", rows.Cast<Hashtable>().Select(r => Convert.ToString(r[column])));
        }

        /// <summary>A logic delete leaves a row whose key has changed and marks the row itself.</summary>
        internal static void AssertLogicDelete(Remover remove, Hashtable saved)
        {
            string errMsg;
            // The clone is a shallow copy, so giving it a wrong SYS_UpdatedKey leaves saved
            // untouched, and saved is then deleted for real.
            Hashtable stale = (Hashtable)saved.Clone();
            stale["SYS_UpdatedKey"] = "stale";
            // A row whose SYS_UpdatedKey no longer matches is not deleted, so the count is 0.
            Assert.Equal(0, remove(new ArrayList { stale }, out errMsg));
            // A row without an ID is passed over.
            string keyName = saved.Keys.Cast<string>().Single(k => k != "SYS_UpdatedKey");
            // Single only works when the row holds exactly one key besides SYS_UpdatedKey, so
            // callers pass just those two. Of these two rows only saved is deleted, so the count
            // is 1.
            Assert.Equal(1, remove(new ArrayList { Row(keyName, ""), saved }, out errMsg));
            Assert.Equal(string.Empty, errMsg);
            AssertRefused(remove);
        }

        /// <summary>A delete without a list of rows fails with a message.</summary>
        internal static void AssertRefused(Remover remove)
        {
            string errMsg;
            Assert.Equal(0, remove(null, out errMsg));
            Assert.NotEmpty(errMsg);
        }

        [Fact]
        public void PackagesListedByDataRoleThenReadUpdatedAndLogicDeleted()
        {
            string m = Repository.NewMark();
            // Creates an account to sign in as, using the first ten characters of the mark. Its
            // UserID is then read back so the same user can own packages and be listed as a
            // package user.
            string accountID = LoginTests.NewAccount("pk" + m.Substring(0, 10), "pw", 1, null);
            string userID = (string)new dtBaseOpr(new dtSECAccount(Repository.Admin()), Repository.NewProvider()).SearchByIDIntoHashTable(accountID)["UserID"];
            typLoginUserInfo user = new typLoginUserInfo { mAccountID = accountID, mUserID = userID };
            // The records built from here on link the account to a data role, and that role to a
            // database account on databaseID. Through this chain the user's data role reaches the
            // database.
            string databaseID = NewDatabase(m);
            string dbAccountID = Save(new dtCOMMDatabaseAccount(Repository.Admin()), "DatabaseID", databaseID, "AccountCategory", "DatabaseAccount");
            string roleID = Save(new dtSECDataRole(Repository.Admin()), "RoleTitle", "r" + m, "IsEnabled", 1, "IsDeleted", 0);
            Save(new dtSECDataRoleItems(Repository.Admin()), "DataRoleID", roleID, "AccountID", dbAccountID);
            Save(new dtSECAccountRoles(Repository.Admin()), "AccountID", accountID, "DataRoleID", roleID);

            clsPackageProvider admin = Provider();
            // A reaches the user through a linked server on the role's database. B is owned by the
            // user and C lists the user as a package user. D has none of these links.
            string linked = NewPackage(admin, m + "A", "PackageCategory", "c" + m);
            admin.Set_Package_LinkedServer_Update(Row("PackageID", linked, "DBLinkedServerName", "ls", "DatabaseID", databaseID));
            NewPackage(admin, m + "B", "PackageCategory", "c" + m, "PackageOwnerID", userID);
            string used = NewPackage(admin, m + "C");
            admin.Set_Package_User_Update(Row("PackageID", used, "EmployeeID", userID));
            string other = NewPackage(admin, m + "D", "Description", "other");
            admin.Set_Package_Scheduler_Update(Row("PackageID", linked, "ScheduleName", m + "S1", "CronFrequency", "Recurring"));
            admin.Set_Package_Scheduler_Update(Row("PackageID", other, "ScheduleName", m + "S2", "CronFrequency", "Recurring"));

            int count;
            // Acting as the user, the list holds A, B and C but not D, and the search by the
            // upper-cased mark still matches them.
            Assert.Equal(m + "A," + m + "B," + m + "C", Column(Provider(user).Get_PackageList(null, m.ToUpper(), out count), "PackageName"));
            Assert.Equal(3, count);
            // The admin, filtering by category with a blank search, gets only the two packages
            // saved with that category.
            Assert.Equal(m + "A," + m + "B", Column(admin.Get_PackageList("c" + m, " ", out count), "PackageName"));
            Assert.Equal(m + "D", Column(admin.Get_PackageList(null, m + "D", out count), "PackageName"));
            // The user sees only S1, the scheduler on linked package A, and not S2 on D. In the
            // next line the admin sees both.
            Assert.Equal(m + "S1", Column(Provider(user).Get_Activity_SchedulerList("Recurring", m, out count), "ScheduleName"));
            Assert.Equal(2, Provider().Get_Activity_SchedulerList(null, m, out count).Count);

            Hashtable item = admin.Get_Package_Item_Basic(other);
            Assert.Equal("other", item["Description"]);
            Assert.Null(admin.Get_Package_Item_Basic("nope"));
            Assert.Equal(m + "D", admin.Get_Package_BasicInfo(other));
            // Get_Package_BasicInfo gives the package name, or an empty string for an empty or
            // unknown ID.
            Assert.Equal(string.Empty, admin.Get_Package_BasicInfo(""));
            Assert.Equal(string.Empty, admin.Get_Package_BasicInfo("nope"));
            Hashtable saved = Saved(admin.Set_Package_Basic_Update(Row("PackageID", other, "SYS_UpdatedKey", item["SYS_UpdatedKey"], "PackageName", m + "E")));
            // The first update changed the SYS_UpdatedKey, so a second update with the old key
            // returns null and the name stays E.
            Assert.Null(admin.Set_Package_Basic_Update(Row("PackageID", other, "SYS_UpdatedKey", item["SYS_UpdatedKey"], "PackageName", m + "F")));
            Assert.Equal(m + "E", admin.Get_Package_BasicInfo(other));
            AssertLogicDelete(admin.Set_Package_LogicDelete, saved);
            Assert.Empty(admin.Get_PackageList(null, m + "D", out count));
        }

        [Fact]
        public void TaskGroupsAreSavedListedInOrderSharedAndLogicDeleted()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            Hashtable second = Saved(provider.Set_Package_TaskGroup_Update(Row("PackageID", packageID, "TaskGroupName", "G2", "PreferOrder", 2)));
            provider.Set_Package_TaskGroup_Update(Row("PackageID", packageID, "TaskGroupName", "G1", "PreferOrder", 1));
            // G0 has no PreferOrder and is disabled.
            provider.Set_Package_TaskGroup_Update(Row("PackageID", packageID, "TaskGroupName", "G0", "IsEnabled", 0));

            int count;
            // Asking for one row with arguments 1, 1 gives G1, while count still reports all three
            // groups, G0 included.
            Assert.Equal("G1", Column(provider.Get_Package_TaskGroupList(packageID, 1, 1, out count), "TaskGroupName"));
            Assert.Equal(3, count);
            // The shared list leaves out the disabled G0 and orders the rest by PreferOrder.
            Assert.Equal("G1,G2", Column(provider.Get_Shared_Package_TaskGroup(packageID), "TaskGroupName"));
            Assert.Equal("G2", provider.Get_Package_TaskGroupItem((string)second["TaskGroupID"])["TaskGroupName"]);
            Assert.Null(provider.Get_Package_TaskGroupItem(""));
            AssertLogicDelete(provider.Set_Package_TaskGroup_LogicDelete, second);
            Assert.Equal("G1", Column(provider.Get_Shared_Package_TaskGroup(packageID), "TaskGroupName"));
        }

        [Fact]
        public void DBScriptsOfATaskGroupOrThoseOfNoneAreListedByCreateSequence()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            // TaskGroupIDs holds "g1g2" here, while S1 has no groups and S3 has only "g3".
            Hashtable script = Saved(provider.Set_Package_DBScript_Update(Row("PackageID", packageID, "TaskGroupIDs", "g1g2", "ScriptName", "S2", "ScriptContent", "select 1", "CreateSequence", 2)));
            provider.Set_Package_DBScript_Update(Row("PackageID", packageID, "TaskGroupIDs", "", "ScriptName", "S1", "CreateSequence", 1));
            provider.Set_Package_DBScript_Update(Row("PackageID", packageID, "TaskGroupIDs", "g3", "ScriptName", "S3"));

            int count;
            // Filtering by "g2" gives S2, whose group text holds "g2", and also S1, which has no
            // groups. S3 is left out. The two are ordered by CreateSequence.
            Assert.Equal("S1,S2", Column(provider.Get_Package_DBScriptList(packageID, "g2", 0, 10, out count), "ScriptName"));
            Assert.Equal(3, provider.Get_Package_DBScriptList(packageID, null, 0, 10, out count).Count);
            Assert.Equal("select 1", provider.Get_Package_DBScriptItem((string)script["ScriptID"])["ScriptContent"]);
            Assert.Null(provider.Get_Package_DBScriptItem("nope"));
            AssertLogicDelete(provider.Set_Package_DBScript_LogicDelete, script);
            Assert.Equal("S1", Column(provider.Get_Package_DBScriptList(packageID, "g2", 0, 10, out count), "ScriptName"));
        }

        [Fact]
        public void WorkingTablesShowTheirTableAndAreDeletedWithIt()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            string databaseID = NewDatabase(m);
            // The tables are saved as T2 then T1, so the T1,T2 result below shows the list is
            // ordered by table name and not by the order they were saved.
            foreach (string name in new[] { "T2", "T1" })
            {
                string tableID = Save(new dtCOMMDataTable(Repository.Admin()), "DatabaseID", databaseID, "DataTableName", name, "DataTableSchema", "dbo");
                Saved(provider.Set_Package_WorkingTable_Update(Row("PackageID", packageID, "TaskGroupIDs", "g1", "DataTableID", tableID)));
            }

            int count;
            ArrayList rows = provider.Get_Package_WorkingTableList(packageID, "g1", 0, 10, out count);
            Assert.Equal("T1,T2", Column(rows, "DataTableName"));
            Assert.Empty(provider.Get_Package_WorkingTableList(packageID, "g2", 0, 10, out count));
            Hashtable item = provider.Get_Package_WorkingTableItem((string)((Hashtable)rows[0])["WorkingTableID"]);
            // The item carries the name of the database that its table belongs to.
            Assert.Equal("db" + m, item["DatabaseName"]);
            Assert.Null(provider.Get_Package_WorkingTableItem("nope"));
            // The delete here is keyed by DataTableID rather than WorkingTableID, so the row
            // passed in is built from that key.
            AssertLogicDelete(provider.Set_Package_WorkingTable_LogicDelete, Row("DataTableID", item["DataTableID"], "SYS_UpdatedKey", item["SYS_UpdatedKey"]));
            Assert.Equal("T2", Column(provider.Get_Package_WorkingTableList(packageID, null, 0, 10, out count), "DataTableName"));
        }

        [Fact]
        public void LinkedServersAreListedWhileTheirDatabaseIsInUse()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            string databaseID = NewDatabase(m);
            // This database is disabled and points at a data source ID that has no record.
            string disabledDB = Save(new dtCOMMDatabase(Repository.Admin()), "DataSourceID", "none", "DatabaseName", "x", "IsEnabled", 0);
            Hashtable server = Saved(provider.Set_Package_LinkedServer_Update(Row("PackageID", packageID, "DBLinkedServerName", "L1", "DatabaseID", databaseID)));
            provider.Set_Package_LinkedServer_Update(Row("PackageID", packageID, "DBLinkedServerName", "L2", "DatabaseID", disabledDB));

            int count;
            // Only L1 is listed, because L2's database is disabled. Neither server was saved with
            // task groups, yet the "g1" filter still returns L1.
            Assert.Equal("L1", Column(provider.Get_Package_LinkedServerList(packageID, "g1", 0, 10, out count), "DBLinkedServerName"));
            Hashtable item = provider.Get_Package_LinkedServerItem((string)server["LinkedServerID"]);
            // The item carries the name of the data source behind its database.
            Assert.Equal("srv" + m, item["DSName"]);
            Assert.Null(provider.Get_Package_LinkedServerItem("nope"));
            AssertLogicDelete(provider.Set_Package_LinkedServer_LogicDelete, server);
            Assert.Empty(provider.Get_Package_LinkedServerList(packageID, null, 0, 10, out count));
        }

        [Fact]
        public void ParametersAreListedForSelectAndEditedWithTheirDatabase()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            string databaseID = NewDatabase(m);
            Hashtable first = Saved(provider.Set_Package_ParameterSet_Update(Row("PackageID", packageID, "ParamName", "Day", "ParamValue", "1", "IsBizDate", 1)));
            Hashtable second = Saved(provider.Set_Package_ParameterSet_Update(Row("PackageID", packageID, "ParamName", "Src", "IsDatabase", 1, "DatabaseID", databaseID)));
            provider.Set_Package_ParameterSet_Update(Row("PackageID", packageID, "ParamName", "Off", "IsEnabled", 0));

            // The select list holds only enabled parameters, as id/text pairs in the order Day
            // then Src. The disabled Off is left out, and an unknown package gives "[]".
            Assert.Equal(string.Format("[{{id:\"{0}\", text:\"Day\"}},{{id:\"{1}\", text:\"Src\"}}]", first["ParameterID"], second["ParameterID"]),
                provider.Get_Package_ParameterListForSelect(packageID));
            Assert.Equal("[]", provider.Get_Package_ParameterListForSelect("nope"));
            int count;
            // The full list does include the disabled Off, ordered by name.
            Assert.Equal("Day,Off,Src", Column(provider.Get_Package_ParameterSetList(packageID, "g1", 0, 10, out count), "ParamName"));
            Assert.Equal("db" + m, provider.Get_Package_ParameterSetItem((string)second["ParameterID"])["DatabaseName"]);
            Assert.Null(provider.Get_Package_ParameterSetItem("nope"));
            AssertLogicDelete(provider.Set_Package_ParameterSet_LogicDelete, first);
            Assert.Equal(2, provider.Get_Package_ParameterSetList(packageID, null, 0, 10, out count).Count);
        }

        [Fact]
        public void SchedulersKeepTheirDatesAndTimesOfDayAndTheCurrentUserAsOwner()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            string groupID = (string)Saved(provider.Set_Package_TaskGroup_Update(Row("PackageID", packageID, "TaskGroupName", "G")))["TaskGroupID"];
            // The first scheduler is given a start date, a time of day, and a publish point that
            // is a full date-time.
            Hashtable saved = Saved(provider.Set_Package_Scheduler_Update(Row("PackageID", packageID, "TaskGroupID", groupID, "ScheduleName", "Daily",
                "CronStartDate", "2024-03-05", "CronTimePoint", "07:05:00", "PublishTimePoint", "2024-01-01 08:30:00")));
            // The second scheduler has no TaskGroupID.
            provider.Set_Package_Scheduler_Update(Row("PackageID", packageID, "ScheduleName", "Any", "ScheduleOwnerID", "someone"));

            int count;
            ArrayList rows = provider.Get_Package_SchedulerList(packageID, groupID, 0, 10, out count);
            // The list for the group also holds "Any", which has no group, ordered by name.
            Assert.Equal("Any,Daily", Column(rows, "ScheduleName"));
            Hashtable row = (Hashtable)rows[1];
            // PublishTimePoint was saved as a date-time but comes back as its time of day only.
            // TaskGroupName is filled in from the scheduler's group.
            Assert.Equal(new object[] { "2024-03-05", "07:05:00", "08:30:00", "G" }, new[] { row["CronStartDate"], row["CronTimePoint"], row["PublishTimePoint"], row["TaskGroupName"] });
            Hashtable item = provider.Get_Package_SchedulerItem((string)saved["ScheduleID"]);
            // The unset end date reads back as an empty string. The owner is the admin the
            // provider acts as, since none was given for this scheduler.
            Assert.Equal(new object[] { "2024-03-05", "", "07:05:00", Repository.Admin().mUserID }, new[] { item["CronStartDate"], item["CronEndDate"], item["CronTimePoint"], item["ScheduleOwnerID"] });
            Assert.Null(provider.Get_Package_SchedulerItem("nope"));
            AssertLogicDelete(provider.Set_Package_Scheduler_LogicDelete, saved);
            Assert.Equal("Any", Column(provider.Get_Package_SchedulerList(packageID, null, 0, 10, out count), "ScheduleName"));
        }

        [Fact]
        public void PackageUsersAreListedByNameWhileTheirEmployeeIsEnabled()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            // Three employees are saved, and only Cy is disabled.
            string[] ids = new[] { "Bo", "Al", "Cy" }.Select(name => Save(new dtCOMMUser(Repository.Admin()), "Name", name + m, "IsEnabled", name == "Cy" ? 0 : 1)).ToArray();
            Hashtable saved = Saved(provider.Set_Package_User_Update(Row("PackageID", packageID, "EmployeeID", ids[0], "IsPkgOwner", 1)));
            provider.Set_Package_User_Update(Row("PackageID", packageID, "EmployeeID", ids[1], "TaskGroupIDs", "g1"));
            provider.Set_Package_User_Update(Row("PackageID", packageID, "EmployeeID", ids[2]));

            int count;
            // Filtering by "g1" gives Al, who is in g1, and also Bo, who was saved with no groups.
            // Cy is left out as disabled. Names come back in order.
            Assert.Equal("Al" + m + ",Bo" + m, Column(provider.Get_Package_UserList(packageID, "g1", 0, 10, out count), "EmployeeName"));
            // IsPkgOwner reads back as the number 1.
            Assert.Equal(1, provider.Get_Package_UserItem((string)saved["PackageUserID"])["IsPkgOwner"]);
            Assert.Null(provider.Get_Package_UserItem("nope"));
            AssertLogicDelete(provider.Set_Package_User_LogicDelete, saved);
            Assert.Equal("Al" + m, Column(provider.Get_Package_UserList(packageID, null, 0, 10, out count), "EmployeeName"));
        }
    }
}
