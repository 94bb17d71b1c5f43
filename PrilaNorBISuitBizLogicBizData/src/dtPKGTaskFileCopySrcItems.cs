using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskFileCopy_SrcItems, a source of a file-copy task: an uploaded file (LocationCategory "file"), a folder or another task's file; the key is FileCopySrcID.
	/// </summary>
	public class dtPKGTaskFileCopySrcItems : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskFileCopy_SrcItems";

		public const string colFileCopySrcID = "FileCopySrcID";
		public const string colFileCopyID = "FileCopyID";
		public const string colLocationCategory = "LocationCategory";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colSrcFolderNameTemplate = "SrcFolderNameTemplate";
		public const string colSpecificFileName = "SpecificFileName";
		public const string colFileExtension = "FileExtension";
		public const string colFileByteData = "FileByteData";

		public dtPKGTaskFileCopySrcItems(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colFileCopySrcID, true,
				colFileCopySrcID, colFileCopyID, colLocationCategory, colRelatedTaskID, colSrcFolderNameTemplate, colSpecificFileName, colFileExtension, colFileByteData)
		{
		}
	}
}
