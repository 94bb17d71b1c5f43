using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskEMail_EmbeddedImgs, an image embedded in a task's mail; the key is ImgID.
	/// </summary>
	public class dtPKGTaskEMailEmbeddedImgs : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskEMail_EmbeddedImgs";

		public const string colImgID = "ImgID";
		public const string colEMailID = "EMailID";
		public const string colImgFileName = "ImgFileName";
		public const string colImgFileType = "ImgFileType";
		public const string colImgByteData = "ImgByteData";

		public dtPKGTaskEMailEmbeddedImgs(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colImgID, true,
				colImgID, colEMailID, colImgFileName, colImgFileType, colImgByteData)
		{
		}
	}
}
