/*
 * Maps the BIZ.AnnouncementVw view onto dtBizBase. It repeats the BIZ.Announcement column names
 * and adds UpdatedByName, and it has no typed properties.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view BIZ.AnnouncementVw: an announcement with the name of the user who last changed it.
	/// </summary>
	public class dtBIZAnnouncementVw : dtBizBase
	{
		public const string CurSysSchemanName = "BIZ";
		public const string CurSysTableName = "AnnouncementVw";

		public const string mstrAnnounceKey = "AnnounceID";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colTitle = "Title";
		public const string colContent = "Content";
		public const string colStartDate = "StartDate";
		public const string colEndDate = "EndDate";
		/// <summary>
		/// UpdatedByName is in the column list, so a hashtable load copies it and GetQuerySet
		/// treats a change to it like any other listed column.
		/// </summary>
		public const string colUpdatedByName = "UpdatedByName";

		/// <summary>
		/// The key is also the first listed column, so a hashtable row's AnnounceID is copied, and
		/// an empty one is replaced by a new GUID. False makes NeedToControlSynchLock return false.
		/// </summary>
		public dtBIZAnnouncementVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrAnnounceKey, false,
				mstrAnnounceKey, mstrIsEnabled, mstrIsDeleted, colTitle, colContent, colStartDate, colEndDate, colUpdatedByName)
		{
		}
	}
}
