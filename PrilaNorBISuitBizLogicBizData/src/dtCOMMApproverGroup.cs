/*
 * Maps COMM.ApproverGroup onto dtBizBase with no typed properties, so callers read and set the
 * group's name, type, flags and description through GetValue, GetString and SetValue, using these
 * constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.ApproverGroup, a group of approvers; the key is ApproverGroupID.
	/// </summary>
	public class dtCOMMApproverGroup : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "ApproverGroup";

		public const string mstrApproverGroupKey = "ApproverGroupID";
		public const string mstrApproverGroupName = "ApproverGroupName";
		public const string mstrGroupType = "GroupType";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		/// <summary>
		/// Description is the only col* name here; mstr* and col* names go into the same column
		/// list, and dtBizBase treats them alike.
		/// </summary>
		public const string colDescription = "Description";

		/// <summary>
		/// True makes NeedToControlSynchLock return true, and the SYS_Updated* names are left out
		/// of the list.
		/// </summary>
		public dtCOMMApproverGroup(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrApproverGroupKey, true,
				mstrApproverGroupKey, mstrApproverGroupName, mstrGroupType, mstrIsEnabled, mstrIsDeleted, colDescription)
		{
		}
	}
}
