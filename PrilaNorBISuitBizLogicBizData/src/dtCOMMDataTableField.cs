/*
 * Maps COMM.DataTableField onto dtBizBase: one column of a table definition, with its type, size,
 * ordinal and flags. Two sets of constants, CONST_* and mstr*, name many of the same columns, so
 * either can be passed to GetValue or SetValue. The constructor's list decides what a load copies
 * and what an insert or update writes.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of COMM.DataTableField, a column of a table definition; the key is DataTableFieldID.
	/// </summary>
	public class dtCOMMDataTableField : dtBizBase
	{
		public const string CurSysSchemanName = "COMM";
		public const string CurSysTableName = "DataTableField";

		/// <summary>
		/// CONST_DefaultValue, CONST_FieldPrecision and the CONST_Is* flags other than IsDeleted
		/// and IsEnabled have no mstr* twin here.
		/// </summary>
		public const string CONST_DataTableID = "DataTableID";
		public const string CONST_DefaultValue = "DefaultValue";
		public const string CONST_FieldDBType = "FieldDBType";
		public const string CONST_FieldLength = "FieldLength";
		public const string CONST_FieldName = "FieldName";
		public const string CONST_FieldOrdinal = "FieldOrdinal";
		public const string CONST_FieldPrecision = "FieldPrecision";
		public const string CONST_FieldScale = "FieldScale";
		public const string CONST_IsComputedField = "IsComputedField";
		public const string CONST_IsDeleted = "IsDeleted";
		public const string CONST_IsEnabled = "IsEnabled";
		public const string CONST_IsIncrease = "IsIncrease";
		public const string CONST_IsIndex = "IsIndex";
		public const string CONST_IsLong = "IsLong";
		public const string CONST_IsNullable = "IsNullable";
		public const string CONST_IsPrimaryKey = "IsPrimaryKey";
		public const string mstrDataTableFieldKey = "DataTableFieldID";
		public const string mstrDataTableID = "DataTableID";
		/// <summary>
		/// mstrDataTableKey holds DataTableID, the parent table's key column, not this record's
		/// key; the key passed to the base is mstrDataTableFieldKey.
		/// </summary>
		public const string mstrDataTableKey = "DataTableID";
		public const string mstrFieldDBType = "FieldDBType";
		public const string mstrFieldLength = "FieldLength";
		public const string mstrFieldName = "FieldName";
		public const string mstrFieldOrdinal = "FieldOrdinal";
		public const string mstrFieldScale = "FieldScale";
		public const string mstrIsDeleted = "IsDeleted";
		public const string mstrIsEnabled = "IsEnabled";
		/// <summary>
		/// IsSysField is named only by mstrIsSysField. It is in the column list, so it is written
		/// when changed.
		/// </summary>
		public const string mstrIsSysField = "IsSysField";
		public const string mstrSYS_UpdatedBy = "SYS_UpdatedBy";
		public const string mstrSYS_UpdatedKey = "SYS_UpdatedKey";
		public const string mstrSYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colFieldComments = "FieldComments";

		/// <summary>
		/// The list uses the CONST_* names plus mstrDataTableFieldKey, mstrIsSysField and
		/// colFieldComments. No name repeats, so each column is added at most once per insert or
		/// update. True makes NeedToControlSynchLock return true.
		/// </summary>
		public dtCOMMDataTableField(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrDataTableFieldKey, true,
				mstrDataTableFieldKey, CONST_DataTableID, CONST_DefaultValue, CONST_FieldDBType, CONST_FieldLength, CONST_FieldName, CONST_FieldOrdinal, CONST_FieldPrecision, CONST_FieldScale, CONST_IsComputedField, CONST_IsDeleted, CONST_IsEnabled, CONST_IsIncrease, CONST_IsIndex, CONST_IsLong, CONST_IsNullable, CONST_IsPrimaryKey, mstrIsSysField, colFieldComments)
		{
		}
	}
}
