using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for SEC.GetUserRoleAccess, which gives the functions and operations that the roles of an account grant (the portal's Get_UserRoleAccess returns them as they are).
	/// </summary>
	public class procSECGetUserRoleAccess : procBase
	{
		public const string parmAccountID = "@AccountID";

		public const string procName = "GetUserRoleAccess";

		public procSECGetUserRoleAccess(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtSECRole.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmAccountID, SqlDbType.NVarChar, 4000);
			param.Value = (object)mAccountID ?? System.DBNull.Value;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mAccountID { get; set; }
		#endregion
	}
}
