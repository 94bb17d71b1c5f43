/*
 * Wraps one call of ValidateUserAccess. InitParameter sends the user name, the password and the
 * user-name-only flag, and adds two outputs. InitExecuteResult then copies the account ID and the
 * error description back. Set the inputs first; mAccountID and mErrDesc hold the procedure's
 * answer only after the results are taken in.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for SEC.ValidateUserAccess, which checks a login (the user name and password, or the user name only for a domain login) and gives the account ID or the reason it is refused.
	/// </summary>
	public class procSECValidateUserAccess : procBase
	{
		public const string parmUserName = "@UserName";
		public const string parmPassword = "@Password";
		public const string parmUserNameOnly = "@UserNameOnly";
		public const string parmAccountID = "@AccountID";
		public const string parmErrDesc = "@ErrDesc";

		public const string procName = "ValidateUserAccess";

		public procSECValidateUserAccess(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtSECAccount.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmUserName, SqlDbType.NVarChar, 4000);
			param.Value = (object)mUserName ?? System.DBNull.Value;
			listParam.Add(param);
			// The password goes in as nvarchar text, just as mPassword holds it. A null password
			// is sent as NULL, for example when only the user name is checked.
			param = new SqlParameter(parmPassword, SqlDbType.NVarChar, 4000);
			param.Value = (object)mPassword ?? System.DBNull.Value;
			listParam.Add(param);
			// mUserNameOnly is an int, so it is always sent. Left unset, it is 0.
			param = new SqlParameter(parmUserNameOnly, SqlDbType.Int, 4);
			param.Value = mUserNameOnly;
			listParam.Add(param);
			param = new SqlParameter(parmAccountID, SqlDbType.NVarChar, 4000);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			param = new SqlParameter(parmErrDesc, SqlDbType.NVarChar, 4000);
			param.Direction = ParameterDirection.Output;
			listParam.Add(param);
			return listParam.ToArray();
		}

		/// <summary>
		/// Only the two outputs are picked, by name. A NULL from the procedure becomes string.Empty
		/// in both properties.
		/// </summary>
		protected override void InitExecuteResult(SqlParameter[] arrParm)
		{
			foreach (SqlParameter param in arrParm)
			{
				switch (param.ParameterName)
				{
					case parmAccountID:
						mAccountID = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
					case parmErrDesc:
						mErrDesc = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		public string mUserName { get; set; }
		public string mPassword { get; set; }
		public int mUserNameOnly { get; set; }
		/// <summary>
		/// Outputs are null until InitExecuteResult runs. After it runs they are never null, only
		/// possibly empty.
		/// </summary>
		public string mAccountID { get; set; }
		public string mErrDesc { get; set; }
		#endregion
	}
}
