using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.DataRole, a data role that grants database accounts; the key is DataRoleID.
	/// </summary>
	public class dtSECDataRole : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "DataRole";

		public const string FLD_NAME_DataRoleID = "DataRoleID";
		public const string FLD_NAME_RoleTitle = "RoleTitle";
		public const string FLD_NAME_IsEnabled = "IsEnabled";
		public const string FLD_NAME_IsDeleted = "IsDeleted";
		public const string FLD_NAME_SYS_UpdatedBy = "SYS_UpdatedBy";
		public const string FLD_NAME_SYS_UpdatedKey = "SYS_UpdatedKey";
		public const string FLD_NAME_SYS_UpdatedTime = "SYS_UpdatedTime";

		public dtSECDataRole(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, FLD_NAME_DataRoleID, true,
				FLD_NAME_DataRoleID, FLD_NAME_RoleTitle, FLD_NAME_IsEnabled, FLD_NAME_IsDeleted)
		{
		}
	}
}
