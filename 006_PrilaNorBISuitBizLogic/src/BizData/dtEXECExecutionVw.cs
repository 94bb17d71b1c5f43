using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view EXEC.ExecutionVw: an execution case with its package.
	/// </summary>
	public class dtEXECExecutionVw : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "ExecutionVw";

		public const string CONST_ExecCaseID = "ExecCaseID";
		public const string CONST_PackageNo = "PackageNo";

		public dtEXECExecutionVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ExecCaseID, false,
				CONST_ExecCaseID, CONST_PackageNo)
		{
		}
	}
}
