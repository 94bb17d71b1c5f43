/*
 * Writes service and system operation log entries to a log database through stored procedure
 * wrappers. The constructor builds one clsMSSqlAccessOpr from the given connection string. Each
 * Record method creates a fresh proc object on that shared provider, copies the fields of the
 * passed log item onto it, and runs it with ProcExecute. Each call is a separate database write;
 * nothing is batched or returned.
 */
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;


namespace PrilaNor.BISuit.BizLogic.LogData
{
    public class clsServiceOpeartionLog
    {
        /// <summary>
        /// Every proc object this instance creates shares this provider; it is assigned only in the
        /// constructor.
        /// </summary>
        clsMSSqlAccessOpr _curLogDBProvider;

        string _curLogDBConnectionString = string.Empty;



        /// <summary>
        /// The connection string is kept in a field and used to build the provider once.
        /// </summary>
        public clsServiceOpeartionLog(string logDBConnectionString)
        {
            _curLogDBConnectionString = logDBConnectionString;

            if (_curLogDBProvider == null)
            {
                _curLogDBProvider = new clsMSSqlAccessOpr(_curLogDBConnectionString);
            }
        }

        public void RecordServiceOpeartionLog(dtLOGServiceOperation logItem)
        {
            // A new wrapper per call means property values from one log item cannot carry over
            // into the next.
            procLOGRecordServiceOperation procLog = new procLOGRecordServiceOperation(_curLogDBProvider);
            // A null logItem throws NullReferenceException on this first read, before any database
            // work starts.
            procLog.mHostServerName = logItem.mHostServerName;
            procLog.mHostServerIP = logItem.mHostServerIP;
            procLog.mServiceCategory = logItem.mServiceCategory;
            procLog.mServiceID = logItem.mServiceID;
            procLog.mServiceURL = logItem.mServiceURL;
            procLog.mServiceName = logItem.mServiceName;
            procLog.mAction = logItem.mAction;
            procLog.mActionData = logItem.mActionData;
            procLog.mScheduleID = logItem.mScheduleID;
            procLog.mScheduleID = logItem.mScheduleID;
            procLog.mExecCaseID = logItem.mExecCaseID;
            procLog.mExecTaskID = logItem.mExecTaskID;
            procLog.mTaskID = logItem.mTaskID;
            procLog.mTaskName = logItem.mTaskName;
            procLog.mTaskCategory = logItem.mTaskCategory;
            procLog.mDataVersion = logItem.mDataVersion;
            procLog.mLogPriority = logItem.mLogPriority;
            procLog.mImpactedRecords = logItem.mImpactedRecords;
            procLog.mTaskStatus = logItem.mTaskStatus;
            procLog.mResultDescription = logItem.mResultDescription;
            procLog.mResultData = logItem.mResultData;
            procLog.mOpearatorID = logItem.mOpearatorID;
            procLog.mOpearatorName = logItem.mOpearatorName;
            procLog.mOpearatorEmail = logItem.mOpearatorEmail;
            procLog.mDLLCallMethodName = logItem.mDLLCallMethodName;
            procLog.mDLLCalssName = logItem.mDLLCalssName;

            procLog.ProcExecute();
        }


        public void RecordSysLog(dtLOGSystemOperation logItem)
        {
            // The system log path copies only the nine fields that procLOGRecordSystemOperation
            // exposes.
            procLOGRecordSystemOperation procLog = new procLOGRecordSystemOperation(_curLogDBProvider);

            procLog.mFunctionName = logItem.mFunctionName;
            procLog.mAction = logItem.mAction;
            procLog.mPriority = logItem.mPriority;
            procLog.mMessageCategory = logItem.mMessageCategory;
            procLog.mMessageContent = logItem.mMessageContent;
            procLog.mExecCaseID = logItem.mExecCaseID;
            procLog.mExecCaseName = logItem.mExecCaseName;
            procLog.mExecTaskID = logItem.mExecTaskID;
            procLog.mExecTaskName = logItem.mExecTaskName;

            // Called after every property is set, because
            // procLOGRecordSystemOperation.InitParameter builds its parameters from those
            // properties.
            procLog.ProcExecute();
        }

    }
}
