/*
 * Wraps the RecordSystemOperation stored procedure, which writes one system operation log entry.
 * The constructor binds the procedure name and the schema named by dtLOGSystemOperation. Nine
 * public properties hold the values that InitParameter turns into typed SqlParameters.
 * clsServiceOpeartionLog.RecordSysLog fills these properties from a dtLOGSystemOperation item and
 * then calls ProcExecute, so every value is set before that call. InitExecuteResult reads no
 * output values, so the caller gets no result back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
    public class procLOGRecordSystemOperation : procBase
    {
        #region Init parameters
        /// <summary>
        /// The constants are public and their values are the procedure's parameter names, so other
        /// code can refer to the same names.
        /// </summary>
        public const string parmFunctionName = "@FunctionName";
        public const string parmAction = "@Action";
        public const string parmPriority = "@Priority";

        public const string parmMessageCategory = "@MessageCategory";
        public const string parmMessageContent = "@MessageContent";

        /// <summary>
        /// InitParameter sizes the case and task IDs to 32 characters and the case and task names
        /// to 400.
        /// </summary>
        public const string parmExecCaseID = "@ExecCaseID";
        public const string parmExecTaskID = "@ExecTaskID";
        public const string parmExecCaseName = "@ExecCaseName";
        public const string parmExecTaskName = "@ExecTaskName";

        public const string procName = "RecordSystemOperation";
        #endregion

        #region Parameter and Result Property
        public string mFunctionName { get; set; }
        public string mAction { get; set; }
        /// <summary>
        /// A priority that was never set is sent as 0, the int default.
        /// </summary>
        public int mPriority { get; set; }

        public string mMessageCategory { get; set; }
        public string mMessageContent { get; set; }

        public string mExecCaseID { get; set; }
        public string mExecTaskID { get; set; }
        public string mExecCaseName { get; set; }
        public string mExecTaskName { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The database access object comes from the caller. clsServiceOpeartionLog passes the same
        /// instance to every proc object it creates.
        /// </summary>
        public procLOGRecordSystemOperation(clsMSSqlAccessOpr objDBAccessOpr)
            : base(objDBAccessOpr)
        {

            this._procName = procName;
            this._schemaName = dtLOGSystemOperation.CurSysSchemanName;

        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Parameters go in property-group order: function and action, then priority, then the
        /// message fields, then the execution case and task identifiers.
        /// </summary>
        override protected SqlParameter[] InitParameter()
        {
            List<SqlParameter> parameters = new List<SqlParameter>();

            SqlParameter param = null;


            // For VarChar input, SqlClient truncates a value longer than the declared Size. For
            // example, a function name longer than 400 characters is cut to its first 400.
            param = new SqlParameter(parmFunctionName, SqlDbType.VarChar, 400);
            param.Value = this.mFunctionName;
            parameters.Add(param);

            param = new SqlParameter(parmAction, SqlDbType.VarChar, 400);
            param.Value = this.mAction;
            parameters.Add(param);

            param = new SqlParameter(parmPriority, SqlDbType.Int, 4);
            param.Value = this.mPriority;
            parameters.Add(param);

            param = new SqlParameter(parmMessageCategory, SqlDbType.VarChar, 50);
            param.Value = this.mMessageCategory;
            parameters.Add(param);

            // A size of -1 declares varchar(max), so the message content has no fixed length cap.
            param = new SqlParameter(parmMessageContent, SqlDbType.VarChar, -1);
            param.Value = this.mMessageContent;
            parameters.Add(param);

            param = new SqlParameter(parmExecCaseID, SqlDbType.VarChar, 32);
            param.Value = this.mExecCaseID;
            parameters.Add(param);

            param = new SqlParameter(parmExecTaskID, SqlDbType.VarChar, 32);
            param.Value = this.mExecTaskID;
            parameters.Add(param);

            param = new SqlParameter(parmExecCaseName, SqlDbType.VarChar, 400);
            param.Value = this.mExecCaseName;
            parameters.Add(param);

            param = new SqlParameter(parmExecTaskName, SqlDbType.VarChar, 400);
            param.Value = this.mExecTaskName;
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
