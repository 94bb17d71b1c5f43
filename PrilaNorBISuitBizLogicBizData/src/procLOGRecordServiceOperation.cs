/*
 * Holds the values for one call to the LOG.RecordServiceOperation stored procedure and turns them
 * into SqlClient parameters. A caller builds it with a clsMSSqlAccessOpr, which goes straight to
 * procBase, and the constructor fixes the procedure and schema names. InitParameter reads the
 * public properties only at the moment it runs, so they must be set before it is called. It builds
 * a fresh array of 25 typed parameters, in the same order as the constants. InitExecuteResult
 * takes that array back but changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data;

using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
    /// <summary>
    /// Wraps LOG.RecordServiceOperation, which writes one service-call record covering service
    /// identity, task, result, operator and called class and method.
    /// </summary>
    public class procLOGRecordServiceOperation : procBase
    {
        #region Init parameters
        /// <summary>
        /// Each constant must match the procedure's declared parameter name exactly, including the
        /// leading @, because InitParameter pairs each one with its property.
        /// </summary>
        public const string parmHostServerName = "@HostServerName";
        public const string parmHostServerIP = "@HostServerIP";
        public const string parmServiceCategory = "@ServiceCategory";
        public const string parmServiceID = "@ServiceID";
        public const string parmServiceURL = "@ServiceURL";
        public const string parmServiceName = "@ServiceName";
        public const string parmAction = "@Action";
        public const string parmActionData = "@ActionData";

        /// <summary>
        /// These scheduling and task fields are all text. The four IDs are sent as VarChar(32),
        /// TaskName as VarChar(400) and TaskCategory as VarChar(50).
        /// </summary>
        public const string parmScheduleID = "@ScheduleID";
        public const string parmExecCaseID = "@ExecCaseID";
        public const string parmExecTaskID = "@ExecTaskID";
        public const string parmTaskID = "@TaskID";
        public const string parmTaskName = "@TaskName";
        public const string parmTaskCategory = "@TaskCategory";

        /// <summary>
        /// DataVersion, LogPriority and ImpactedRecords go out as Int. TaskStatus,
        /// ResultDescription and ResultData go out as text even though they share this block.
        /// </summary>
        public const string parmDataVersion = "@DataVersion";
        public const string parmLogPriority = "@LogPriority";
        public const string parmImpactedRecords = "@ImpactedRecords";
        public const string parmTaskStatus = "@TaskStatus";
        public const string parmResultDescription = "@ResultDescription";
        public const string parmResultData = "@ResultData";

        /// <summary>
        /// The misspelled names are part of the stored procedure's parameter list and must stay
        /// spelled this way to bind.
        /// </summary>
        public const string parmOpearatorID = "@OpearatorID";
        /// <summary>
        /// These stay misspelled to match mOpearatorName, mOpearatorEmail and mDLLCalssName, which
        /// use the same spelling as their properties.
        /// </summary>
        public const string parmOpearatorName = "@OpearatorName";
        public const string parmOpearatorEmail = "@OpearatorEmail";
        public const string parmDLLCalssName = "@DLLCalssName";
        public const string parmDLLCallMethodName = "@DLLCallMethodName";

        /// <summary>
        /// This holds only the bare procedure name. The schema comes separately from
        /// dtLOGServiceOperation.CurSysSchemanName in the constructor.
        /// </summary>
        public const string procName = "RecordServiceOperation";
        #endregion

        #region Parameter and Result Property
        /// <summary>
        /// String properties left null are assigned to Value as null, not DBNull.Value; how the
        /// provider sends a null Value depends on ADO.NET.
        /// </summary>
        public string mHostServerName { get; set; }
        /// <summary>
        /// Each property pairs with the constant that has the same suffix. Changing a value after
        /// one call affects only the parameters built on the next InitParameter call.
        /// </summary>
        public string mHostServerIP { get; set; }
        public string mServiceCategory { get; set; }
        public string mServiceID { get; set; }
        public string mServiceURL { get; set; }
        public string mServiceName { get; set; }
        public string mAction { get; set; }
        public string mActionData { get; set; }

        public string mScheduleID { get; set; }
        public string mExecCaseID { get; set; }
        public string mExecTaskID { get; set; }
        public string mTaskID { get; set; }
        public string mTaskName { get; set; }
        public string mTaskCategory { get; set; }

        /// <summary>
        /// These three ints are always sent with a value, so an unset property is logged as 0
        /// rather than NULL.
        /// </summary>
        public int mDataVersion { get; set; }
        public int mLogPriority { get; set; }
        public int mImpactedRecords { get; set; }
        /// <summary>
        /// mTaskStatus is a string, not an int, and is sent as VarChar(50).
        /// </summary>
        public string mTaskStatus { get; set; }
        public string mResultDescription { get; set; }
        public string mResultData { get; set; }

        /// <summary>
        /// These identify the operator and the class and method being called. The operator ID uses
        /// the 32-character limit, name and email allow 100 characters, and class and method names
        /// allow 200.
        /// </summary>
        public string mOpearatorID { get; set; }
        public string mOpearatorName { get; set; }
        public string mOpearatorEmail { get; set; }
        public string mDLLCalssName { get; set; }
        public string mDLLCallMethodName { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The access object is passed to procBase unchanged, and this class keeps no reference of
        /// its own to it.
        /// </summary>
        public procLOGRecordServiceOperation(clsMSSqlAccessOpr objDBAccessOpr)
            : base(objDBAccessOpr)
        {

            // Because these protected base fields are set here, every instance targets the same
            // schema and procedure, whoever creates it.
            this._procName = procName;
            this._schemaName = dtLOGServiceOperation.CurSysSchemanName;

        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Builds one parameter per property; each size is the VarChar length the stored procedure
        /// is assumed to accept, and longer text is truncated by SqlClient rather than rejected.
        /// </summary>
        override protected SqlParameter[] InitParameter()
        {
            // A new list, and so new SqlParameter objects, is built on every call. In ADO.NET a
            // SqlParameter can belong to only one parameter collection at a time, so reusing the
            // same objects across commands would fail.
            List<SqlParameter> parameters = new List<SqlParameter>();

            // param is only a scratch variable. It is overwritten with each new parameter once the
            // previous one has been added to the list.
            SqlParameter param = null;


            param = new SqlParameter(parmHostServerName, SqlDbType.VarChar, 50);
            param.Value = this.mHostServerName;
            parameters.Add(param);

            // A limit of 50 holds dotted IPv4 text (at most 15 characters) and full IPv6 text (at
            // most 39, or 45 with an embedded IPv4 tail).
            param = new SqlParameter(parmHostServerIP, SqlDbType.VarChar, 50);
            param.Value = this.mHostServerIP;
            parameters.Add(param);

            param = new SqlParameter(parmServiceCategory, SqlDbType.VarChar, 50);
            param.Value = this.mServiceCategory;
            parameters.Add(param);

            // The 32-character limit fits a 32-digit hex identifier, such as a GUID written
            // without dashes.
            param = new SqlParameter(parmServiceID, SqlDbType.VarChar, 32);
            param.Value = this.mServiceID;
            parameters.Add(param);

            // ServiceURL and ActionData both allow 1000 characters, the same as ResultDescription
            // further down.
            param = new SqlParameter(parmServiceURL, SqlDbType.VarChar, 1000);
            param.Value = this.mServiceURL;
            parameters.Add(param);

            param = new SqlParameter(parmServiceName, SqlDbType.VarChar, 50);
            param.Value = this.mServiceName;
            parameters.Add(param);

            param = new SqlParameter(parmAction, SqlDbType.VarChar, 50);
            param.Value = this.mAction;
            parameters.Add(param);

            param = new SqlParameter(parmActionData, SqlDbType.VarChar, 1000);
            param.Value = this.mActionData;
            parameters.Add(param);

            param = new SqlParameter(parmScheduleID, SqlDbType.VarChar, 32);
            param.Value = this.mScheduleID;
            parameters.Add(param);

            param = new SqlParameter(parmExecCaseID, SqlDbType.VarChar, 32);
            param.Value = this.mExecCaseID;
            parameters.Add(param);

            param = new SqlParameter(parmExecTaskID, SqlDbType.VarChar, 32);
            param.Value = this.mExecTaskID;
            parameters.Add(param);

            param = new SqlParameter(parmTaskID, SqlDbType.VarChar, 32);
            param.Value = this.mTaskID;
            parameters.Add(param);

            // TaskName allows 400 characters, while the other task fields are limited to 32 or 50.
            param = new SqlParameter(parmTaskName, SqlDbType.VarChar, 400);
            param.Value = this.mTaskName;
            parameters.Add(param);

            param = new SqlParameter(parmTaskCategory, SqlDbType.VarChar, 50);
            param.Value = this.mTaskCategory;
            parameters.Add(param);

            // SqlClient ignores the Size for a fixed-length type such as Int. The 4 here only
            // matches the type's byte width.
            param = new SqlParameter(parmDataVersion, SqlDbType.Int, 4);
            param.Value = this.mDataVersion;
            parameters.Add(param);

            param = new SqlParameter(parmLogPriority, SqlDbType.Int, 4);
            param.Value = this.mLogPriority;
            parameters.Add(param);

            param = new SqlParameter(parmImpactedRecords, SqlDbType.Int, 4);
            param.Value = this.mImpactedRecords;
            parameters.Add(param);

            // The status is passed as free text with no check against a fixed set of values.
            param = new SqlParameter(parmTaskStatus, SqlDbType.VarChar, 50);
            param.Value = this.mTaskStatus;
            parameters.Add(param);

            param = new SqlParameter(parmResultDescription, SqlDbType.VarChar, 1000);
            param.Value = this.mResultDescription;
            parameters.Add(param);

            // mResultData allows 2000 characters, the largest fixed size here; longer results lose
            // their tail.
            param = new SqlParameter(parmResultData, SqlDbType.VarChar, 2000);
            param.Value = this.mResultData;
            parameters.Add(param);

            param = new SqlParameter(parmOpearatorID, SqlDbType.VarChar, 32);
            param.Value = this.mOpearatorID;
            parameters.Add(param);

            param = new SqlParameter(parmOpearatorName, SqlDbType.VarChar, 100);
            param.Value = this.mOpearatorName;
            parameters.Add(param);

            param = new SqlParameter(parmOpearatorEmail, SqlDbType.VarChar, 100);
            param.Value = this.mOpearatorEmail;
            parameters.Add(param);

            param = new SqlParameter(parmDLLCalssName, SqlDbType.VarChar, 200);
            param.Value = this.mDLLCalssName;
            parameters.Add(param);

            param = new SqlParameter(parmDLLCallMethodName, SqlDbType.VarChar, 200);
            param.Value = this.mDLLCallMethodName;
            parameters.Add(param);

            // The 25 entries follow the order of the constants. SqlClient binds stored procedure
            // parameters by name, so this order does not decide how they bind.
            return parameters.ToArray();
        }

        /// <summary>
        /// The procedure has no output parameters, so there is nothing to read back after
        /// execution.
        /// </summary>
        override protected void InitExecuteResult(SqlParameter[] arrParm)
        {
            foreach (SqlParameter param in arrParm)
            {

            }
        }
        #endregion

    }
}
