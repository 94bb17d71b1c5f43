using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskGenerator, the settings of a task that generates a file (Excel, CSV); the key is GeneratorID.
	/// </summary>
	public class dtPKGTaskGenerator : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskGenerator";

		public const string colGeneratorID = "GeneratorID";
		public const string colTaskID = "TaskID";
		public const string colFileCategory = "FileCategory";
		public const string colFolderNameTemplate = "FolderNameTemplate";
		public const string colFileNameTemplate = "FileNameTemplate";
		public const string colTemplateFileName = "TemplateFileName";
		public const string colCSVSeparator = "CSVSeparator";

		public dtPKGTaskGenerator(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colGeneratorID, true,
				colGeneratorID, colTaskID, colFileCategory, colFolderNameTemplate, colFileNameTemplate, colTemplateFileName, colCSVSeparator)
		{
		}
	}
}
