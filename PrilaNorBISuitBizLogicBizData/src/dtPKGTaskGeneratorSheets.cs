using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskGenerator_Sheets, a sheet of the file a task generates; the key is SheetID.
	/// </summary>
	public class dtPKGTaskGeneratorSheets : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskGenerator_Sheets";

		public const string colSheetID = "SheetID";
		public const string colTaskID = "TaskID";
		public const string colSheetName = "SheetName";
		public const string colSheetIndex = "SheetIndex";
		public const string colDataScript = "DataScript";
		public const string colIsIncludeHeader = "IsIncludeHeader";
		public const string colStartRow = "StartRow";
		public const string colStartColumn = "StartColumn";

		public dtPKGTaskGeneratorSheets(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colSheetID, true,
				colSheetID, colTaskID, colSheetName, colSheetIndex, colDataScript, colIsIncludeHeader, colStartRow, colStartColumn)
		{
		}
	}
}
