using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskPreCondition, how the precondition of a task is checked (its items are PKG.TaskConditionItems); the key is PreConditionID.
	/// </summary>
	public class dtPKGTaskPreCondition : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskPreCondition";

		public const string colPreConditionID = "PreConditionID";
		public const string colTaskID = "TaskID";
		public const string colLogicType = "LogicType";
		public const string colMaxCheckTimes = "MaxCheckTimes";
		public const string colCheckInterval = "CheckInterval";
		public const string colActionOnFailed = "ActionOnFailed";

		public dtPKGTaskPreCondition(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPreConditionID, true,
				colPreConditionID, colTaskID, colLogicType, colMaxCheckTimes, colCheckInterval, colActionOnFailed)
		{
		}
	}
}
