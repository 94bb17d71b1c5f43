using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.WorkingTable, which links a table definition (COMM.DataTable) to a package as a table of its working database; the key is WorkingTableID. It does not take part in the SYS_UpdatedKey lock: the list gives the SYS_UpdatedKey of the COMM.DataTable row, which the delete checks.
	/// </summary>
	public class dtPKGWorkingTable : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "WorkingTable";

		public const string colWorkingTableID = "WorkingTableID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colDataTableID = "DataTableID";

		public dtPKGWorkingTable(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colWorkingTableID, false,
				colWorkingTableID, colPackageID, colTaskGroupIDs, colDataTableID)
		{
		}
	}
}
