using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of SEC.SysFunctionOpr, an operation that a system function offers; the key is FunOprID.
	/// </summary>
	public class dtSECSysFunctionOpr : dtBizBase
	{
		public const string CurSysSchemanName = "SEC";
		public const string CurSysTableName = "SysFunctionOpr";

		public const string FLD_NAME_FunID = "FunID";
		public const string colFunOprID = "FunOprID";
		public const string colOprID = "OprID";

		public dtSECSysFunctionOpr(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colFunOprID, false,
				colFunOprID, FLD_NAME_FunID, colOprID)
		{
		}

		public string mFunID
		{
			get { return GetString(FLD_NAME_FunID); }
			set { SetValue(FLD_NAME_FunID, value); }
		}

		public string mOprID
		{
			get { return GetString(colOprID); }
			set { SetValue(colOprID, value); }
		}
	}
}
