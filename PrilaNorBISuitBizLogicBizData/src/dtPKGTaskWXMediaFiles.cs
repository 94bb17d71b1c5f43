using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskWX_MediaFiles, a media file of a task's WeChat message: an uploaded file (IsTaskRelated 0) or another task's file; the key is MediaFileID.
	/// </summary>
	public class dtPKGTaskWXMediaFiles : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskWX_MediaFiles";

		public const string colMediaFileID = "MediaFileID";
		public const string colWX_MsgID = "WX_MsgID";
		public const string colIsTaskRelated = "IsTaskRelated";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colMediaFileName = "MediaFileName";
		public const string colMediaFileType = "MediaFileType";
		public const string colMediaFileData = "MediaFileData";

		public dtPKGTaskWXMediaFiles(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colMediaFileID, true,
				colMediaFileID, colWX_MsgID, colIsTaskRelated, colRelatedTaskID, colMediaFileName, colMediaFileType, colMediaFileData)
		{
		}
	}
}
