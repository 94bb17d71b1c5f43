using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskConditionSwitchVw: a branch of a switch task with the name of the task it goes on with.
	/// </summary>
	public class dtPKGTaskConditionSwitchVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskConditionSwitchVw";

		public const string colSwitchID = "SwitchID";
		public const string colTaskID = "TaskID";
		public const string colSwitchName = "SwitchName";
		public const string colSortIndex = "SortIndex";
		public const string colLogicType = "LogicType";
		public const string colNextTaskID = "NextTaskID";
		public const string colNextTaskNo = "NextTaskNo";
		public const string colNextTaskName = "NextTaskName";
		public const string colDescription = "Description";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGTaskConditionSwitchVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colSwitchID, false,
				colSwitchID, colTaskID, colSwitchName, colSortIndex, colLogicType, colNextTaskID, colNextTaskNo, colNextTaskName, colDescription, colIsDeleted)
		{
		}
	}
}
