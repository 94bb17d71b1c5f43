using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.UserVw: a user of a package with the employee account.
	/// </summary>
	public class dtPKGUserVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "UserVw";

		public const string CONST_PackageID = "PackageID";
		public const string CONST_EmployeeNTAccount = "EmployeeNTAccount";
		public const string CONST_IsPkgOwner = "IsPkgOwner";
		public const string CONST_IsEnabled = "IsEnabled";
		public const string CONST_IsDeleted = "IsDeleted";
		public const string colPkgUserID = "PkgUserID";

		public dtPKGUserVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPkgUserID, false,
				colPkgUserID, CONST_PackageID, CONST_EmployeeNTAccount, CONST_IsPkgOwner, CONST_IsEnabled, CONST_IsDeleted)
		{
		}
	}
}
