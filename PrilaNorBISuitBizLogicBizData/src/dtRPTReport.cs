/*
 * Binds the table RPT.Report to dtBizBase with ReportID as key and ten column names, and passes
 * true as the flag after the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of RPT.Report, a report that execution cases produce data for; the key is ReportID.
	/// </summary>
	public class dtRPTReport : dtBizBase
	{
		public const string CurSysSchemanName = "RPT";
		public const string CurSysTableName = "Report";

		public const string mstrReportKey = "ReportID";
		public const string mstrReportNo = "ReportNo";
		public const string mstrName = "Name";
		public const string mstrAlias = "Alias";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// The three SYS_Updated names are declared here but are not in the column list given to
		/// the base.
		/// </summary>
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colReportType = "ReportType";
		public const string colReportURL = "ReportURL";
		/// <summary>
		/// ReportOwnerID is the owner whose name and email RPT.ReportVw adds.
		/// </summary>
		public const string colReportOwnerID = "ReportOwnerID";
		public const string colDescription = "Description";

		public dtRPTReport(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrReportKey, true,
				mstrReportKey, mstrReportNo, mstrName, mstrAlias, mstrIsEnabled, mstrIsDeleted, colReportType, colReportURL, colReportOwnerID, colDescription)
		{
		}
	}
}
