/*
 * Binds the view PKG.TaskVw to dtBizBase with TaskID as key and 23 column names, and passes false
 * as the flag after the key, as every view class in this set does. The class adds only name
 * constants, so callers read and write values through the base by these names.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskVw: a task with the names of its source and target databases and tables. The view can be updated (the task delete sets IsDeleted through it).
	/// </summary>
	public class dtPKGTaskVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskVw";

		public const string colTaskID = "TaskID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colTaskNo = "TaskNo";
		public const string colTaskName = "TaskName";
		public const string colTaskCategory = "TaskCategory";
		public const string colSequenceValue = "SequenceValue";
		/// <summary>
		/// Unlike the other names this one begins with a lower-case letter; the base is given the
		/// constant's string value, not its name, so renaming the constant leaves the column name
		/// unchanged.
		/// </summary>
		public const string colhasPreCondition = "hasPreCondition";
		public const string colSrcDatabaseID = "SrcDatabaseID";
		public const string colSrcDataTableID = "SrcDataTableID";
		public const string colDstDatabaseID = "DstDatabaseID";
		public const string colDstDataTableID = "DstDataTableID";
		public const string colScriptOnSrc = "ScriptOnSrc";
		public const string colPreScriptOnDst = "PreScriptOnDst";
		public const string colFinScriptOnDst = "FinScriptOnDst";
		public const string colIsCleanDstDataTableBeforeSyncData = "IsCleanDstDataTableBeforeSyncData";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";
		/// <summary>
		/// The four name columns pair with the ID columns above: SrcDatabaseName with
		/// SrcDatabaseID, SrcDataTableName with SrcDataTableID, and the same for the Dst pair.
		/// </summary>
		public const string colSrcDatabaseName = "SrcDatabaseName";
		public const string colSrcDataTableName = "SrcDataTableName";
		public const string colDstDatabaseName = "DstDatabaseName";
		public const string colDstDataTableName = "DstDataTableName";

		public dtPKGTaskVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskID, false,
				colTaskID, colPackageID, colTaskGroupIDs, colTaskNo, colTaskName, colTaskCategory, colSequenceValue, colhasPreCondition, colSrcDatabaseID, colSrcDataTableID, colDstDatabaseID, colDstDataTableID, colScriptOnSrc, colPreScriptOnDst, colFinScriptOnDst, colIsCleanDstDataTableBeforeSyncData, colDescription, colIsEnabled, colIsDeleted, colSrcDatabaseName, colSrcDataTableName, colDstDatabaseName, colDstDataTableName)
		{
		}
	}
}
