/*
 * Describes the condition-item view to dtBizBase with ConditionItemID as key and sixteen columns.
 * Each item points at its task, condition set and parent item, and carries both its own and its
 * parent's structure path, a sort index, a group flag, a logic type and a parameter comparison.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.TaskConditionItemsVw: a condition item with its parent's structure path and its parameter's name.
	/// </summary>
	public class dtPKGTaskConditionItemsVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskConditionItemsVw";

		public const string colConditionItemID = "ConditionItemID";
		public const string colTaskID = "TaskID";
		public const string colConditionSetID = "ConditionSetID";
		public const string colConditionCategory = "ConditionCategory";
		public const string colParentConditionItemID = "ParentConditionItemID";
		public const string colConditionItemStructurePath = "ConditionItemStructurePath";
		public const string colParentConditionItemStructurePath = "ParentConditionItemStructurePath";
		public const string colSortIndex = "SortIndex";
		/// <summary>
		/// IsGroup and LogicType sit beside ParameterID and the compare columns in the same row;
		/// nothing in this class tells which apply to a given item.
		/// </summary>
		public const string colIsGroup = "IsGroup";
		public const string colLogicType = "LogicType";
		public const string colParameterID = "ParameterID";
		public const string colParamName = "ParamName";
		public const string colCompareType = "CompareType";
		public const string colCompareValue = "CompareValue";
		public const string colDescription = "Description";
		/// <summary>
		/// Only IsDeleted is declared here; unlike most classes in this group there is no IsEnabled
		/// column.
		/// </summary>
		public const string colIsDeleted = "IsDeleted";

		public dtPKGTaskConditionItemsVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colConditionItemID, false,
				colConditionItemID, colTaskID, colConditionSetID, colConditionCategory, colParentConditionItemID, colConditionItemStructurePath, colParentConditionItemStructurePath, colSortIndex, colIsGroup, colLogicType, colParameterID, colParamName, colCompareType, colCompareValue, colDescription, colIsDeleted)
		{
		}
	}
}
