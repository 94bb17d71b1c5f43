/*
 * String constants, each equal to its own name, that give repository column names in one place.
 * Being const, each is reached as AllField.Name without an instance and is compiled into the
 * calling code, so a mistyped name fails at compile time rather than when a query runs.
 */
namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Names of the repository columns that the providers address without a record class of their own.
	/// </summary>
	public class AllField
	{
		public const string CronFrequency = "CronFrequency";
		public const string CronOrSimpleIntervalVal = "CronOrSimpleIntervalVal";
		public const string CronStartDate = "CronStartDate";
		public const string CronTimePoint = "CronTimePoint";
		public const string FunID = "FunID";
		public const string FunKey = "FunKey";
		public const string FunTitle = "FunTitle";
		public const string FunURL = "FunURL";
		public const string HostName = "HostName";
		public const string IconKey = "IconKey";
		public const string IsActivated = "IsActivated";
		public const string IsDeleted = "IsDeleted";
		public const string IsEnabled = "IsEnabled";
		public const string IsPopup = "IsPopup";
		public const string IsSplit = "IsSplit";
		public const string MenuType = "MenuType";
		public const string Name = "Name";
		public const string ReportID = "ReportID";
		public const string ReportNo = "ReportNo";
		public const string ReportType = "ReportType";
		/// <summary>
		/// SYS_UpdatedBy, SYS_UpdatedKey and SYS_UpdatedTime are the same column names that the
		/// dtBizBase records declare as their mstrSYS_Updated* constants.
		/// </summary>
		public const string SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string SYS_UpdatedTime = "SYS_UpdatedTime";
		public const string ScheduleID = "ScheduleID";
		public const string ServiceCategory = "ServiceCategory";
		public const string ServiceID = "ServiceID";
		public const string TaskCategory = "TaskCategory";
	}
}
