using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of EXEC.Execution, an execution case of a package; the key is ExecCaseID.
	/// </summary>
	public class dtEXECExecution : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "Execution";

		public const string CONST_ExecCaseID = "ExecCaseID";
		public const string CONST_PackageID = "PackageID";
		public const string colExecOnDatabaseID = "ExecOnDatabaseID";

		public dtEXECExecution(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ExecCaseID, false,
				CONST_ExecCaseID, CONST_PackageID, colExecOnDatabaseID)
		{
		}
	}
}
