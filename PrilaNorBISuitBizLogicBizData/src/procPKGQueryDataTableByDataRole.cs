/*
 * Wraps QueryDataTableByDataRole, which takes seven string filters and declares no output
 * parameters, so this class does not override InitExecuteResult. Each filter goes as
 * NVarChar(4000), and a null property becomes SQL NULL. What a NULL filter means is up to the
 * procedure.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PKG.QueryDataTableByDataRole, which gives the table definitions of the databases that the data roles of a login account grant, filtered by package, data source category, database, table, keyword and task group.
	/// </summary>
	public class procPKGQueryDataTableByDataRole : procBase
	{
		public const string parmUserAccountID = "@UserAccountID";
		public const string parmPackageID = "@PackageID";
		public const string parmDataSourceCategory = "@DataSourceCategory";
		public const string parmDatabaseName = "@DatabaseName";
		public const string parmTableName = "@TableName";
		public const string parmKeyWord = "@KeyWord";
		public const string parmTaskGroupID = "@TaskGroupID";

		public const string procName = "QueryDataTableByDataRole";

		public procPKGQueryDataTableByDataRole(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The schema comes from dtPKGPackageVw.CurSysSchemanName, so a change to that constant
			// moves this call too.
			_schemaName = dtPKGPackageVw.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			// mUserAccountID selects whose data roles apply. It goes out like any other filter,
			// with no check here that it is set.
			param = new SqlParameter(parmUserAccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mUserAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmPackageID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mPackageID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDataSourceCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDataSourceCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDatabaseName, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDatabaseName ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmTableName, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTableName ?? System.DBNull.Value;
			listParam.Add(param);
			// mKeyWord is sent exactly as given; any wildcard handling or trimming is left to the
			// procedure.
			param = new SqlParameter(parmKeyWord, SqlDbType.NVarChar, 4000);
			param.Value = (object)mKeyWord ?? System.DBNull.Value;
			listParam.Add(param);
			// mTaskGroupID comes last and, like the others, is optional on this side.
			param = new SqlParameter(parmTaskGroupID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mTaskGroupID ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		/// <summary>
		/// All seven properties are strings, IDs included, and none has a default beyond null.
		/// </summary>
		public string mUserAccountID { get; set; }
		public string mPackageID { get; set; }
		public string mDataSourceCategory { get; set; }
		public string mDatabaseName { get; set; }
		public string mTableName { get; set; }
		public string mKeyWord { get; set; }
		public string mTaskGroupID { get; set; }
		#endregion
	}
}
