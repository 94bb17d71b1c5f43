/*
 * Describes PKG.DBScript to dtBizBase and exposes three typed string properties. The constructor
 * passes the schema, the table, ScriptID as key, a true flag and ten column names. The properties
 * read with GetString and write with SetValue on the name, category and content columns.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.DBScript, a database script of a package that a case deploys on its working database; the key is ScriptID.
	/// </summary>
	public class dtPKGDBScript : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "DBScript";

		public const string colScriptID = "ScriptID";
		public const string colScriptName = "ScriptName";
		public const string colScriptCategory = "ScriptCategory";
		public const string colScriptContent = "ScriptContent";
		public const string colPackageID = "PackageID";
		/// <summary>
		/// TaskGroupIDs is passed through like any other column; no splitting or parsing of it is
		/// done in this class.
		/// </summary>
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colCreateSequence = "CreateSequence";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// ScriptID is the key and first column, and the true flag here matches the other PKG and
		/// COMM table records rather than the views.
		/// </summary>
		public dtPKGDBScript(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colScriptID, true,
				colScriptID, colScriptName, colScriptCategory, colScriptContent, colPackageID, colTaskGroupIDs, colCreateSequence, colDescription, colIsEnabled, colIsDeleted)
		{
		}

		public string mScriptName
		{
			get { return GetString(colScriptName); }
			set { SetValue(colScriptName, value); }
		}

		public string mScriptCategory
		{
			get { return GetString(colScriptCategory); }
			set { SetValue(colScriptCategory, value); }
		}

		/// <summary>
		/// The script text is held as a plain string; this property neither runs nor checks it.
		/// </summary>
		public string mScriptContent
		{
			get { return GetString(colScriptContent); }
			set { SetValue(colScriptContent, value); }
		}
	}
}
