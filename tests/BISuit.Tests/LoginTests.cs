/*
 * Checks clsLoginProvider.ValidateUserLoginInfo for the built-in admin, for accounts saved through
 * the same dtBaseOpr path the security pages use, and for refused attempts. NewAccount saves a
 * user row and then an account row, passing one shared ids list so the account can take the user's
 * new UserID. The tests then sign in with the names they built and compare the returned
 * typLoginUserInfo field by field. Each test adds a fresh NewMark fragment to its names so
 * repeated runs do not clash on account names.
 */
using System;
using System.Collections;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Portal.Data;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// Sign-in through clsLoginProvider: the default admin of the settings, and accounts through
    /// SEC.ValidateUserAccess and SEC.AccountVw.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// A user and an account of it, saved as the security pages save them; gives the account ID.
        /// </summary>
        public static string NewAccount(string name, string password, int isEnabled, string expiredDate)
        {
            clsMSSqlAccessOpr provider = Repository.NewProvider();
            // FulfillUserOperate appends the keys of each saved row here, so index 0 holds the
            // user and index 1 the account. That is how the account is tied to its user and how
            // its ID is returned.
            ArrayList ids = new ArrayList();
            Hashtable user = new Hashtable { { "Name", "User " + name }, { "Email", name + "@example.com" }, { "NTAccount", "DOM\\" + name } };
            // Assert.True stops the test at a failed save, so it does not show up later as a
            // confusing sign-in error.
            Assert.True(new dtBaseOpr(new dtCOMMUser(Repository.Admin()), provider).FulfillUserOperate(user, ids));
            Hashtable account = new Hashtable
            {
                { "UserID", ((Hashtable)ids[0])["UserID"] }, { "AccountName", name }, { "Password", password },
                { "IsEnabled", isEnabled }, { "IsDeleted", 0 }, { "ExpiredDate", expiredDate }
            };
            Assert.True(new dtBaseOpr(new dtSECAccount(Repository.Admin()), provider).FulfillUserOperate(account, ids));
            return (string)((Hashtable)ids[1])["AccountID"];
        }

        [Fact]
        public void DefaultAdminOfTheSettingsSignsIn()
        {
            string errMsg;
            // The name DefaultAdmin in the result shows that the settings' admin was matched, not
            // an account.
            typLoginUserInfo user = new clsLoginProvider().ValidateUserLoginInfo("admin", "admin", "user", out errMsg);
            Assert.Equal("DefaultAdmin", user.mUserName);
            Assert.True(user.IsAdmin);
            Assert.False(user.IsEmpty);
        }

        [Fact]
        public void AccountSignsInWithItsUserAndDepartment()
        {
            string name = "ann" + Repository.NewMark().Substring(0, 8);
            string accountID = NewAccount(name, "s3cret", 1, null);

            string errMsg;
            // The upper-cased name must still find the account, so the account-name lookup is
            // expected to ignore case.
            typLoginUserInfo user = new clsLoginProvider().ValidateUserLoginInfo(name.ToUpper(), "s3cret", "user", out errMsg);
            Assert.Equal(string.Empty, errMsg);
            Assert.Equal(accountID, user.mAccountID);
            Assert.Equal("User " + name, user.mUserName);
            Assert.Equal(name + "@example.com", user.mEmail);
            Assert.Equal("DOM\\" + name, user.mNTAccount);
            Assert.False(user.IsAdmin);

            // A domain sign-in checks the name only.
            Assert.Equal(accountID, new clsLoginProvider().ValidateUserLoginInfo(name, null, "domain", out errMsg).mAccountID);
        }

        [Fact]
        public void RefusedSignInsGiveTheirReasonAndAnEmptyUser()
        {
            string name = "bob" + Repository.NewMark().Substring(0, 8);
            NewAccount(name, "right", 1, null);
            NewAccount(name + "x", "right", 0, null);
            // Yesterday's date in yyyy-MM-dd makes this account already expired at sign-in time,
            // while its password and enabled flag are valid.
            NewAccount(name + "y", "right", 1, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));

            string errMsg;
            // Each refusal is expected to return an empty user and put its reason in errMsg.
            Assert.True(new clsLoginProvider().ValidateUserLoginInfo(name, "wrong", "user", out errMsg).IsEmpty);
            Assert.Equal("The password is not right.", errMsg);
            // The default admin's password is that of the settings, not an account's.
            Assert.True(new clsLoginProvider().ValidateUserLoginInfo("admin", "wrong", "user", out errMsg).IsEmpty);
            Assert.Equal("The account does not exist.", errMsg);
            // Only IsEnabled = 0 separates this account from the first one, so the disabled
            // message comes from that flag alone.
            new clsLoginProvider().ValidateUserLoginInfo(name + "x", "right", "user", out errMsg);
            Assert.Equal("The account is disabled.", errMsg);
            new clsLoginProvider().ValidateUserLoginInfo(name + "y", "right", "user", out errMsg);
            Assert.Equal("The account has expired.", errMsg);
        }
    }
}
