/*
 * Describes one call to the GetTaskCategoryData stored procedure. The constructor fixes the
 * procedure name and takes the schema from dtLOGTaskCategoryData. InitParameter turns the start
 * date, end date and refresh-day count into a SqlParameter array. No output values are read back,
 * so callers set the three properties and get nothing returned through this class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
    public class procLOGGetTaskCategoryData : procBase
    {
        #region Init parameters
        /// <summary>
        /// Each constant must match the stored procedure's declared parameter name exactly,
        /// including the @ prefix.
        /// </summary>
        public const string parmStartDate = "@StartDate";
        public const string parmEndDate = "@EndDate";
        public const string parmRefreshLastDays = "@RefreshLastDays";

        public const string procName = "GetTaskCategoryData";
        #endregion

        #region Parameter and Result Property
        /// <summary>
        /// The dates are sent as VarChar(50) strings rather than DateTime, so the procedure must
        /// accept whatever format the caller writes here.
        /// </summary>
        public string mStartDate { get; set; }
        public string mEndDate { get; set; }
        public int mRefreshLastDays { get; set; }
        #endregion

        #region Constructor
        public procLOGGetTaskCategoryData(clsMSSqlAccessOpr objDBAccessOpr)
            : base(objDBAccessOpr)
        {

            this._procName = procName;
            this._schemaName = dtLOGTaskCategoryData.CurSysSchemanName;

        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Builds one parameter per property in declaration order. mRefreshLastDays is sent as 0
        /// when it was never set, since that is the int default.
        /// </summary>
        override protected SqlParameter[] InitParameter()
        {
            List<SqlParameter> parameters = new List<SqlParameter>();

            SqlParameter param = null;

            param = new SqlParameter(parmStartDate, SqlDbType.VarChar, 50);
            param.Value = this.mStartDate;
            parameters.Add(param);

            param = new SqlParameter(parmEndDate, SqlDbType.VarChar, 50);
            param.Value = this.mEndDate;
            parameters.Add(param);

            param = new SqlParameter(parmRefreshLastDays, SqlDbType.Int, 4);
            param.Value = this.mRefreshLastDays;
            parameters.Add(param);


            return parameters.ToArray();
        }

        override protected void InitExecuteResult(SqlParameter[] arrParm)
        {
            foreach (SqlParameter param in arrParm)
            {

            }
        }
        #endregion

    }
}
