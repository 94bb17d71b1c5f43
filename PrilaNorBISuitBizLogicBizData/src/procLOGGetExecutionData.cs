/*
 * Wraps the LOG.GetExecutionData stored procedure, taking its schema name from dtLOGSummaryData.
 * Callers set the start date, end date and refresh-days properties, and InitParameter turns them
 * into the three SQL parameters the base class passes to the procedure.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	public class procLOGGetExecutionData : procBase
	{
		public const string parmStartDate = "@StartDate";
		public const string parmEndDate = "@EndDate";
		public const string parmRefreshLastDays = "@RefreshLastDays";
		
		public const string procName = "GetExecutionData";

        public procLOGGetExecutionData(clsMSSqlAccessOpr objDBAccessOpr)
			:base(objDBAccessOpr)
		{
            _procName = procName;
            _schemaName = dtLOGSummaryData.CurSysSchemanName;
		}
		
        /// <summary>
        /// Builds the parameters in a fixed order. Both dates go as VarChar(50) text, so their
        /// format is whatever string the caller assigned, and the day count goes as a 4-byte Int.
        /// </summary>
        protected override SqlParameter[] InitParameter()
		{
			List<SqlParameter> listParam = new List<SqlParameter>();
			SqlParameter param;
			

			param = new SqlParameter(parmStartDate, SqlDbType.VarChar, 50);
			param.Value = mStartDate;
			listParam.Add(param);
			param = new SqlParameter(parmEndDate, SqlDbType.VarChar, 50);
			param.Value = mEndDate;
			listParam.Add(param);
			param = new SqlParameter(parmRefreshLastDays, SqlDbType.Int, 4);
			param.Value = mRefreshLastDays;
			listParam.Add(param);
			return listParam.ToArray();
		}
		
        protected override void InitExecuteResult(SqlParameter[] arrParm)
		{
			foreach (SqlParameter param in arrParm)
			{
			}
		}

		#region public properties

		public string mStartDate { get; set; }
        public string mEndDate { get; set; } 
        public int mRefreshLastDays { get; set; }
        #endregion
	}
}
