using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.User, a user (COMM.User) of a package who gets access to its working databases; the key is PackageUserID.
	/// </summary>
	public class dtPKGUser : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "User";

		public const string colPackageUserID = "PackageUserID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colEmployeeID = "EmployeeID";
		public const string colIsPkgOwner = "IsPkgOwner";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGUser(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPackageUserID, true,
				colPackageUserID, colPackageID, colTaskGroupIDs, colEmployeeID, colIsPkgOwner, colIsEnabled, colIsDeleted)
		{
		}
	}
}
