using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.LinkedServer, a linked server to a database that a case creates on its working database; the key is LinkedServerID.
	/// </summary>
	public class dtPKGLinkedServer : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "LinkedServer";

		public const string colLinkedServerID = "LinkedServerID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colDBLinkedServerName = "DBLinkedServerName";
		public const string colDatabaseID = "DatabaseID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		public dtPKGLinkedServer(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colLinkedServerID, true,
				colLinkedServerID, colPackageID, colTaskGroupIDs, colDBLinkedServerName, colDatabaseID, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
