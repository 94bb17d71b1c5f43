/*
 * Binds the table PKG.WorkFlowNodeApprovers to dtBizBase with NodeApproverID as key, passing true
 * as the flag after the key. It adds string properties for five of its columns, which read with
 * GetString and write with SetValue on the base.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.WorkFlowNodeApprovers, an approver of an approval task: a user, an approver group or a functional role; the key is NodeApproverID.
	/// </summary>
	public class dtPKGWorkFlowNodeApprovers : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "WorkFlowNodeApprovers";

		public const string colNodeApproverID = "NodeApproverID";
		public const string colTaskID = "TaskID";
		public const string colApproverType = "ApproverType";
		public const string colApproverID = "ApproverID";
		public const string colApproverGroupID = "ApproverGroupID";
		public const string colFunctionalRoleID = "FunctionalRoleID";
		/// <summary>
		/// ApproveSequence and the key have no property of their own; read them through the base by
		/// these names.
		/// </summary>
		public const string colApproveSequence = "ApproveSequence";

		public dtPKGWorkFlowNodeApprovers(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colNodeApproverID, true,
				colNodeApproverID, colTaskID, colApproverType, colApproverID, colApproverGroupID, colFunctionalRoleID, colApproveSequence)
		{
		}

		public string mTaskID
		{
			get { return GetString(colTaskID); }
			set { SetValue(colTaskID, value); }
		}

		/// <summary>
		/// Nothing in this class ties ApproverType to one of ApproverID, ApproverGroupID or
		/// FunctionalRoleID, and setting one of those properties does not clear the other two.
		/// </summary>
		public string mApproverType
		{
			get { return GetString(colApproverType); }
			set { SetValue(colApproverType, value); }
		}

		public string mApproverID
		{
			get { return GetString(colApproverID); }
			set { SetValue(colApproverID, value); }
		}

		public string mApproverGroupID
		{
			get { return GetString(colApproverGroupID); }
			set { SetValue(colApproverGroupID, value); }
		}

		public string mFunctionalRoleID
		{
			get { return GetString(colFunctionalRoleID); }
			set { SetValue(colFunctionalRoleID, value); }
		}
	}
}
