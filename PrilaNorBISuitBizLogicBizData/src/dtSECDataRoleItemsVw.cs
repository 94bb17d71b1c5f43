/*
 * Describes the view SEC.DataRoleItemsVw to the dtBizBase record machinery by supplying the schema
 * name, the view name, the key column and the column list the base class works with. It adds no
 * behaviour of its own and no typed accessors, so callers address fields by these name constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view SEC.DataRoleItemsVw: a database account of a data role with its database and data source.
	/// </summary>
	public class dtSECDataRoleItemsVw : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "DataRoleItemsVw";

		public const string FLD_NAME_DataSourceCategory = "DataSourceCategory";
		public const string FLD_NAME_DSName = "DSName";
		public const string FLD_NAME_DatabaseName = "DatabaseName";
		public const string colDataRoleItemID = "DataRoleItemID";
		public const string colDataRoleID = "DataRoleID";
		public const string colAccountID = "AccountID";
		public const string colAccount = "Account";
		public const string colAccountCategory = "AccountCategory";
		public const string colDataAccessLevel = "DataAccessLevel";
		public const string colDatabaseID = "DatabaseID";
		public const string colDataSourceID = "DataSourceID";

		/// <summary>
		/// The base gets DataRoleItemID as the key, false as the fifth argument, and eleven columns
		/// that start with the key again. A new view column needs both a constant above and an
		/// entry in this list.
		/// </summary>
		public dtSECDataRoleItemsVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colDataRoleItemID, false,
				colDataRoleItemID, FLD_NAME_DataSourceCategory, FLD_NAME_DSName, FLD_NAME_DatabaseName, colDataRoleID, colAccountID, colAccount, colAccountCategory, colDataAccessLevel, colDatabaseID, colDataSourceID)
		{
		}
	}
}
