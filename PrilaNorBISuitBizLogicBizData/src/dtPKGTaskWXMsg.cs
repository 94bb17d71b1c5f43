/*
 * Binds the table PKG.TaskWXMsg to dtBizBase with WX_MsgID as key and ten column names, and passes
 * true as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskWXMsg, the WeChat message a task sends; the key is WX_MsgID.
	/// </summary>
	public class dtPKGTaskWXMsg : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskWXMsg";

		/// <summary>
		/// PKG.TaskWX_MediaFiles rows also carry a WX_MsgID column, which ties each media file to
		/// its message.
		/// </summary>
		public const string colWX_MsgID = "WX_MsgID";
		/// <summary>
		/// TaskID links the message to its task.
		/// </summary>
		public const string colTaskID = "TaskID";
		public const string colMsgType = "MsgType";
		public const string colTargetObjType = "TargetObjType";
		public const string colTargetObjIDs = "TargetObjIDs";
		public const string colAgentID = "AgentID";
		public const string colMsgTitle = "MsgTitle";
		public const string colMsgContent = "MsgContent";
		public const string colMsgURL = "MsgURL";
		public const string colIsSafe = "IsSafe";

		public dtPKGTaskWXMsg(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colWX_MsgID, true,
				colWX_MsgID, colTaskID, colMsgType, colTargetObjType, colTargetObjIDs, colAgentID, colMsgTitle, colMsgContent, colMsgURL, colIsSafe)
		{
		}
	}
}
