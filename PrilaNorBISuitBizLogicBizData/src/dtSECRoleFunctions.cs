using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.RoleFunctions, a system function that a role grants with the operations (OprIDs) it grants on it; the key is RoleFunID.
	/// </summary>
	public class dtSECRoleFunctions : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "RoleFunctions";

		public const string FLD_NAME_RoleID = "RoleID";
		public const string FLD_NAME_FunID = "FunID";
		public const string FLD_NAME_OprIDs = "OprIDs";
		public const string colRoleFunID = "RoleFunID";

		public dtSECRoleFunctions(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colRoleFunID, false,
				colRoleFunID, FLD_NAME_RoleID, FLD_NAME_FunID, FLD_NAME_OprIDs)
		{
		}

		public string mRoleID
		{
			get { return GetString(FLD_NAME_RoleID); }
			set { SetValue(FLD_NAME_RoleID, value); }
		}

		public string mFunID
		{
			get { return GetString(FLD_NAME_FunID); }
			set { SetValue(FLD_NAME_FunID, value); }
		}

		public string mOprIDs
		{
			get { return GetString(FLD_NAME_OprIDs); }
			set { SetValue(FLD_NAME_OprIDs, value); }
		}
	}
}
