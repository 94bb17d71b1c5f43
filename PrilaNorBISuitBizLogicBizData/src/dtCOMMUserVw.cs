/*
 * Describes the COMM.UserVw view to dtBizBase. The constructor passes the schema, the view name,
 * UserID as key, a false flag and twenty-one column names. Beyond the fields COMM.User lists,
 * these add the department name and structure path and the department manager's ID, name and
 * e-mail. The class declares no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.UserVw: a user with the department and its manager.
	/// </summary>
	public class dtCOMMUserVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "UserVw";

		public const string mstrUserKey = "UserID";
		public const string mstrNTAccount = "NTAccount";
		public const string mstrName = "Name";
		public const string mstrEmployeeNo = "EmployeeNo";
		public const string mstrEmail = "Email";
		public const string mstrSupplementalAccount = "SupplementalAccount";
		/// <summary>
		/// DepartmentName, DepartmentMgrName and DepartmentMgrEmail have no counterpart in
		/// COMM.User's column list; they exist only as view columns.
		/// </summary>
		public const string mstrDepartmentName = "DepartmentName";
		public const string mstrDepartmentMgrName = "DepartmentMgrName";
		public const string mstrDepartmentMgrEmail = "DepartmentMgrEmail";
		public const string mstrBirthDay = "BirthDay";
		public const string mstrOnboardDate = "OnboardDate";
		public const string mstrDepartureDate = "DepartureDate";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colPictureURL = "PictureURL";
		/// <summary>
		/// DepartmentStructurePath carries the same column name here as in COMM.Department and
		/// COMM.DepartmentVw.
		/// </summary>
		public const string colDepartmentStructurePath = "DepartmentStructurePath";
		public const string colSex = "Sex";
		public const string colEmployeeStatus = "EmployeeStatus";
		public const string colEmployeeCategory = "EmployeeCategory";
		public const string colDepartmentID = "DepartmentID";
		public const string colDepartmentMgrID = "DepartmentMgrID";

		/// <summary>
		/// UserID is given as the key and again first in the list, matching COMM.User's key so a
		/// view row can be tied back to its table row.
		/// </summary>
		public dtCOMMUserVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrUserKey, false,
				mstrUserKey, mstrNTAccount, mstrName, mstrEmployeeNo, mstrEmail, mstrSupplementalAccount, mstrDepartmentName, mstrDepartmentMgrName, mstrDepartmentMgrEmail, mstrBirthDay, mstrOnboardDate, mstrDepartureDate, mstrIsEnabled, mstrIsDeleted, colPictureURL, colDepartmentStructurePath, colSex, colEmployeeStatus, colEmployeeCategory, colDepartmentID, colDepartmentMgrID)
		{
		}
	}
}
