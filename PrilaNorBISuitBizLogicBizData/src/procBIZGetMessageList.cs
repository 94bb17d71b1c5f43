/*
 * Prepares a call to BIZ.GetMessageList. The constructor sets the procedure name, taking the
 * schema from dtBIZAnnouncement. InitParameter turns the two public properties into the
 * procedure's parameters, so set them before the call runs.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Wrapper for BIZ.GetMessageList, which gives the enabled announcements for a user; with OnlyCheck = 1 only those the user has not read yet.
	/// </summary>
	public class procBIZGetMessageList : procBase
	{
		public const string parmUserID = "@UserID";
		public const string parmOnlyCheck = "@OnlyCheck";

		public const string procName = "GetMessageList";

		public procBIZGetMessageList(clsMSSqlAccessOpr objDBAccessOpr)
			: base(objDBAccessOpr)
		{
			_procName = procName;
			_schemaName = dtBIZAnnouncement.CurSysSchemanName;
		}

		protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			param = new SqlParameter(parmUserID, SqlDbType.NVarChar, 4000);
			// A null mUserID is sent as SQL NULL through DBNull.Value.
			param.Value = (object)mUserID ?? System.DBNull.Value;
			listParam.Add(param);
			param = new SqlParameter(parmOnlyCheck, SqlDbType.Int, 4);
			// mOnlyCheck is a non-nullable int, so if it is never set it is sent as 0.
			param.Value = mOnlyCheck;
			listParam.Add(param);
			return listParam.ToArray();
		}

		#region public properties

		public string mUserID { get; set; }
		public int mOnlyCheck { get; set; }
		#endregion
	}
}
