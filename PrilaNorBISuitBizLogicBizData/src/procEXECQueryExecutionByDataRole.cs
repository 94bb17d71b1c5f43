/*
 * Prepares a call to EXEC.QueryExecutionByDataRole. The constructor fixes the procedure name and
 * borrows the schema from dtEXECExecution. InitParameter builds three NVarChar(4000) parameters
 * from the public properties, in the order account, status category, key word, so set the
 * properties before the call is made.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for EXEC.QueryExecutionByDataRole, which gives the execution cases of the packages that the data roles of an account reach, filtered by a status category and a key word.
	/// </summary>
	public class procEXECQueryExecutionByDataRole : procBase
	{
		public const string parmUserAccountID = "@UserAccountID";
		public const string parmTaskStatusCategory = "@TaskStatusCategory";
		public const string parmKeyWord = "@KeyWord";

		public const string procName = "QueryExecutionByDataRole";

		public procEXECQueryExecutionByDataRole(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The schema comes from dtEXECExecution, so the two always name the same schema.
			_schemaName = dtEXECExecution.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmUserAccountID, SqlDbType.NVarChar, 4000);
			// Each of the three string properties is sent as SQL NULL when it is null.
			param.Value = (object)mUserAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTaskStatusCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskStatusCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmKeyWord, SqlDbType.NVarChar, 4000);
			// The key word is sent as given, with no trimming or wildcards added here.
			param.Value = (object)mKeyWord ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		/// <summary>
		/// The three properties are plain auto-properties with no checks, so an empty string is
		/// sent as an empty string, not as NULL.
		/// </summary>
		public string mUserAccountID { get; set; }
		public string mTaskStatusCategory { get; set; }
		public string mKeyWord { get; set; }
		#endregion
	}
}
