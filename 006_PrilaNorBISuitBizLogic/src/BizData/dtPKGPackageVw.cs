using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.PackageVw: a package with its owner.
	/// </summary>
	public class dtPKGPackageVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "PackageVw";

		public const string CONST_PackageID = "PackageID";
		public const string CONST_PackageOwnerNTAccount = "PackageOwnerNTAccount";

		public dtPKGPackageVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_PackageID, false,
				CONST_PackageID, CONST_PackageOwnerNTAccount)
		{
		}
	}
}
