/*
 * Describes the schedule view to dtBizBase: all sixteen Schedule columns in the same order,
 * followed by six columns joined in from the owner, the task group and the package. Like the other
 * view classes it declares only names and the constructor call, so readers use the constants to
 * pick values from a row.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.ScheduleVw: a schedule with its owner, task group and package.
	/// </summary>
	public class dtPKGScheduleVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "ScheduleVw";

		public const string colScheduleID = "ScheduleID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupID = "TaskGroupID";
		public const string colScheduleName = "ScheduleName";
		public const string colScheduleOwnerID = "ScheduleOwnerID";
		public const string colCronFrequency = "CronFrequency";
		public const string colCronOrSimpleIntervalVal = "CronOrSimpleIntervalVal";
		public const string colCronStartDate = "CronStartDate";
		public const string colCronEndDate = "CronEndDate";
		public const string colCronTimePoint = "CronTimePoint";
		public const string colPublishTimePoint = "PublishTimePoint";
		public const string colIsProd = "IsProd";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsActivated = "IsActivated";
		public const string colIsDeleted = "IsDeleted";
		public const string colDescription = "Description";
		/// <summary>
		/// The constant's value must equal the view's column name exactly, including its
		/// SchedulerOwnerName spelling, which differs from ScheduleOwnerID.
		/// </summary>
		public const string colSchedulerOwnerName = "SchedulerOwnerName";
		public const string colTaskGroupName = "TaskGroupName";
		public const string colPackageNo = "PackageNo";
		public const string colPackageName = "PackageName";
		/// <summary>
		/// Package flags are kept apart from the schedule's own IsDeleted and IsEnabled, so each
		/// can be filtered on separately.
		/// </summary>
		public const string colIsDeletedPackage = "IsDeletedPackage";
		public const string colIsEnabledPackage = "IsEnabledPackage";

		/// <summary>
		/// Passes false and twenty-two columns.
		/// </summary>
		public dtPKGScheduleVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colScheduleID, false,
				colScheduleID, colPackageID, colTaskGroupID, colScheduleName, colScheduleOwnerID, colCronFrequency, colCronOrSimpleIntervalVal, colCronStartDate, colCronEndDate, colCronTimePoint, colPublishTimePoint, colIsProd, colIsEnabled, colIsActivated, colIsDeleted, colDescription, colSchedulerOwnerName, colTaskGroupName, colPackageNo, colPackageName, colIsDeletedPackage, colIsEnabledPackage)
		{
		}
	}
}
