/*
 * Describes the SEC.SysFunction table to dtBizBase by giving its schema, table name, key column
 * FunID and the columns the base class works with. No typed accessors are declared, so code that
 * uses this record addresses fields by these name constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.SysFunction, a system function (a menu item of the portal) in the function tree; the key is FunID.
	/// </summary>
	public class dtSECSysFunction : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "SysFunction";

		public const string FLD_NAME_FunID = "FunID";
		public const string FLD_NAME_ParentFunID = "ParentFunID";
		public const string FLD_NAME_FunStructurePath = "FunStructurePath";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		public const string FLD_NAME_SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string FLD_NAME_SYS_UpdatedTime = "SYS_UpdatedTime";
		/// <summary>
		/// The col-prefixed names are plain column strings, like the FLD_NAME_ ones, and both kinds
		/// are passed to the base in the same way.
		/// </summary>
		public const string colFunKey = "FunKey";
		public const string colFunTitle = "FunTitle";
		public const string colFunURL = "FunURL";
		public const string colFunDesc = "FunDesc";
		public const string colIconKey = "IconKey";
		public const string colIsPopup = "IsPopup";
		public const string colIsSplit = "IsSplit";
		public const string colMenuType = "MenuType";
		public const string colFunSortBy = "FunSortBy";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// FunID is the key and the first of fourteen columns, and true is passed as the fifth
		/// argument.
		/// </summary>
		public dtSECSysFunction(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_FunID, true,
				FLD_NAME_FunID, FLD_NAME_ParentFunID, FLD_NAME_FunStructurePath, FLD_NAME_IsDeleted, colFunKey, colFunTitle, colFunURL, colFunDesc, colIconKey, colIsPopup, colIsSplit, colMenuType, colFunSortBy, colIsEnabled)
		{
		}
	}
}
