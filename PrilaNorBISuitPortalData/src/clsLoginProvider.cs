/*
 * Checks a portal login and stores the result in the shared _CurUserInfo field from
 * clsBasicBizOpr. In "user" mode a configured default admin account is tried first; it is used
 * only when DefaultAdminAccountEnabled is exactly "YES" and both the name and the password match,
 * and it gives a fixed admin profile. Other logins go to the procSECValidateUserAccess procedure.
 * An account ID with no error text leads to a lookup in the account view that fills the profile. A
 * rejected login leaves an empty profile, and Logoff sets the shared profile to null.
 */
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using System;

namespace PrilaNor.BISuit.Portal.Data
{
	/// <summary>
	/// 登录管理
	/// </summary>
	public class clsLoginProvider : clsBasicBizOpr
	{
		/// <summary>
		/// 登录验证
		/// </summary>
		public typLoginUserInfo ValidateUserLoginInfo(string userName, string password, string loginMode, out string errMsg)
		{
			string accountID = string.Empty;
			string switchDefaultAdmin = System.Configuration.ConfigurationManager.AppSettings["DefaultAdminAccountEnabled"];
			string defaultAdminUserName = System.Configuration.ConfigurationManager.AppSettings["DefaultAdminAccount"];
			string defaultAdminPassword = System.Configuration.ConfigurationManager.AppSettings["DefaultAdminPwd"];
			errMsg = string.Empty;

			if (loginMode.Equals("user") && !string.IsNullOrEmpty(defaultAdminUserName)
				&& !string.IsNullOrEmpty(switchDefaultAdmin)
				&& switchDefaultAdmin.Equals("YES")
				&& defaultAdminUserName.Equals(userName) && defaultAdminPassword.Equals(password))
			{
				return Set_CurrDefaultAdmin();
			}

			BizLogic.BizData.procSECValidateUserAccess procAccount = new BizLogic.BizData.procSECValidateUserAccess(_CurDataProvider);
			procAccount.mUserName = userName;
			procAccount.mPassword = password;
			// The default admin check is skipped in "domain" mode, and here that mode sends
			// mUserNameOnly = 1, while any other mode sends 0.
			procAccount.mUserNameOnly = loginMode.Equals("domain") ? 1 : 0;
			procAccount.ProcExecute();
			errMsg = procAccount.mErrDesc;
			accountID = procAccount.mAccountID;
			// A returned account ID alone is not enough: any error description means the login
			// failed, and errMsg goes back to the caller either way.
			if (!string.IsNullOrEmpty(accountID) && string.IsNullOrEmpty(errMsg))
			{
				return Set_CurrentUserInfo(accountID);
			}

			// A new empty profile replaces any earlier one, so a failed attempt keeps none of the
			// previous user's data.
			_CurUserInfo = new typLoginUserInfo();

			return _CurUserInfo;
		}

		private typLoginUserInfo Set_CurrDefaultAdmin()
		{
			_CurUserInfo = new typLoginUserInfo();

			_CurUserInfo.mUserID = "10000000000000000000000000000001";
			_CurUserInfo.mUserName = "DefaultAdmin";
			_CurUserInfo.mAccountID = string.Empty;
			_CurUserInfo.mNTAccount = string.Empty;
			_CurUserInfo.mUserNo = string.Empty;
			_CurUserInfo.mEmail = string.Empty;
			_CurUserInfo.mDirectManagerEmail = string.Empty;
			_CurUserInfo.mDepartmentName = string.Empty;
			_CurUserInfo.IsAdmin = true;

			return _CurUserInfo;
		}

		private typLoginUserInfo Set_CurrentUserInfo(string accountID)
		{
			_CurUserInfo = new typLoginUserInfo();
			if (!string.IsNullOrEmpty(accountID))
			{
				// The view is filtered by AccountID, and only the first matching row is read, as a
				// Hashtable keyed by column name.
				dtBaseOpr accountOpr = new dtBaseOpr(new dtSECAccountVw(new typLoginUserInfo()), _CurDataProvider);
				clsQuery query = accountOpr.mCurDataInfo.GetQuerySet();
				query.mWhereSet.AddItem("AccountID", accountID);
				System.Collections.ArrayList arr = accountOpr.SearchIntoArrayList(query);
				// With no matching row, the empty profile created above is returned.
				if (arr != null && arr.Count > 0)
				{
					System.Collections.Hashtable accountHash = arr[0] as System.Collections.Hashtable;
					_CurUserInfo.mUserID = clsArrayOpr.GetHashTableString(accountHash, "UserID");
					_CurUserInfo.mUserName = clsArrayOpr.GetHashTableString(accountHash, "EmployeeName");
					_CurUserInfo.mGender = clsArrayOpr.GetHashTableString(accountHash, "EmployeeSex");
					_CurUserInfo.mAccountID = clsArrayOpr.GetHashTableString(accountHash, "AccountID");
					_CurUserInfo.mNTAccount = clsArrayOpr.GetHashTableString(accountHash, "EmployeeNTAccount");
					_CurUserInfo.mUserNo = clsArrayOpr.GetHashTableString(accountHash, "EmployeeNo");
					_CurUserInfo.mEmail = clsArrayOpr.GetHashTableString(accountHash, "EmployeeEmail");
					_CurUserInfo.mDirectManagerEmail = clsArrayOpr.GetHashTableString(accountHash, "DepartmentMgrEmail");
					_CurUserInfo.mDepartmentName = clsArrayOpr.GetHashTableString(accountHash, "DepartmentName");
					_CurUserInfo.IsAdmin = CheckIsAdmin(_CurUserInfo.mUserID);
				}
			}

			return _CurUserInfo;
		}

		public bool CheckIsAdmin(string userID)
		{

			return false;
		}

		public void Logoff()
		{
			// After this, _CurUserInfo is null, not the empty profile a failed login leaves.
			_CurUserInfo = null;
		}
	}
}
