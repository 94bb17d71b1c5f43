/*
 * Maps rows of COMM.DatabaseVw onto the dtBizBase record machinery. The constructor hands the base
 * the login user, the schema and view name, the key column, a false flag and twenty-eight column
 * names. Seven typed properties then read through GetString and write through SetValue, each on
 * one of those column-name constants. Because the constants feed both the constructor list and the
 * properties, renaming a view column means changing one string here.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.DatabaseVw: a database with its data source (COMM.DataSource) and the name of its owner.
	/// </summary>
	public class dtCOMMDatabaseVw : dtBizBase
	{
		/// <summary>
		/// Schema and view name are public constants, so other code can name this view without
		/// creating an instance.
		/// </summary>
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DatabaseVw";

		/// <summary>
		/// Each string must equal the view's column name exactly. DatabaseID is used both as the
		/// key argument and as the first entry of the column list.
		/// </summary>
		public const string cstrDatabaseOwnerName = "DatabaseOwnerName";
		public const string mstrAppServerHost = "AppServerHost";
		public const string mstrDSAliasName = "DSAliasName";
		public const string mstrDSInstanceName = "DSInstanceName";
		public const string mstrDSName = "DSName";
		public const string mstrDataSourceCategory = "DataSourceCategory";
		public const string mstrDatabaseKey = "DatabaseID";
		public const string mstrDatabaseName = "DatabaseName";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrIsDeletedDataSource = "IsDeletedDataSource";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsEnabledDataSource = "IsEnabledDataSource";
		public const string mstrIsSQLFarmWorker = "IsSQLFarmWorker";
		public const string mstrIsSysSQLFarmDB = "IsSysSQLFarmDB";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colClientLanguage = "ClientLanguage";
		public const string colClientNumber = "ClientNumber";
		public const string colGrpServer = "GrpServer";
		public const string colSystemNumber = "SystemNumber";
		public const string colDataSourceID = "DataSourceID";
		public const string colDatabaseOwnerID = "DatabaseOwnerID";
		public const string colDatabaseOwnerEmail = "DatabaseOwnerEmail";
		public const string colDescription = "Description";
		public const string colDBProviderName = "DBProviderName";
		public const string colOLEDBProvider = "OLEDBProvider";
		public const string colServicePort = "ServicePort";
		public const string colLocationCategory = "LocationCategory";
		public const string colIsSharedWorker = "IsSharedWorker";

		/// <summary>
		/// The key column is given twice: once as the key argument and once at the head of the
		/// column list. The flag after it is false, as in the other view records, while
		/// COMM.Department and COMM.User pass true.
		/// </summary>
		public dtCOMMDatabaseVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDatabaseKey, false,
				mstrDatabaseKey, cstrDatabaseOwnerName, mstrAppServerHost, mstrDSAliasName, mstrDSInstanceName, mstrDSName, mstrDataSourceCategory, mstrDatabaseName, mstrIsDeleted, mstrIsDeletedDataSource, mstrIsEnabled, mstrIsEnabledDataSource, mstrIsSQLFarmWorker, mstrIsSysSQLFarmDB, colClientLanguage, colClientNumber, colGrpServer, colSystemNumber, colDataSourceID, colDatabaseOwnerID, colDatabaseOwnerEmail, colDescription, colDBProviderName, colOLEDBProvider, colServicePort, colLocationCategory, colIsSharedWorker)
		{
		}

		/// <summary>
		/// Reads and writes DatabaseID through the same constant the constructor uses as key, so
		/// the property and the base key stay on one column.
		/// </summary>
		public string mDatabaseID
		{
			get { return GetString(mstrDatabaseKey); }
			set { SetValue(mstrDatabaseKey, value); }
		}

		/// <summary>
		/// Each property below uses one constant for both get and set, so a value set is read back
		/// from the same column name. Each returns a string, with no conversion in this class.
		/// </summary>
		public string mDatabaseName
		{
			get { return GetString(mstrDatabaseName); }
			set { SetValue(mstrDatabaseName, value); }
		}

		public string mAppServerHost
		{
			get { return GetString(mstrAppServerHost); }
			set { SetValue(mstrAppServerHost, value); }
		}

		public string mClientLanguage
		{
			get { return GetString(colClientLanguage); }
			set { SetValue(colClientLanguage, value); }
		}

		public string mClientNumber
		{
			get { return GetString(colClientNumber); }
			set { SetValue(colClientNumber, value); }
		}

		public string mGrpServer
		{
			get { return GetString(colGrpServer); }
			set { SetValue(colGrpServer, value); }
		}

		public string mSystemNumber
		{
			get { return GetString(colSystemNumber); }
			set { SetValue(colSystemNumber, value); }
		}
	}
}
