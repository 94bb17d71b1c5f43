/*
 * Maps COMM.DataTable onto dtBizBase and adds string properties for the table's name and schema.
 * Other columns, such as DatabaseID, are read and set through GetString, GetValue and SetValue
 * with the constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.DataTable, a table definition of a database; the key is DataTableID.
	/// </summary>
	public class dtCOMMDataTable : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DataTable";

		public const string mstrDataTableKey = "DataTableID";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDataTableName = "DataTableName";
		public const string colDataTableSchema = "DataTableSchema";
		public const string colDatabaseID = "DatabaseID";
		public const string colTableOwnerID = "TableOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";

		/// <summary>
		/// True makes NeedToControlSynchLock return true.
		/// </summary>
		public dtCOMMDataTable(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDataTableKey, true,
				mstrDataTableKey, mstrIsDeleted, colDataTableName, colDataTableSchema, colDatabaseID, colTableOwnerID, colDescription, colIsEnabled)
		{
		}

		/// <summary>
		/// Setting mDataTableName flags DataTableName, so the next insert or update writes it.
		/// Reading a missing value gives an empty string, not null.
		/// </summary>
		public string mDataTableName
		{
			get { return GetString(colDataTableName); }
			set { SetValue(colDataTableName, value); }
		}

		public string mDataTableSchema
		{
			get { return GetString(colDataTableSchema); }
			set { SetValue(colDataTableSchema, value); }
		}
	}
}
