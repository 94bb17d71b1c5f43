using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskConfigure, how an execution case runs a task (retries, time-out, failure handling); the key is TaskConfigureID.
	/// </summary>
	public class dtPKGTaskConfigure : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskConfigure";

		public const string colTaskConfigureID = "TaskConfigureID";
		public const string colTaskID = "TaskID";
		public const string colRetryTimes = "RetryTimes";
		public const string colRetryInterval = "RetryInterval";
		public const string colTimeoutMinutes = "TimeoutMinutes";
		public const string colIsIgnoreFailure = "IsIgnoreFailure";

		public dtPKGTaskConfigure(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskConfigureID, true,
				colTaskConfigureID, colTaskID, colRetryTimes, colRetryInterval, colTimeoutMinutes, colIsIgnoreFailure)
		{
		}
	}
}
