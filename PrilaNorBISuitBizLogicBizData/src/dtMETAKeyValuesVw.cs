/*
 * Describes META.KeyValuesVw to dtBizBase. The constructor passes the schema, the view name,
 * KeyValueID as key, a false flag and eight column names: the seven that dtMETAKeyValues lists
 * plus UpdatedByName. No typed properties are declared.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view META.KeyValuesVw: a pick list value with the name of the user who last changed it.
	/// </summary>
	public class dtMETAKeyValuesVw : dtBizBase
	{
		public const string CurSysSchemanName = "META";
		public const string CurSysTableName = "KeyValuesVw";

		public const string mstrKeyValueKey = "KeyValueID";
		public const string mstrCategory = "Category";
		public const string mstrItemValue = "ItemValue";
		public const string mstrPreferOrder = "PreferOrder";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colDescription = "Description";
		public const string colUpdatedByName = "UpdatedByName";

		/// <summary>
		/// The false flag here differs from the true that dtMETAKeyValues passes for the same key
		/// column.
		/// </summary>
		public dtMETAKeyValuesVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrKeyValueKey, false,
				mstrKeyValueKey, mstrCategory, mstrItemValue, mstrPreferOrder, mstrIsEnabled, mstrIsDeleted, colDescription, colUpdatedByName)
		{
		}
	}
}
