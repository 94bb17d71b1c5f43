/*
 * Describes EXEC.TaskList to dtBizBase and exposes typed properties over its task columns. The
 * public constructor passes the schema, the table, ExecTaskID as key, a false flag and twenty-five
 * column names. The protected one keeps the same key and flag but lets a subclass supply its own
 * schema, object name and column list, as dtEXECTaskListVw does. Every property reads through a
 * Get method and writes through SetValue on one column constant. All properties are strings except
 * TaskDataVersion, which goes through GetInt.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of EXEC.TaskList, a task of an execution case; the key is ExecTaskID. TaskID is the package task, or for the tasks a case makes itself the table (CreateTable), linked server (CreateDBLinkServer) or script (CreateSQLScript) it works on.
	/// </summary>
	public class dtEXECTaskList : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "TaskList";

		public const string CONST_ExecTaskID = "ExecTaskID";
		/// <summary>
		/// ExecCaseID has the same name as EXEC.Execution's key column, which ties each task to its
		/// case.
		/// </summary>
		public const string CONST_ExecCaseID = "ExecCaseID";
		public const string CONST_TaskCategory = "TaskCategory";
		public const string CONST_TaskName = "TaskName";
		public const string CONST_TaskReturnData = "TaskReturnData";
		public const string colTaskID = "TaskID";
		public const string colTaskStatus = "TaskStatus";
		public const string colTaskData = "TaskData";
		public const string colTaskDataVersion = "TaskDataVersion";
		public const string colSrcDatabaseID = "SrcDatabaseID";
		public const string colDstDatabaseID = "DstDatabaseID";
		public const string colDstDataTableID = "DstDataTableID";
		public const string colScriptOnSrc = "ScriptOnSrc";
		public const string colPreScriptOnDst = "PreScriptOnDst";
		public const string colFinScriptOnDst = "FinScriptOnDst";
		public const string colIsCleanDstDataTableBeforeSyncData = "IsCleanDstDataTableBeforeSyncData";
		public const string colSrcDataTableID = "SrcDataTableID";
		/// <summary>
		/// TaskSequence and SubTaskSequence are in the column list but have no typed property in
		/// this class.
		/// </summary>
		public const string colTaskSequence = "TaskSequence";
		public const string colSubTaskSequence = "SubTaskSequence";
		public const string colIsPastAudit = "IsPastAudit";
		public const string colRerunByID = "RerunByID";
		public const string colResultDesc = "ResultDesc";
		public const string colQtyOfTaskData = "QtyOfTaskData";
		public const string colStartDateTime = "StartDateTime";
		public const string colEndDateTime = "EndDateTime";

		/// <summary>
		/// ExecTaskID is passed as the key and again first in the list. The protected constructor
		/// hard-codes the same key and false flag, so a subclass cannot change them.
		/// </summary>
		public dtEXECTaskList(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ExecTaskID, false,
				CONST_ExecTaskID, CONST_ExecCaseID, CONST_TaskCategory, CONST_TaskName, CONST_TaskReturnData, colTaskID, colTaskStatus, colTaskData, colTaskDataVersion, colSrcDatabaseID, colDstDatabaseID, colDstDataTableID, colScriptOnSrc, colPreScriptOnDst, colFinScriptOnDst, colIsCleanDstDataTableBeforeSyncData, colSrcDataTableID, colTaskSequence, colSubTaskSequence, colIsPastAudit, colRerunByID, colResultDesc, colQtyOfTaskData, colStartDateTime, colEndDateTime)
		{
		}

		/// <summary>
		/// For a view over this table: it reads the view and writes nothing of its own.
		/// </summary>
		protected dtEXECTaskList(typLoginUserInfo userInfo, string schemaName, string viewName, params string[] columns)
			: base(userInfo, schemaName, viewName, CONST_ExecTaskID, false, columns)
		{
		}

		public string mExecTaskID
		{
			get { return GetString(CONST_ExecTaskID); }
			set { SetValue(CONST_ExecTaskID, value); }
		}

		public string mTaskID
		{
			get { return GetString(colTaskID); }
			set { SetValue(colTaskID, value); }
		}

		public string mTaskName
		{
			get { return GetString(CONST_TaskName); }
			set { SetValue(CONST_TaskName, value); }
		}

		public string mTaskStatus
		{
			get { return GetString(colTaskStatus); }
			set { SetValue(colTaskStatus, value); }
		}

		public string mTaskData
		{
			get { return GetString(colTaskData); }
			set { SetValue(colTaskData, value); }
		}

		public string mTaskReturnData
		{
			get { return GetString(CONST_TaskReturnData); }
			set { SetValue(CONST_TaskReturnData, value); }
		}

		/// <summary>
		/// GetInt is the only non-string reader in this class. SetValue receives an int here, so
		/// this column is set as a number while the others are set as strings.
		/// </summary>
		public int mTaskDataVersion
		{
			get { return GetInt(colTaskDataVersion); }
			set { SetValue(colTaskDataVersion, value); }
		}

		/// <summary>
		/// Source and destination database keys are separate columns and are set independently.
		/// </summary>
		public string mSrcDatabaseID
		{
			get { return GetString(colSrcDatabaseID); }
			set { SetValue(colSrcDatabaseID, value); }
		}

		public string mDstDatabaseID
		{
			get { return GetString(colDstDatabaseID); }
			set { SetValue(colDstDatabaseID, value); }
		}

		public string mDstDataTableID
		{
			get { return GetString(colDstDataTableID); }
			set { SetValue(colDstDataTableID, value); }
		}

		/// <summary>
		/// The three script columns are held as plain strings; no property here runs or checks
		/// them.
		/// </summary>
		public string mScriptOnSrc
		{
			get { return GetString(colScriptOnSrc); }
			set { SetValue(colScriptOnSrc, value); }
		}

		public string mPreScriptOnDst
		{
			get { return GetString(colPreScriptOnDst); }
			set { SetValue(colPreScriptOnDst, value); }
		}

		public string mFinScriptOnDst
		{
			get { return GetString(colFinScriptOnDst); }
			set { SetValue(colFinScriptOnDst, value); }
		}
	}
}
