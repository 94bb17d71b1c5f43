/*
 * Binds the view SEC.AccountVw to dtBizBase with AccountID as key and fifteen column names, and
 * passes false as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view SEC.AccountVw: an account with its user (employee), the user's department and the department manager.
	/// </summary>
	public class dtSECAccountVw : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "AccountVw";

		/// <summary>
		/// The first six names are columns of SEC.Account; dtSECAccount declares them with
		/// FLD_NAME_ constants that hold the same strings.
		/// </summary>
		public const string colAccountID = "AccountID";
		public const string colUserID = "UserID";
		public const string colAccountName = "AccountName";
		public const string colExpiredDate = "ExpiredDate";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";
		/// <summary>
		/// EmployeeName, EmployeeEmail and DepartmentName are also declared in dtSECAccount, whose
		/// comment places them in this view. The Password column of SEC.Account is not in this
		/// list.
		/// </summary>
		public const string colEmployeeName = "EmployeeName";
		public const string colEmployeeSex = "EmployeeSex";
		public const string colEmployeeNTAccount = "EmployeeNTAccount";
		public const string colEmployeeNo = "EmployeeNo";
		public const string colEmployeeEmail = "EmployeeEmail";
		public const string colDepartmentID = "DepartmentID";
		public const string colDepartmentName = "DepartmentName";
		public const string colDepartmentMgrName = "DepartmentMgrName";
		public const string colDepartmentMgrEmail = "DepartmentMgrEmail";

		public dtSECAccountVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colAccountID, false,
				colAccountID, colUserID, colAccountName, colExpiredDate, colIsEnabled, colIsDeleted, colEmployeeName, colEmployeeSex, colEmployeeNTAccount, colEmployeeNo, colEmployeeEmail, colDepartmentID, colDepartmentName, colDepartmentMgrName, colDepartmentMgrEmail)
		{
		}
	}
}
