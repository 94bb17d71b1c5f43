/*
 * Describes the Schedule table to dtBizBase with ScheduleID as key and sixteen columns holding a
 * schedule's cron settings, owner, target task group and state flags.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.Schedule, a schedule that runs a task group of a package; the key is ScheduleID.
	/// </summary>
	public class dtPKGSchedule : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "Schedule";

		public const string colScheduleID = "ScheduleID";
		public const string colPackageID = "PackageID";
		/// <summary>
		/// TaskGroupID is singular here, while the task, parameter and linked-server classes carry
		/// a plural TaskGroupIDs column.
		/// </summary>
		public const string colTaskGroupID = "TaskGroupID";
		public const string colScheduleName = "ScheduleName";
		public const string colScheduleOwnerID = "ScheduleOwnerID";
		public const string colCronFrequency = "CronFrequency";
		public const string colCronOrSimpleIntervalVal = "CronOrSimpleIntervalVal";
		public const string colCronStartDate = "CronStartDate";
		public const string colCronEndDate = "CronEndDate";
		public const string colCronTimePoint = "CronTimePoint";
		public const string colPublishTimePoint = "PublishTimePoint";
		/// <summary>
		/// IsProd, IsEnabled, IsActivated and IsDeleted are four separate columns; this class sets
		/// no rule linking them.
		/// </summary>
		public const string colIsProd = "IsProd";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsActivated = "IsActivated";
		public const string colIsDeleted = "IsDeleted";
		public const string colDescription = "Description";

		/// <summary>
		/// Passes true, as table classes do; the column list ends with Description, matching the
		/// declaration order.
		/// </summary>
		public dtPKGSchedule(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colScheduleID, true,
				colScheduleID, colPackageID, colTaskGroupID, colScheduleName, colScheduleOwnerID, colCronFrequency, colCronOrSimpleIntervalVal, colCronStartDate, colCronEndDate, colCronTimePoint, colPublishTimePoint, colIsProd, colIsEnabled, colIsActivated, colIsDeleted, colDescription)
		{
		}
	}
}
