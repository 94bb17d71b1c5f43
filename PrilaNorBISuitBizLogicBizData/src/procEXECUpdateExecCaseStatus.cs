/*
 * Wraps UpdateExecCaseStatus with two string inputs, the case ID and the retry type, and reads
 * nothing back.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for EXEC.UpdateExecCaseStatus, which resets an execution case for a rerun (ReTryType "rerun") or cancels it ("cancel").
	/// </summary>
	public class procEXECUpdateExecCaseStatus : procBase
	{
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmReTryType = "@ReTryType";

		public const string procName = "UpdateExecCaseStatus";

		public procEXECUpdateExecCaseStatus(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// Unlike the other EXEC wrappers here, this one takes its schema from dtEXECExecution
			// rather than dtEXECTaskList.
			_schemaName = dtEXECExecution.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			// mReTryType is not checked here. Any string, or NULL when it is unset, goes to the
			// procedure unchanged, and the procedure alone decides what it accepts.
			param = new SqlParameter(parmReTryType, SqlDbType.NVarChar, 4000);
			param.Value = (object)mReTryType ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mExecCaseID { get; set; }
		public string mReTryType { get; set; }
		#endregion
	}
}
