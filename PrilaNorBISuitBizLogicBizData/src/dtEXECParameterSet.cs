/*
 * Describes EXEC.ParameterSet to dtBizBase. The constructor passes the schema, the table, ParamID
 * as key, a false flag and nine column names. mParamID and mParameterValue read and write through
 * GetString and SetValue on their constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of EXEC.ParameterSet, the value of a parameter in an execution case; the key is ParamID.
	/// </summary>
	public class dtEXECParameterSet : dtBizBase
	{
		public const string CurSysSchemanName = "EXEC";
		public const string CurSysTableName = "ParameterSet";

		public const string CONST_ParamID = "ParamID";
		/// <summary>
		/// ExecCaseID has the same name as EXEC.Execution's key column, which ties each parameter
		/// row to a case.
		/// </summary>
		public const string CONST_ExecCaseID = "ExecCaseID";
		public const string CONST_ParameterName = "ParameterName";
		public const string CONST_IsSysParam = "IsSysParam";
		public const string colParameterValue = "ParameterValue";
		/// <summary>
		/// ParameterID is a separate column from the ParamID key; the key argument passed to the
		/// base is ParamID.
		/// </summary>
		public const string colParameterID = "ParameterID";
		public const string colIsBizDate = "IsBizDate";
		public const string colIsDatabase = "IsDatabase";
		public const string colDatabaseID = "DatabaseID";

		public dtEXECParameterSet(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, CONST_ParamID, false,
				CONST_ParamID, CONST_ExecCaseID, CONST_ParameterName, CONST_IsSysParam, colParameterValue, colParameterID, colIsBizDate, colIsDatabase, colDatabaseID)
		{
		}

		public string mParamID
		{
			get { return GetString(CONST_ParamID); }
			set { SetValue(CONST_ParamID, value); }
		}

		public string mParameterValue
		{
			get { return GetString(colParameterValue); }
			set { SetValue(colParameterValue, value); }
		}
	}
}
