/*
 * Describes the WF.ApplicationForms table to dtBizBase and adds typed properties over its columns.
 * Each property reads with GetString or GetInt and writes with SetValue under the matching column
 * constant. The properties keep no fields of their own, so every get and set goes through the base
 * by column name.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of WF.ApplicationForms, an application form submitted for the approval workflow of a package's task group; the key is ApplicationFormID.
	/// </summary>
	public class dtWFApplicationForms : dtBizBase
	{
		public const string CurSysSchemanName = "WF";
		public const string CurSysTableName = "ApplicationForms";

		public const string colApplicationFormID = "ApplicationFormID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupID = "TaskGroupID";
		public const string colFormNo = "FormNo";
		public const string colFormName = "FormName";
		public const string colFormName_EN = "FormName_EN";
		public const string colSubmittedDateTime = "SubmittedDateTime";
		public const string colFormContent = "FormContent";
		public const string colSubmitterID = "SubmitterID";
		public const string colApplicantID = "ApplicantID";
		public const string colApplicantDeptID = "ApplicantDeptID";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// ApplicationFormID is the key and the first of thirteen columns, with true as the fifth
		/// argument. Every property below names a column in this list.
		/// </summary>
		public dtWFApplicationForms(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colApplicationFormID, true,
				colApplicationFormID, colPackageID, colTaskGroupID, colFormNo, colFormName, colFormName_EN, colSubmittedDateTime, colFormContent, colSubmitterID, colApplicantID, colApplicantDeptID, colIsEnabled, colIsDeleted)
		{
		}

		/// <summary>
		/// The key is exposed as a string like the other IDs, so any conversion to a numeric or
		/// GUID type is the caller's job.
		/// </summary>
		public string mApplicationFormID
		{
			get { return GetString(colApplicationFormID); }
			set { SetValue(colApplicationFormID, value); }
		}

		public string mPackageID
		{
			get { return GetString(colPackageID); }
			set { SetValue(colPackageID, value); }
		}

		public string mTaskGroupID
		{
			get { return GetString(colTaskGroupID); }
			set { SetValue(colTaskGroupID, value); }
		}

		public string mFormNo
		{
			get { return GetString(colFormNo); }
			set { SetValue(colFormNo, value); }
		}

		public string mFormName
		{
			get { return GetString(colFormName); }
			set { SetValue(colFormName, value); }
		}

		public string mFormName_EN
		{
			get { return GetString(colFormName_EN); }
			set { SetValue(colFormName_EN, value); }
		}

		/// <summary>
		/// SubmittedDateTime is read with GetString, so the date comes back as text in whatever
		/// form the base produces. Parse it before comparing dates.
		/// </summary>
		public string mSubmittedDateTime
		{
			get { return GetString(colSubmittedDateTime); }
			set { SetValue(colSubmittedDateTime, value); }
		}

		/// <summary>
		/// FormContent is held as one string, and any structure inside it is not interpreted here.
		/// </summary>
		public string mFormContent
		{
			get { return GetString(colFormContent); }
			set { SetValue(colFormContent, value); }
		}

		public string mSubmitterID
		{
			get { return GetString(colSubmitterID); }
			set { SetValue(colSubmitterID, value); }
		}

		public string mApplicantID
		{
			get { return GetString(colApplicantID); }
			set { SetValue(colApplicantID, value); }
		}

		public string mApplicantDeptID
		{
			get { return GetString(colApplicantDeptID); }
			set { SetValue(colApplicantDeptID, value); }
		}

		/// <summary>
		/// IsEnabled and IsDeleted are ints read with GetInt rather than booleans, so callers
		/// compare them against numbers.
		/// </summary>
		public int mIsEnabled
		{
			get { return GetInt(colIsEnabled); }
			set { SetValue(colIsEnabled, value); }
		}

		public int mIsDeleted
		{
			get { return GetInt(colIsDeleted); }
			set { SetValue(colIsDeleted, value); }
		}
	}
}
