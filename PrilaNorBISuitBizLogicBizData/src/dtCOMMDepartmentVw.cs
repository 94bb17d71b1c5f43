/*
 * Describes the COMM.DepartmentVw view to dtBizBase. The constructor passes the schema, the view
 * name, DepartmentID as key, a false flag and thirteen columns. Among them are the parent's name
 * and path and the manager's name and e-mail, which COMM.Department does not list. No typed
 * properties are declared.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.DepartmentVw: a department with its parent (name, structure path) and its manager (COMM.User).
	/// </summary>
	public class dtCOMMDepartmentVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DepartmentVw";

		/// <summary>
		/// DepartmentID is the same key column that COMM.Department uses, so a row here and a row
		/// there can be matched on it.
		/// </summary>
		public const string mstrDepartmentKey = "DepartmentID";
		public const string mstrParentDepartmentID = "ParentDepartmentID";
		public const string mstrName = "Name";
		public const string mstrDepartmentStructurePath = "DepartmentStructurePath";
		public const string mstrParentDepartmentStruturePath = "ParentDepartmentStruturePath";
		public const string mstrPreferOrder = "PreferOrder";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colParentDepartmentName = "ParentDepartmentName";
		public const string colDepartmentMgrID = "DepartmentMgrID";
		public const string colDepartmentMgrName = "DepartmentMgrName";
		public const string colDepartmentMgrEmail = "DepartmentMgrEmail";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// The key is named twice, as the key argument and as the first column. The flag after it
		/// is false, like the other view records, while COMM.Department passes true.
		/// </summary>
		public dtCOMMDepartmentVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDepartmentKey, false,
				mstrDepartmentKey, mstrParentDepartmentID, mstrName, mstrDepartmentStructurePath, mstrParentDepartmentStruturePath, mstrPreferOrder, mstrIsDeleted, colParentDepartmentName, colDepartmentMgrID, colDepartmentMgrName, colDepartmentMgrEmail, colDescription, colIsEnabled)
		{
		}
	}
}
