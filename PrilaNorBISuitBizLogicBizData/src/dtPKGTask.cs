/*
 * Describes the Task table to dtBizBase with TaskID as key and nineteen columns covering the
 * task's number, name, category and sequence value, its source and target database and table, the
 * scripts run on each side, and its flags.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.Task, a task (step) of a package; the key is TaskID.
	/// </summary>
	public class dtPKGTask : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "Task";

		public const string colTaskID = "TaskID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colTaskNo = "TaskNo";
		public const string colTaskName = "TaskName";
		public const string colTaskCategory = "TaskCategory";
		public const string colSequenceValue = "SequenceValue";
		/// <summary>
		/// The constant name and value both start with a lower-case h, unlike every other column
		/// here; keep the string exactly as the table names it.
		/// </summary>
		public const string colhasPreCondition = "hasPreCondition";
		/// <summary>
		/// Source and target are each a database ID plus a table ID, declared as two parallel
		/// pairs.
		/// </summary>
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
		/// Passes true as the table classes do.
		/// </summary>
		public dtPKGTask(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskID, true,
				colTaskID, colPackageID, colTaskGroupIDs, colTaskNo, colTaskName, colTaskCategory, colSequenceValue, colhasPreCondition, colSrcDatabaseID, colSrcDataTableID, colDstDatabaseID, colDstDataTableID, colScriptOnSrc, colPreScriptOnDst, colFinScriptOnDst, colIsCleanDstDataTableBeforeSyncData, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
