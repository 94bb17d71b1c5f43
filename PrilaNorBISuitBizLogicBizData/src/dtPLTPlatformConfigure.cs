/*
 * Binds the table PLT.PlatformConfigure to dtBizBase with PlatformID as key, passing true as the
 * flag after the key. Each of the other eight columns is wrapped in a property that reads through
 * GetString or GetInt and writes through SetValue on the base, so callers get typed access instead
 * of looking values up by column name.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for the row of PLT.PlatformConfigure, the settings of the platform; the key is PlatformID.
	/// </summary>
	public class dtPLTPlatformConfigure : dtBizBase
	{
		public const string CurSysSchemanName = "PLT";
		public const string CurSysTableName = "PlatformConfigure";

		/// <summary>
		/// PlatformID is the key and has no property of its own.
		/// </summary>
		public const string colPlatformID = "PlatformID";
		/// <summary>
		/// FolderForGenerator and its Domain, Acc, Pwd and IsLocalSameServer columns form one group
		/// of settings.
		/// </summary>
		public const string colFolderForGenerator = "FolderForGenerator";
		public const string colFolderForGeneratorDomain = "FolderForGeneratorDomain";
		public const string colFolderForGeneratorAcc = "FolderForGeneratorAcc";
		public const string colFolderForGeneratorPwd = "FolderForGeneratorPwd";
		public const string colFolderForGeneratorIsLocalSameServer = "FolderForGeneratorIsLocalSameServer";
		/// <summary>
		/// The three Authenticated columns are plain strings here, and nothing in this class checks
		/// them against each other.
		/// </summary>
		public const string colAuthenticatedCompanyName = "AuthenticatedCompanyName";
		public const string colAuthenticatedExpiredDate = "AuthenticatedExpiredDate";
		public const string colAuthenticatedCode = "AuthenticatedCode";

		public dtPLTPlatformConfigure(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPlatformID, true,
				colPlatformID, colFolderForGenerator, colFolderForGeneratorDomain, colFolderForGeneratorAcc, colFolderForGeneratorPwd, colFolderForGeneratorIsLocalSameServer, colAuthenticatedCompanyName, colAuthenticatedExpiredDate, colAuthenticatedCode)
		{
		}

		public string mFolderForGenerator
		{
			get { return GetString(colFolderForGenerator); }
			set { SetValue(colFolderForGenerator, value); }
		}

		public string mFolderForGeneratorDomain
		{
			get { return GetString(colFolderForGeneratorDomain); }
			set { SetValue(colFolderForGeneratorDomain, value); }
		}

		public string mFolderForGeneratorAcc
		{
			get { return GetString(colFolderForGeneratorAcc); }
			set { SetValue(colFolderForGeneratorAcc, value); }
		}

		public string mFolderForGeneratorPwd
		{
			get { return GetString(colFolderForGeneratorPwd); }
			set { SetValue(colFolderForGeneratorPwd, value); }
		}

		/// <summary>
		/// This is the only property read with GetInt; the other seven are strings. That includes
		/// mAuthenticatedExpiredDate, so the date comes back as text and any parsing is left to the
		/// caller.
		/// </summary>
		public int mFolderForGeneratorIsLocalSameServer
		{
			get { return GetInt(colFolderForGeneratorIsLocalSameServer); }
			set { SetValue(colFolderForGeneratorIsLocalSameServer, value); }
		}

		public string mAuthenticatedCompanyName
		{
			get { return GetString(colAuthenticatedCompanyName); }
			set { SetValue(colAuthenticatedCompanyName, value); }
		}

		public string mAuthenticatedExpiredDate
		{
			get { return GetString(colAuthenticatedExpiredDate); }
			set { SetValue(colAuthenticatedExpiredDate, value); }
		}

		public string mAuthenticatedCode
		{
			get { return GetString(colAuthenticatedCode); }
			set { SetValue(colAuthenticatedCode, value); }
		}
	}
}
