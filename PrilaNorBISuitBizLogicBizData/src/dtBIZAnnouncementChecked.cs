/*
 * Maps BIZ.AnnouncementChecked onto dtBizBase and adds string properties for the announcement, the
 * user and the check time. Each getter reads through GetString, and each setter goes through
 * SetValue, which flags the column for the next insert or update.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of BIZ.AnnouncementChecked: a user has read an announcement; the key is AnnounceCheckedID.
	/// </summary>
	public class dtBIZAnnouncementChecked : dtBizBase
	{
		public const string CurSysSchemanName = "BIZ";
		public const string CurSysTableName = "AnnouncementChecked";

		public const string colAnnounceCheckedID = "AnnounceCheckedID";
		public const string colAnnounceID = "AnnounceID";
		public const string colUserID = "UserID";
		public const string colCheckedDateTime = "CheckedDateTime";

		/// <summary>
		/// False makes NeedToControlSynchLock return false for this record.
		/// </summary>
		public dtBIZAnnouncementChecked(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colAnnounceCheckedID, false,
				colAnnounceCheckedID, colAnnounceID, colUserID, colCheckedDateTime)
		{
		}

		public string mAnnounceID
		{
			get { return GetString(colAnnounceID); }
			set { SetValue(colAnnounceID, value); }
		}

		public string mUserID
		{
			get { return GetString(colUserID); }
			set { SetValue(colUserID, value); }
		}

		public string mCheckedDateTime
		{
			// A DateTime loaded from a DataRow is returned in the yyyy-MM-dd HH:mm:ss form, and a
			// missing or DBNull value returns an empty string.
			get { return GetString(colCheckedDateTime); }
			set { SetValue(colCheckedDateTime, value); }
		}
	}
}
