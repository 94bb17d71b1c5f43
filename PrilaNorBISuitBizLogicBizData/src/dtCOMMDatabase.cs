/*
 * Maps COMM.Database onto dtBizBase and adds typed properties: strings for the key, the data
 * source and the name, and ints for the IsEnabled, IsDeleted and IsSysSQLFarmDB flags. Getters
 * read the stored value, and setters go through SetValue, which flags the column so that
 * GetQuerySet's next insert or update writes it.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.Database, a database of a data source; the key is DatabaseID.
	/// </summary>
	public class dtCOMMDatabase : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "Database";

		public const string mstrDatabaseKey = "DatabaseID";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDataSourceID = "DataSourceID";
		public const string colDatabaseName = "DatabaseName";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsSysSQLFarmDB = "IsSysSQLFarmDB";
		public const string colDatabaseOwnerID = "DatabaseOwnerID";
		public const string colDescription = "Description";
		/// <summary>
		/// AppServerHost, ClientLanguage, ClientNumber, GrpServer and SystemNumber have no typed
		/// property and are reached through GetValue or GetString with these constants.
		/// </summary>
		public const string colAppServerHost = "AppServerHost";
		public const string colClientLanguage = "ClientLanguage";
		public const string colClientNumber = "ClientNumber";
		public const string colGrpServer = "GrpServer";
		public const string colSystemNumber = "SystemNumber";

		/// <summary>
		/// True makes NeedToControlSynchLock return true.
		/// </summary>
		public dtCOMMDatabase(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDatabaseKey, true,
				mstrDatabaseKey, mstrIsDeleted, colDataSourceID, colDatabaseName, colIsEnabled, colIsSysSQLFarmDB, colDatabaseOwnerID, colDescription, colAppServerHost, colClientLanguage, colClientNumber, colGrpServer, colSystemNumber)
		{
		}

		/// <summary>
		/// Setting mDatabaseID flags the key column, which is in the list, so an insert or update
		/// also writes it. New and a key-less hashtable load already set the key to a new GUID.
		/// </summary>
		public string mDatabaseID
		{
			get { return GetString(mstrDatabaseKey); }
			set { SetValue(mstrDatabaseKey, value); }
		}

		public string mDataSourceID
		{
			get { return GetString(colDataSourceID); }
			set { SetValue(colDataSourceID, value); }
		}

		public string mDatabaseName
		{
			get { return GetString(colDatabaseName); }
			set { SetValue(colDatabaseName, value); }
		}

		/// <summary>
		/// An int stored by these setters is written by GetQuerySet as a double, so setting 1 sends
		/// 1.0. A bool loaded from a DataRow bit column goes out as 1 or 0 instead.
		/// </summary>
		public int mIsEnabled
		{
			get { return GetInt(colIsEnabled); }
			set { SetValue(colIsEnabled, value); }
		}

		public int mIsDeleted
		{
			get { return GetInt(mstrIsDeleted); }
			set { SetValue(mstrIsDeleted, value); }
		}

		public int mIsSysSQLFarmDB
		{
			get { return GetInt(colIsSysSQLFarmDB); }
			set { SetValue(colIsSysSQLFarmDB, value); }
		}
	}
}
