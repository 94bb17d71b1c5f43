using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskEMail_Attachments, an attachment of a task's mail: an uploaded file (IsTaskRelated 0) or the file another task generates (IsTaskRelated 1); the key is AttachmentID.
	/// </summary>
	public class dtPKGTaskEMailAttachments : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskEMail_Attachments";

		public const string colAttachmentID = "AttachmentID";
		public const string colEMailID = "EMailID";
		public const string colIsTaskRelated = "IsTaskRelated";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colAttachmentFileName = "AttachmentFileName";
		public const string colAttachSequence = "AttachSequence";
		public const string colAttachmentByteData = "AttachmentByteData";

		public dtPKGTaskEMailAttachments(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colAttachmentID, true,
				colAttachmentID, colEMailID, colIsTaskRelated, colRelatedTaskID, colAttachmentFileName, colAttachSequence, colAttachmentByteData)
		{
		}
	}
}
