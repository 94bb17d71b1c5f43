/*
 * Binds the view RPT.ReportVw to dtBizBase with ReportID as key and twelve column names, passing
 * false as the flag after the key. The names are those of dtRPTReport plus ReportOwnerName and
 * ReportOwnerEmail.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view RPT.ReportVw: a report with the name and email of its owner (COMM.User).
	/// </summary>
	public class dtRPTReportVw : dtBizBase
	{
		public const string CurSysSchemanName = "RPT";
		public const string CurSysTableName = "ReportVw";

		public const string mstrReportKey = "ReportID";
		public const string mstrReportNo = "ReportNo";
		public const string mstrName = "Name";
		public const string mstrAlias = "Alias";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// As in dtRPTReport, the SYS_Updated names are declared but left out of the list given to
		/// the base.
		/// </summary>
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colReportType = "ReportType";
		public const string colReportURL = "ReportURL";
		public const string colReportOwnerID = "ReportOwnerID";
		/// <summary>
		/// ReportOwnerName and ReportOwnerEmail go with ReportOwnerID.
		/// </summary>
		public const string colReportOwnerName = "ReportOwnerName";
		public const string colReportOwnerEmail = "ReportOwnerEmail";
		public const string colDescription = "Description";

		public dtRPTReportVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrReportKey, false,
				mstrReportKey, mstrReportNo, mstrName, mstrAlias, mstrIsEnabled, mstrIsDeleted, colReportType, colReportURL, colReportOwnerID, colReportOwnerName, colReportOwnerEmail, colDescription)
		{
		}
	}
}
