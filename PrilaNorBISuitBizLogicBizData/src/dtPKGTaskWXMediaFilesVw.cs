using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskWX_MediaFilesVw: a media file of a WeChat message, without its bytes, with the task it comes from.
	/// </summary>
	public class dtPKGTaskWXMediaFilesVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskWX_MediaFilesVw";

		public const string colMediaFileID = "MediaFileID";
		public const string colWX_MsgID = "WX_MsgID";
		public const string colIsTaskRelated = "IsTaskRelated";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colRelatedTaskNo = "RelatedTaskNo";
		public const string colRelatedTaskName = "RelatedTaskName";
		public const string colMediaFileName = "MediaFileName";
		public const string colMediaFileType = "MediaFileType";

		public dtPKGTaskWXMediaFilesVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colMediaFileID, false,
				colMediaFileID, colWX_MsgID, colIsTaskRelated, colRelatedTaskID, colRelatedTaskNo, colRelatedTaskName, colMediaFileName, colMediaFileType)
		{
		}
	}
}
