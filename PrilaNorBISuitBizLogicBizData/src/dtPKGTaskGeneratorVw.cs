/*
 * Binds the view PKG.TaskGeneratorVw to the dtBizBase record by handing the base its schema, view
 * name, key column, a false flag and fifteen column names. It adds nothing but these name
 * constants, so values are read and written through the base by these names.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskGeneratorVw: a task of a package with its generator settings (if any); one row a task.
	/// </summary>
	public class dtPKGTaskGeneratorVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskGeneratorVw";

		/// <summary>
		/// TaskID is the key given to the base and also the first entry of the column list.
		/// </summary>
		public const string colTaskID = "TaskID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colTaskNo = "TaskNo";
		public const string colTaskName = "TaskName";
		public const string colTaskCategory = "TaskCategory";
		public const string colSequenceValue = "SequenceValue";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";
		/// <summary>
		/// GeneratorID through CSVSeparator are the generator settings; the nine names above match
		/// columns of the same names in PKG.TaskVw.
		/// </summary>
		public const string colGeneratorID = "GeneratorID";
		public const string colFileCategory = "FileCategory";
		public const string colFolderNameTemplate = "FolderNameTemplate";
		public const string colFileNameTemplate = "FileNameTemplate";
		public const string colTemplateFileName = "TemplateFileName";
		public const string colCSVSeparator = "CSVSeparator";

		public dtPKGTaskGeneratorVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskID, false,
				colTaskID, colPackageID, colTaskGroupIDs, colTaskNo, colTaskName, colTaskCategory, colSequenceValue, colIsEnabled, colIsDeleted, colGeneratorID, colFileCategory, colFolderNameTemplate, colFileNameTemplate, colTemplateFileName, colCSVSeparator)
		{
		}
	}
}
