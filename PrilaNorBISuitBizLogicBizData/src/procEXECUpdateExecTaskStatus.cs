/*
 * Wraps UpdateExecTaskStatus, which takes eight inputs and returns no output parameters.
 * InitParameter reads every property at the moment it runs, so set them all before the parameters
 * are built. The two int properties are always sent, because they cannot be null.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for EXEC.UpdateExecTaskStatus, which writes the status and results of a task of an execution case.
	/// </summary>
	public class procEXECUpdateExecTaskStatus : procBase
	{
		public const string parmExecTaskID = "@ExecTaskID";
		public const string parmTaskStatus = "@TaskStatus";
		public const string parmIsPastAudit = "@IsPastAudit";
		public const string parmRerunByID = "@RerunByID";
		public const string parmResultDesc = "@ResultDesc";
		public const string parmTaskData = "@TaskData";
		public const string parmTaskReturnData = "@TaskReturnData";
		public const string parmQtyOfTaskData = "@QtyOfTaskData";

		public const string procName = "UpdateExecTaskStatus";

		public procEXECUpdateExecTaskStatus(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtEXECTaskList.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmExecTaskID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecTaskID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskStatus, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskStatus ?? System.DBNull.Value;
			listParam.Add(param);
			// mIsPastAudit is sent as an int with no DBNull fallback, so an unset property goes as
			// 0.
			param = new SqlParameter(parmIsPastAudit, SqlDbType.Int, 4);
			param.Value = mIsPastAudit;
			listParam.Add(param);
			param = new SqlParameter(parmRerunByID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mRerunByID ?? System.DBNull.Value;
			listParam.Add(param);
			// Size -1 makes these NVarChar(max) parameters. The result text and task data are
			// therefore not cut at 4000 characters, as the ID and status are.
			param = new SqlParameter(parmResultDesc, SqlDbType.NVarChar, -1);
			param.Value = (object)mResultDesc ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskData, SqlDbType.NVarChar, -1);
			param.Value = (object)mTaskData ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskReturnData, SqlDbType.NVarChar, -1);
			param.Value = (object)mTaskReturnData ?? System.DBNull.Value;
			listParam.Add(param);
			// mQtyOfTaskData defaults to 0, like mIsPastAudit. It is not derived from mTaskData,
			// so the caller must keep the count in step with the data it sends.
			param = new SqlParameter(parmQtyOfTaskData, SqlDbType.Int, 4);
			param.Value = mQtyOfTaskData;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mExecTaskID { get; set; }
		public string mTaskStatus { get; set; }
		public int mIsPastAudit { get; set; }
		public string mRerunByID { get; set; }
		public string mResultDesc { get; set; }
		public string mTaskData { get; set; }
		public string mTaskReturnData { get; set; }
		public int mQtyOfTaskData { get; set; }
		#endregion
	}
}
