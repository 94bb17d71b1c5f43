/*
 * Wraps one call of the ServiceSlaveRegister stored procedure. The caller sets the five m-prefixed
 * properties, and InitParameter, the only override here, turns them into input parameters. No
 * output parameter is declared and InitExecuteResult is not overridden, so this class reads
 * nothing back from the call.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PLT.ServiceSlaveRegister, which registers a host for a service and task category.
	/// </summary>
	public class procPLTServiceSlaveRegister : procBase
	{
		/// <summary>
		/// These names must match the procedure's parameter names. The list built below adds them
		/// in this same order.
		/// </summary>
		public const string parmServiceCategory = "@ServiceCategory";
		public const string parmTaskCategory = "@TaskCategory";
		public const string parmHostName = "@HostName";
		public const string parmServiceURL = "@ServiceURL";
		public const string parmInvokeMethod = "@InvokeMethod";

		public const string procName = "ServiceSlaveRegister";

		public procPLTServiceSlaveRegister(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			// Uses the same schema source as the resource dispatcher,
			// dtPLTServiceSlave.CurSysSchemanName.
			_procName = procName;
			_schemaName = dtPLTServiceSlave.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmServiceCategory, SqlDbType.NVarChar, 4000);
			// A null property goes out as DBNull, that is SQL NULL. All five parameters are
			// nvarchar(4000).
			param.Value = (object)mServiceCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmHostName, SqlDbType.NVarChar, 4000);
			param.Value = (object)mHostName ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmServiceURL, SqlDbType.NVarChar, 4000);
			param.Value = (object)mServiceURL ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmInvokeMethod, SqlDbType.NVarChar, 4000);
			param.Value = (object)mInvokeMethod ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		/// <summary>
		/// Inputs only; nothing in this class changes them after the caller sets them.
		/// </summary>
		public string mServiceCategory { get; set; }
		public string mTaskCategory { get; set; }
		public string mHostName { get; set; }
		public string mServiceURL { get; set; }
		public string mInvokeMethod { get; set; }
		#endregion
	}
}
