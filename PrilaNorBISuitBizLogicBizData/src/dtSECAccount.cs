using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.Account, a login account of a user of COMM.User; the key is AccountID.
	/// </summary>
	public class dtSECAccount : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "Account";

		public const string FLD_NAME_AccountID = "AccountID";
		public const string FLD_NAME_UserID = "UserID";
		public const string FLD_NAME_AccountName = "AccountName";
		public const string FLD_NAME_ExpiredDate = "ExpiredDate";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		public const string FLD_NAME_SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string FLD_NAME_SYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colPassword = "Password";
		// Columns of the view SEC.AccountVw (from COMM.User and COMM.Department), not of the table.
		public const string FLD_NAME_EmployeeName = "EmployeeName";
		public const string FLD_NAME_EmployeeEmail = "EmployeeEmail";
		public const string FLD_NAME_DepartmentName = "DepartmentName";

		public dtSECAccount(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_AccountID, true,
				FLD_NAME_AccountID, FLD_NAME_UserID, FLD_NAME_AccountName, FLD_NAME_ExpiredDate, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted, colPassword)
		{
		}
	}
}
