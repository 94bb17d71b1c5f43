/*
 * Describes the TaskEMail table to dtBizBase with EMailID as key: sender, To, Cc and Bcc
 * recipients, subject, body and an HTML flag, tied to a task by TaskID.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskEMail, the mail a task sends; the key is EMailID.
	/// </summary>
	public class dtPKGTaskEMail : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskEMail";

		public const string colEMailID = "EMailID";
		public const string colTaskID = "TaskID";
		public const string colMailFrom = "MailFrom";
		public const string colMailTo = "MailTo";
		public const string colMailCc = "MailCc";
		public const string colMailBcc = "MailBcc";
		public const string colMailSubject = "MailSubject";
		public const string colMailBody = "MailBody";
		public const string colIsHtmlBody = "IsHtmlBody";

		/// <summary>
		/// Passes true, as the table classes do, listing the nine columns in declaration order.
		/// </summary>
		public dtPKGTaskEMail(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colEMailID, true,
				colEMailID, colTaskID, colMailFrom, colMailTo, colMailCc, colMailBcc, colMailSubject, colMailBody, colIsHtmlBody)
		{
		}
	}
}
