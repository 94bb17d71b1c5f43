using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskDBMapping, the source field (and data format) that fills a column of the target table of a task; the key is MappingID.
	/// </summary>
	public class dtPKGTaskDBMapping : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskDBMapping";

		public const string colMappingID = "MappingID";
		public const string colTaskID = "TaskID";
		public const string colTableFieldID = "TableFieldID";
		public const string colSrcFieldName = "SrcFieldName";
		public const string colDataFormat = "DataFormat";

		public dtPKGTaskDBMapping(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colMappingID, true,
				colMappingID, colTaskID, colTableFieldID, colSrcFieldName, colDataFormat)
		{
		}
	}
}
