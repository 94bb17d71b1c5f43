/*
 * Binds the view PKG.WorkingTableVw to dtBizBase with WorkingTableID as key and ten column names,
 * and passes false as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.WorkingTableVw: a working table of a package with its table definition (COMM.DataTable) and database.
	/// </summary>
	public class dtPKGWorkingTableVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "WorkingTableVw";

		/// <summary>
		/// The first four names are the whole column list of dtPKGWorkingTable. The other six,
		/// including IsEnabled and IsDeleted, are not columns of that class.
		/// </summary>
		public const string colWorkingTableID = "WorkingTableID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colDataTableID = "DataTableID";
		public const string colDataTableName = "DataTableName";
		public const string colDataTableSchema = "DataTableSchema";
		public const string colDatabaseID = "DatabaseID";
		public const string colDatabaseName = "DatabaseName";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGWorkingTableVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colWorkingTableID, false,
				colWorkingTableID, colPackageID, colTaskGroupIDs, colDataTableID, colDataTableName, colDataTableSchema, colDatabaseID, colDatabaseName, colIsEnabled, colIsDeleted)
		{
		}
	}
}
