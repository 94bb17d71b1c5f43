/*
 * Maps the COMM.DatabaseAccountVw view onto dtBizBase and adds typed properties for the account
 * and for the connection settings of its data source. String properties read through GetString and
 * int properties through GetInt. Every setter goes through SetValue, which flags its column for
 * GetQuerySet.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.DatabaseAccountVw: an account of a database with the database, its data source connection settings and the owners' names; the key is DatabaseAccountID, as in COMM.DatabaseAccount.
	/// </summary>
	public class dtCOMMDatabaseAccountVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DatabaseAccountVw";

		public const string mstrDatabaseAccountKey = "DatabaseAccountID";
		public const string mstrAccount = "Account";
		public const string mstrAccountDomain = "AccountDomain";
		public const string mstrAccountOwnerEmail = "AccountOwnerEmail";
		public const string mstrAccountOwnerName = "AccountOwnerName";
		public const string mstrDSInstanceName = "DSInstanceName";
		public const string mstrDSName = "DSName";
		public const string mstrDataSourceCategory = "DataSourceCategory";
		public const string mstrDatabaseKey = "DatabaseID";
		public const string mstrDatabaseName = "DatabaseName";
		public const string mstrDatabaseOwnerName = "DatabaseOwnerName";
		public const string mstrExpireDate = "ExpireDate";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// The IsDeleted* and IsEnabled* columns for the data source and the database are separate
		/// from the account's own IsDeleted and IsEnabled, and no property here exposes any of
		/// them.
		/// </summary>
		public const string mstrIsDeletedDataSource = "IsDeletedDataSource";
		public const string mstrIsDeletedDatabase = "IsDeletedDatabase";
		public const string mstrIsEnabledDataSource = "IsEnabledDataSource";
		public const string mstrIsEnabledDatabase = "IsEnabledDatabase";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colAccountCategory = "AccountCategory";
		public const string colPassword = "Password";
		public const string colDataSourceID = "DataSourceID";
		public const string colDBProviderName = "DBProviderName";
		public const string colOLEDBProvider = "OLEDBProvider";
		public const string colServicePort = "ServicePort";
		public const string colDSIdleTimeOut = "DSIdleTimeOut";
		public const string colDSPeakConnectionLimit = "DSPeakConnectionLimit";
		public const string colDSPoolSize = "DSPoolSize";
		public const string colDataAccessLevel = "DataAccessLevel";
		public const string colAccountOwnerID = "AccountOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		/// <summary>
		/// DSAliasName and IsSQLFarmWorker come last in the list; the list's order is only the
		/// order in which GetQuerySet adds changed columns.
		/// </summary>
		public const string colDSAliasName = "DSAliasName";
		public const string colIsSQLFarmWorker = "IsSQLFarmWorker";

		/// <summary>
		/// False makes NeedToControlSynchLock return false. All constants except the three
		/// SYS_Updated* names are listed, so a hashtable row fills the joined columns as well as
		/// the account's own.
		/// </summary>
		public dtCOMMDatabaseAccountVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDatabaseAccountKey, false,
				mstrDatabaseAccountKey, mstrAccount, mstrAccountDomain, mstrAccountOwnerEmail, mstrAccountOwnerName, mstrDSInstanceName, mstrDSName, mstrDataSourceCategory, mstrDatabaseKey, mstrDatabaseName, mstrDatabaseOwnerName, mstrExpireDate, mstrIsDeleted, mstrIsDeletedDataSource, mstrIsDeletedDatabase, mstrIsEnabledDataSource, mstrIsEnabledDatabase, colAccountCategory, colPassword, colDataSourceID, colDBProviderName, colOLEDBProvider, colServicePort, colDSIdleTimeOut, colDSPeakConnectionLimit, colDSPoolSize, colDataAccessLevel, colAccountOwnerID, colDescription, colIsEnabled, colDSAliasName, colIsSQLFarmWorker)
		{
		}

		/// <summary>
		/// mAccount and mAccountDomain use mstr* names, and mAccountCategory and mPassword use col*
		/// names. All of them name plain columns of the view and behave alike.
		/// </summary>
		public string mAccount
		{
			get { return GetString(mstrAccount); }
			set { SetValue(mstrAccount, value); }
		}

		public string mAccountCategory
		{
			get { return GetString(colAccountCategory); }
			set { SetValue(colAccountCategory, value); }
		}

		public string mAccountDomain
		{
			get { return GetString(mstrAccountDomain); }
			set { SetValue(mstrAccountDomain, value); }
		}

		/// <summary>
		/// A missing or DBNull value reads as an empty string, the same as a stored empty string.
		/// </summary>
		public string mPassword
		{
			get { return GetString(colPassword); }
			set { SetValue(colPassword, value); }
		}

		/// <summary>
		/// The mv* properties read the joined data source columns. mvDataSourceID, mvDBProviderName
		/// and mvOLEDBProvider use col* names, and mvDataSourceCategory and mvDSName use mstr*
		/// names.
		/// </summary>
		public string mvDataSourceID
		{
			get { return GetString(colDataSourceID); }
			set { SetValue(colDataSourceID, value); }
		}

		public string mvDataSourceCategory
		{
			get { return GetString(mstrDataSourceCategory); }
			set { SetValue(mstrDataSourceCategory, value); }
		}

		/// <summary>
		/// mvDSName reads DSName. DSInstanceName has no property and is read through GetString with
		/// mstrDSInstanceName.
		/// </summary>
		public string mvDSName
		{
			get { return GetString(mstrDSName); }
			set { SetValue(mstrDSName, value); }
		}

		public string mvDBProviderName
		{
			get { return GetString(colDBProviderName); }
			set { SetValue(colDBProviderName, value); }
		}

		public string mvOLEDBProvider
		{
			get { return GetString(colOLEDBProvider); }
			set { SetValue(colOLEDBProvider, value); }
		}

		/// <summary>
		/// A setter of these int properties stores an int, which GetQuerySet writes as a double, so
		/// a port of 5000 goes out as 5000.0.
		/// </summary>
		public int mvServicePort
		{
			get { return GetInt(colServicePort); }
			set { SetValue(colServicePort, value); }
		}

		public int mvDSIdleTimeOut
		{
			get { return GetInt(colDSIdleTimeOut); }
			set { SetValue(colDSIdleTimeOut, value); }
		}

		public int mvDSPeakConnectionLimit
		{
			get { return GetInt(colDSPeakConnectionLimit); }
			set { SetValue(colDSPeakConnectionLimit, value); }
		}

		/// <summary>
		/// A value loaded as text from a hashtable is stored as text and written as text, not as a
		/// double, because GetQuerySet goes by the stored value's type.
		/// </summary>
		public int mvDSPoolSize
		{
			get { return GetInt(colDSPoolSize); }
			set { SetValue(colDSPoolSize, value); }
		}
	}
}
