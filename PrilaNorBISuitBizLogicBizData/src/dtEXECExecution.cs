/*
 * Describes EXEC.Execution to dtBizBase. The constructor passes the schema, the table, ExecCaseID
 * as key, a false flag and sixteen column names. These cover the case's package, schedule, task
 * group, report, target database, status, user, run times and deletion details. No typed
 * properties are declared here; dtEXECExecutionVw declares them for several of these columns.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of EXEC.Execution, an execution case of a package (a run of a task group); the key is ExecCaseID.
	/// </summary>
	public class dtEXECExecution : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "Execution";

		public const string CONST_ExecCaseID = "ExecCaseID";
		public const string CONST_PackageID = "PackageID";
		public const string colScheduleID = "ScheduleID";
		public const string colTaskGroupID = "TaskGroupID";
		public const string colReportID = "ReportID";
		public const string colExecCaseName = "ExecCaseName";
		public const string colBizOperateDate = "BizOperateDate";
		public const string colExecOnDatabaseID = "ExecOnDatabaseID";
		public const string colCaseStatus = "CaseStatus";
		public const string colIsProd = "IsProd";
		public const string colExecUserID = "ExecUserID";
		public const string colStartDateTime = "StartDateTime";
		public const string colEndDateTime = "EndDateTime";
		public const string colIsDeleted = "IsDeleted";
		/// <summary>
		/// DeletedByID and DeletedDate are in this table's column list but not in
		/// dtEXECExecutionVw's.
		/// </summary>
		public const string colDeletedByID = "DeletedByID";
		public const string colDeletedDate = "DeletedDate";

		/// <summary>
		/// Unlike the COMM table records, this table record passes false as the flag after the key,
		/// the same as the views.
		/// </summary>
		public dtEXECExecution(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ExecCaseID, false,
				CONST_ExecCaseID, CONST_PackageID, colScheduleID, colTaskGroupID, colReportID, colExecCaseName, colBizOperateDate, colExecOnDatabaseID, colCaseStatus, colIsProd, colExecUserID, colStartDateTime, colEndDateTime, colIsDeleted, colDeletedByID, colDeletedDate)
		{
		}
	}
}
