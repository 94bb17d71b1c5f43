/*
 * Prepares a call to the PKG schedule query. The constructor sets the procedure name and takes the
 * schema from dtPKGSchedule. InitParameter builds three NVarChar(4000) parameters from the public
 * properties, in the order account, frequency category, key word, so set the properties before the
 * call runs.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PKG.QueryScheduleByDateRole (the code's spelling), which gives the schedules of the packages that the data roles of an account reach, filtered by frequency and a key word.
	/// </summary>
	public class procPKGQueryScheduleByDateRole : procBase
	{
		public const string parmUserAccountID = "@UserAccountID";
		public const string parmFrequencyCategory = "@FrequencyCategory";
		public const string parmKeyWord = "@KeyWord";

		public const string procName = "QueryScheduleByDateRole";

		public procPKGQueryScheduleByDateRole(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The schema comes from dtPKGSchedule, so this call stays in the same schema as the
			// schedule table record.
			_schemaName = dtPKGSchedule.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmUserAccountID, SqlDbType.NVarChar, 4000);
			// A null account ID, frequency category or key word is sent as SQL NULL through
			// DBNull.Value.
			param.Value = (object)mUserAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmFrequencyCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mFrequencyCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmKeyWord, SqlDbType.NVarChar, 4000);
			param.Value = (object)mKeyWord ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		/// <summary>
		/// These are auto-properties with no checks, so an empty string is passed through as an
		/// empty string.
		/// </summary>
		public string mUserAccountID { get; set; }
		public string mFrequencyCategory { get; set; }
		public string mKeyWord { get; set; }
		#endregion
	}
}
