/*
 * Wraps one call of ValidateUserFeatureAccess. InitParameter sends the account ID and the function
 * key and adds the ChkResult output, and InitExecuteResult copies that output into mChkResult.
 * Read mChkResult only after the results are taken in.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for SEC.ValidateUserFeatureAccess, which checks whether an account may use a feature (a function key) and gives PASS when it may.
	/// </summary>
	public class procSECValidateUserFeatureAccess : procBase
	{
		public const string parmAccountID = "@AccountID";
		public const string parmFunctionKey = "@FunctionKey";
		public const string parmChkResult = "@ChkResult";

		public const string procName = "ValidateUserFeatureAccess";

		public procSECValidateUserFeatureAccess(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtSECSysFunction.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmAccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmFunctionKey, SqlDbType.NVarChar, 4000);
			param.Value = (object)mFunctionKey ?? System.DBNull.Value;
			listParam.Add(param);
			// This is an output only. Its nvarchar(4000) size bounds the text the procedure can
			// hand back.
			param = new SqlParameter(parmChkResult, SqlDbType.NVarChar, 4000);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			return listParam.ToArray();
		}

		protected override void InitExecuteResult(SqlParameter[] arrParm)
		{
			foreach (SqlParameter param in arrParm)
			{
				switch (param.ParameterName)
				{
					case parmChkResult:
						// A NULL result becomes string.Empty, so mChkResult can be compared with a
						// string such as PASS without a null check.
						mChkResult = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		/// <summary>
		/// Inputs. Either one left null goes out as SQL NULL.
		/// </summary>
		public string mAccountID { get; set; }
		public string mFunctionKey { get; set; }
		public string mChkResult { get; set; }
		#endregion
	}
}
