/*
 * Maps BIZ.Announcement onto dtBizBase: the constants name the schema, table and columns, and the
 * constructor's column list decides what a hashtable load copies and what an insert or update may
 * write.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of BIZ.Announcement, an announcement shown to the portal's users; the key is AnnounceID.
	/// </summary>
	public class dtBIZAnnouncement : dtBizBase
	{
		public const string CurSysSchemanName = "BIZ";
		public const string CurSysTableName = "Announcement";

		public const string mstrAnnounceKey = "AnnounceID";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		/// <summary>
		/// The SYS_Updated* names are not in the column list, so a hashtable load does not copy
		/// them as columns; InitiateByHashtable reads SYS_UpdatedKey on its own.
		/// </summary>
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colTitle = "Title";
		public const string colContent = "Content";
		public const string colStartDate = "StartDate";
		public const string colEndDate = "EndDate";

		/// <summary>
		/// True makes NeedToControlSynchLock return true for this table.
		/// </summary>
		public dtBIZAnnouncement(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrAnnounceKey, true,
				mstrAnnounceKey, mstrIsEnabled, mstrIsDeleted, colTitle, colContent, colStartDate, colEndDate)
		{
		}
	}
}
