/*
 * Maps the COMM.DataTableVw view onto dtBizBase: a table definition joined with its database, data
 * source and owner name, keyed by DataTableID, with no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.DataTableVw: a table definition with its database, data source and the name of its owner.
	/// </summary>
	public class dtCOMMDataTableVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DataTableVw";

		public const string mstrDataTableKey = "DataTableID";
		public const string mstrDataTableName = "DataTableName";
		public const string mstrDatabaseName = "DatabaseName";
		public const string mstrDataSourceCategory = "DataSourceCategory";
		public const string mstrSourceName = "SourceName";
		public const string mstrDSAliasName = "DSAliasName";
		/// <summary>
		/// cstrTableOwnerName is the owner's name from the join, next to colTableOwnerID, which
		/// holds the owner's ID.
		/// </summary>
		public const string cstrTableOwnerName = "TableOwnerName";
		public const string mstrIsSQLFarmWorker = "IsSQLFarmWorker";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// IsDeleted, IsDatabaseDeleted and IsDataSourceDeleted are three separate columns, and
		/// nothing in this class combines them.
		/// </summary>
		public const string mstrIsDatabaseDeleted = "IsDatabaseDeleted";
		public const string mstrIsDataSourceDeleted = "IsDataSourceDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDataTableSchema = "DataTableSchema";
		public const string colDatabaseID = "DatabaseID";
		public const string colDataSourceID = "DataSourceID";
		public const string colTableOwnerID = "TableOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// False makes NeedToControlSynchLock return false. All constants but the SYS_Updated*
		/// names are listed, so a hashtable load copies each joined column it finds, such as
		/// DSAliasName or TableOwnerName.
		/// </summary>
		public dtCOMMDataTableVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDataTableKey, false,
				mstrDataTableKey, mstrDataTableName, mstrDatabaseName, mstrDataSourceCategory, mstrSourceName, mstrDSAliasName, cstrTableOwnerName, mstrIsSQLFarmWorker, mstrIsDeleted, mstrIsDatabaseDeleted, mstrIsDataSourceDeleted, colDataTableSchema, colDatabaseID, colDataSourceID, colTableOwnerID, colDescription, colIsEnabled)
		{
		}
	}
}
