/*
 * Maps the COMM.ApproverGroupMembersVw view onto dtBizBase: one group membership joined with the
 * group name and employee details, keyed by ApproverGroupMemberID. It has no typed properties, so
 * values are read through GetValue, GetString or GetInt with these constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view COMM.ApproverGroupMembersVw: a member of an approver group with the group name and the employee (COMM.User).
	/// </summary>
	public class dtCOMMApproverGroupMembersVw : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "ApproverGroupMembersVw";

		public const string mstrApproverGroupMemberKey = "ApproverGroupMemberID";
		public const string mstrApproverGroupKey = "ApproverGroupID";
		public const string mstrUserKey = "UserID";
		public const string mstrEmployeeName = "EmployeeName";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colApproverGroupName = "ApproverGroupName";
		public const string colEmployeeNo = "EmployeeNo";
		public const string colEmployeeEmail = "EmployeeEmail";
		public const string colEmployeeNTAccount = "EmployeeNTAccount";
		public const string colDepartmentName = "DepartmentName";
		/// <summary>
		/// EmployeeIsEnabled and EmployeeIsDeleted come from the employee row, and this class
		/// declares no IsEnabled or IsDeleted name of its own.
		/// </summary>
		public const string colEmployeeIsEnabled = "EmployeeIsEnabled";
		public const string colEmployeeIsDeleted = "EmployeeIsDeleted";

		/// <summary>
		/// False makes NeedToControlSynchLock return false. Only the SYS_Updated* constants are
		/// left out of the list, so a hashtable load skips them, while InitiateByDataRow still
		/// copies every column the DataRow has.
		/// </summary>
		public dtCOMMApproverGroupMembersVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrApproverGroupMemberKey, false,
				mstrApproverGroupMemberKey, mstrApproverGroupKey, mstrUserKey, mstrEmployeeName, colApproverGroupName, colEmployeeNo, colEmployeeEmail, colEmployeeNTAccount, colDepartmentName, colEmployeeIsEnabled, colEmployeeIsDeleted)
		{
		}
	}
}
