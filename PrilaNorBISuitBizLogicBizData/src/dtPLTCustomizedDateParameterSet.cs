using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PLT.CustomizedDateParameterSet, a customized business date parameter (ParamCategory CstDate) with the script that computes it; the key is ParamID.
	/// </summary>
	public class dtPLTCustomizedDateParameterSet : dtBizBase
	{
		public const string CurSysSchemanName = "PLT";
		public const string CurSysTableName = "CustomizedDateParameterSet";

		public const string mstrParamKey = "ParamID";
		public const string mstrParamCategory = "ParamCategory";
		public const string mstrParamName = "ParamName";
		public const string mstrIsEnabled = "IsEnabled";
		public const string mstrIsDeleted = "IsDeleted";
		public const string colParamScript = "ParamScript";
		public const string colDescription = "Description";

		public dtPLTCustomizedDateParameterSet(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, mstrParamKey, false,
				mstrParamKey, mstrParamCategory, mstrParamName, mstrIsEnabled, mstrIsDeleted, colParamScript, colDescription)
		{
		}
	}
}
