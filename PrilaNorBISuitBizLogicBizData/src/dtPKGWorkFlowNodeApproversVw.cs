/*
 * Binds the view PKG.WorkFlowNodeApproversVw to dtBizBase with NodeApproverID as key and fourteen
 * column names, and passes false as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.WorkFlowNodeApproversVw: an approver of an approval task with the names of the user, the approver group or the role.
	/// </summary>
	public class dtPKGWorkFlowNodeApproversVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "WorkFlowNodeApproversVw";

		/// <summary>
		/// The first seven names are the columns of PKG.WorkFlowNodeApprovers; the remaining seven
		/// are display and status columns that the view adds.
		/// </summary>
		public const string colNodeApproverID = "NodeApproverID";
		public const string colTaskID = "TaskID";
		public const string colApproverType = "ApproverType";
		public const string colApproverID = "ApproverID";
		public const string colApproverGroupID = "ApproverGroupID";
		public const string colFunctionalRoleID = "FunctionalRoleID";
		public const string colApproveSequence = "ApproveSequence";
		public const string colApproverName = "ApproverName";
		public const string colApproverNTAccount = "ApproverNTAccount";
		public const string colApproverEmail = "ApproverEmail";
		/// <summary>
		/// ApproverGroupName and FunctionalRoleName go with ApproverGroupID and FunctionalRoleID.
		/// </summary>
		public const string colApproverGroupName = "ApproverGroupName";
		public const string colFunctionalRoleName = "FunctionalRoleName";
		/// <summary>
		/// Deleted flags exist only for the approver group and the employee; the view has no such
		/// column for the functional role.
		/// </summary>
		public const string colApproverGroupIsDeleted = "ApproverGroupIsDeleted";
		public const string colEmployeeIsDeleted = "EmployeeIsDeleted";

		public dtPKGWorkFlowNodeApproversVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colNodeApproverID, false,
				colNodeApproverID, colTaskID, colApproverType, colApproverID, colApproverGroupID, colFunctionalRoleID, colApproveSequence, colApproverName, colApproverNTAccount, colApproverEmail, colApproverGroupName, colFunctionalRoleName, colApproverGroupIsDeleted, colEmployeeIsDeleted)
		{
		}
	}
}
