/*
 * Wraps ReleaseServiceInvokingItem with the execution case and task IDs as its only inputs, and
 * reads nothing back.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PLT.ReleaseServiceInvokingItem, which releases what a task holds on a service host.
	/// </summary>
	public class procPLTReleaseServiceInvokingItem : procBase
	{
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmExecTaskID = "@ExecTaskID";

		public const string procName = "ReleaseServiceInvokingItem";

		public procPLTReleaseServiceInvokingItem(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// Uses the PLT schema of dtPLTServiceSlave, like procPLTRecordServiceInvokingItem.
			_schemaName = dtPLTServiceSlave.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			// Only the case and task IDs are sent. This is the same pair the recording wrapper
			// passes alongside its service ID and URL.
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmExecTaskID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecTaskID ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mExecCaseID { get; set; }
		public string mExecTaskID { get; set; }
		#endregion
	}
}
