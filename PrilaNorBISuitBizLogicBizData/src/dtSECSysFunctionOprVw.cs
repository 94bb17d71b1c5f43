/*
 * Maps a row of the view SEC.SysFunctionOprVw onto a dtBizBase record. The constants name the
 * schema, the view and each column, and the constructor hands them to the base with FunOprID as
 * the key.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view SEC.SysFunctionOprVw: an operation of a system function with the operation's key, title, order and flags.
	/// </summary>
	public class dtSECSysFunctionOprVw : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "SysFunctionOprVw";

		public const string FLD_NAME_FunOprID = "FunOprID";
		public const string FLD_NAME_FunID = "FunID";
		public const string FLD_NAME_OprID = "OprID";
		public const string FLD_NAME_OprKey = "OprKey";
		public const string FLD_NAME_OprTitle = "OprTitle";
		public const string FLD_NAME_OprSortBy = "OprSortBy";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		/// <summary>
		/// Though it has the col prefix instead of FLD_NAME_, this column is still in the list
		/// passed to the base constructor.
		/// </summary>
		public const string colOprCategory = "OprCategory";

		/// <summary>
		/// FunOprID is passed once as the key and again as the first of the listed columns.
		/// </summary>
		public dtSECSysFunctionOprVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_FunOprID, false,
				FLD_NAME_FunOprID, FLD_NAME_FunID, FLD_NAME_OprID, FLD_NAME_OprKey, FLD_NAME_OprTitle, FLD_NAME_OprSortBy, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted, colOprCategory)
		{
		}
	}
}
