/*
 * Tests the portal's provider for data sources, databases, accounts and tables against the shared
 * repository database. Each test takes a fresh mark from Repository.NewMark, puts it into names
 * and filters, and checks listings through that mark, so rows left by other tests or runs stay out
 * of its counts. The helpers build a provider for a user, save a data source, database and account
 * chain through the provider's update calls, and write the rows it has no method for with raw SQL.
 * Most tests end by logic-deleting what they made and checking it is gone from the listings.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Linq;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using PrilaNor.BISuit.Utilities.Database;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// svcCommProvider's jobs on data sources, databases, their accounts and table definitions
    /// through clsCommProvider, as the page calls them; the table structure is read from the
    /// repository itself, as a PostgreSQL database and as MS SQL through the stand-in.
    /// </summary>
    public class CommDataTests
    {
        /// <summary>
        /// Gives a new provider on each call, with Repository.Admin() when user is null, so a test
        /// can hold an admin provider and a provider for another user side by side.
        /// </summary>
        public static clsCommProvider Comm(typLoginUserInfo user)
        {
            clsCommProvider provider = new clsCommProvider();
            provider.ResetUserInfo(user ?? Repository.Admin());
            return provider;
        }

        /// <summary>
        /// The update methods return a list whose first row is the saved record, with its generated
        /// ID and SYS_UpdatedKey; later updates and deletes in the tests pass those values back.
        /// </summary>
        public static Hashtable Row(ArrayList list) { return (Hashtable)list[0]; }

        /// <summary>
        /// Reads one column from every row as a string, in the order the method returned them, so
        /// the assertions also check ordering; Convert.ToString turns a null into an empty string.
        /// </summary>
        public static string[] Values(ArrayList list, string column)
        {
            return list.Cast<Hashtable>().Select(h => Convert.ToString(h[column])).ToArray();
        }

        public static void Exec(string sql, params object[] values)
        {
            SqlCommand cmd = new SqlCommand(sql);
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            Repository.NewProvider().ExecuteNonQuery(cmd);
        }

        /// <summary>A data source, a database of it and an account of that; gives the three saved rows.</summary>
        public static Hashtable[] NewDatabase(string category, string server, int port, string database, string account, string password, string level)
        {
            // The three saves must run in this order, because the database needs the DataSourceID
            // of the saved source and the account needs the DatabaseID of the saved database. The
            // alias takes a new mark on each call, so two sources made in one test never share it.
            clsCommProvider comm = Comm(null);
            Hashtable ds = Row(comm.Set_DataSource_Update(new Hashtable { { "DataSourceCategory", category }, { "SourceName", server },
                { "ServicePort", port }, { "Alias", "A" + Repository.NewMark() }, { "IsEnabled", 1 } }));
            Hashtable db = Row(comm.Set_DataBase_Update(new Hashtable { { "DataSourceID", ds["DataSourceID"] }, { "DatabaseName", database }, { "IsEnabled", 1 } }));
            Hashtable acc = Row(comm.Set_DataBaseAccount_Update(new Hashtable { { "DatabaseID", db["DatabaseID"] }, { "AccountCategory", "DatabaseAccount" },
                { "DataAccessLevel", level }, { "Account", account }, { "Password", password }, { "ExpireDate", "2099-12-31" }, { "IsEnabled", 1 } }));
            // Tests index the result as 0 for the source, 1 for the database and 2 for the
            // account.
            return new[] { ds, db, acc };
        }

        /// <summary>The repository's database as a PostgreSQL data source and through the stand-in as MS SQL.</summary>
        public static Hashtable[] RepositoryAsPostgreSQL()
        {
            // The PostgreSQL port comes from REPO_PG_PORT, or 55432 when it is unset; int.Parse
            // throws if it is set to something that is not a number.
            int port = int.Parse(Environment.GetEnvironmentVariable("REPO_PG_PORT") ?? "55432");
            return NewDatabase("PostgreSQL", "127.0.0.1", port, "BISuit", "postgres", "", "D_SuperAccount");
        }

        public static Hashtable[] RepositoryAsMSSql()
        {
            // The server, database, user and password are taken from the repository's SQL Server
            // connection string. The port is 0, as in the other MS SQL sources the tests create.
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(Repository.ConnectionString);
            return NewDatabase("MSSqlServer", cs.DataSource, 0, cs.InitialCatalog, cs.UserID, cs.Password, "C_ReadAndWrite");
        }

        [Fact]
        public void DataSourcesAndDatabasesAreSavedListedReadAndLogicDeleted()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), msg;
            Hashtable[] pg = NewDatabase("PostgreSQL", "pg" + mark, 5432, "db" + mark, "u", "p", "B_ReadOnly");
            Hashtable[] my = NewDatabase("MySQL", "my" + mark, 0, "db" + mark, "u", "p", "B_ReadOnly");
            int count;
            // Both sources carry the mark, so the unfiltered listing gives 2. The category filter
            // narrows it to the PostgreSQL one, even with -1 paging arguments.
            Assert.Equal(2, comm.Get_DataSourceList(null, mark, 0, 10, out count).Count);
            Assert.Equal(new[] { "pg" + mark }, Values(comm.Get_DataSourceList("PostgreSQL", mark, -1, -1, out count), "SourceName"));
            Assert.Equal(5432, comm.Get_DataSource_Item((string)pg[0]["DataSourceID"])["ServicePort"]);
            // An unknown ID gives null, not an empty Hashtable.
            Assert.Null(comm.Get_DataSource_Item("unknown"));

            Assert.Equal(2, comm.Get_DataBaseList(null, new[] { "", mark }, null, 0, 10, out count).Count);
            // The filter table combines a DSName prefix, a list of categories and a key that is
            // not a column. The result still holds the MySQL database, so the unknown key does not
            // make the listing fail.
            Hashtable filters = new Hashtable { { "DSName", "my" }, { "DataSourceCategory", new ArrayList { "MySQL", "Oracle" } }, { "NoColumn", "x" } };
            Assert.Equal(new[] { "my" + mark }, Values(comm.Get_DataBaseList(null, new[] { mark }, filters, 0, 10, out count), "DSName"));
            Assert.Equal(new[] { "my" + mark }, Values(comm.Get_DataBaseList("MySQL", new[] { mark }, null, 0, 10, out count), "DSName"));
            Assert.Equal("MySQL", comm.Get_DataBase_DsCategory((string)my[1]["DatabaseID"]));
            Assert.Equal("db" + mark, comm.Get_DataBase_Item((string)pg[1]["DatabaseID"])["DatabaseName"]);
            Assert.Null(comm.Get_DataBase_Item(""));

            // A stale SYS_UpdatedKey deletes nothing.
            Assert.Equal(0, comm.Set_DataBase_LogicDelete(new ArrayList { new Hashtable { { "DatabaseID", my[1]["DatabaseID"] }, { "SYS_UpdatedKey", "old" } } }, out msg));
            // The saved row carries its current key, so it is deleted. The empty Hashtable beside
            // it adds nothing to the count of 1.
            Assert.Equal(1, comm.Set_DataBase_LogicDelete(new ArrayList { my[1], new Hashtable() }, out msg));
            Assert.Equal(new[] { "pg" + mark }, Values(comm.Get_DataBaseList(null, new[] { mark }, null, 0, 10, out count), "DSName"));
            // Only the sources are deleted here, yet the next check finds no databases either, so
            // a database whose source is logic-deleted drops out of the database list.
            Assert.Equal(2, comm.Set_DataSource_LogicDelete(new ArrayList { pg[0], my[0] }, out msg));
            Assert.Empty(comm.Get_DataSourceList(null, mark, 0, 10, out count));
            Assert.Empty(comm.Get_DataBaseList(null, new[] { mark }, null, 0, 10, out count));
            // msg holds the message of the last delete, which is empty when it succeeds.
            Assert.Equal(string.Empty, msg);
        }

        [Fact]
        public void AccountsAreSavedListedReadAndLogicDeleted()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), msg;
            Hashtable[] a = NewDatabase("PostgreSQL", "pg" + mark, 0, "db" + mark, "reader" + mark, "p", "B_ReadOnly");
            Hashtable b = Row(comm.Set_DataBaseAccount_Update(new Hashtable { { "DatabaseID", a[1]["DatabaseID"] }, { "AccountCategory", "DatabaseAccount" },
                { "DataAccessLevel", "D_SuperAccount" }, { "Account", "owner" + mark }, { "IsEnabled", 1 } }));
            int count;
            // The accounts come back sorted by name, so "owner" comes before "reader" even though
            // "reader" was saved first.
            Assert.Equal(new[] { "owner" + mark, "reader" + mark }, Values(comm.Get_DataBaseAccountList("PostgreSQL", "db" + mark, null, 0, 10, out count), "Account"));
            Assert.Equal(new[] { "reader" + mark }, Values(comm.Get_DataBaseAccountList(null, null, "reader" + mark, 0, 10, out count), "Account"));
            // The database ID is wrapped in CR/LF and a tab, and both accounts are still found, so
            // the look-up ignores surrounding whitespace in the key.
            Assert.Equal(2, comm.Get_Shared_DataBaseAccountList("PostgreSQL", "\r\n" + a[1]["DatabaseID"] + "\t", -1, -1, out count).Count);
            Hashtable item = comm.Get_DataBaseAccount_Item((string)a[2]["DatabaseAccountID"]);
            // ExpireDate comes back as the same yyyy-MM-dd text it was saved with, and the item
            // carries the source name as DSName.
            Assert.Equal("2099-12-31", item["ExpireDate"]);
            Assert.Equal("pg" + mark, item["DSName"]);

            Assert.Equal(1, comm.Set_DataBaseAccount_LogicDelete(new ArrayList { b }, out msg));
            // After the owner account is deleted, the shared look-up by database name finds only
            // the reader.
            Assert.Equal(new[] { "reader" + mark }, Values(comm.Get_Shared_DataBaseAccountList(null, "db" + mark, 0, 10, out count), "Account"));
            // A disabled database hides its accounts from the account list, not from the look-up.
            comm.Set_DataBase_Update(new Hashtable { { "DatabaseID", a[1]["DatabaseID"] }, { "SYS_UpdatedKey", a[1]["SYS_UpdatedKey"] }, { "IsEnabled", 0 } });
            Assert.Empty(comm.Get_DataBaseAccountList(null, "db" + mark, null, 0, 10, out count));
            Assert.Single(comm.Get_Shared_DataBaseAccountList(null, "db" + mark, 0, 10, out count));
        }

        [Fact]
        public void TablesAndFieldsAreSavedListedReadAndLogicDeleted()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), msg;
            Hashtable[] db = NewDatabase("MSSqlServer", "ms" + mark, 0, "db" + mark, "u", "p", "B_ReadOnly");
            ArrayList fields = new ArrayList
            {
                new Hashtable { { "FieldName", "b" }, { "FieldDBType", "INT" }, { "FieldOrdinal", 2 }, { "IsEnabled", 1 } },
                new Hashtable { { "FieldName", "a" }, { "FieldDBType", "NVARCHAR" }, { "FieldLength", 50 }, { "FieldOrdinal", 1 }, { "IsEnabled", 1 } }
            };
            // The fields are given with "b" first but FieldOrdinal puts "a" at 1. Field "b" has no
            // FieldLength.
            Hashtable t1 = Row(comm.Set_DataTable_Update(new Hashtable { { "DatabaseID", db[1]["DatabaseID"] }, { "DataTableSchema", "dbo" }, { "DataTableName", "t1" + mark } }, fields));
            // The second table has no schema and a null field list.
            Hashtable t2 = Row(comm.Set_DataTable_Update(new Hashtable { { "DatabaseID", db[1]["DatabaseID"] }, { "DataTableName", "t2" + mark } }, null));
            string t1ID = (string)t1["DataTableID"];
            int count;
            Assert.Equal(new[] { "t1" + mark, "t2" + mark }, Values(comm.Get_DataTableList("MSSqlServer", "db" + mark, null, false, 0, 10, out count), "DataTableName"));
            // Filtering by the table name alone, with no category or database, finds just that
            // table.
            Assert.Equal(new[] { "t2" + mark }, Values(comm.Get_DataTableList(null, null, "t2" + mark, true, 0, 10, out count), "DataTableName"));
            Hashtable item = comm.Get_DataTable_Item(t1ID);
            Assert.Equal("ms" + mark, ((Hashtable)item["table"])["SourceName"]);
            // The fields come back in FieldOrdinal order, "a" then "b", not in the order they were
            // saved.
            Assert.Equal(new[] { "a", "b" }, Values((ArrayList)item["list"], "FieldName"));
            ArrayList list = comm.Get_DataTableField_List(t1ID);
            // "a" keeps 50, and "b", saved without a length, comes back as 0.
            Assert.Equal(new[] { "50", "0" }, Values(list, "FieldLength"));
            Assert.Empty(comm.Get_DataTableField_List("unknown"));
            // For an unknown ID the item is still a Hashtable; only its "table" entry is null.
            Assert.Null(comm.Get_DataTable_Item("unknown")["table"]);

            // Row(list) is field "a", the first by ordinal, so only "b" stays.
            Assert.Equal(1, comm.Set_DataTable_Field_LogicDelete(new ArrayList { Row(list) }, out msg));
            Assert.Equal(new[] { "b" }, Values(comm.Get_DataTableField_List(t1ID), "FieldName"));
            Assert.Equal(2, comm.Set_DataTable_LogicDelete(new ArrayList { t1, t2 }, out msg));
            Assert.Empty(comm.Get_DataTableList(null, "db" + mark, null, true, 0, 10, out count));
        }

        [Fact]
        public void TableStructureIsReadFromPostgreSQLAndMSSqlThroughTheStandIn()
        {
            clsCommProvider comm = Comm(null);
            string msg;
            // Runs twice over the repository's own database, first as PostgreSQL and then as MS
            // SQL, reading the COMM.DataTableField table that holds the field definitions.
            foreach (bool pg in new[] { true, false })
            {
                Hashtable[] db = pg ? RepositoryAsPostgreSQL() : RepositoryAsMSSql();
                string dbID = (string)db[1]["DatabaseID"];
                ArrayList fields = comm.Get_TableStructure_ByTable(dbID, "COMM", "DataTableField", out msg);
                Assert.Equal(string.Empty, msg);
                clsDataFiled name = fields.Cast<clsDataFiled>().First(f => f.FieldName == "FieldName");
                // FieldName is read as a non-nullable column of length 256 on both engines.
                Assert.Equal(256, name.FieldLength);
                Assert.Equal(0, name.IsNullable);
                // PostgreSQL names the type "character varying", which clsDataFiled does not know.
                Assert.Equal(pg ? "UN_SUPPORTED" : "VARCHAR", name.FieldDBType);

                // Each dialect quotes names its own way, double quotes for PostgreSQL and brackets
                // for MS SQL. The alias "n" becomes the field name of the second column.
                fields = comm.Get_TableStructure_ByQuery(dbID, pg ? "select \"FieldLength\", \"FieldName\" as n from \"COMM\".\"DataTableField\""
                    : "select [FieldLength], [FieldName] as n from [COMM].[DataTableField]", out msg);
                Assert.Equal(new[] { "FieldLength", "n" }, fields.Cast<clsDataFiled>().Select(f => f.FieldName));
                // FieldLength maps to INTEGER on PostgreSQL and INT on MS SQL.
                Assert.Equal(pg ? "INTEGER" : "INT", ((clsDataFiled)fields[0]).FieldDBType);
                if (!pg) // the portal's own helper (clsDBHelper) reads the same
                    Assert.Equal("DataTableFieldID", comm.Comm_DataTable_GetSchemaList(dbID, "COMM", "DataTableField", null, out msg)[0].ColumnName);
                // Deletes the data source this iteration created, so it does not build up in later
                // listings.
                comm.Set_DataSource_LogicDelete(new ArrayList { db[0] }, out msg);
            }
            // For an unknown database, the result is empty and msg names the missing
            // B_ReadOnly-or-above DatabaseAccount.
            Assert.Empty(comm.Get_TableStructure_ByTable("unknown", "COMM", "DataTableField", out msg));
            Assert.Equal("Can't found the DatabaseAccount and B_ReadOnly level account for unknown database", msg);
            Assert.Empty(comm.Get_TableStructure_ByQuery("", "select 1", out msg));
            Assert.NotEqual(string.Empty, msg);
        }

        [Fact]
        public void SharedLookUpsGiveTheDatabasesAndTablesOfTheDataRolesOfTheUser()
        {
            clsCommProvider comm = Comm(null);
            string mark = Repository.NewMark(), accountID = Repository.NewMark(), roleID = Repository.NewMark(), msg;
            Hashtable[] granted = NewDatabase("PostgreSQL", "pg" + mark, 0, "db" + mark, "u", "p", "B_ReadOnly");
            Hashtable[] other = NewDatabase("MSSqlServer", "ms" + mark, 0, "db" + mark, "u", "p", "B_ReadOnly");
            // The "*" database on a D_SuperAccount account is the database that
            // Get_DataBase_SysFarmDB returns later in this test.
            Hashtable[] farm = NewDatabase("MSSqlServer", "farm" + mark, 0, "*", "sa", "p", "D_SuperAccount");
            // Marks this source as a SQL farm worker. The update passes the key of the saved row,
            // as the stale-key check in the first test shows it must.
            comm.Set_DataSource_Update(new Hashtable { { "DataSourceID", farm[0]["DataSourceID"] }, { "SYS_UpdatedKey", farm[0]["SYS_UpdatedKey"] }, { "IsSQLFarmWorker", 1 } });
            foreach (Hashtable[] db in new[] { granted, other, farm })
                comm.Set_DataTable_Update(new Hashtable { { "DatabaseID", db[1]["DatabaseID"] }, { "DataTableName", "t" + db[0]["DataSourceID"] } }, null);
            // Adds a working table for package "mark" in task group "g1" that points at the farm
            // database's table.
            Exec("insert into [PKG].[WorkingTable] ([WorkingTableID], [PackageID], [TaskGroupIDs], [DataTableID]) select @p0, @p1, 'g1', [DataTableID] from [COMM].[DataTableVw] where [DatabaseID] = @p2",
                Repository.NewMark(), mark, farm[1]["DatabaseID"]);
            // A data role, the user's link to it, and one item granting the PostgreSQL database's
            // account: together they give accountID access to that one database only.
            Exec("insert into [SEC].[DataRole] ([DataRoleID], [RoleTitle]) values (@p0, @p1)", roleID, "dr" + mark);
            Exec("insert into [SEC].[AccountRoles] ([AccountRoleID], [AccountID], [DataRoleID]) values (@p0, @p1, @p2)", Repository.NewMark(), accountID, roleID);
            Exec("insert into [SEC].[DataRoleItems] ([DataRoleItemID], [DataRoleID], [AccountID]) values (@p0, @p1, @p2)", Repository.NewMark(), roleID, granted[2]["DatabaseAccountID"]);
            clsCommProvider user = Comm(new typLoginUserInfo { mUserID = Repository.NewMark(), mAccountID = accountID });

            int count;
            // The user sees only the granted PostgreSQL database; the admin's calls below are not
            // narrowed by roles.
            Assert.Equal(new[] { "pg" + mark }, Values(user.Get_Shared_DataBaseList(null, mark, true, 0, 10, out count), "DSName"));
            // With the last flag true, the farm database is listed beside the ordinary MS SQL one.
            Assert.Equal(new[] { "farm" + mark, "ms" + mark }, Values(comm.Get_Shared_DataBaseList("MSSqlServer", mark, true, 0, 10, out count), "DSName"));
            // With the flag false the farm database is left out, and a blank category does not
            // filter, so count is 2.
            Assert.Equal(new[] { "ms" + mark, "pg" + mark }, Values(comm.Get_Shared_DataBaseList(" ", mark, false, 0, 10, out count), "DSName"));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "pg" + mark }, Values(user.Get_Shared_DataTableList(null, null, null, null, mark, null, 0, 10, out count), "SourceName"));
            // With the package, its working tables (of the task group) come first.
            Assert.Equal(new[] { "farm" + mark, "pg" + mark }, Values(user.Get_Shared_DataTableList(mark, null, "", " ", mark, "g1", 0, 10, out count), "SourceName"));
            // Task group "g2" does not match the working table's "g1", so only the granted table
            // is left.
            Assert.Equal(new[] { "pg" + mark }, Values(user.Get_Shared_DataTableList(mark, "PostgreSQL", "db", "t", mark, "g2", 0, 10, out count), "SourceName"));
            Assert.Equal(new[] { "farm" + mark, "ms" + mark }, Values(comm.Get_Shared_DataTableList(mark, "MSSqlServer", null, null, mark, null, 0, 10, out count), "SourceName"));

            Assert.Equal(new[] { "ms" + mark, "pg" + mark }, Values(comm.Get_Shared_DataSourceList(null, mark, false, 0, 10, out count), "SourceName"));
            // With the flag true the farm worker counts too, giving 3 sources.
            Assert.Equal(3, comm.Get_Shared_DataSourceList(null, mark, true, -1, -1, out count).Count);
            // The farm database row is wrapped in a list so that Values can read it.
            Assert.Equal(new[] { "*" }, Values(new ArrayList { comm.Get_DataBase_SysFarmDB() }, "DatabaseName"));
            // The farm worker goes, so that no one's case is dispatched to it.
            Assert.Equal(1, comm.Set_DataSource_LogicDelete(new ArrayList { comm.Get_DataSource_Item((string)farm[0]["DataSourceID"]) }, out msg));
        }

        [Fact]
        public void ResourceDispatcherGivesAccountsServiceHostsAndFarmWorkers()
        {
            clsCommProvider comm = Comm(null);
            // msg starts as null because GetDataSourceCredential takes it by ref, which needs a
            // value before the call.
            string mark = Repository.NewMark(), msg = null;
            Hashtable[] db = NewDatabase("PostgreSQL", "pg" + mark, 0, "db" + mark, "reader", "p", "B_ReadOnly");
            comm.Set_DataBaseAccount_Update(new Hashtable { { "DatabaseID", db[1]["DatabaseID"] }, { "AccountCategory", "DatabaseAccount" },
                { "DataAccessLevel", "D_SuperAccount" }, { "Account", "super" }, { "IsEnabled", 1 } });
            comm.Set_DataBaseAccount_Update(new Hashtable { { "DatabaseID", db[1]["DatabaseID"] }, { "AccountCategory", "DatabaseAccount" },
                { "DataAccessLevel", "D_SuperAccount" }, { "Account", "expired" }, { "ExpireDate", "2000-01-01" }, { "IsEnabled", 1 } });
            string dbID = (string)db[1]["DatabaseID"], dsID = (string)db[0]["DataSourceID"];

            // The least account whose level covers the one asked for.
            Assert.Equal("reader", comm._objResMgr.GetDatabaseConnectCredential(dbID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.A_NoNeedControl, out msg).AccountName);
            // The reader's B_ReadOnly is below C_ReadAndWrite, so a D_SuperAccount account is
            // chosen, and the credential carries the database and source names.
            clsConnectionCredential cred = comm._objResMgr.GetDatabaseConnectCredential(dbID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite, out msg);
            Assert.Equal(new[] { "super", "db" + mark, "pg" + mark }, new[] { cred.AccountName, cred.DatabaseName, cred.DataSourceName });
            Assert.Equal("super", comm._objResMgr.GetDataSourceCredential(dsID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.D_SuperAccount, ref msg).AccountName);
            // With no NTServiceAccount at all, the result is an empty credential and msg tells
            // why.
            Assert.True(comm._objResMgr.GetDataSourceCredential(dsID, enuAccountCategory.NTServiceAccount, enuDataAccessLevel.B_ReadOnly, ref msg).IsEmpty);
            Assert.Contains("No enabled NTServiceAccount account of the access level B_ReadOnly or above for the data source " + dsID, msg);

            // There are three hosts for one task category: a failed one, one for "Prod", and one
            // with a null environment.
            foreach (object[] host in new[] { new object[] { "failed", "", 1 }, new object[] { "prod", "Prod", 0 }, new object[] { "any", DBNull.Value, 0 } })
                Exec("insert into [PLT].[ServiceSlave] ([ServiceCategory], [TaskCategory], [ServiceURL], [EnvironmentType], [IsFailed]) values ('ScheduleService', @p0, @p1, @p2, @p3)",
                    mark, host[0], host[1], host[2]);
            procPLTResourceDispatcher proc = new procPLTResourceDispatcher(comm._CurDataProvider) { mResType = "ServiceCategory", mServiceCategory = "ScheduleService", mTaskCategory = mark, mEnvironmentType = "Prod" };
            proc.ProcExecute();
            // For "Prod", the dispatcher returns the Prod host's URL as mResContent, not the
            // failed host's.
            Assert.Equal("prod", proc.mResContent);
            proc.mEnvironmentType = "Dev";
            // The same proc is run again; only the environment changed, and all its other inputs
            // are kept.
            proc.ProcExecute();
            Assert.Equal(32, proc.mResID.Length);
            // No host is set to "Dev", so the null-environment host is chosen, with a 32-character
            // ID.
            Assert.Equal("any", proc.mResContent);
            Exec("delete from [PLT].[ServiceSlave] where [TaskCategory] = @p0", mark);
            proc.ProcExecute();
            // With no host rows left, mResID is empty.
            Assert.Equal(string.Empty, proc.mResID);

            proc = new procPLTResourceDispatcher(comm._CurDataProvider) { mResType = "SQLFarmWorker", mExecCaseID = mark };
            proc.ProcExecute();
            // Either no worker is found, or the ID given is a data source marked IsSQLFarmWorker =
            // 1.
            Assert.True(string.IsNullOrEmpty(proc.mResID) || comm.Get_DataSource_Item(proc.mResID)["IsSQLFarmWorker"].Equals(1));
        }
    }
}
