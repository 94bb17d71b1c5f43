/*
 * Wraps one call of the ResourceDispatcher stored procedure. The caller fills the request
 * properties, InitParameter turns them into eleven parameters, and InitExecuteResult copies the
 * two output parameters back into mResID and mResContent. Both overrides share nothing but the
 * m-prefixed properties. So the inputs must be set before the parameters are built, and the
 * outputs mean something only after the results are taken in.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PLT.ResourceDispatcher, which picks a resource of the requested type (a SQL farm worker, a data source or database account, a service host) and gives its ID and content.
	/// </summary>
	public class procPLTResourceDispatcher : procBase
	{
		/// <summary>
		/// These names must match the procedure's parameter names. InitExecuteResult matches
		/// outputs by these same strings, so a constant and its switch case change together.
		/// </summary>
		public const string parmResType = "@ResType";
		public const string parmExecCaseID = "@ExecCaseID";
		public const string parmDataSourceID = "@DataSourceID";
		public const string parmDatabaseID = "@DatabaseID";
		public const string parmAccountCategory = "@AccountCategory";
		public const string parmDataAccessLevel = "@DataAccessLevel";
		public const string parmServiceCategory = "@ServiceCategory";
		public const string parmTaskCategory = "@TaskCategory";
		public const string parmEnvironmentType = "@EnvironmentType";
		public const string parmResID = "@ResID";
		public const string parmResContent = "@ResContent";

		public const string procName = "ResourceDispatcher";

		public procPLTResourceDispatcher(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			// These are the procedure and schema fields inherited from procBase. The schema comes
			// from dtPLTServiceSlave.CurSysSchemanName.
			_procName = procName;
			_schemaName = dtPLTServiceSlave.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmResType, SqlDbType.NVarChar, 4000);
			// A null property is sent as DBNull, which reaches the procedure as SQL NULL. All nine
			// text inputs are nvarchar(4000).
			param.Value = (object)mResType ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmExecCaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mExecCaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDataSourceID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDataSourceID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDatabaseID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDatabaseID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmAccountCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mAccountCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDataAccessLevel, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDataAccessLevel ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmServiceCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mServiceCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmEnvironmentType, SqlDbType.NVarChar, 4000);
			param.Value = (object)mEnvironmentType ?? System.DBNull.Value;
			listParam.Add(param);
			// The two outputs get no value. Their Output direction alone lets the procedure fill
			// them.
			param = new SqlParameter(parmResID, SqlDbType.NVarChar, 4000);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			// Size -1 declares nvarchar(max), so resource content longer than 4000 characters is
			// not cut.
			param = new SqlParameter(parmResContent, SqlDbType.NVarChar, -1);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			return listParam.ToArray();
		}

		/// <summary>
		/// Walks the whole parameter array and keeps only the two outputs, picked by name. Inputs
		/// fall through the switch untouched.
		/// </summary>
		protected override void InitExecuteResult(SqlParameter[] arrParm)
		{
			foreach (SqlParameter param in arrParm)
			{
				switch (param.ParameterName)
				{
					case parmResID:
						// A NULL output becomes string.Empty, so a caller can't tell NULL from an
						// empty value and should test for empty rather than null.
						mResID = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
					case parmResContent:
						mResContent = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		/// <summary>
		/// Request inputs. Any left unset stay null and go out as NULL.
		/// </summary>
		public string mResType { get; set; }
		public string mExecCaseID { get; set; }
		public string mDataSourceID { get; set; }
		public string mDatabaseID { get; set; }
		public string mAccountCategory { get; set; }
		public string mDataAccessLevel { get; set; }
		public string mServiceCategory { get; set; }
		public string mTaskCategory { get; set; }
		public string mEnvironmentType { get; set; }
		/// <summary>
		/// Outputs, written only by InitExecuteResult. They stay null until it has run.
		/// </summary>
		public string mResID { get; set; }
		public string mResContent { get; set; }
		#endregion
	}
}
