using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.Role, a role that grants operations of system functions; the key is RoleID.
	/// </summary>
	public class dtSECRole : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "Role";

		public const string FLD_NAME_RoleID = "RoleID";
		public const string FLD_NAME_RoleTitle = "RoleTitle";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		public const string FLD_NAME_SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string FLD_NAME_SYS_UpdatedTime = "SYS_UpdatedTime";
		public const string colSecurityLevel = "SecurityLevel";

		public dtSECRole(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_RoleID, true,
				FLD_NAME_RoleID, FLD_NAME_RoleTitle, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted, colSecurityLevel)
		{
		}
	}
}
