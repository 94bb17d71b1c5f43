using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskFileCopy, the settings of a task that copies (and zips) files to a folder; the key is FileCopyID.
	/// </summary>
	public class dtPKGTaskFileCopy : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskFileCopy";

		public const string colFileCopyID = "FileCopyID";
		public const string colTaskID = "TaskID";
		public const string colDstFolderNameTemplate = "DstFolderNameTemplate";
		public const string colDstFileNameTemplate = "DstFileNameTemplate";
		public const string colIsZip = "IsZip";
		public const string colZipPassword = "ZipPassword";

		public dtPKGTaskFileCopy(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colFileCopyID, true,
				colFileCopyID, colTaskID, colDstFolderNameTemplate, colDstFileNameTemplate, colIsZip, colZipPassword)
		{
		}
	}
}
