using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskConditionSwitch, a branch of a switch task: the task to go on with when its conditions hold; the key is SwitchID.
	/// </summary>
	public class dtPKGTaskConditionSwitch : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskConditionSwitch";

		public const string colSwitchID = "SwitchID";
		public const string colTaskID = "TaskID";
		public const string colSwitchName = "SwitchName";
		public const string colSortIndex = "SortIndex";
		public const string colLogicType = "LogicType";
		public const string colNextTaskID = "NextTaskID";
		public const string colDescription = "Description";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGTaskConditionSwitch(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colSwitchID, true,
				colSwitchID, colTaskID, colSwitchName, colSortIndex, colLogicType, colNextTaskID, colDescription, colIsDeleted)
		{
		}
	}
}
