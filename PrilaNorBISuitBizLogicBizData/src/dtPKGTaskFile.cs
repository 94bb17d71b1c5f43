/*
 * Describes the TaskFile table to dtBizBase with TaskFileID as key: folder and file name
 * templates, sheet name, CSV separator, data area row and column, and an empty-folder flag for the
 * task given by TaskID.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskFile, the file settings of a task; the key is TaskFileID.
	/// </summary>
	public class dtPKGTaskFile : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskFile";

		public const string colTaskFileID = "TaskFileID";
		public const string colTaskID = "TaskID";
		public const string colFolderNameTemplate = "FolderNameTemplate";
		public const string colFileNameTemplate = "FileNameTemplate";
		public const string colSheetName = "SheetName";
		public const string colCSVSeparator = "CSVSeparator";
		/// <summary>
		/// DataAreaRow and DataAreaColumn are separate columns; this class sets no range or base
		/// for them.
		/// </summary>
		public const string colDataAreaRow = "DataAreaRow";
		public const string colDataAreaColumn = "DataAreaColumn";
		public const string colAcceptEmptyFolder = "AcceptEmptyFolder";

		public dtPKGTaskFile(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskFileID, true,
				colTaskFileID, colTaskID, colFolderNameTemplate, colFileNameTemplate, colSheetName, colCSVSeparator, colDataAreaRow, colDataAreaColumn, colAcceptEmptyFolder)
		{
		}
	}
}
