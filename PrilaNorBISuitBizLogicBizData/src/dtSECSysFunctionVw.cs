/*
 * Describes the view SEC.SysFunctionVw to dtBizBase with its schema, view name, key column FunID
 * and column list, and has no typed accessors. Its column list repeats all fourteen columns that
 * dtSECSysFunction passes and adds ParentFunStrucutrePath and FunOprSet.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view SEC.SysFunctionVw: a system function with the structure path of its parent and the IDs of its operations (FunOprSet).
	/// </summary>
	public class dtSECSysFunctionVw : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "SysFunctionVw";

		/// <summary>
		/// Column names are matched as exact strings, so each constant must keep the view's
		/// spelling.
		/// </summary>
		public const string FLD_NAME_FunID = "FunID";
		public const string FLD_NAME_FunKey = "FunKey";
		public const string FLD_NAME_FunTitle = "FunTitle";
		public const string FLD_NAME_FunURL = "FunURL";
		public const string FLD_NAME_IconKey = "IconKey";
		public const string FLD_NAME_IsPopup = "IsPopup";
		public const string FLD_NAME_MenuType = "MenuType";
		public const string FLD_NAME_FunSortBy = "FunSortBy";
		public const string FLD_NAME_ParentFunID = "ParentFunID";
		public const string FLD_NAME_FunStructurePath = "FunStructurePath";
		public const string FLD_NAME_ParentFunStrucutrePath = "ParentFunStrucutrePath";
		public const string FLD_NAME_FunOprSet = "FunOprSet";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string colFunDesc = "FunDesc";
		public const string colIsSplit = "IsSplit";

		/// <summary>
		/// FunID is the key and the first of sixteen columns. The fifth argument is false here,
		/// while dtSECSysFunction passes true for the same key.
		/// </summary>
		public dtSECSysFunctionVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_FunID, false,
				FLD_NAME_FunID, FLD_NAME_FunKey, FLD_NAME_FunTitle, FLD_NAME_FunURL, FLD_NAME_IconKey, FLD_NAME_IsPopup, FLD_NAME_MenuType, FLD_NAME_FunSortBy, FLD_NAME_ParentFunID, FLD_NAME_FunStructurePath, FLD_NAME_ParentFunStrucutrePath, FLD_NAME_FunOprSet, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted, colFunDesc, colIsSplit)
		{
		}
	}
}
