using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.ApproverGroupMembers, a user (COMM.User) who is a member of an approver group; the key is ApproverGroupMemberID.
	/// </summary>
	public class dtCOMMApproverGroupMembers : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "ApproverGroupMembers";

		public const string mstrApproverGroupMemberKey = "ApproverGroupMemberID";
		public const string mstrApproverGroupKey = "ApproverGroupID";
		public const string mstrUserKey = "UserID";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";

		public dtCOMMApproverGroupMembers(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrApproverGroupMemberKey, true,
				mstrApproverGroupMemberKey, mstrApproverGroupKey, mstrUserKey)
		{
		}
	}
}
