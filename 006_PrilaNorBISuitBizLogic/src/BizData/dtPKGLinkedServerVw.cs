using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.LinkedServerVw: a linked server of a package with its database and data source.
	/// </summary>
	public class dtPKGLinkedServerVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "LinkedServerVw";

		public const string colLinkedServerID = "LinkedServerID";
		public const string colDBLinkedServerName = "DBLinkedServerName";
		public const string colDataSourceCategory = "DataSourceCategory";
		public const string colDSName = "DSName";
		public const string colDatabaseName = "DatabaseName";
		public const string colOLEDBProvider = "OLEDBProvider";

		public dtPKGLinkedServerVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colLinkedServerID, false,
				colLinkedServerID, colDBLinkedServerName, colDataSourceCategory, colDSName, colDatabaseName, colOLEDBProvider)
		{
		}

		public string mDBLinkedServerName
		{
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
