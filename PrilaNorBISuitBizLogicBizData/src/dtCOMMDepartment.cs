/*
 * Describes COMM.Department to dtBizBase. The constructor passes the schema, the table,
 * DepartmentID as key, a true flag and nine column names, and the class declares no typed
 * properties of its own.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.Department, a department of the organisation tree; the key is DepartmentID.
	/// </summary>
	public class dtCOMMDepartment : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "Department";

		public const string mstrDepartmentKey = "DepartmentID";
		public const string mstrParentDepartmentKey = "ParentDepartmentID";
		public const string mstrDepartmentStructurePath = "DepartmentStructurePath";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colName = "Name";
		public const string colDepartmentMgrID = "DepartmentMgrID";
		public const string colPreferOrder = "PreferOrder";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// DepartmentID is passed as the key and again first in the column list. The true flag here
		/// differs from the false that COMM.DepartmentVw passes for the same key.
		/// </summary>
		public dtCOMMDepartment(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDepartmentKey, true,
				mstrDepartmentKey, mstrParentDepartmentKey, mstrDepartmentStructurePath, mstrIsDeleted, colName, colDepartmentMgrID, colPreferOrder, colDescription, colIsEnabled)
		{
		}
	}
}
