/*
 * Binds the table PLT.PlatformConfigurePreScript to dtBizBase with PreScriptID as key, passing
 * true as the flag after the key. Title, DBName, ScriptCategory and ScriptContent are exposed as
 * string properties over GetString and SetValue.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PLT.PlatformConfigurePreScript, a script the platform runs on new working databases; the key is PreScriptID.
	/// </summary>
	public class dtPLTPlatformConfigurePreScript : dtBizBase
	{
		public const string CurSysSchemanName = "PLT";
		public const string CurSysTableName = "PlatformConfigurePreScript";

		/// <summary>
		/// The key has no property; read it through the base by this name.
		/// </summary>
		public const string colPreScriptID = "PreScriptID";
		public const string colTitle = "Title";
		public const string colDBName = "DBName";
		public const string colScriptCategory = "ScriptCategory";
		public const string colScriptContent = "ScriptContent";

		public dtPLTPlatformConfigurePreScript(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPreScriptID, true,
				colPreScriptID, colTitle, colDBName, colScriptCategory, colScriptContent)
		{
		}

		public string mTitle
		{
			get { return GetString(colTitle); }
			set { SetValue(colTitle, value); }
		}

		public string mDBName
		{
			get { return GetString(colDBName); }
			set { SetValue(colDBName, value); }
		}

		public string mScriptCategory
		{
			get { return GetString(colScriptCategory); }
			set { SetValue(colScriptCategory, value); }
		}

		/// <summary>
		/// ScriptContent is held as a string; this class stores it but does not run it.
		/// </summary>
		public string mScriptContent
		{
			get { return GetString(colScriptContent); }
			set { SetValue(colScriptContent, value); }
		}
	}
}
