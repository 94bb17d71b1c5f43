/*
 * Checks what an account sees from the roles it holds. A role is saved with chosen functions
 * through the SecurityTests helpers, and an account is given that role. The account then signs in
 * with password pw, and the user is set on clsPlatformProvider through ResetUserInfo before the
 * menu HTML or role access list is read. The menu assertions look at the layui markup and at the
 * order of function IDs in it. The access and feature checks use the same user through
 * SecurityTests.Provider.
 */
using System.Collections;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// The user's menu and role access (clsPlatformProvider) and the feature check
    /// (clsSecurityProvider) from the roles an account holds, over the functions of 91_sec_rows.sql.
    /// </summary>
    public class MenuTests
    {
        private static typLoginUserInfo SignIn(string name)
        {
            string errMsg;
            return new clsLoginProvider().ValidateUserLoginInfo(name, "pw", "user", out errMsg);
        }

        private static clsPlatformProvider Platform(typLoginUserInfo user)
        {
            clsPlatformProvider provider = new clsPlatformProvider();
            // Each call builds a fresh provider and sets the signed-in user on it before any menu
            // or access list is read.
            provider.ResetUserInfo(user);
            return provider;
        }

        [Fact]
        public void AnAccountSeesWhatItsRolesGrant()
        {
            // Ten characters of a new mark keep the role title and the account names unique across
            // runs.
            string mark = Repository.NewMark().Substring(0, 10);
            // Reports (41: View and Export) and Task summary (43), under the first-level Reports (40).
            ArrayList funs = SecurityTests.Fun("5EC0F000000000000000000000000041", "5EC0A000000000000000000000000001,5EC0A000000000000000000000000006");
            funs.AddRange(SecurityTests.Fun("5EC0F000000000000000000000000043", string.Empty));
            string roleID = (string)SecurityTests.Row(SecurityTests.Provider(null).Set_Role_Update(new Hashtable { { "RoleTitle", "M" + mark } }, funs))["RoleID"];
            SecurityTests.NewAccount("mia" + mark, "pw", new ArrayList { roleID }, new ArrayList());
            typLoginUserInfo mia = SignIn("mia" + mark);

            string menu = Platform(mia).Get_CurrentUserMenuList();
            Assert.StartsWith("<ul class='layui-nav layui-nav-tree'", menu);
            Assert.Contains("<li data-name='5EC0F000000000000000000000000040' class='layui-nav-item'>", menu);
            Assert.Contains("<dd data-name='5EC0F000000000000000000000000043'>", menu);
            // Function 41 is expected ahead of 43 in the menu HTML.
            Assert.True(menu.IndexOf("000000041'") < menu.IndexOf("000000043'"));
            Assert.DoesNotContain("5EC0F000000000000000000000000042", menu);
            Assert.DoesNotContain("5EC0F000000000000000000000000050", menu);

            ArrayList access = Platform(mia).Get_CurrentUserRoleAccess();
            // Three entries are expected: two operations granted on 41, and one entry for 43.
            // Because 43 was saved with no operations, that entry carries a null OprID.
            Assert.Equal(3, access.Count);
            Assert.Equal("EXPORT", ((Hashtable)access[1])["OprKey"]);
            Assert.Null(((Hashtable)access[2])["OprID"]);
            // The feature check is expected to match keys regardless of case, and to refuse an
            // empty key or a feature the roles do not grant.
            Assert.True(SecurityTests.Provider(mia).Validate_User_Feature("menu_rpt_list"));
            Assert.False(SecurityTests.Provider(mia).Validate_User_Feature("MENU_SEC_ROLE"));
            Assert.False(SecurityTests.Provider(mia).Validate_User_Feature(string.Empty));

            // Without a role: no menu (the procedure's error text is empty), no access, no feature.
            SecurityTests.NewAccount("max" + mark, "pw", new ArrayList(), new ArrayList());
            typLoginUserInfo max = SignIn("max" + mark);
            Assert.Equal(string.Empty, Platform(max).Get_CurrentUserMenuList());
            Assert.Empty(Platform(max).Get_CurrentUserRoleAccess());
            Assert.False(SecurityTests.Provider(max).Validate_User_Feature("MENU_RPT_LIST"));
        }

        [Fact]
        public void TheDefaultAdminSeesEveryLevelOfTheMenu()
        {
            // The admin from Repository.Admin() is expected to see the 50 branch, which the test
            // role never received.
            string menu = Platform(Repository.Admin()).Get_CurrentUserMenuList();
            Assert.Contains("data-name='5EC0F000000000000000000000000050'", menu);
            // The third level: DB scripts under Package resources.
            Assert.Contains("<dd data-name='5EC0F000000000000000000000000015'><a lay-href='views/package/dbscript_list.html' >", menu);
            Assert.Contains("<hr style='width:90%;margin:auto;'>", menu);
        }
    }
}
