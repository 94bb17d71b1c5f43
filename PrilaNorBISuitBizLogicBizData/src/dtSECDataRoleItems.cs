using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.DataRoleItems, a database account granted by a data role (AccountID is a COMM.DatabaseAccount.DatabaseAccountID); the key is DataRoleItemID.
	/// </summary>
	public class dtSECDataRoleItems : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "DataRoleItems";

		public const string FLD_NAME_DataRoleItemID = "DataRoleItemID";
		public const string FLD_NAME_DataRoleID = "DataRoleID";
		public const string FLD_NAME_AccountID = "AccountID";

		public dtSECDataRoleItems(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_DataRoleItemID, true,
				FLD_NAME_DataRoleItemID, FLD_NAME_DataRoleID, FLD_NAME_AccountID)
		{
		}
	}
}
