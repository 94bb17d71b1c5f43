using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskGenerator_SheetFormat, the format of a column of a generated sheet; the key is ColumnFormatID.
	/// </summary>
	public class dtPKGTaskGeneratorSheetFormat : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskGenerator_SheetFormat";

		public const string colColumnFormatID = "ColumnFormatID";
		public const string colSheetID = "SheetID";
		public const string colColumnName = "ColumnName";
		public const string colColumnCaption = "ColumnCaption";
		public const string colColumnFormat = "ColumnFormat";
		public const string colColumnWidth = "ColumnWidth";

		public dtPKGTaskGeneratorSheetFormat(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colColumnFormatID, true,
				colColumnFormatID, colSheetID, colColumnName, colColumnCaption, colColumnFormat, colColumnWidth)
		{
		}
	}
}
