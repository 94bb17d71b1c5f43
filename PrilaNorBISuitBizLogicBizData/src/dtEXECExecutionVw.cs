/*
 * Describes EXEC.ExecutionVw to dtBizBase and wraps its columns in typed string properties. The
 * constructor passes the schema, the view name, ExecCaseID as key, a false flag and twenty-four
 * column names. Every property reads with GetString and writes with SetValue on one column
 * constant. Properties prefixed m cover columns that EXEC.Execution also lists. Those prefixed mv
 * cover view-only columns such as schedule, task group, package and report names and numbers, and
 * the working data source and database.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view EXEC.ExecutionVw: an execution case with its package, schedule, task group, report and working database.
	/// </summary>
	public class dtEXECExecutionVw : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "ExecutionVw";

		public const string CONST_ExecCaseID = "ExecCaseID";
		/// <summary>
		/// PackageNo is read by mvPackageNo, while PackageID is a separate column read by
		/// mPackageID; the two are not interchangeable.
		/// </summary>
		public const string CONST_PackageNo = "PackageNo";
		public const string colPackageID = "PackageID";
		public const string colScheduleID = "ScheduleID";
		public const string colBizOperateDate = "BizOperateDate";
		public const string colExecOnDatabaseID = "ExecOnDatabaseID";
		public const string colCaseStatus = "CaseStatus";
		public const string colScheduleName = "ScheduleName";
		public const string colTaskGroupName = "TaskGroupName";
		public const string colPackageName = "PackageName";
		public const string colReportNo = "ReportNo";
		public const string colReportName = "ReportName";
		public const string colWkrDataSourceID = "WkrDataSourceID";
		public const string colWkrDataSourceName = "WkrDataSourceName";
		public const string colWkrDatabaseName = "WkrDatabaseName";
		public const string colTaskGroupID = "TaskGroupID";
		public const string colReportID = "ReportID";
		public const string colExecCaseName = "ExecCaseName";
		public const string colIsProd = "IsProd";
		public const string colExecUserID = "ExecUserID";
		public const string colExecUserName = "ExecUserName";
		public const string colStartDateTime = "StartDateTime";
		public const string colEndDateTime = "EndDateTime";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// The flag after the key is false, like every other view record here.
		/// </summary>
		public dtEXECExecutionVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ExecCaseID, false,
				CONST_ExecCaseID, CONST_PackageNo, colPackageID, colScheduleID, colBizOperateDate, colExecOnDatabaseID, colCaseStatus, colScheduleName, colTaskGroupName, colPackageName, colReportNo, colReportName, colWkrDataSourceID, colWkrDataSourceName, colWkrDatabaseName, colTaskGroupID, colReportID, colExecCaseName, colIsProd, colExecUserID, colExecUserName, colStartDateTime, colEndDateTime, colIsDeleted)
		{
		}

		/// <summary>
		/// The getter and setter of each property share one constant, so renaming a column means
		/// changing only that constant, which also updates the constructor list.
		/// </summary>
		public string mExecCaseID
		{
			get { return GetString(CONST_ExecCaseID); }
			set { SetValue(CONST_ExecCaseID, value); }
		}

		public string mPackageID
		{
			get { return GetString(colPackageID); }
			set { SetValue(colPackageID, value); }
		}

		public string mScheduleID
		{
			get { return GetString(colScheduleID); }
			set { SetValue(colScheduleID, value); }
		}

		/// <summary>
		/// BizOperateDate is exposed as a string, not a DateTime. Callers get the text that
		/// GetString yields, and any date parsing falls to them.
		/// </summary>
		public string mBizOperateDate
		{
			get { return GetString(colBizOperateDate); }
			set { SetValue(colBizOperateDate, value); }
		}

		public string mExecOnDatabaseID
		{
			get { return GetString(colExecOnDatabaseID); }
			set { SetValue(colExecOnDatabaseID, value); }
		}

		/// <summary>
		/// CaseStatus is also a plain string; this property passes any value straight to SetValue
		/// without checking it.
		/// </summary>
		public string mCaseStatus
		{
			get { return GetString(colCaseStatus); }
			set { SetValue(colCaseStatus, value); }
		}

		public string mvScheduleName
		{
			get { return GetString(colScheduleName); }
			set { SetValue(colScheduleName, value); }
		}

		public string mvTaskGroupName
		{
			get { return GetString(colTaskGroupName); }
			set { SetValue(colTaskGroupName, value); }
		}

		public string mvPackageNo
		{
			get { return GetString(CONST_PackageNo); }
			set { SetValue(CONST_PackageNo, value); }
		}

		public string mvPackageName
		{
			get { return GetString(colPackageName); }
			set { SetValue(colPackageName, value); }
		}

		public string mvReportNo
		{
			get { return GetString(colReportNo); }
			set { SetValue(colReportNo, value); }
		}

		public string mvReportName
		{
			get { return GetString(colReportName); }
			set { SetValue(colReportName, value); }
		}

		/// <summary>
		/// No property in this class converts types. Keys, names, dates and status all pass through
		/// as strings.
		/// </summary>
		public string mvWkrDataSourceID
		{
			get { return GetString(colWkrDataSourceID); }
			set { SetValue(colWkrDataSourceID, value); }
		}

		public string mvWkrDataSourceName
		{
			get { return GetString(colWkrDataSourceName); }
			set { SetValue(colWkrDataSourceName, value); }
		}

		public string mvWkrDatabaseName
		{
			get { return GetString(colWkrDatabaseName); }
			set { SetValue(colWkrDatabaseName, value); }
		}
	}
}
