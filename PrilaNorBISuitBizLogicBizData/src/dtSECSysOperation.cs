/*
 * Maps a row of SEC.SysOperation onto a dtBizBase record. The constants name the schema, table and
 * columns, and the constructor passes OprID as the key plus a column list.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.SysOperation, an operation (a button or action) that system functions offer; the key is OprID.
	/// </summary>
	public class dtSECSysOperation : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "SysOperation";

		public const string FLD_NAME_OprID = "OprID";
		public const string FLD_NAME_OprKey = "OprKey";
		public const string FLD_NAME_OprTitle = "OprTitle";
		public const string FLD_NAME_OprCategory = "OprCategory";
		public const string FLD_NAME_OprSortBy = "OprSortBy";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		/// <summary>
		/// The three SYS_Updated* names are declared here but left out of the column list given to
		/// the base constructor, so callers can refer to them by name.
		/// </summary>
		public const string FLD_NAME_SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string FLD_NAME_SYS_UpdatedTime = "SYS_UpdatedTime";

		/// <summary>
		/// The column list is OprID through IsDeleted, in declaration order.
		/// </summary>
		public dtSECSysOperation(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_OprID, true,
				FLD_NAME_OprID, FLD_NAME_OprKey, FLD_NAME_OprTitle, FLD_NAME_OprCategory, FLD_NAME_OprSortBy, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted)
		{
		}
	}
}
