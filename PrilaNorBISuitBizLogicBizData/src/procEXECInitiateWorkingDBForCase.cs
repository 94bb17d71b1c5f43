/*
 * Wraps the stored procedure InitiateWorkingDBForCase. Callers set mExecCaseID and mWorkingDBID,
 * InitParameter turns them into two NVarChar(4000) inputs, and no outputs are read back.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for EXEC.InitiateWorkingDBForCase, which sets the working database of an execution case.
	/// </summary>
	public class procEXECInitiateWorkingDBForCase : procBase
	{
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmWorkingDBID = "@WorkingDBID";

		public const string procName = "InitiateWorkingDBForCase";

		public procEXECInitiateWorkingDBForCase(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The schema name is borrowed from dtEXECTaskList, as in the other EXEC wrappers that
			// use it.
			_schemaName = dtEXECTaskList.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			// Both IDs are passed as strings. A null becomes SQL NULL, and a string longer than
			// 4000 characters is cut to that size by the parameter.
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmWorkingDBID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mWorkingDBID ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mExecCaseID { get; set; }
		public string mWorkingDBID { get; set; }
		#endregion
	}
}
