/*
 * Exercises the security provider end to end against the repository database, in the same calls
 * the portal page makes. Each test creates roles, accounts, data roles, operations and functions
 * whose names carry a fresh mark. It reads them back through the Get_ calls and logically deletes
 * them. The shared helpers build a provider acting as the administrator, take the first row of a
 * result list, and shape the function-and-operations list that role updates take. Every update and
 * logical delete sends SYS_UpdatedKey, so each later write must carry the key returned by the
 * write before it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// svcSecurityProvider's jobs through clsSecurityProvider, as the page calls them.
    /// </summary>
    public class SecurityTests
    {
        /// <summary>
        /// ResetUserInfo must run before any other call because the provider acts as that user. A
        /// null user falls back to the repository administrator, which is how every test here calls
        /// it.
        /// </summary>
        public static clsSecurityProvider Provider(typLoginUserInfo user)
        {
            clsSecurityProvider provider = new clsSecurityProvider();
            provider.ResetUserInfo(user ?? Repository.Admin());
            return provider;
        }

        /// <summary>
        /// Takes the first row only, and indexing an empty ArrayList throws. Callers use it only
        /// where at least one row is expected.
        /// </summary>
        public static Hashtable Row(ArrayList list) { return (Hashtable)list[0]; }

        /// <summary>
        /// One row pairs a function ID with its operation IDs, given as a single string, which is
        /// the list shape Set_Role_Update takes next to the role row.
        /// </summary>
        public static ArrayList Fun(string funID, string oprIDs)
        {
            return new ArrayList { new Hashtable { { "FunID", funID }, { "OprIDs", oprIDs } } };
        }

        /// <summary>A user and its account, made through Set_Account_Update; gives the saved row.</summary>
        public static Hashtable NewAccount(string name, string password, ArrayList roleIDs, ArrayList dataRoleIDs)
        {
            // FulfillUserOperate fills ids with the new user's row, whose UserID the account then
            // points to. The user's name gets a U prefix so that it differs from the account name,
            // which lets the sign-in check tell the two apart.
            ArrayList ids = new ArrayList();
            new dtBaseOpr(new dtCOMMUser(Repository.Admin()), Repository.NewProvider()).FulfillUserOperate(new Hashtable { { "Name", "U" + name } }, ids);
            // The account is saved enabled and not deleted so it can sign in at once, and both
            // role lists are stored with it. The returned row holds the AccountID and the key the
            // next update needs.
            return Row(Provider(null).Set_Account_Update(new Hashtable { { "UserID", Row(ids)["UserID"] }, { "AccountName", name }, { "Password", password },
                { "IsEnabled", 1 }, { "IsDeleted", 0 } }, roleIDs, dataRoleIDs));
        }

        [Fact]
        public void AccountsWithRolesSignInAndAreDeletedLogically()
        {
            clsSecurityProvider sec = Provider(null);
            // The first ten characters of a fresh mark make each title and name unique to this
            // run. The same mark then filters the list queries.
            string mark = Repository.NewMark().Substring(0, 10), name = "sam" + mark, errMsg;
            // The returned row carries the new RoleID and the SYS_UpdatedKey that the following
            // update must send.
            Hashtable role = Row(sec.Set_Role_Update(new Hashtable { { "RoleTitle", "R" + mark } },
                Fun("5EC0F000000000000000000000000041", "5EC0A000000000000000000000000001")));
            string roleID = (string)role["RoleID"];
            // Sends the creation key together with a new level and a new function list. The
            // asserts expect level 3 and the second function as the first function row.
            sec.Set_Role_Update(new Hashtable { { "RoleID", roleID }, { "SYS_UpdatedKey", role["SYS_UpdatedKey"] }, { "SecurityLevel", 3 } },
                Fun("5EC0F000000000000000000000000043", "5EC0A000000000000000000000000006"));
            Assert.Equal(3, sec.Get_Role_Item(roleID)["SecurityLevel"]);
            Assert.Equal("5EC0F000000000000000000000000043", Row(sec.Get_Role_FunIDs(roleID))["FunID"]);
            Assert.Equal(roleID, Row(sec.Get_Role_FunctionOprList(roleID))["RoleID"]);
            // A role row removed before it was ever saved writes nothing.
            Assert.Empty(sec.Set_Role_Update(new Hashtable { { "_state", "removed" }, { "RoleTitle", "X" + mark } }, Fun("5EC0F000000000000000000000000043", string.Empty)));
            int count;
            // The mark is used as the search text, with paging from row 0 for up to 10 rows. count
            // receives the total.
            Assert.Equal(roleID, Row(sec.Get_RoleList(mark, true, 0, 10, out count))["RoleID"]);
            // An unknown role ID gives null rather than throwing.
            Assert.Null(sec.Get_Role_Item("unknown"));

            // One functional role and one data-role ID are granted, and Get_Account_Role_List
            // later counts both.
            Hashtable user = NewAccount(name, "p1", new ArrayList { roleID }, new ArrayList { "dr" + mark });
            string accountID = (string)user["AccountID"];
            // Sign-in takes the account name and password but returns the user's name, hence the U
            // prefix in the expected value.
            Assert.Equal("U" + name, new clsLoginProvider().ValidateUserLoginInfo(name, "p1", "user", out errMsg).mUserName);
            Assert.Equal(2, sec.Get_Account_Role_List(accountID).Count);
            // An update writes only what it is given and replaces the roles.
            Hashtable saved = Row(sec.Set_Account_Update(new Hashtable { { "AccountID", accountID }, { "SYS_UpdatedKey", user["SYS_UpdatedKey"] }, { "Password", "p2" } },
                new ArrayList(), new ArrayList()));
            // Passing two empty lists leaves the account with no roles of either kind.
            Assert.Empty(sec.Get_Account_Role_List(accountID));
            Assert.Equal(accountID, new clsLoginProvider().ValidateUserLoginInfo(name, "p2", "user", out errMsg).mAccountID);
            Assert.Equal(name, sec.Get_Account_Item(accountID)["AccountName"]);
            Assert.Equal(accountID, Row(sec.Get_AccountList(name, 0, 10, out count))["AccountID"]);

            // A stale SYS_UpdatedKey deletes nothing.
            ArrayList stale = new ArrayList { new Hashtable { { "AccountID", accountID }, { "SYS_UpdatedKey", user["SYS_UpdatedKey"] } } };
            // user still holds the key from creation, which the later update made stale. The
            // return value counts deleted rows, so it is 0 here.
            Assert.Equal(0, sec.Set_Account_LogicDelete(stale, out errMsg));
            ((Hashtable)stale[0])["SYS_UpdatedKey"] = saved["SYS_UpdatedKey"];
            // With the key from the update's returned row the same item now deletes, and 1 comes
            // back.
            Assert.Equal(1, sec.Set_Account_LogicDelete(stale, out errMsg));
            Assert.Empty(sec.Get_AccountList(name, 0, 10, out count));
            // A deleted account can no longer sign in, and the login info comes back empty rather
            // than null.
            Assert.True(new clsLoginProvider().ValidateUserLoginInfo(name, "p2", "user", out errMsg).IsEmpty);
            // The role's key is read back fresh because both role updates changed it.
            Assert.Equal(1, sec.Set_Role_LogicDelete(new ArrayList { new Hashtable { { "RoleID", roleID }, { "SYS_UpdatedKey", sec.Get_Role_Item(roleID)["SYS_UpdatedKey"] } } }, out errMsg));
        }

        [Fact]
        public void DataRolesKeepOneItemPerDatabaseAccount()
        {
            clsSecurityProvider sec = Provider(null);
            string mark = Repository.NewMark().Substring(0, 10), errMsg;
            // Two data roles share the mark, one enabled and one not. With the false flag the list
            // gives both, and with the true flag only the enabled one.
            Hashtable first = Row(sec.Set_DataRole_Update(new Hashtable { { "RoleTitle", "D1" + mark }, { "IsEnabled", 1 } }));
            sec.Set_DataRole_Update(new Hashtable { { "RoleTitle", "D2" + mark }, { "IsEnabled", 0 } });
            int count;
            Assert.Equal(2, sec.Get_DataRoleList(mark, false, 0, 10, out count).Count);
            Assert.Single(sec.Get_DataRoleList(mark, true, 0, 10, out count));
            string id = (string)first["DataRoleID"];
            Assert.Equal("D1" + mark, sec.Get_DataRole_Item(id)["RoleTitle"]);

            // Adding an account item returns the saved row. The same data role and account a
            // second time returns nothing, which keeps one item per account.
            Assert.Single(sec.Set_DataRoleItem_Update(new Hashtable { { "DataRoleID", id }, { "AccountID", "a1" + mark } }));
            Assert.Empty(sec.Set_DataRoleItem_Update(new Hashtable { { "DataRoleID", id }, { "AccountID", "a1" + mark } }));
            sec.Set_DataRoleItem_Update(new Hashtable { { "DataRoleID", id }, { "AccountID", "a2" + mark } });
            // count gives the total of 2, and the returned rows are passed straight back for
            // deletion.
            ArrayList items = sec.Get_DataRowItems_List(id, 0, 10, out count);
            Assert.Equal(2, count);
            Assert.Equal(2, sec.Set_DataRoleItems_Delete(items, out errMsg));
            Assert.Empty(sec.Get_DataRowItems_List(id, 0, 10, out count));
            // first is the row returned on creation. Its key is still current because this data
            // role was never updated.
            Assert.Equal(1, sec.Set_DataRole_LogicDelete(new ArrayList { first }, out errMsg));
            // Only the disabled second data role remains under the mark.
            Assert.Single(sec.Get_DataRoleList(mark, false, 0, 10, out count));
        }

        [Fact]
        public void FunctionsOfferOperationsInATree()
        {
            clsSecurityProvider sec = Provider(null);
            string mark = Repository.NewMark().Substring(0, 10), errMsg;
            // op1 sets no IsEnabled yet is the one row in the enabled-only list, while op2 is
            // saved disabled.
            Hashtable op1 = Row(sec.Set_SysOperation_Update(new Hashtable { { "OprKey", "K1" + mark }, { "OprSortBy", 1 } }));
            Hashtable op2 = Row(sec.Set_SysOperation_Update(new Hashtable { { "OprKey", "K2" + mark }, { "OprSortBy", 2 }, { "IsEnabled", 0 } }));
            string o1 = (string)op1["OprID"], o2 = (string)op2["OprID"];
            int count;
            Assert.Single(sec.Get_SysOperation(mark, true, 0, 10, out count));
            Assert.Equal(2, sec.Get_SysOperation(mark, false, 0, 10, out count).Count);
            Assert.Equal("K2" + mark, sec.Get_SysOperation_Item(o2)["OprKey"]);
            // Operations found in the text of IDs (CHARINDEX), enabled ones only.
            Assert.Equal(o1, ((Hashtable)Assert.Single(sec.Get_SysFunctionOprItems_ForTree(o2 + "," + o1)))["OprID"]);
            // An empty ID string matches no operation.
            Assert.Empty(sec.Get_SysFunctionOprItems_ForTree(string.Empty));

            // The parent gets no operations. The child is placed under it with both operations,
            // and its saved row records the parent as FunStructurePath and the operation IDs
            // joined with commas, in the order given.
            string parent = (string)Row(sec.Set_SysFunction_Update(new Hashtable { { "FunKey", "P" + mark }, { "MenuType", 1 } }, new List<string>()))["FunID"];
            string child = (string)Row(sec.Set_SysFunction_Update(new Hashtable { { "FunKey", "C" + mark }, { "ParentFunID", parent }, { "MenuType", 2 } },
                new List<string> { o1, o2 }))["FunID"];
            Hashtable item = sec.Get_SysFunction_Item(child);
            Assert.Equal(parent, item["FunStructurePath"]);
            Assert.Equal(o1 + "," + o2, item["FunOprSet"]);
            // Only one of the two granted operations comes back for the child.
            Assert.Single(sec.Get_SysFunction_OprList(child));
            Assert.Contains(sec.Get_SysFunctionList().Cast<Hashtable>(), r => (string)r["FunID"] == child);
            Assert.Contains(sec.Get_SysFunctionList_ForTree().Cast<Hashtable>(), r => (string)r["ParentFunID"] == parent);
            Assert.Contains(sec.Get_SysFunctionOprList().Cast<Hashtable>(), r => (string)r["FunID"] == child);

            // The parent goes first in a batch with its still-live child, and the whole batch is
            // refused with 0 and the message. Deleting the child alone first then lets the parent
            // go on its own.
            ArrayList both = new ArrayList { sec.Get_SysFunction_Item(parent), item };
            Assert.Equal(0, sec.Set_SysFunction_LogicDelete(both, out errMsg));
            Assert.Equal("子目录不为空.", errMsg);
            Assert.Equal(1, sec.Set_SysFunction_LogicDelete(new ArrayList { item }, out errMsg));
            Assert.Equal(1, sec.Set_SysFunction_LogicDelete(new ArrayList { both[0] }, out errMsg));
            Assert.Equal(2, sec.Set_SysOperation_LogicDelete(new ArrayList { op1, op2 }, out errMsg));
            Assert.Empty(sec.Get_SysOperation(mark, false, 0, 10, out count));
        }
    }
}
