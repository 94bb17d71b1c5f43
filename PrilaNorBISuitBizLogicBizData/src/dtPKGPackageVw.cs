/*
 * Describes the package view to dtBizBase with the same base-constructor pattern as dtPKGPackage,
 * adding the owner's NT account, name and email columns.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.PackageVw: a package with its owner (COMM.User).
	/// </summary>
	public class dtPKGPackageVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "PackageVw";

		/// <summary>
		/// The key and the NT account column use the CONST_ prefix, not col, so code written
		/// against dtPKGPackage.colPackageID must use CONST_PackageID here.
		/// </summary>
		public const string CONST_PackageID = "PackageID";
		public const string CONST_PackageOwnerNTAccount = "PackageOwnerNTAccount";
		public const string colPackageNo = "PackageNo";
		public const string colPackageName = "PackageName";
		public const string colPackageCategory = "PackageCategory";
		public const string colPackageOwnerID = "PackageOwnerID";
		public const string colPackageOwnerName = "PackageOwnerName";
		public const string colPackageOwnerEmail = "PackageOwnerEmail";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// Passes false as the fifth argument, as every view class here does.
		/// </summary>
		public dtPKGPackageVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_PackageID, false,
				CONST_PackageID, CONST_PackageOwnerNTAccount, colPackageNo, colPackageName, colPackageCategory, colPackageOwnerID, colPackageOwnerName, colPackageOwnerEmail, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
