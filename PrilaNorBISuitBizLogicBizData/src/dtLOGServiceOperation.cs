/*
 * Holds one row of table LOG.ServiceOperation as an object, with one property per column. Each
 * property is backed by a private field and a per-column changed flag. Values arrive through
 * InitiateByDataRow, InitiateByHashtable or InitDataBy, or through the property setters. Every
 * setter raises its column's flag, which in turn sets the base class's IsCurRecordChanged.
 * GetQuerySet reads those flags to build an insert or update naming only the flagged columns, and
 * leaves select and delete to the base class. Clean resets values and flags, and New calls it
 * before handing out a fresh key, so the order of those steps decides which columns a later save
 * sends.
 */
namespace PrilaNor.BISuit.BizLogic.BizData
{
    using PrilaNor.BISuit.DataAccess;
    using System;
    using System.Collections;
    using System.Data;

    /// <summary>
    /// The base class supplies the schema, table and key fields, IsNewRecord, IsCurRecordChanged
    /// and GetNewGUID that the overrides below rely on. This class adds the per-column state and
    /// the per-column lists in each method.
    /// </summary>
    public class dtLOGServiceOperation : dtBase
    {
        /// <summary>
        /// Column names as used in the database; the load and query methods below address the
        /// columns by them.
        /// </summary>
        public const string colAction = "Action";
        public const string colActionData = "ActionData";
        public const string colDataVersion = "DataVersion";
        public const string colDLLCallMethodName = "DLLCallMethodName";
        public const string colDLLCalssName = "DLLCalssName";
        public const string colExecCaseID = "ExecCaseID";
        public const string colExecTaskID = "ExecTaskID";
        public const string colHostServerIP = "HostServerIP";
        public const string colHostServerName = "HostServerName";
        public const string colImpactedRecords = "ImpactedRecords";
        public const string colLogPriority = "LogPriority";
        public const string colOpearationDateTime = "OpearationDateTime";
        public const string colOpearatorEmail = "OpearatorEmail";
        public const string colOpearatorID = "OpearatorID";
        public const string colOpearatorName = "OpearatorName";
        public const string colResultData = "ResultData";
        public const string colResultDescription = "ResultDescription";
        public const string colScheduleID = "ScheduleID";
        public const string colServiceCategory = "ServiceCategory";
        public const string colServiceID = "ServiceID";
        public const string colServiceName = "ServiceName";
        public const string colServiceURL = "ServiceURL";
        public const string colSvcLogID = "SvcLogID";
        public const string colTaskCategory = "TaskCategory";
        public const string colTaskID = "TaskID";
        public const string colTaskName = "TaskName";
        public const string colTaskStatus = "TaskStatus";
        /// <summary>
        /// Schema and table name, handed to the base class by the constructor and used by
        /// GetQuerySet to name the target table.
        /// </summary>
        public const string CurSysSchemanName = "LOG";
        public const string CurSysTableName = "ServiceOperation";
        /// <summary>
        /// Backing fields start as string.Empty or 0 through their initializers, which bypass the
        /// property setters. A freshly constructed object therefore has every changed flag false,
        /// and an insert or update built from it at once would carry the table but no columns.
        /// </summary>
        private string _Action = string.Empty;
        private string _ActionData = string.Empty;
        private int _DataVersion;
        private string _DLLCallMethodName = string.Empty;
        private string _DLLCalssName = string.Empty;
        private string _ExecCaseID = string.Empty;
        private string _ExecTaskID = string.Empty;
        private string _HostServerIP = string.Empty;
        private string _HostServerName = string.Empty;
        private int _ImpactedRecords;
        /// <summary>
        /// One flag per column, set to true by the matching property setter and read by
        /// GetQuerySet. In this class only Clean puts them back to false, by assigning through the
        /// isChangedOn properties.
        /// </summary>
        private bool _isChangedOnAction;
        private bool _isChangedOnActionData;
        private bool _isChangedOnDataVersion;
        private bool _isChangedOnDLLCallMethodName;
        private bool _isChangedOnDLLCalssName;
        private bool _isChangedOnExecCaseID;
        private bool _isChangedOnExecTaskID;
        private bool _isChangedOnHostServerIP;
        private bool _isChangedOnHostServerName;
        private bool _isChangedOnImpactedRecords;
        private bool _isChangedOnLogPriority;
        private bool _isChangedOnOpearationDateTime;
        private bool _isChangedOnOpearatorEmail;
        private bool _isChangedOnOpearatorID;
        private bool _isChangedOnOpearatorName;
        private bool _isChangedOnResultData;
        private bool _isChangedOnResultDescription;
        private bool _isChangedOnScheduleID;
        private bool _isChangedOnServiceCategory;
        private bool _isChangedOnServiceID;
        private bool _isChangedOnServiceName;
        private bool _isChangedOnServiceURL;
        private bool _isChangedOnSvcLogID;
        private bool _isChangedOnTaskCategory;
        private bool _isChangedOnTaskID;
        private bool _isChangedOnTaskName;
        private bool _isChangedOnTaskStatus;
        /// <summary>
        /// The three integer columns, LogPriority, DataVersion and ImpactedRecords, are loaded with
        /// Convert.ToInt32 and fall back to 0 on a database null or on a null or empty hashtable
        /// value.
        /// </summary>
        private int _LogPriority;
        private string _OpearationDateTime = string.Empty;
        private string _OpearatorEmail = string.Empty;
        private string _OpearatorID = string.Empty;
        private string _OpearatorName = string.Empty;
        private string _ResultData = string.Empty;
        private string _ResultDescription = string.Empty;
        private string _ScheduleID = string.Empty;
        private string _ServiceCategory = string.Empty;
        private string _ServiceID = string.Empty;
        private string _ServiceName = string.Empty;
        private string _ServiceURL = string.Empty;
        private string _SvcLogID = string.Empty;
        private string _TaskCategory = string.Empty;
        private string _TaskID = string.Empty;
        private string _TaskName = string.Empty;
        private string _TaskStatus = string.Empty;

        /// <summary>
        /// Binds this record to table LOG.ServiceOperation with SvcLogID as its key.
        /// </summary>
        public dtLOGServiceOperation(typLoginUserInfo userInfo) : base(userInfo)
        {
            // These base fields are set before any other member can run. GetQuerySet names its
            // table through mSchemaName and mTableName, and the base class receives colSvcLogID as
            // the key column name.
            base.mSchemaName = CurSysSchemanName;
            base.mTableName = CurSysTableName;
            base.mTableKeyField = colSvcLogID;
        }

        /// <summary>
        /// Resets every column to its empty value (0 for the three integers, string.Empty for the
        /// rest) and clears its flag, after first letting base.Clean run.
        /// </summary>
        public override bool Clean()
        {
            // The base result is the one this method hands back, since nothing below reports a
            // failure.
            bool bRet = base.Clean();
            // Each pair assigns through the property, which sets the flag to true, and the next
            // line then clears that flag. Swapping the two lines of a pair would leave that column
            // marked as changed.
            this.mDataVersion = 0;
            this.isChangedOnDataVersion = false;
            this.mLogPriority = 0;
            this.isChangedOnLogPriority = false;
            this.mImpactedRecords = 0;
            this.isChangedOnImpactedRecords = false;
            this.mOpearationDateTime = string.Empty;
            this.isChangedOnOpearationDateTime = false;
            this.mHostServerName = string.Empty;
            this.isChangedOnHostServerName = false;
            this.mHostServerIP = string.Empty;
            this.isChangedOnHostServerIP = false;
            this.mServiceCategory = string.Empty;
            this.isChangedOnServiceCategory = false;
            this.mServiceName = string.Empty;
            this.isChangedOnServiceName = false;
            this.mAction = string.Empty;
            this.isChangedOnAction = false;
            this.mTaskCategory = string.Empty;
            this.isChangedOnTaskCategory = false;
            this.mTaskStatus = string.Empty;
            this.isChangedOnTaskStatus = false;
            this.mOpearatorEmail = string.Empty;
            this.isChangedOnOpearatorEmail = false;
            this.mDLLCalssName = string.Empty;
            this.isChangedOnDLLCalssName = false;
            this.mDLLCallMethodName = string.Empty;
            this.isChangedOnDLLCallMethodName = false;
            this.mSvcLogID = string.Empty;
            this.isChangedOnSvcLogID = false;
            this.mServiceID = string.Empty;
            this.isChangedOnServiceID = false;
            this.mScheduleID = string.Empty;
            this.isChangedOnScheduleID = false;
            this.mExecCaseID = string.Empty;
            this.isChangedOnExecCaseID = false;
            this.mExecTaskID = string.Empty;
            this.isChangedOnExecTaskID = false;
            this.mTaskID = string.Empty;
            this.isChangedOnTaskID = false;
            this.mOpearatorID = string.Empty;
            this.isChangedOnOpearatorID = false;
            this.mServiceURL = string.Empty;
            this.isChangedOnServiceURL = false;
            this.mActionData = string.Empty;
            this.isChangedOnActionData = false;
            this.mTaskName = string.Empty;
            this.isChangedOnTaskName = false;
            this.mResultDescription = string.Empty;
            this.isChangedOnResultDescription = false;
            this.mResultData = string.Empty;
            this.isChangedOnResultData = false;
            this.mOpearatorName = string.Empty;
            this.isChangedOnOpearatorName = false;
            // Must stay last. Every isChangedOn setter above, even when given false, sets
            // IsCurRecordChanged to true, so only this line leaves the record reported as
            // unchanged.
            this.IsCurRecordChanged = false;
            return bRet;
        }

        /// <summary>
        /// The key column's value: whatever was loaded or assigned, or the base.GetNewGUID result
        /// when New or InitiateByHashtable generated one. It is empty after Clean until something
        /// is assigned.
        /// </summary>
        public override string GetCurrentID()
        {
            return this.mSvcLogID;
        }

        /// <summary>
        /// Insert and update share one branch, so both carry the same column list: each column
        /// whose flag is true goes in with its current value, and unflagged columns are left out
        /// entirely. For example, after New() and then setting mTaskName, the set holds exactly
        /// SvcLogID (flagged by New) and TaskName. Select and delete come from the base class, and
        /// any other operate value returns null.
        /// </summary>
        public override clsQuery GetQuerySet(enuQueryOperate operate)
        {
            clsQuery query = null;
            switch (operate)
            {
                case enuQueryOperate.enuInsert:
                case enuQueryOperate.enuUpdate:
                    // A new query is built on every call and values are read at that moment. The
                    // strings and ints handed over are not affected by a later assignment to a
                    // property.
                    query = new clsQuery(operate);
                    // The table comes from the names the constructor put into mSchemaName and
                    // mTableName.
                    query.mTableSet.AddTblItem(new clsTblItem(base.mSchemaName, base.mTableName));
                    // The key column is sent whenever its flag is set. New, InitiateByDataRow and
                    // any assignment of mSvcLogID inside InitiateByHashtable set it, so an insert
                    // carries the generated ID, and on an update it goes into the same update set
                    // as any other column.
                    if (this.isChangedOnSvcLogID)
                    {
                        query.mUpdateSet.AddItem(colSvcLogID, this.mSvcLogID);
                    }
                    if (this.isChangedOnOpearationDateTime)
                    {
                        query.mUpdateSet.AddItem(colOpearationDateTime, this.mOpearationDateTime);
                    }
                    if (this.isChangedOnHostServerName)
                    {
                        query.mUpdateSet.AddItem(colHostServerName, this.mHostServerName);
                    }
                    if (this.isChangedOnHostServerIP)
                    {
                        query.mUpdateSet.AddItem(colHostServerIP, this.mHostServerIP);
                    }
                    if (this.isChangedOnServiceID)
                    {
                        query.mUpdateSet.AddItem(colServiceID, this.mServiceID);
                    }
                    if (this.isChangedOnServiceCategory)
                    {
                        query.mUpdateSet.AddItem(colServiceCategory, this.mServiceCategory);
                    }
                    if (this.isChangedOnServiceName)
                    {
                        query.mUpdateSet.AddItem(colServiceName, this.mServiceName);
                    }
                    if (this.isChangedOnAction)
                    {
                        query.mUpdateSet.AddItem(colAction, this.mAction);
                    }
                    if (this.isChangedOnScheduleID)
                    {
                        query.mUpdateSet.AddItem(colScheduleID, this.mScheduleID);
                    }
                    if (this.isChangedOnExecCaseID)
                    {
                        query.mUpdateSet.AddItem(colExecCaseID, this.mExecCaseID);
                    }
                    if (this.isChangedOnExecTaskID)
                    {
                        query.mUpdateSet.AddItem(colExecTaskID, this.mExecTaskID);
                    }
                    if (this.isChangedOnTaskID)
                    {
                        query.mUpdateSet.AddItem(colTaskID, this.mTaskID);
                    }
                    if (this.isChangedOnTaskCategory)
                    {
                        query.mUpdateSet.AddItem(colTaskCategory, this.mTaskCategory);
                    }
                    if (this.isChangedOnTaskStatus)
                    {
                        query.mUpdateSet.AddItem(colTaskStatus, this.mTaskStatus);
                    }
                    if (this.isChangedOnOpearatorID)
                    {
                        query.mUpdateSet.AddItem(colOpearatorID, this.mOpearatorID);
                    }
                    if (this.isChangedOnOpearatorEmail)
                    {
                        query.mUpdateSet.AddItem(colOpearatorEmail, this.mOpearatorEmail);
                    }
                    if (this.isChangedOnServiceURL)
                    {
                        query.mUpdateSet.AddItem(colServiceURL, this.mServiceURL);
                    }
                    if (this.isChangedOnDLLCalssName)
                    {
                        query.mUpdateSet.AddItem(colDLLCalssName, this.mDLLCalssName);
                    }
                    if (this.isChangedOnDLLCallMethodName)
                    {
                        query.mUpdateSet.AddItem(colDLLCallMethodName, this.mDLLCallMethodName);
                    }
                    if (this.isChangedOnActionData)
                    {
                        query.mUpdateSet.AddItem(colActionData, this.mActionData);
                    }
                    if (this.isChangedOnTaskName)
                    {
                        query.mUpdateSet.AddItem(colTaskName, this.mTaskName);
                    }
                    if (this.isChangedOnImpactedRecords)
                    {
                        // The integer columns go to the update set's only numeric overload, which
                        // takes a double and writes it in the invariant culture.
                        query.mUpdateSet.AddItem(colImpactedRecords, this.mImpactedRecords);
                    }
                    if (this.isChangedOnResultDescription)
                    {
                        query.mUpdateSet.AddItem(colResultDescription, this.mResultDescription);
                    }
                    if (this.isChangedOnResultData)
                    {
                        query.mUpdateSet.AddItem(colResultData, this.mResultData);
                    }
                    if (this.isChangedOnLogPriority)
                    {
                        query.mUpdateSet.AddItem(colLogPriority, this.mLogPriority);
                    }
                    if (this.isChangedOnOpearatorName)
                    {
                        query.mUpdateSet.AddItem(colOpearatorName, this.mOpearatorName);
                    }
                    // DataVersion is written only when flagged, and nothing in this class
                    // increments it, so the value sent is whatever was loaded or assigned.
                    if (this.isChangedOnDataVersion)
                    {
                        query.mUpdateSet.AddItem(colDataVersion, this.mDataVersion);
                    }
                    // Every column check above is independent. Adding a column means adding its
                    // constant, field, flag, property and one more check here, or its value is
                    // never sent.
                    break;

                // Select and delete need no column list from this class and are built entirely by
                // base.GetQuerySet.
                case enuQueryOperate.enuSelect:
                case enuQueryOperate.enuDelete:
                    query = base.GetQuerySet(operate);
                    break;
            }
            return query;
        }

        /// <summary>
        /// Loads every column from a row read from the table. Each value goes through its property
        /// setter, so afterwards all 27 flags and IsCurRecordChanged are true, and a following
        /// GetQuerySet for update lists every column. IsNewRecord is not touched here.
        /// </summary>
        public override bool InitiateByDataRow(DataRow dr)
        {
            // A null row throws a plain Exception rather than returning false, so callers must
            // catch it.
            if (dr == null)
            {
                throw new Exception("Invalid data raw.");
            }
            // Each column is read by name, so the row must contain all 27 columns; the DataRow
            // indexer throws ArgumentException for a missing one. A DBNull integer becomes 0, a
            // DBNull string becomes string.Empty, and a non-numeric integer value makes
            // Convert.ToInt32 throw.
            this.mDataVersion = (dr[colDataVersion] != DBNull.Value) ? Convert.ToInt32(dr[colDataVersion]) : 0;
            // A stored 3 gives 3 and a null gives 0. A value outside the int range makes
            // Convert.ToInt32 throw OverflowException.
            this.mLogPriority = (dr[colLogPriority] != DBNull.Value) ? Convert.ToInt32(dr[colLogPriority]) : 0;
            this.mImpactedRecords = (dr[colImpactedRecords] != DBNull.Value) ? Convert.ToInt32(dr[colImpactedRecords]) : 0;
            // OpearationDateTime is kept as the text produced by ToString. If the column holds a
            // DateTime, that text follows the current culture's format, and it is later written
            // back as that string.
            this.mOpearationDateTime = (dr[colOpearationDateTime] != DBNull.Value) ? dr[colOpearationDateTime].ToString() : string.Empty;
            this.mHostServerName = (dr[colHostServerName] != DBNull.Value) ? dr[colHostServerName].ToString() : string.Empty;
            this.mHostServerIP = (dr[colHostServerIP] != DBNull.Value) ? dr[colHostServerIP].ToString() : string.Empty;
            this.mServiceCategory = (dr[colServiceCategory] != DBNull.Value) ? dr[colServiceCategory].ToString() : string.Empty;
            this.mServiceName = (dr[colServiceName] != DBNull.Value) ? dr[colServiceName].ToString() : string.Empty;
            this.mAction = (dr[colAction] != DBNull.Value) ? dr[colAction].ToString() : string.Empty;
            this.mTaskCategory = (dr[colTaskCategory] != DBNull.Value) ? dr[colTaskCategory].ToString() : string.Empty;
            this.mTaskStatus = (dr[colTaskStatus] != DBNull.Value) ? dr[colTaskStatus].ToString() : string.Empty;
            this.mOpearatorEmail = (dr[colOpearatorEmail] != DBNull.Value) ? dr[colOpearatorEmail].ToString() : string.Empty;
            this.mDLLCalssName = (dr[colDLLCalssName] != DBNull.Value) ? dr[colDLLCalssName].ToString() : string.Empty;
            this.mDLLCallMethodName = (dr[colDLLCallMethodName] != DBNull.Value) ? dr[colDLLCallMethodName].ToString() : string.Empty;
            // SvcLogID is loaded like any other string. Unlike in InitiateByHashtable, an empty
            // value here gets no new GUID.
            this.mSvcLogID = (dr[colSvcLogID] != DBNull.Value) ? dr[colSvcLogID].ToString() : string.Empty;
            this.mServiceID = (dr[colServiceID] != DBNull.Value) ? dr[colServiceID].ToString() : string.Empty;
            this.mScheduleID = (dr[colScheduleID] != DBNull.Value) ? dr[colScheduleID].ToString() : string.Empty;
            this.mExecCaseID = (dr[colExecCaseID] != DBNull.Value) ? dr[colExecCaseID].ToString() : string.Empty;
            this.mExecTaskID = (dr[colExecTaskID] != DBNull.Value) ? dr[colExecTaskID].ToString() : string.Empty;
            this.mTaskID = (dr[colTaskID] != DBNull.Value) ? dr[colTaskID].ToString() : string.Empty;
            this.mOpearatorID = (dr[colOpearatorID] != DBNull.Value) ? dr[colOpearatorID].ToString() : string.Empty;
            this.mServiceURL = (dr[colServiceURL] != DBNull.Value) ? dr[colServiceURL].ToString() : string.Empty;
            this.mActionData = (dr[colActionData] != DBNull.Value) ? dr[colActionData].ToString() : string.Empty;
            this.mTaskName = (dr[colTaskName] != DBNull.Value) ? dr[colTaskName].ToString() : string.Empty;
            this.mResultDescription = (dr[colResultDescription] != DBNull.Value) ? dr[colResultDescription].ToString() : string.Empty;
            this.mResultData = (dr[colResultData] != DBNull.Value) ? dr[colResultData].ToString() : string.Empty;
            this.mOpearatorName = (dr[colOpearatorName] != DBNull.Value) ? dr[colOpearatorName].ToString() : string.Empty;
            // Returns true on every path that does not throw.
            return true;
        }

        /// <summary>
        /// Copies values from a hashtable keyed by the col constants. Only keys that are present
        /// overwrite a field; a missing key keeps whatever the object already held. Each present
        /// key marks its column changed. The key column is then read and decides whether the record
        /// counts as new.
        /// </summary>
        public override bool InitiateByHashtable(Hashtable htRow, enuQueryOperate opr, bool createNewID)
        {
            // A null hashtable throws a plain Exception, as in InitiateByDataRow.
            if (htRow == null)
            {
                throw new Exception("Invalid data raw.");
            }
            // For delete only SvcLogID is read below and every other key is ignored, so a delete
            // request needs only that key.
            if (opr != enuQueryOperate.enuDelete)
            {
                if (htRow.ContainsKey(colDataVersion))
                {
                    // Null or an empty string gives 0, and any other value goes to
                    // Convert.ToInt32. "42" or a boxed 42 give 42, while "4.2" or "abc" throw
                    // FormatException. A boxed double is rounded to the nearest integer with
                    // halves going to even, so 2.5 gives 2.
                    this.mDataVersion = ((htRow[colDataVersion] != null) && !string.IsNullOrEmpty(htRow[colDataVersion].ToString())) ? Convert.ToInt32(htRow[colDataVersion]) : 0;
                }
                if (htRow.ContainsKey(colLogPriority))
                {
                    this.mLogPriority = ((htRow[colLogPriority] != null) && !string.IsNullOrEmpty(htRow[colLogPriority].ToString())) ? Convert.ToInt32(htRow[colLogPriority]) : 0;
                }
                if (htRow.ContainsKey(colImpactedRecords))
                {
                    // A value of "" gives 0, while leaving the key out keeps the previous count
                    // and does not flag the column.
                    this.mImpactedRecords = ((htRow[colImpactedRecords] != null) && !string.IsNullOrEmpty(htRow[colImpactedRecords].ToString())) ? Convert.ToInt32(htRow[colImpactedRecords]) : 0;
                }
                if (htRow.ContainsKey(colOpearationDateTime))
                {
                    // Strings take the value's ToString. A present key whose value is null becomes
                    // string.Empty rather than being skipped.
                    this.mOpearationDateTime = (htRow[colOpearationDateTime] != null) ? htRow[colOpearationDateTime].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colHostServerName))
                {
                    this.mHostServerName = (htRow[colHostServerName] != null) ? htRow[colHostServerName].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colHostServerIP))
                {
                    this.mHostServerIP = (htRow[colHostServerIP] != null) ? htRow[colHostServerIP].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colServiceCategory))
                {
                    this.mServiceCategory = (htRow[colServiceCategory] != null) ? htRow[colServiceCategory].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colServiceName))
                {
                    this.mServiceName = (htRow[colServiceName] != null) ? htRow[colServiceName].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colAction))
                {
                    this.mAction = (htRow[colAction] != null) ? htRow[colAction].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colTaskCategory))
                {
                    this.mTaskCategory = (htRow[colTaskCategory] != null) ? htRow[colTaskCategory].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colTaskStatus))
                {
                    this.mTaskStatus = (htRow[colTaskStatus] != null) ? htRow[colTaskStatus].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colOpearatorEmail))
                {
                    this.mOpearatorEmail = (htRow[colOpearatorEmail] != null) ? htRow[colOpearatorEmail].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colDLLCalssName))
                {
                    this.mDLLCalssName = (htRow[colDLLCalssName] != null) ? htRow[colDLLCalssName].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colDLLCallMethodName))
                {
                    this.mDLLCallMethodName = (htRow[colDLLCallMethodName] != null) ? htRow[colDLLCallMethodName].ToString() : string.Empty;
                }
                // SvcLogID is not in this block; it is read after the delete check so that every
                // operation sees it.
                if (htRow.ContainsKey(colServiceID))
                {
                    this.mServiceID = (htRow[colServiceID] != null) ? htRow[colServiceID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colScheduleID))
                {
                    this.mScheduleID = (htRow[colScheduleID] != null) ? htRow[colScheduleID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colExecCaseID))
                {
                    this.mExecCaseID = (htRow[colExecCaseID] != null) ? htRow[colExecCaseID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colExecTaskID))
                {
                    this.mExecTaskID = (htRow[colExecTaskID] != null) ? htRow[colExecTaskID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colTaskID))
                {
                    this.mTaskID = (htRow[colTaskID] != null) ? htRow[colTaskID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colOpearatorID))
                {
                    this.mOpearatorID = (htRow[colOpearatorID] != null) ? htRow[colOpearatorID].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colServiceURL))
                {
                    this.mServiceURL = (htRow[colServiceURL] != null) ? htRow[colServiceURL].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colActionData))
                {
                    this.mActionData = (htRow[colActionData] != null) ? htRow[colActionData].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colTaskName))
                {
                    this.mTaskName = (htRow[colTaskName] != null) ? htRow[colTaskName].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colResultDescription))
                {
                    this.mResultDescription = (htRow[colResultDescription] != null) ? htRow[colResultDescription].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colResultData))
                {
                    this.mResultData = (htRow[colResultData] != null) ? htRow[colResultData].ToString() : string.Empty;
                }
                if (htRow.ContainsKey(colOpearatorName))
                {
                    this.mOpearatorName = (htRow[colOpearatorName] != null) ? htRow[colOpearatorName].ToString() : string.Empty;
                }
            }
            // The key is read for every operation, including delete.
            if (htRow.ContainsKey(colSvcLogID))
            {
                this.mSvcLogID = (htRow[colSvcLogID] != null) ? htRow[colSvcLogID].ToString() : string.Empty;
            }
            // An empty key at this point means a new record. That happens when the hashtable held
            // "" or null for SvcLogID, or had no SvcLogID while the object had none either. In
            // that case a GUID is generated and IsNewRecord set. Any non-empty key, such as an
            // existing log ID, leaves IsNewRecord false.
            if (string.IsNullOrEmpty(this.mSvcLogID))
            {
                this.mSvcLogID = base.GetNewGUID();
                base.IsNewRecord = true;
            }
            else
            {
                // This branch also applies when the key was absent from the hashtable but already
                // set on the object, for example after an earlier load.
                base.IsNewRecord = false;
            }
            // Always returns true; bad input surfaces as an exception instead.
            return true;
        }

        /// <summary>
        /// Copies another record's column values into this one after base.InitDataBy has run. The
        /// argument must be a dtLOGServiceOperation: the as-cast gives null for any other type, and
        /// the first read below then throws NullReferenceException. Every assignment goes through a
        /// setter, so each copied column is flagged as changed.
        /// </summary>
        public override void InitDataBy(dtBase dataItem)
        {
            base.InitDataBy(dataItem);
            dtLOGServiceOperation operation = dataItem as dtLOGServiceOperation;
            // DataVersion is copied as it stands, not incremented.
            this.mDataVersion = operation.mDataVersion;
            this.mLogPriority = operation.mLogPriority;
            this.mImpactedRecords = operation.mImpactedRecords;
            this.mOpearationDateTime = operation.mOpearationDateTime;
            this.mHostServerName = operation.mHostServerName;
            this.mHostServerIP = operation.mHostServerIP;
            this.mServiceCategory = operation.mServiceCategory;
            this.mServiceName = operation.mServiceName;
            this.mAction = operation.mAction;
            this.mTaskCategory = operation.mTaskCategory;
            this.mTaskStatus = operation.mTaskStatus;
            this.mOpearatorEmail = operation.mOpearatorEmail;
            this.mDLLCalssName = operation.mDLLCalssName;
            this.mDLLCallMethodName = operation.mDLLCallMethodName;
            this.mServiceID = operation.mServiceID;
            this.mScheduleID = operation.mScheduleID;
            this.mExecCaseID = operation.mExecCaseID;
            this.mExecTaskID = operation.mExecTaskID;
            this.mTaskID = operation.mTaskID;
            this.mOpearatorID = operation.mOpearatorID;
            this.mServiceURL = operation.mServiceURL;
            this.mActionData = operation.mActionData;
            this.mTaskName = operation.mTaskName;
            this.mResultDescription = operation.mResultDescription;
            this.mResultData = operation.mResultData;
            this.mOpearatorName = operation.mOpearatorName;
        }

        /// <summary>
        /// Always false for this table.
        /// </summary>
        public override bool IsTreeStructure()
        {
            return false;
        }

        /// <summary>
        /// Starts a blank record in three steps: base.New, then Clean, then a fresh key. Clean has
        /// to run before the key is assigned, or it would wipe the key. After these steps only
        /// SvcLogID is flagged and IsCurRecordChanged is true again, so an insert built at once
        /// names only that column. The value returned is base.New's result; Clean's result is
        /// dropped.
        /// </summary>
        public override bool New()
        {
            bool bRet = base.New();
            this.Clean();
            this.mSvcLogID = base.GetNewGUID();
            base.IsNewRecord = true;
            return bRet;
        }

        /// <summary>
        /// Always false for this table.
        /// </summary>
        public override bool NeedToControlSynchLock()
        {
            return false;
        }

        /// <summary>
        /// Adds this table's one check to the base messages. When SvcLogID is empty a line is
        /// appended to the base text; for example, "" from the base becomes "SvcLogID can't be
        /// empty." plus a newline. Only the key is checked, and other columns may be empty.
        /// </summary>
        public override string Validate()
        {
            string strRet = base.Validate();
            if (string.IsNullOrEmpty(this.mSvcLogID))
            {
                strRet = strRet + "SvcLogID can't be empty." + Environment.NewLine;
            }
            return strRet;
        }

        /// <summary>
        /// Every column property follows this pattern. The getter returns the backing field. The
        /// setter stores the value, even if unchanged or null, and then sets the column's flag, so
        /// any assignment puts that column into the next insert or update.
        /// </summary>
        public string mAction
        {
            get
            {
                return this._Action;
            }
            set
            {
                this._Action = value;
                this.isChangedOnAction = true;
            }
        }

        public string mActionData
        {
            get
            {
                return this._ActionData;
            }
            set
            {
                this._ActionData = value;
                this.isChangedOnActionData = true;
            }
        }

        /// <summary>
        /// An int column. The setter flags it like the others, and nothing in this class raises it
        /// on save.
        /// </summary>
        public int mDataVersion
        {
            get
            {
                return this._DataVersion;
            }
            set
            {
                this._DataVersion = value;
                this.isChangedOnDataVersion = true;
            }
        }

        public string mDLLCallMethodName
        {
            get
            {
                return this._DLLCallMethodName;
            }
            set
            {
                this._DLLCallMethodName = value;
                this.isChangedOnDLLCallMethodName = true;
            }
        }

        public string mDLLCalssName
        {
            get
            {
                return this._DLLCalssName;
            }
            set
            {
                this._DLLCalssName = value;
                this.isChangedOnDLLCalssName = true;
            }
        }

        public string mExecCaseID
        {
            get
            {
                return this._ExecCaseID;
            }
            set
            {
                this._ExecCaseID = value;
                this.isChangedOnExecCaseID = true;
            }
        }

        public string mExecTaskID
        {
            get
            {
                return this._ExecTaskID;
            }
            set
            {
                this._ExecTaskID = value;
                this.isChangedOnExecTaskID = true;
            }
        }

        public string mHostServerIP
        {
            get
            {
                return this._HostServerIP;
            }
            set
            {
                this._HostServerIP = value;
                this.isChangedOnHostServerIP = true;
            }
        }

        public string mHostServerName
        {
            get
            {
                return this._HostServerName;
            }
            set
            {
                this._HostServerName = value;
                this.isChangedOnHostServerName = true;
            }
        }

        /// <summary>
        /// ImpactedRecords, like DataVersion and LogPriority, goes into the update set as a number
        /// rather than a string.
        /// </summary>
        public int mImpactedRecords
        {
            get
            {
                return this._ImpactedRecords;
            }
            set
            {
                this._ImpactedRecords = value;
                this.isChangedOnImpactedRecords = true;
            }
        }

        /// <summary>
        /// Every flag property follows this pattern: the setter stores the value and sets
        /// IsCurRecordChanged to true whatever the value. Clearing a flag therefore still marks the
        /// record changed, which is why Clean resets IsCurRecordChanged after clearing them.
        /// </summary>
        public bool isChangedOnAction
        {
            get
            {
                return this._isChangedOnAction;
            }
            set
            {
                this._isChangedOnAction = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnActionData
        {
            get
            {
                return this._isChangedOnActionData;
            }
            set
            {
                this._isChangedOnActionData = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnDataVersion
        {
            get
            {
                return this._isChangedOnDataVersion;
            }
            set
            {
                this._isChangedOnDataVersion = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnDLLCallMethodName
        {
            get
            {
                return this._isChangedOnDLLCallMethodName;
            }
            set
            {
                this._isChangedOnDLLCallMethodName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnDLLCalssName
        {
            get
            {
                return this._isChangedOnDLLCalssName;
            }
            set
            {
                this._isChangedOnDLLCalssName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnExecCaseID
        {
            get
            {
                return this._isChangedOnExecCaseID;
            }
            set
            {
                this._isChangedOnExecCaseID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnExecTaskID
        {
            get
            {
                return this._isChangedOnExecTaskID;
            }
            set
            {
                this._isChangedOnExecTaskID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnHostServerIP
        {
            get
            {
                return this._isChangedOnHostServerIP;
            }
            set
            {
                this._isChangedOnHostServerIP = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnHostServerName
        {
            get
            {
                return this._isChangedOnHostServerName;
            }
            set
            {
                this._isChangedOnHostServerName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnImpactedRecords
        {
            get
            {
                return this._isChangedOnImpactedRecords;
            }
            set
            {
                this._isChangedOnImpactedRecords = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnLogPriority
        {
            get
            {
                return this._isChangedOnLogPriority;
            }
            set
            {
                this._isChangedOnLogPriority = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnOpearationDateTime
        {
            get
            {
                return this._isChangedOnOpearationDateTime;
            }
            set
            {
                this._isChangedOnOpearationDateTime = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnOpearatorEmail
        {
            get
            {
                return this._isChangedOnOpearatorEmail;
            }
            set
            {
                this._isChangedOnOpearatorEmail = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnOpearatorID
        {
            get
            {
                return this._isChangedOnOpearatorID;
            }
            set
            {
                this._isChangedOnOpearatorID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnOpearatorName
        {
            get
            {
                return this._isChangedOnOpearatorName;
            }
            set
            {
                this._isChangedOnOpearatorName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnResultData
        {
            get
            {
                return this._isChangedOnResultData;
            }
            set
            {
                this._isChangedOnResultData = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnResultDescription
        {
            get
            {
                return this._isChangedOnResultDescription;
            }
            set
            {
                this._isChangedOnResultDescription = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnScheduleID
        {
            get
            {
                return this._isChangedOnScheduleID;
            }
            set
            {
                this._isChangedOnScheduleID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnServiceCategory
        {
            get
            {
                return this._isChangedOnServiceCategory;
            }
            set
            {
                this._isChangedOnServiceCategory = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnServiceID
        {
            get
            {
                return this._isChangedOnServiceID;
            }
            set
            {
                this._isChangedOnServiceID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnServiceName
        {
            get
            {
                return this._isChangedOnServiceName;
            }
            set
            {
                this._isChangedOnServiceName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnServiceURL
        {
            get
            {
                return this._isChangedOnServiceURL;
            }
            set
            {
                this._isChangedOnServiceURL = value;
                base.IsCurRecordChanged = true;
            }
        }

        /// <summary>
        /// The key column's flag. GetQuerySet includes SvcLogID in an insert or update only while
        /// this is true.
        /// </summary>
        public bool isChangedOnSvcLogID
        {
            get
            {
                return this._isChangedOnSvcLogID;
            }
            set
            {
                this._isChangedOnSvcLogID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnTaskCategory
        {
            get
            {
                return this._isChangedOnTaskCategory;
            }
            set
            {
                this._isChangedOnTaskCategory = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnTaskID
        {
            get
            {
                return this._isChangedOnTaskID;
            }
            set
            {
                this._isChangedOnTaskID = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnTaskName
        {
            get
            {
                return this._isChangedOnTaskName;
            }
            set
            {
                this._isChangedOnTaskName = value;
                base.IsCurRecordChanged = true;
            }
        }

        public bool isChangedOnTaskStatus
        {
            get
            {
                return this._isChangedOnTaskStatus;
            }
            set
            {
                this._isChangedOnTaskStatus = value;
                base.IsCurRecordChanged = true;
            }
        }

        /// <summary>
        /// An int column. A DBNull, or a null or empty hashtable value, loads as 0.
        /// </summary>
        public int mLogPriority
        {
            get
            {
                return this._LogPriority;
            }
            set
            {
                this._LogPriority = value;
                this.isChangedOnLogPriority = true;
            }
        }

        /// <summary>
        /// Stored as a string with no parsing or format check here, so whatever text is assigned is
        /// what GetQuerySet sends.
        /// </summary>
        public string mOpearationDateTime
        {
            get
            {
                return this._OpearationDateTime;
            }
            set
            {
                this._OpearationDateTime = value;
                this.isChangedOnOpearationDateTime = true;
            }
        }

        public string mOpearatorEmail
        {
            get
            {
                return this._OpearatorEmail;
            }
            set
            {
                this._OpearatorEmail = value;
                this.isChangedOnOpearatorEmail = true;
            }
        }

        public string mOpearatorID
        {
            get
            {
                return this._OpearatorID;
            }
            set
            {
                this._OpearatorID = value;
                this.isChangedOnOpearatorID = true;
            }
        }

        public string mOpearatorName
        {
            get
            {
                return this._OpearatorName;
            }
            set
            {
                this._OpearatorName = value;
                this.isChangedOnOpearatorName = true;
            }
        }

        public string mResultData
        {
            get
            {
                return this._ResultData;
            }
            set
            {
                this._ResultData = value;
                this.isChangedOnResultData = true;
            }
        }

        public string mResultDescription
        {
            get
            {
                return this._ResultDescription;
            }
            set
            {
                this._ResultDescription = value;
                this.isChangedOnResultDescription = true;
            }
        }

        public string mScheduleID
        {
            get
            {
                return this._ScheduleID;
            }
            set
            {
                this._ScheduleID = value;
                this.isChangedOnScheduleID = true;
            }
        }

        public string mServiceCategory
        {
            get
            {
                return this._ServiceCategory;
            }
            set
            {
                this._ServiceCategory = value;
                this.isChangedOnServiceCategory = true;
            }
        }

        public string mServiceID
        {
            get
            {
                return this._ServiceID;
            }
            set
            {
                this._ServiceID = value;
                this.isChangedOnServiceID = true;
            }
        }

        public string mServiceName
        {
            get
            {
                return this._ServiceName;
            }
            set
            {
                this._ServiceName = value;
                this.isChangedOnServiceName = true;
            }
        }

        public string mServiceURL
        {
            get
            {
                return this._ServiceURL;
            }
            set
            {
                this._ServiceURL = value;
                this.isChangedOnServiceURL = true;
            }
        }

        /// <summary>
        /// The key column. GetCurrentID returns it, Validate rejects it when empty, and New and
        /// InitiateByHashtable fill it from GetNewGUID when it is empty. Its setter flags it like
        /// any other column, so once assigned the key itself is part of an insert or update set.
        /// </summary>
        public string mSvcLogID
        {
            get
            {
                return this._SvcLogID;
            }
            set
            {
                this._SvcLogID = value;
                this.isChangedOnSvcLogID = true;
            }
        }

        public string mTaskCategory
        {
            get
            {
                return this._TaskCategory;
            }
            set
            {
                this._TaskCategory = value;
                this.isChangedOnTaskCategory = true;
            }
        }

        public string mTaskID
        {
            get
            {
                return this._TaskID;
            }
            set
            {
                this._TaskID = value;
                this.isChangedOnTaskID = true;
            }
        }

        public string mTaskName
        {
            get
            {
                return this._TaskName;
            }
            set
            {
                this._TaskName = value;
                this.isChangedOnTaskName = true;
            }
        }

        /// <summary>
        /// Last of the column properties. A new column needs a property with the same two-step
        /// setter, plus matching lines in Clean, both Initiate methods, InitDataBy and GetQuerySet.
        /// </summary>
        public string mTaskStatus
        {
            get
            {
                return this._TaskStatus;
            }
            set
            {
                this._TaskStatus = value;
                this.isChangedOnTaskStatus = true;
            }
        }
    }
}
