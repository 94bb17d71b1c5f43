/*
 * Wraps QueryPackageByDateRole with three string inputs (the account ID, a package category and a
 * key word) and declares no outputs.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PKG.QueryPackageByDateRole (the code's spelling), which gives the packages that the data roles of an account reach, filtered by category and a key word.
	/// </summary>
	public class procPKGQueryPackageByDateRole : procBase
	{
		public const string parmUserAccountID = "@UserAccountID";
		public const string parmPackageCategory = "@PackageCategory";
		public const string parmKeyWord = "@KeyWord";

		/// <summary>
		/// The procedure name is used exactly as spelled here, so the string must match the
		/// database object.
		/// </summary>
		public const string procName = "QueryPackageByDateRole";

		public procPKGQueryPackageByDateRole(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// Unlike the other PKG wrappers here, this one takes its schema from dtPKGPackage
			// rather than dtPKGPackageVw.
			_schemaName = dtPKGPackage.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			// Each input is NVarChar(4000), and null properties are sent as SQL NULL instead of
			// being left without a value.
			param = new SqlParameter(parmUserAccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mUserAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmPackageCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mPackageCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmKeyWord, SqlDbType.NVarChar, 4000);
			param.Value = (object)mKeyWord ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mUserAccountID { get; set; }
		public string mPackageCategory { get; set; }
		public string mKeyWord { get; set; }
		#endregion
	}
}
