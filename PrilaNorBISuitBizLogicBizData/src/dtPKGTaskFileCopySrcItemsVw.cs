/*
 * Maps rows of the view PKG.TaskFileCopy_SrcItemsVw onto dtBizBase, with no SYS_UpdatedKey check.
 * A DataRow fills every column it carries, while a Hashtable row fills only the listed ones.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskFileCopy_SrcItemsVw: a source of a file-copy task, without the file bytes, with the task it comes from.
	/// </summary>
	public class dtPKGTaskFileCopySrcItemsVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskFileCopy_SrcItemsVw";

		/// <summary>
		/// Unlike the table record, there is no FileByteData column, so the file bytes are never
		/// read from a Hashtable row or written by an insert or update.
		/// </summary>
		public const string colFileCopySrcID = "FileCopySrcID";
		public const string colFileCopyID = "FileCopyID";
		public const string colLocationCategory = "LocationCategory";
		public const string colRelatedTaskID = "RelatedTaskID";
		public const string colRelatedTaskNo = "RelatedTaskNo";
		public const string colRelatedTaskName = "RelatedTaskName";
		public const string colSrcFolderNameTemplate = "SrcFolderNameTemplate";
		public const string colSpecificFileName = "SpecificFileName";
		public const string colFileExtension = "FileExtension";

		/// <summary>
		/// false makes NeedToControlSynchLock return false for this view.
		/// </summary>
		public dtPKGTaskFileCopySrcItemsVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colFileCopySrcID, false,
				colFileCopySrcID, colFileCopyID, colLocationCategory, colRelatedTaskID, colRelatedTaskNo, colRelatedTaskName, colSrcFolderNameTemplate, colSpecificFileName, colFileExtension)
		{
		}
	}
}
