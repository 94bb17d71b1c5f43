/*
 * Maps the COMM.DataSourceVw view onto dtBizBase: a data source row joined with its owner's name
 * and email, keyed by DataSourceID, with no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.DataSourceVw: a data source with the name and email of its owner (COMM.User).
	/// </summary>
	public class dtCOMMDataSourceVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DataSourceVw";

		public const string mstrDataSourceKey = "DataSourceID";
		public const string mstrDataSourceCategory = "DataSourceCategory";
		public const string mstrSourceName = "SourceName";
		public const string mstrInstanceName = "InstanceName";
		public const string mstrAlias = "Alias";
		public const string mstrDBProviderName = "DBProviderName";
		public const string mstrLocationCategory = "LocationCategory";
		public const string mstrIsSQLFarmWorker = "IsSQLFarmWorker";
		public const string mstrIsSharedWorker = "IsSharedWorker";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// The cstr* owner columns are in the column list like the rest, so a hashtable load copies
		/// them.
		/// </summary>
		public const string cstrDataSourceOwnerName = "DataSourceOwnerName";
		public const string cstrDataSourceOwnerEmail = "DataSourceOwnerEmail";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colOLEDBProvider = "OLEDBProvider";
		public const string colServicePort = "ServicePort";
		public const string colDSIdleTimeOut = "DSIdleTimeOut";
		public const string colDSPeakConnectionLimit = "DSPeakConnectionLimit";
		public const string colDSPoolSize = "DSPoolSize";
		public const string colDataSourceOwnerID = "DataSourceOwnerID";
		public const string colDescription = "Description";

		/// <summary>
		/// False makes NeedToControlSynchLock return false. The list holds every constant except
		/// the three SYS_Updated* names, with the mstr* and cstr* names first and the col* names
		/// after; that is also the order in which GetQuerySet adds changed columns.
		/// </summary>
		public dtCOMMDataSourceVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDataSourceKey, false,
				mstrDataSourceKey, mstrDataSourceCategory, mstrSourceName, mstrInstanceName, mstrAlias, mstrDBProviderName, mstrLocationCategory, mstrIsSQLFarmWorker, mstrIsSharedWorker, mstrIsEnabled, mstrIsDeleted, cstrDataSourceOwnerName, cstrDataSourceOwnerEmail, colOLEDBProvider, colServicePort, colDSIdleTimeOut, colDSPeakConnectionLimit, colDSPoolSize, colDataSourceOwnerID, colDescription)
		{
		}
	}
}
