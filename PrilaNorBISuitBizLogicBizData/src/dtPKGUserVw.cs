/*
 * Binds the view PKG.UserVw to dtBizBase with PackageUserID as key and twelve column names, and
 * passes false as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.UserVw: a user of a package with the employee (COMM.User).
	/// </summary>
	public class dtPKGUserVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "UserVw";

		/// <summary>
		/// The CONST_ names and the col names are both plain column-name constants; only the prefix
		/// differs. The list given to the base takes the key first, then the CONST_ names, then the
		/// rest.
		/// </summary>
		public const string CONST_PackageID = "PackageID";
		public const string CONST_EmployeeNTAccount = "EmployeeNTAccount";
		public const string CONST_IsPkgOwner = "IsPkgOwner";
		public const string CONST_IsEnabled = "IsEnabled";
		public const string CONST_IsDeleted = "IsDeleted";
		public const string colPackageUserID = "PackageUserID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colEmployeeID = "EmployeeID";
		public const string colEmployeeName = "EmployeeName";
		public const string colEmployeeEmail = "EmployeeEmail";
		/// <summary>
		/// IsDeletedEmployee and IsEnabledEmployee are separate from IsDeleted and IsEnabled, which
		/// share their names with columns of PKG.User.
		/// </summary>
		public const string colIsDeletedEmployee = "IsDeletedEmployee";
		public const string colIsEnabledEmployee = "IsEnabledEmployee";

		public dtPKGUserVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPackageUserID, false,
				colPackageUserID, CONST_PackageID, CONST_EmployeeNTAccount, CONST_IsPkgOwner, CONST_IsEnabled, CONST_IsDeleted, colTaskGroupIDs, colEmployeeID, colEmployeeName, colEmployeeEmail, colIsDeletedEmployee, colIsEnabledEmployee)
		{
		}
	}
}
