/*
 * Maps COMM.DatabaseAccount onto dtBizBase: an account of one database, with its category, access
 * level, domain, login name and password, expiry and owner, and no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.DatabaseAccount, an account to log in to a database; the key is DatabaseAccountID.
	/// </summary>
	public class dtCOMMDatabaseAccount : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DatabaseAccount";

		public const string mstrDatabaseAccountKey = "DatabaseAccountID";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDatabaseID = "DatabaseID";
		public const string colAccountCategory = "AccountCategory";
		public const string colDataAccessLevel = "DataAccessLevel";
		public const string colAccountDomain = "AccountDomain";
		public const string colAccount = "Account";
		public const string colPassword = "Password";
		/// <summary>
		/// A DateTime ExpireDate is written as text in the yyyy-MM-dd HH:mm:ss form, because
		/// GetQuerySet sends non-numeric values through GetString.
		/// </summary>
		public const string colExpireDate = "ExpireDate";
		public const string colAccountOwnerID = "AccountOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// True makes NeedToControlSynchLock return true, and the SYS_Updated* names are left out
		/// of the list.
		/// </summary>
		public dtCOMMDatabaseAccount(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDatabaseAccountKey, true,
				mstrDatabaseAccountKey, mstrIsDeleted, colDatabaseID, colAccountCategory, colDataAccessLevel, colAccountDomain, colAccount, colPassword, colExpireDate, colAccountOwnerID, colDescription, colIsEnabled)
		{
		}
	}
}
