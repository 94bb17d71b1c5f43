/*
 * Describes COMM.User to dtBizBase. The constructor passes the schema, the table, UserID as key, a
 * true flag and sixteen column names, and the class adds no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.User, a user (employee); the key is UserID.
	/// </summary>
	public class dtCOMMUser : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "User";

		public const string mstrUserKey = "UserID";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colNTAccount = "NTAccount";
		public const string colName = "Name";
		public const string colEmployeeNo = "EmployeeNo";
		public const string colEmail = "Email";
		public const string colSupplementalAccount = "SupplementalAccount";
		public const string colSex = "Sex";
		public const string colEmployeeStatus = "EmployeeStatus";
		public const string colEmployeeCategory = "EmployeeCategory";
		/// <summary>
		/// DepartmentID has the same name as the key column of COMM.Department, which ties a user
		/// to a department row.
		/// </summary>
		public const string colDepartmentID = "DepartmentID";
		public const string colBirthDay = "BirthDay";
		public const string colOnboardDate = "OnboardDate";
		public const string colDepartureDate = "DepartureDate";
		public const string colPictureURL = "PictureURL";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// The key is named twice, as the key argument and first in the column list. The true flag
		/// matches COMM.Department and differs from the false that COMM.UserVw passes for the same
		/// key.
		/// </summary>
		public dtCOMMUser(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrUserKey, true,
				mstrUserKey, mstrIsDeleted, colNTAccount, colName, colEmployeeNo, colEmail, colSupplementalAccount, colSex, colEmployeeStatus, colEmployeeCategory, colDepartmentID, colBirthDay, colOnboardDate, colDepartureDate, colPictureURL, colIsEnabled)
		{
		}
	}
}
