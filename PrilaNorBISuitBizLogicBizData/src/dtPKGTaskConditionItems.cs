/*
 * Maps rows of PKG.TaskConditionItems onto dtBizBase. The constructor hands over the schema,
 * table, key and column names. dtBizBase stores values under those names and flags each column
 * that is set. Only flagged listed columns go into an insert or update.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskConditionItems, an item (or a group of items) of a precondition or of a switch of a task; the key is ConditionItemID.
	/// </summary>
	public class dtPKGTaskConditionItems : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskConditionItems";

		/// <summary>
		/// These names are the Hashtable keys that GetValue and SetValue use, so each must match
		/// the row's column name exactly, case included.
		/// </summary>
		public const string colConditionItemID = "ConditionItemID";
		public const string colTaskID = "TaskID";
		public const string colConditionSetID = "ConditionSetID";
		public const string colConditionCategory = "ConditionCategory";
		public const string colParentConditionItemID = "ParentConditionItemID";
		public const string colConditionItemStructurePath = "ConditionItemStructurePath";
		public const string colSortIndex = "SortIndex";
		public const string colIsGroup = "IsGroup";
		public const string colLogicType = "LogicType";
		public const string colParameterID = "ParameterID";
		public const string colCompareType = "CompareType";
		public const string colCompareValue = "CompareValue";
		public const string colDescription = "Description";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// true makes NeedToControlSynchLock return true, so updates check SYS_UpdatedKey; a column
		/// left off this list is skipped by InitiateByHashtable and GetQuerySet.
		/// </summary>
		public dtPKGTaskConditionItems(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colConditionItemID, true,
				colConditionItemID, colTaskID, colConditionSetID, colConditionCategory, colParentConditionItemID, colConditionItemStructurePath, colSortIndex, colIsGroup, colLogicType, colParameterID, colCompareType, colCompareValue, colDescription, colIsDeleted)
		{
		}
	}
}
