/*
 * Maps COMM.DataSource onto dtBizBase. The constants name a data source's connection settings
 * (provider, instance, port, pool and timeout limits) and its flags. The constructor lists every
 * constant except the SYS_Updated* names as the columns that loads copy and that inserts or
 * updates write.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.DataSource, a database server (or other source) with its connection settings; the key is DataSourceID.
	/// </summary>
	public class dtCOMMDataSource : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DataSource";

		public const string mstrDataSourceKey = "DataSourceID";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDataSourceCategory = "DataSourceCategory";
		public const string colSourceName = "SourceName";
		public const string colInstanceName = "InstanceName";
		public const string colAlias = "Alias";
		public const string colDBProviderName = "DBProviderName";
		public const string colOLEDBProvider = "OLEDBProvider";
		/// <summary>
		/// ServicePort, DSIdleTimeOut, DSPeakConnectionLimit and DSPoolSize go out as doubles when
		/// the stored value is numeric and as text when it was set as a string, because GetQuerySet
		/// goes by the stored value's type.
		/// </summary>
		public const string colServicePort = "ServicePort";
		public const string colLocationCategory = "LocationCategory";
		public const string colDSIdleTimeOut = "DSIdleTimeOut";
		public const string colDSPeakConnectionLimit = "DSPeakConnectionLimit";
		public const string colDSPoolSize = "DSPoolSize";
		/// <summary>
		/// In an insert or update, a bool value of these flags is written as 1 or 0 and an int as a
		/// double: true goes out as 1, and the int 1 goes out as 1.0.
		/// </summary>
		public const string colIsSQLFarmWorker = "IsSQLFarmWorker";
		public const string colIsSharedWorker = "IsSharedWorker";
		public const string colDataSourceOwnerID = "DataSourceOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// True makes NeedToControlSynchLock return true. The order of this list is the order in
		/// which GetQuerySet adds the changed columns.
		/// </summary>
		public dtCOMMDataSource(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDataSourceKey, true,
				mstrDataSourceKey, mstrIsDeleted, colDataSourceCategory, colSourceName, colInstanceName, colAlias, colDBProviderName, colOLEDBProvider, colServicePort, colLocationCategory, colDSIdleTimeOut, colDSPeakConnectionLimit, colDSPoolSize, colIsSQLFarmWorker, colIsSharedWorker, colDataSourceOwnerID, colDescription, colIsEnabled)
		{
		}
	}
}
