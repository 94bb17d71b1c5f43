using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskDBMappingVw: a column of a task's target table and the source field it is filled from.
	/// </summary>
	public class dtPKGTaskDBMappingVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskDBMappingVw";

		public const string colMappingID = "MappingID";
		public const string colTaskID = "TaskID";
		public const string colDataTableID = "DataTableID";
		public const string colTableFieldID = "TableFieldID";
		public const string colFieldName = "FieldName";
		public const string colFieldDBType = "FieldDBType";
		public const string colSrcFieldName = "SrcFieldName";
		public const string colDataFormat = "DataFormat";

		public dtPKGTaskDBMappingVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colMappingID, false,
				colMappingID, colTaskID, colDataTableID, colTableFieldID, colFieldName, colFieldDBType, colSrcFieldName, colDataFormat)
		{
		}
	}
}
