/*
 * Wraps one call of GetUserMenu. InitParameter sends the account ID and the admin flag and adds
 * the errDesc output, and InitExecuteResult copies that output into merrDesc. Any rows the
 * procedure returns are not read by this class.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for SEC.GetUserMenu, which gives the menu rows (system functions) an account may open, parents before children, or an error description.
	/// </summary>
	public class procSECGetUserMenu : procBase
	{
		/// <summary>
		/// The lower-case names stand as they are. The switch in InitExecuteResult matches
		/// parmerrDesc by this exact string.
		/// </summary>
		public const string parmaccountID = "@accountID";
		public const string parmisDefAdmin = "@isDefAdmin";
		public const string parmerrDesc = "@errDesc";

		public const string procName = "GetUserMenu";

		public procSECGetUserMenu(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtSECSysFunction.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmaccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)maccountID ?? System.DBNull.Value;
			listParam.Add(param);
			// misDefAdmin is an int and can't be null, so it is always sent. Left unset, it goes
			// out as 0.
			param = new SqlParameter(parmisDefAdmin, SqlDbType.Int, 4);
			param.Value = misDefAdmin;
			listParam.Add(param);
			param = new SqlParameter(parmerrDesc, SqlDbType.NVarChar, 4000);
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
					case parmerrDesc:
						// A NULL output becomes string.Empty, so callers see an empty string
						// rather than null when the procedure leaves errDesc unset.
						merrDesc = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		public string maccountID { get; set; }
		public int misDefAdmin { get; set; }
		public string merrDesc { get; set; }
		#endregion
	}
}
