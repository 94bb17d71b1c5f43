/*
 * Describes the Package table to dtBizBase: its schema, name, PackageID key and eight columns, all
 * as named constants other code can use instead of literal strings.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.Package, a package of tasks; the key is PackageID.
	/// </summary>
	public class dtPKGPackage : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "Package";

		public const string colPackageID = "PackageID";
		public const string colPackageNo = "PackageNo";
		public const string colPackageName = "PackageName";
		public const string colPackageCategory = "PackageCategory";
		public const string colPackageOwnerID = "PackageOwnerID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// Passes true as the fifth base argument, where the view classes pass false.
		/// </summary>
		public dtPKGPackage(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colPackageID, true,
				colPackageID, colPackageNo, colPackageName, colPackageCategory, colPackageOwnerID, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
