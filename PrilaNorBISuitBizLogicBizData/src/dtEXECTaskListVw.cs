/*
 * Describes EXEC.TaskListVw by subclassing dtEXECTaskList through its protected constructor. It
 * passes its own schema and view name and six name columns, while the ExecTaskID key and the false
 * flag come from the parent. The six mv properties read and write those columns through GetString
 * and SetValue. The parent's typed properties are inherited as well.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view EXEC.TaskListVw: a task of an execution case with the names of its databases and tables.
	/// </summary>
	public class dtEXECTaskListVw : dtEXECTaskList
	{
		/// <summary>
		/// new hides the parent's constants. Unqualified uses in this class, including the
		/// constructor call, take the view names, while dtEXECTaskList.CurSysTableName still names
		/// TaskList.
		/// </summary>
		public new const string CurSysSchemanName = "EXEC";
		public new const string CurSysTableName = "TaskListVw";

		public const string CONST_TaskID = "TaskID";
		public const string CONST_DstDatabaseID = "DstDatabaseID";
		public const string colSrcDatabaseName = "SrcDatabaseName";
		public const string colSrcDataTableSchema = "SrcDataTableSchema";
		public const string colSrcDataTableName = "SrcDataTableName";
		public const string colDstDatabaseName = "DstDatabaseName";
		public const string colDstDataTableSchema = "DstDataTableSchema";
		public const string colDstDataTableName = "DstDataTableName";

		/// <summary>
		/// Only the six view-specific names are forwarded as the column list; the key is supplied
		/// by the parent's protected constructor.
		/// </summary>
		public dtEXECTaskListVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName,
				colSrcDatabaseName, colSrcDataTableSchema, colSrcDataTableName, colDstDatabaseName, colDstDataTableSchema, colDstDataTableName)
		{
		}

		public string mvSrcDatabaseName
		{
			get { return GetString(colSrcDatabaseName); }
			set { SetValue(colSrcDatabaseName, value); }
		}

		public string mvSrcDataTableSchema
		{
			get { return GetString(colSrcDataTableSchema); }
			set { SetValue(colSrcDataTableSchema, value); }
		}

		public string mvSrcDataTableName
		{
			get { return GetString(colSrcDataTableName); }
			set { SetValue(colSrcDataTableName, value); }
		}

		public string mvDstDatabaseName
		{
			get { return GetString(colDstDatabaseName); }
			set { SetValue(colDstDatabaseName, value); }
		}

		public string mvDstDataTableSchema
		{
			get { return GetString(colDstDataTableSchema); }
			set { SetValue(colDstDataTableSchema, value); }
		}

		public string mvDstDataTableName
		{
			get { return GetString(colDstDataTableName); }
			set { SetValue(colDstDataTableName, value); }
		}
	}
}
