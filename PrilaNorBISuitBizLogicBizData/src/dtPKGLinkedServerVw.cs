/*
 * Maps a row of the package linked-server view onto dtBizBase by giving the base constructor the
 * schema, view name, key column and full column list, then exposes five text columns as string
 * properties. The constants are the only place each column name is spelled, so the constructor
 * list and the accessors stay in step because both refer to them.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.LinkedServerVw: a linked server of a package with its database and data source.
	/// </summary>
	public class dtPKGLinkedServerVw : dtBizBase
	{
		/// <summary>
		/// Schema and view name go to the base constructor together; changing either points the
		/// record at a different database object.
		/// </summary>
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "LinkedServerVw";

		public const string colLinkedServerID = "LinkedServerID";
		public const string colDBLinkedServerName = "DBLinkedServerName";
		public const string colDataSourceCategory = "DataSourceCategory";
		public const string colDSName = "DSName";
		public const string colDatabaseName = "DatabaseName";
		public const string colOLEDBProvider = "OLEDBProvider";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colDatabaseID = "DatabaseID";
		public const string colDataSourceID = "DataSourceID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";
		public const string colIsDeletedDatabase = "IsDeletedDatabase";
		public const string colIsEnabledDatabase = "IsEnabledDatabase";
		public const string colIsDeletedDataSource = "IsDeletedDataSource";
		public const string colIsEnabledDataSource = "IsEnabledDataSource";

		/// <summary>
		/// Passes false where the table classes in this group, such as dtPKGPackage and dtPKGTask,
		/// pass true; the key column is also repeated as the first entry of the column list.
		/// </summary>
		public dtPKGLinkedServerVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colLinkedServerID, false,
				colLinkedServerID, colDBLinkedServerName, colDataSourceCategory, colDSName, colDatabaseName, colOLEDBProvider, colPackageID, colTaskGroupIDs, colDatabaseID, colDataSourceID, colDescription, colIsEnabled, colIsDeleted, colIsDeletedDatabase, colIsEnabledDatabase, colIsDeletedDataSource, colIsEnabledDataSource)
		{
		}

		public string mDBLinkedServerName
		{
			// The getter reads through GetString and the setter writes through SetValue, both
			// keyed by the same constant, so renaming the column means changing one string.
			get { return GetString(colDBLinkedServerName); }
			set { SetValue(colDBLinkedServerName, value); }
		}

		public string mvDataSourceCategory
		{
			get { return GetString(colDataSourceCategory); }
			set { SetValue(colDataSourceCategory, value); }
		}

		public string mvDSName
		{
			get { return GetString(colDSName); }
			set { SetValue(colDSName, value); }
		}

		public string mvDatabaseName
		{
			get { return GetString(colDatabaseName); }
			set { SetValue(colDatabaseName, value); }
		}

		public string mvOLEDBProvider
		{
			get { return GetString(colOLEDBProvider); }
			set { SetValue(colOLEDBProvider, value); }
		}
	}
}
