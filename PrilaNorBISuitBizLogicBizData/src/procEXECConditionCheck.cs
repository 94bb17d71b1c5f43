/*
 * Wraps the stored procedure ConditionCheck. InitParameter turns the three input properties into
 * parameters and adds two outputs. InitExecuteResult then copies the two outputs from the
 * parameter array into mFinalCheckResult and mFinalDesc, so those properties hold real values only
 * after that copy.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for EXEC.ConditionCheck, which checks a task's conditions in an execution case and gives the result and its description.
	/// </summary>
	public class procEXECConditionCheck : procBase
	{
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmTaskID = "@TaskID";
		public const string parmConditionCategory = "@ConditionCategory";
		public const string parmFinalCheckResult = "@FinalCheckResult";
		public const string parmFinalDesc = "@FinalDesc";

		public const string procName = "ConditionCheck";

		public procEXECConditionCheck(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			// The schema comes from dtEXECTaskList.CurSysSchemanName, so this call follows that
			// constant if it changes.
			_procName = procName;
			_schemaName = dtEXECTaskList.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			// A null property is sent as DBNull, because ADO.NET treats a parameter whose Value is
			// null as not supplied rather than as SQL NULL.
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmConditionCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mConditionCategory ?? System.DBNull.Value;
			listParam.Add(param);
			// Output parameters get no Value; the procedure fills them in. @FinalDesc can carry at
			// most 4000 characters back.
			param = new SqlParameter(parmFinalCheckResult, SqlDbType.Int, 4);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			param = new SqlParameter(parmFinalDesc, SqlDbType.NVarChar, 4000);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			return listParam.ToArray();
		}

		protected override void InitExecuteResult(SqlParameter[] arrParm)
		{
			foreach (SqlParameter param in arrParm)
			{
				switch (param.ParameterName)
				{
					case parmFinalCheckResult:
						// An output left NULL becomes 0 for the result and an empty string for the
						// description, so a returned 0 cannot be told apart from a missing result.
						mFinalCheckResult = param.Value == System.DBNull.Value ? 0 : System.Convert.ToInt32(param.Value);
						break;
					case parmFinalDesc:
						mFinalDesc = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		public string mExecCaseID { get; set; }
		public string mTaskID { get; set; }
		public string mConditionCategory { get; set; }
		public int mFinalCheckResult { get; set; }
		public string mFinalDesc { get; set; }
		#endregion
	}
}
