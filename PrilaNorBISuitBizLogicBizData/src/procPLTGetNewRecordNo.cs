/*
 * Wraps GetNewRecordNo. Callers set mCategory and, if needed, mSubCategory. InitParameter adds @NO
 * as an output, and InitExecuteResult copies the returned number into mNO as a string.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for PLT.GetNewRecordNo, which gives the next number of a category (and sub-category) of records.
	/// </summary>
	public class procPLTGetNewRecordNo : procBase
	{
		public const string parmCategory = "@Category";
		public const string parmSubCategory = "@SubCategory";
		public const string parmNO = "@NO";

		public const string procName = "GetNewRecordNo";

		public procPLTGetNewRecordNo(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			// The PLT schema name is borrowed from dtPLTServiceSlave, as in the other PLT
			// wrappers.
			_schemaName = dtPLTServiceSlave.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mCategory ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmSubCategory, SqlDbType.NVarChar, 4000);
			param.Value = (object)mSubCategory ?? System.DBNull.Value;
			listParam.Add(param);
			// @NO is an NVarChar(4000) output, so the number comes back as text and can contain
			// non-digit characters if the procedure produces them.
			param = new SqlParameter(parmNO, SqlDbType.NVarChar, 4000);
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
					case parmNO:
						// A NULL output becomes an empty string, so an empty mNO means the
						// procedure returned no number.
						mNO = param.Value == System.DBNull.Value ? string.Empty : param.Value.ToString();
						break;
				}
			}
		}

		#region public properties

		public string mCategory { get; set; }
		public string mSubCategory { get; set; }
		public string mNO { get; set; }
		#endregion
	}
}
