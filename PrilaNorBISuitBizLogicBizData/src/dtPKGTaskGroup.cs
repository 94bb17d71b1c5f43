using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.TaskGroup, a group of the tasks of a package that a schedule runs; the key is TaskGroupID.
	/// </summary>
	public class dtPKGTaskGroup : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "TaskGroup";

		public const string colTaskGroupID = "TaskGroupID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupName = "TaskGroupName";
		public const string colPreferOrder = "PreferOrder";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGTaskGroup(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colTaskGroupID, true,
				colTaskGroupID, colPackageID, colTaskGroupName, colPreferOrder, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
