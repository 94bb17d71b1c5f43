using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.AccountRoles, a role (RoleID) or a data role (DataRoleID) granted to an account; the key is AccountRoleID.
	/// </summary>
	public class dtSECAccountRoles : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "AccountRoles";

		public const string FLD_NAME_AccountID = "AccountID";
		public const string colAccountRoleID = "AccountRoleID";
		public const string colRoleID = "RoleID";
		public const string colDataRoleID = "DataRoleID";

		public dtSECAccountRoles(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colAccountRoleID, false,
				colAccountRoleID, FLD_NAME_AccountID, colRoleID, colDataRoleID)
		{
		}

		public string mAccountID
		{
			get { return GetString(FLD_NAME_AccountID); }
			set { SetValue(FLD_NAME_AccountID, value); }
		}

		public string mRoleID
		{
			get { return GetString(colRoleID); }
			set { SetValue(colRoleID, value); }
		}

		public string mDataRoleID
		{
			get { return GetString(colDataRoleID); }
			set { SetValue(colDataRoleID, value); }
		}
	}
}
