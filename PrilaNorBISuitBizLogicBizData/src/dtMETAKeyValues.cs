using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of META.KeyValues, a value of a pick list (Category: a member of enuKeyValuesCategory); the key is KeyValueID.
	/// </summary>
	public class dtMETAKeyValues : dtBizBase
	{
		public const string CurSysSchemanName = "META";
		public const string CurSysTableName = "KeyValues";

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

		public dtMETAKeyValues(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrKeyValueKey, true,
				mstrKeyValueKey, mstrCategory, mstrItemValue, mstrPreferOrder, mstrIsEnabled, mstrIsDeleted, colDescription)
		{
		}
	}
}
