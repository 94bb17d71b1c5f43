/*
 * Wraps RecordServiceInvokingItem with four string inputs naming a service (its ID and URL) and an
 * execution case and task, and reads nothing back. Its counterpart,
 * procPLTReleaseServiceInvokingItem, takes only the case and task IDs.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PLT.RecordServiceInvokingItem, which records that a service host runs a task.
	/// </summary>
	public class procPLTRecordServiceInvokingItem : procBase
	{
		public const string parmServiceID = "@ServiceID";
		public const string parmServiceURL = "@ServiceURL";
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmExecTaskID = "@ExecTaskID";

		public const string procName = "RecordServiceInvokingItem";

		public procPLTRecordServiceInvokingItem(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The schema comes from dtPLTServiceSlave.CurSysSchemanName, shared with the other PLT
			// wrappers.
			_schemaName = dtPLTServiceSlave.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmServiceID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mServiceID ?? System.DBNull.Value;
			listParam.Add(param);
			// mServiceURL goes as NVarChar(4000), so a longer URL would be cut to 4000 characters.
			param = new SqlParameter(parmServiceURL, SqlDbType.NVarChar, 4000);
			param.Value = (object)mServiceURL ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmExecTaskID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecTaskID ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		/// <summary>
		/// All four properties default to null, which reaches the procedure as SQL NULL.
		/// </summary>
		public string mServiceID { get; set; }
		public string mServiceURL { get; set; }
		public string mExecCaseID { get; set; }
		public string mExecTaskID { get; set; }
		#endregion
	}
}
