/*
 * Wraps QueryDatabaseByDataRole with three string filters and an int flag, and reads no outputs
 * back. The input properties are read when InitParameter runs, so set them before the parameters
 * are built.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PKG.QueryDatabaseByDataRole, which gives the databases that the data roles of a login account grant, filtered by data source category and keyword.
	/// </summary>
	public class procPKGQueryDatabaseByDataRole : procBase
	{
		public const string parmUserAccountID = "@UserAccountID";
		public const string parmDataSourceCategory = "@DataSourceCategory";
		public const string parmKeyWord = "@KeyWord";
		public const string parmIncludWorkingDB = "@IncludWorkingDB";

		public const string procName = "QueryDatabaseByDataRole";

		public procPKGQueryDatabaseByDataRole(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// Shares the PKG schema constant of dtPKGPackageVw with QueryDataTableByDataRole.
			_schemaName = dtPKGPackageVw.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			// A null mUserAccountID, mDataSourceCategory or mKeyWord becomes SQL NULL, and each
			// string is limited to 4000 characters.
			param = new SqlParameter(parmUserAccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mUserAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmDataSourceCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mDataSourceCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmKeyWord, SqlDbType.NVarChar, 4000);
			param.Value = (object)mKeyWord ?? System.DBNull.Value;
			listParam.Add(param);
			// @IncludWorkingDB is an int with no DBNull fallback, so leaving mIncludWorkingDB
			// unset sends 0. Any other value is passed on unchecked.
			param = new SqlParameter(parmIncludWorkingDB, SqlDbType.Int, 4);
			param.Value = mIncludWorkingDB;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mUserAccountID { get; set; }
		public string mDataSourceCategory { get; set; }
		public string mKeyWord { get; set; }
		public int mIncludWorkingDB { get; set; }
		#endregion
	}
}
