using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskEMail_AttachmentsVw: an attachment of a task's mail, without its bytes, with the task it comes from.
	/// </summary>
	public class dtPKGTaskEMailAttachmentsVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskEMail_AttachmentsVw";

		public const string colAttachmentID = "AttachmentID";
		public const string colEMailID = "EMailID";
		public const string colIsTaskRelated = "IsTaskRelated";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colRelatedTaskNo = "RelatedTaskNo";
		public const string colRelatedTaskName = "RelatedTaskName";
		public const string colAttachmentFileName = "AttachmentFileName";
		public const string colAttachSequence = "AttachSequence";

		public dtPKGTaskEMailAttachmentsVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colAttachmentID, false,
				colAttachmentID, colEMailID, colIsTaskRelated, colRelatedTaskID, colRelatedTaskNo, colRelatedTaskName, colAttachmentFileName, colAttachSequence)
		{
		}
	}
}
