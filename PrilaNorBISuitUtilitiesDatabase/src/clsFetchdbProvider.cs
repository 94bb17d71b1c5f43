/*
 * Copies data into a working SQL Server table for an execution task, either from a query on an
 * external database or from CSV and Excel files in a share folder. Both public entry points follow
 * the same order: load the task record, resolve credentials, run an optional pre-script on the
 * destination, clear old target data, bulk-load rows, run an optional final script, and then
 * record Completed or Failed with the row count written. The database path passes each source
 * query to GetExternalDataAndWriteIntoWorkingDB, which either streams a reader or re-buffers rows
 * into a DataTable. The file path parses each file into a DataTable first, and every load ends in
 * SqlBulkCopy through WriteDataIntoWorkingDB or an inline bulk copy. Between steps, and inside
 * bulk-copy progress events, the task's data version is checked against the version read at the
 * start, and a failed check ends the load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.DatabaseHelper;

using OfficeOpenXml;

namespace PrilaNor.BISuit.Utilities.Database
{
    /// <summary>
    /// Members not declared in this class, such as _ObjExecProvider, _ObjResProvider,
    /// _CurDataProvider and Update_ExecTask_Status, come from clsServiceBasicDataOpr or its
    /// ancestors, since the class is not declared partial.
    /// </summary>
    public class clsFetchDBProvider : clsServiceBasicDataOpr
    {
        /// <summary>
        /// Runs one database-to-working-table task identified by execTaskID. Errors are not passed
        /// to the caller: both catch blocks log them, and the finally block turns them into a
        /// Failed task status together with the rows counted as written before the failure.
        /// </summary>
        public void FetchFromDatabase(string execCaseID, string execTaskID, string taskCategory)
        {
            // Starts true and is cleared by either catch block; the finally block uses it to
            // choose between Completed and Failed.
            bool bExecResult = true;
            string sErrorInfor = string.Empty;
            string sTaskID = string.Empty;
            string sTaskName = string.Empty;
            string sTaskData = string.Empty;
            string sScriptOnSrc = string.Empty;
            string sPreScriptOnDst = string.Empty;
            string sFinScriptOnDst = string.Empty;
            int iOriginalDataVersion = 0;
            // Running total of rows added to the target table, passed by ref through every load
            // call so that all sub-query batches add to the same count.
            int ipreWriteDataCount = 0;

            clsDBMappingStructureSet dictDBPreWriteMapping = new clsDBMappingStructureSet();
            //External DataSource infor
            string sSrcDBInfor_DBID = string.Empty;
            string sSrcDBInfor_TableSchema = string.Empty;
            //Target DataSource Infor
            string sDstDBInfor_DBID = string.Empty;
            string sDstDBInfor_DBName = string.Empty;
            string sDstDBInfor_TableID = string.Empty;
            string sDstDBInfor_TableName = string.Empty;
            string sDstDBInfor_TableSchema = string.Empty;
            // Bracketed target table name, built below and used as the bulk-copy destination and
            // in the row-count queries.
            string sDstTargetTable = string.Empty;

            //Data Connection Infor
            clsConnectionCredential objSrcDBCred = null;
            clsConnectionCredential objDstDBCred = null;
            clsDataAccessOpr objSrcDBOpr = null;

            // Sub-script split out of the source script by ParseSQLScriptForSubQuery; when it is
            // non-empty, it runs on the destination and its values are put into the main script in
            // batches.
            string sSubScript = string.Empty;
            // Number of sub-script values placed into one run of the main script.
            int iSubScriptBatchCount = 0;
            bool bIsNeedApostrophe = false;
            string sBizDate = string.Empty;
                        
            try
            {
                //-------------data buffer prepare-----------------
                dtEXECTaskListVw objEXECTaskInfor = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider).SearchByID(execTaskID) as dtEXECTaskListVw;

                sTaskID = objEXECTaskInfor.mTaskID;
                sTaskName = objEXECTaskInfor.mTaskName;
                sTaskData = objEXECTaskInfor.mTaskData;
                sScriptOnSrc = objEXECTaskInfor.mScriptOnSrc;
                sPreScriptOnDst = objEXECTaskInfor.mPreScriptOnDst;
                sFinScriptOnDst = objEXECTaskInfor.mFinScriptOnDst;
                iOriginalDataVersion = objEXECTaskInfor.mTaskDataVersion;
                // Task status read with the record; it must pass CheckTaskStatusIsReadyForProduce
                // before any credentials are fetched.
                string sStatusOfExecTask = objEXECTaskInfor.mTaskStatus;

                //External data source infor
                sSrcDBInfor_DBID = objEXECTaskInfor.mSrcDatabaseID;
                sSrcDBInfor_TableSchema = objEXECTaskInfor.mvSrcDataTableSchema;
                string sSrcDBInfor_TableName = objEXECTaskInfor.mvSrcDataTableName;

                //Working data source infor
                sDstDBInfor_DBID = objEXECTaskInfor.mDstDatabaseID;
                sDstDBInfor_TableID = objEXECTaskInfor.mDstDataTableID;
                sDstDBInfor_TableSchema = objEXECTaskInfor.mvDstDataTableSchema;
                sDstDBInfor_TableName = objEXECTaskInfor.mvDstDataTableName;

                // Builds [schema].[table] when a schema is known and [table] otherwise; for
                // example, schema stg and table Sales give [stg].[Sales].
                if (!string.IsNullOrEmpty(sDstDBInfor_TableSchema))
                    sDstTargetTable = string.Format("[{0}].[{1}]", sDstDBInfor_TableSchema, sDstDBInfor_TableName);
                else
                    sDstTargetTable = string.Format("[{0}]", sDstDBInfor_TableName);

                // A task with no ID or no source script is rejected before any credential lookup.
                if (string.IsNullOrEmpty(sTaskID) || string.IsNullOrEmpty(sScriptOnSrc))
                    throw new clsException("PickUpTaskInfo", "", "Invalid task or content.");

                //step 02: Validate the environemnt resouce infor
                if (!_ObjExecProvider.CheckTaskStatusIsReadyForProduce(sStatusOfExecTask))
                    throw new clsException("ValidateStatus", sStatusOfExecTask, "Current task is not ready for producing.");

                // Both the source and the destination credential ask for ReadAndWrite access; both
                // must be non-empty or the task fails before any data is touched.
                objSrcDBCred = _ObjResProvider.GetConnectionCredForDatabase(sSrcDBInfor_DBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                objDstDBCred = _ObjResProvider.GetConnectionCredForDatabase(sDstDBInfor_DBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                
                if (objSrcDBCred.IsEmpty || objDstDBCred.IsEmpty)
                    throw new clsException("CreateConnCred", "", "Invalid data source connection credential infor");

                //--------------------------------------------------------------
                _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, sScriptOnSrc, out sScriptOnSrc, out sBizDate);
                // Splits the source script into a main script that holds the replacement marker
                // and a sub-script, and returns the batch size and the flag that selects how each
                // value is formatted.
                _ObjExecProvider.ParseSQLScriptForSubQuery(sScriptOnSrc, out sScriptOnSrc, out iSubScriptBatchCount, out bIsNeedApostrophe, out sSubScript);
                _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, sPreScriptOnDst, out sPreScriptOnDst);
                _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, sFinScriptOnDst, out sFinScriptOnDst);

                //Get All data mapping fields table and prepare data buffer                
                ArrayList arrFieldMapping = _ObjExecProvider.GetSrcAndDstTableFieldsMappingListForSpecificTaskID(sTaskID, sDstDBInfor_TableID);
                // Without at least one column mapping, SqlBulkCopy has no way to place source
                // columns, so the task stops here.
                if (arrFieldMapping == null || arrFieldMapping.Count == 0)
                    throw new clsException("DataMapping", "", "Can't find column mapping information between external DB table and working DB table");
                // Both bulk-copy paths turn this validated set into SqlBulkCopyColumnMapping
                // entries, matched by source and destination field name.
                dictDBPreWriteMapping = _ObjExecProvider.ValidateDBMappingList(arrFieldMapping);

                //------------------------------------------------------------------------------------------------
                //External script node: do some script before write data into working DB
                if (!string.IsNullOrEmpty(sPreScriptOnDst))
                {
                    // The version is checked again just before the destination is first modified.
                    this._ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, iOriginalDataVersion);
                    try
                    {
                        // The pre-script runs on its own connection with no command timeout
                        // (CommandTimeout 0) and before old target data is cleared; any failure is
                        // wrapped as a TaskPreScript error that carries the script text.
                        using (SqlConnection conn = new SqlConnection(objDstDBCred.GetConnectionString()))
                        {
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sPreScriptOnDst, conn);
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new clsException("TaskPreScript", sPreScriptOnDst, ex);
                    }
                    
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "TaskPreScript", sPreScriptOnDst, iOriginalDataVersion, bExecResult, "Task Pre Script executed.");
                }

                //--------------------------------------------------------------------------------------------------
                //Main Procedure for synchronize data from external DB to working DB
                objSrcDBOpr = base.GetSpeicalDataSourceAccessOpr(objSrcDBCred);
                //Cleanup the old data from working DB before synchronize data;
                if (_ObjExecProvider.CleanExistingDataBeforeSynchronize(objDstDBCred, execTaskID))
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "CleanTargetTable", string.Empty, iOriginalDataVersion, true, "Target working table has been cleaned.");

                //Main Step: Fetch dat;
                if(!string.IsNullOrEmpty(sSubScript))
                {
                    //Get data from work table as main or sub script

                    //Define the position
                    string sSubScriptFlag =ConstServiceMarkDefinition.CONST_Script_SubSetReplace;                    
                    // The sub-script runs against the destination database, not the source, and
                    // only the first column of its result is used.
                    clsMSSqlAccessOpr objSubAccess = new clsMSSqlAccessOpr(objDstDBCred.GetConnectionString()); 
                    DataTable dtSubGetter = objSubAccess.ExecuteTable(sSubScript);                    
                    string sSubValues =string.Empty;
                    // Counts the values collected for the current batch; it is reset after each
                    // batch runs.
                    int iScriptReplaceCount =0;
                    // Stays true until the first full batch runs; this makes the trailing run
                    // below happen even when the sub-script returned no rows.
                    bool blCloseRest =true;

                    foreach(DataRow row in dtSubGetter.Rows)
                    {
                        string sValue =string.Empty;                        

                        // Null and DBNull become the literal NULL. Other values are either
                        // inserted as their text or quoted with any embedded single quotes
                        // doubled, depending on bIsNeedApostrophe; when it is false, O'Brien
                        // becomes 'O''Brien'.
                        if(row[0] !=null && row[0] != DBNull.Value)
                        {
                             //Do some convert according to the value type
                            if(bIsNeedApostrophe)
                                sValue = row[0].ToString();
                            else
                                sValue = "'" + row[0].ToString().Replace("'", "''") + "'";
                        }
                        else
                            sValue ="NULL"; 

                        // Values are joined with commas, so quoted rows 1, 2 and 3 build
                        // '1','2','3'.
                        if(!string.IsNullOrEmpty(sSubValues))
                                sSubValues = sSubValues + "," + sValue;
                            else
                                sSubValues = sSubValues + sValue;

                        iScriptReplaceCount++;

                        // When a batch fills, the marker in the main script is replaced and that
                        // script runs as its own load; for example, 5 rows with a batch count of 2
                        // run values 1-2, then 3-4, and leave 5 for the trailing run. If the batch
                        // count is zero or less, this equality is never met, so all values go into
                        // one trailing run.
                        if(iScriptReplaceCount == iSubScriptBatchCount)
                        {
                            // Replace works on the parsed main script each time, so every batch
                            // starts from the same template.
                            string sCurScript = sScriptOnSrc.Replace(sSubScriptFlag,sSubValues);
                            iScriptReplaceCount = 0;
                            sSubValues =string.Empty;
                            blCloseRest =false;

                            base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "SubQueryExecution", sCurScript, iOriginalDataVersion, true, "Sub Query is executing");
                            this.GetExternalDataAndWriteIntoWorkingDB(objSrcDBCred, objDstDBCred, execCaseID, execTaskID, sTaskID, sTaskName, taskCategory, sDstTargetTable, sCurScript,dictDBPreWriteMapping,objSrcDBOpr, iOriginalDataVersion, ref ipreWriteDataCount);
                        }
                    }

                    // Runs any leftover values. With no rows at all, blCloseRest is still true, so
                    // the script runs once with the marker replaced by an empty string; a row
                    // count that is an exact multiple of the batch count leaves nothing to run
                    // here.
                    if(iScriptReplaceCount > 0 | blCloseRest)
                    {
                        string sCurScript = sScriptOnSrc.Replace(sSubScriptFlag,sSubValues);  
                        base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "SubQueryExecution", sCurScript, iOriginalDataVersion, true, "Sub Query is executing");

                        this.GetExternalDataAndWriteIntoWorkingDB(objSrcDBCred, objDstDBCred, execCaseID, execTaskID, sTaskID, sTaskName, taskCategory, sDstTargetTable, sCurScript,dictDBPreWriteMapping,objSrcDBOpr,iOriginalDataVersion, ref ipreWriteDataCount); 
                    }
                }
                else
                    this.GetExternalDataAndWriteIntoWorkingDB(objSrcDBCred, objDstDBCred, execCaseID, execTaskID, sTaskID, sTaskName, taskCategory, sDstTargetTable, sScriptOnSrc,dictDBPreWriteMapping,objSrcDBOpr,iOriginalDataVersion, ref ipreWriteDataCount);                
                
                // The source connection is closed here; after an exception the finally below
                // disposes it.
                objSrcDBOpr.CloseConn();
                // The source operator is released after all loads and before the final script
                // runs.
                objSrcDBOpr.Dispose();

                //External script node: do some script after write data into working DB
                if (!string.IsNullOrEmpty(sFinScriptOnDst))
                {
                    // The version is checked before the final script, as it is before the
                    // pre-script.
                    this._ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, iOriginalDataVersion);
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(objDstDBCred.GetConnectionString()))
                        {
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sFinScriptOnDst, conn);
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The clsException thrown here is caught by the outer clsException catch,
                        // which logs it under the FinalScript action with the script text.
                        bExecResult = false;
                        throw new clsException("FinalScript", sFinScriptOnDst, ex.Message);
                    }
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "TaskFinalScript", sFinScriptOnDst, iOriginalDataVersion,  bExecResult, "Task Final Script executed.");
                }
            }
            catch (clsException cEx)
            {
                // clsException carries its own action name and data, so the log entry names the
                // step that failed, such as TaskPreScript or DataMapping.
                bExecResult = false;
                sErrorInfor = cEx.Message;
                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, cEx.mActionName, cEx.mActionData, iOriginalDataVersion, enuTaskStatusCategory.Failed.ToString(), cEx.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is logged under the generic FetchData action with its
                // message.
                bExecResult = false;
                sErrorInfor = ex.Message;
                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "FetchData", "", iOriginalDataVersion, false, sErrorInfor);
            }
            finally
            {
                if (objSrcDBOpr != null)
                    objSrcDBOpr.Dispose();
                // Runs whether or not the try succeeded, and stores the row total counted so far
                // even on failure.
                this.Update_ExecTask_Status(execTaskID, bExecResult ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, sErrorInfor, ipreWriteDataCount);                
                // The completion log entry is written only on success.
                if (bExecResult)
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "FetchData", "", iOriginalDataVersion, true, "Data sync completed");
            }
        }

        /// <summary>
        /// Runs one source query and bulk-loads its result into targetTableName, adding the number
        /// of rows the target gained to preWriteDataCount. It uses a buffered path when the source
        /// and destination text encodings may differ, and a direct streaming path otherwise.
        /// </summary>
        private void GetExternalDataAndWriteIntoWorkingDB(clsConnectionCredential srcConnCred, clsConnectionCredential dstConnCred, string execCaseID, string execTaskID, string taskID, string taskName, string taskCategory, string targetTableName, string scriptSQL, clsDBMappingStructureSet dicDBMapping, clsDataAccessOpr objSrcDBOpr, int originalDataVersion, ref int preWriteDataCount)
        {
            // Impersonates the source account unless it is a database account, in which case the
            // destination credential is used instead.
            using (clsSecurityManagerExt secMgrSrcDBReadAccess = new clsSecurityManagerExt(srcConnCred.AccountCategory != enuAccountCategory.DatabaseAccount ? srcConnCred : dstConnCred))
            {
                // Both load paths below run after this call, inside the using block that owns
                // secMgrSrcDBReadAccess.
                secMgrSrcDBReadAccess.BeginImpersonate();
                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, taskID, taskName, "SyncData", scriptSQL, originalDataVersion, true, "Start to sync data...");
                bool bIsCrossSync = false;
                bool bIsOracleCharacterSetNotUTF8 = false;

                // A SQL Server source whose collation CheckSameCollation reports as different from
                // the destination's is sent through the buffered path.
                if (srcConnCred.DataSourceCategory == enuDataSourceCategory.MSSqlServer && !clsDatabaseHelper.CheckSameCollation(dstConnCred, srcConnCred))
                {
                    bIsCrossSync = true;
                }

                // An Oracle source whose character set is not UTF-8 also takes the buffered path.
                if (srcConnCred.DataSourceCategory == enuDataSourceCategory.Oracle)
                {
                    if (!clsDatabaseHelper.CheckOracleCharacterSetIsUTF8(srcConnCred))
                    {
                        // This flag selects which string columns are re-encoded below.
                        bIsOracleCharacterSetNotUTF8 = true;
                        bIsCrossSync = true;
                    }
                }

                if (bIsCrossSync)
                {
                    // Row counts of the target before and after the load; their difference is what
                    // gets added to preWriteDataCount.
                    int dataWorkingCountBeforeSync = 0;
                    int dataWorkingCountAfterSync = 0;
                    using (SqlConnection conn = new SqlConnection(dstConnCred.GetConnectionString()))
                    {
                        conn.Open();

                        // The count query uses the bracketed table name passed in and is run again
                        // after the load.
                        SqlCommand cmdBefore = new SqlCommand(string.Format("select count(*) from {0}", targetTableName), conn);
                        cmdBefore.CommandTimeout = 0;
                        dataWorkingCountBeforeSync = Convert.ToInt32(cmdBefore.ExecuteScalar());

                        // Names of Oracle string columns whose values are passed through
                        // clsEncoding.GetUTF8String while rows are copied.
                        ArrayList alOracleUnNvarchar2Field = new ArrayList();

                        // A schema-only read gets the query's column names and .NET types without
                        // fetching any rows.
                        IDataReader rsdAccessor = objSrcDBOpr.ExecuteReader(scriptSQL, CommandBehavior.SchemaOnly);
                        DataTable dtSchema = rsdAccessor.GetSchemaTable();

                        DataTable dtTemp = new DataTable();
                        ArrayList alSrcFieldNameCollection = new ArrayList();
                        foreach (DataRow rowSchema in dtSchema.Rows)
                        {
                            // Each source column becomes a dtTemp column of the type named in the
                            // schema table's DataType entry, for example System.Int32; names stay
                            // as in the source, so the mappings must use source names.
                            dtTemp.Columns.Add(rowSchema["ColumnName"].ToString(), Type.GetType(rowSchema["DataType"].ToString()));
                            alSrcFieldNameCollection.Add(rowSchema["ColumnName"].ToString());

                            //Use this setting for all oracle charset !=UTF-8 ,because in default we use the "UTF-8" charset for clsMSSqlDataProvider
                            if (bIsOracleCharacterSetNotUTF8 && string.Equals(rowSchema["DataType"].ToString(), "System.String", StringComparison.CurrentCultureIgnoreCase))
                                alOracleUnNvarchar2Field.Add(rowSchema["ColumnName"].ToString());
                        }

                        // The schema reader is disposed before the same operator opens the full
                        // data reader below.
                        rsdAccessor.Dispose();
                        
                        bool bIsCancelCopy = false;
                        long iIncreRowSize=0;
                        // Used as the SqlBulkCopy batch size, the notify interval, and the number
                        // of rows buffered in dtTemp before each write.
                        int iNumberNotify = 200000;
                        // The bulk copy uses the connection that is already open and that ran the
                        // before-count, so the counts and the copy share one session.
                        using (SqlBulkCopy sbc = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, null))
                        {
                            foreach (clsDBMappingStructure item in dicDBMapping.mMappingSet)
                            {
                                sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(item.mSrcFieldName, item.mDstFieldName));
                            }
                            
                            sbc.BatchSize = iNumberNotify;
                            // BulkCopyTimeout is in seconds, so each write is allowed 900000
                            // seconds.
                            sbc.BulkCopyTimeout = 900000;                            
                            sbc.DestinationTableName = targetTableName;
                            sbc.NotifyAfter = iNumberNotify;
                            // Progress handler: adds each event's RowsCopied to a running total
                            // and logs it, then checks the task version again. A failed check sets
                            // Abort so the bulk copy stops, and the exception is rethrown.
                            sbc.SqlRowsCopied += delegate(object sender, SqlRowsCopiedEventArgs e)
                            {
                                iIncreRowSize = iIncreRowSize + e.RowsCopied;

                                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, taskID, taskName, "SyncData", "", originalDataVersion, true, string.Format("{0} records has been syncronized to working table {1}", iIncreRowSize.ToString(), dstConnCred.GetSafeTableName()), (int)iIncreRowSize);
                            
                                try
                                {
                                    _ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, originalDataVersion);
                                }
                                catch (Exception ex)
                                {
                                    e.Abort = true; 
                                    throw ex;
                                }
                            };
                            
                            // The query runs a second time, now returning rows.
                            rsdAccessor = objSrcDBOpr.ExecuteReader(scriptSQL);

                            int iBulkRow = 0;
                            int iLargeRow = 0;
                            
                            while (rsdAccessor.Read()  && ! bIsCancelCopy)
                            {
                                // Each source row is copied column by column into dtTemp; Oracle
                                // string columns are converted, and all other values are copied as
                                // the reader returns them.
                                DataRow dr = dtTemp.NewRow();
                                foreach (string sColName in alSrcFieldNameCollection)
                                {
                                    if (alOracleUnNvarchar2Field.Contains(sColName))
                                        dr[sColName] = clsEncoding.GetUTF8String(rsdAccessor[sColName]);
                                    else
                                        dr[sColName] = rsdAccessor[sColName];                                    
                                }
                                
                                dtTemp.Rows.Add(dr);
                                iBulkRow++;
                                iLargeRow++;

                                // After 200000 buffered rows, the buffer is written and cleared;
                                // for example, 450000 rows are written at 200000 and 400000,
                                // leaving 50000 for the write after the loop.
                                if (iBulkRow >= iNumberNotify)
                                {
                                    dtTemp.AcceptChanges();
                                    sbc.WriteToServer(dtTemp);

                                    iBulkRow = 0;
                                    dtTemp.Rows.Clear();
                                    // Forces a garbage collection after each write of a full
                                    // buffer.
                                    GC.Collect();
                                }
                            }
                            
                            // Writes the last partial batch; with zero source rows, nothing is
                            // written.
                            if (iBulkRow > 0 && !bIsCancelCopy)
                            {
                                dtTemp.AcceptChanges();
                                sbc.WriteToServer(dtTemp);

                                iBulkRow = 0;
                                dtTemp.Rows.Clear();
                                GC.Collect();
                            }
                        }
                        
                        rsdAccessor.Dispose();
                        // The same count command gives the after count on the still-open
                        // connection; for example, 1000 before and 1450 after add 450 to
                        // preWriteDataCount.
                        dataWorkingCountAfterSync = Convert.ToInt32(cmdBefore.ExecuteScalar());
                        cmdBefore.Dispose();

                        preWriteDataCount += (dataWorkingCountAfterSync - dataWorkingCountBeforeSync);
                        // The logged total is the running count across all calls for this task,
                        // not just this query.
                        base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, taskID, taskName, "SyncData", "", originalDataVersion, true, string.Format("Total {0} records has been syncronized to target working table {1}", preWriteDataCount.ToString(), dstConnCred.GetSafeTableName()), preWriteDataCount);
                    }
                }
                else
                {
                    // With no encoding difference, the source reader is streamed straight into
                    // SqlBulkCopy with no intermediate table.
                    IDataReader objSrcDBReader = objSrcDBOpr.ExecuteReader(scriptSQL);
                    this.WriteDataIntoWorkingDB(dstConnCred.GetConnectionString(), targetTableName, dicDBMapping, objSrcDBReader, null, execCaseID, execTaskID, taskID, taskName, taskCategory, originalDataVersion, ref preWriteDataCount);
                    objSrcDBReader.Close();

                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, taskID, taskName, "SyncData", "", originalDataVersion, true, string.Format("Total {0} records has been syncronized to target working table {1}", preWriteDataCount.ToString(), dstConnCred.GetSafeTableName()), preWriteDataCount);
                }           
            }
        }
        
        /// <summary>
        /// Bulk-copies either a reader or a DataTable into tableName on a new connection:
        /// srcDataReader is used when it is not null, and tblRet otherwise. The table's row count
        /// is measured before and after, and the difference is added to preWriteDataCount.
        /// </summary>
        private void WriteDataIntoWorkingDB(string dstDBConnectionString, string tableName, clsDBMappingStructureSet dstDBMapping, IDataReader srcDataReader, DataTable tblRet,string execCaseID, string execTaskID, string taskID, string taskName, string taskCategory, int originalDataVersion, ref int preWriteDataCount)
        {
            int dataWorkingCountBeforeSync = 0;
            int dataWorkingCountAfterSync = 0;
            using (SqlConnection conn = new SqlConnection(dstDBConnectionString))
            {
                conn.Open();

                SqlCommand cmdBefore = new SqlCommand(string.Format("select count(*) from {0}", tableName), conn);
                dataWorkingCountBeforeSync = Convert.ToInt32(cmdBefore.ExecuteScalar());
                
                // Batch size and notify interval, in rows.
                int iMaxRow = 200000;
                using (SqlBulkCopy sbc = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, null))
                {
                    foreach (clsDBMappingStructure rowMap in dstDBMapping.mMappingSet)
                        sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(rowMap.mSrcFieldName, rowMap.mDstFieldName));

                    sbc.BatchSize = iMaxRow;
                    sbc.BulkCopyTimeout = 900000;
                    sbc.DestinationTableName = tableName;
                    sbc.NotifyAfter = iMaxRow;

                    // Logs e.RowsCopied at each notification and checks the task version again; a
                    // failed check sets Abort to stop the copy, and the exception is rethrown.
                    sbc.SqlRowsCopied += delegate(object sender, SqlRowsCopiedEventArgs e)
                        {
                          
                            base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, taskID, taskName, "SyncData", "", originalDataVersion, true, string.Format("{0} records has been syncronized to working table {1}", e.RowsCopied.ToString(), tableName),(int)e.RowsCopied);
                            
                            try
                            {
                                _ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, originalDataVersion);
                            }
                            catch (Exception ex)
                            {
                                e.Abort = true;
                                throw ex;
                            }
                        };

                    if (srcDataReader != null)
                        sbc.WriteToServer(srcDataReader);
                    else
                        sbc.WriteToServer(tblRet);
                }

                // The after count is taken on the same connection once the bulk copy is disposed.
                SqlCommand cmdAfter = new SqlCommand(string.Format("select count(*) from {0}", tableName), conn);
                dataWorkingCountAfterSync = Convert.ToInt32(cmdAfter.ExecuteScalar());
                cmdAfter.Dispose();
            }
            // The count is a difference of table sizes; for example, 200 before and 700 after add
            // 500.
            preWriteDataCount += dataWorkingCountAfterSync - dataWorkingCountBeforeSync;
        }

        /// <summary>
        /// Runs one file-import task. It reads the task's file settings, lists the files in a share
        /// folder under the source credential, parses each CSV or Excel file into a DataTable and
        /// bulk-copies it to the destination table. Like FetchFromDatabase, it catches every error
        /// and ends by setting Completed or Failed with the row count written.
        /// </summary>
        public void FetchDataFromShareFolder(string execCaseID, string execTaskID, string taskCategory)
        {
            bool bExecResult = true;
            string sErrorInfor = string.Empty;
            // Action name used in the log for errors raised by this method's own checks.
            string sFetchFileServiceName = "FetchFile";

            string sTaskID = string.Empty;
            string sTaskName = string.Empty;
            string sSrcDatabaseID = string.Empty;
            string sSrcDatabaseName = string.Empty;
            string sDstDatabaseID = string.Empty;
            string sDstDatabaseName = string.Empty;
            string sDstDataTableID = string.Empty;
            string sDstDataTableSchema = string.Empty;
            string sDstDataTableName = string.Empty;
            string sPreScriptOnDst = string.Empty;
            string sFinScriptOnDst = string.Empty;
            string sTaskStatus = string.Empty;
            int iOriginalDataVersion = 0;

            //FolderTarget Files Infor
            string tmpFolderName = string.Empty;
            string tmpFileName = string.Empty;
            string tmpSheetName = string.Empty;
            string tmpCSVSeparator = string.Empty;
            int tmpAreaRow = 1;
            int tmpAreaColumn = 1;
            // A non-zero value lets an empty folder, or a folder holding only ~$ files, pass
            // without error.
            int tmpAcceptBasicEmptyFolder = 0;
                        
            clsConnectionCredential dstDBConnCred = null;
            clsConnectionCredential srcDBConnCred = null;
            clsDBMappingStructureSet dictDBPreWriteMapping = new clsDBMappingStructureSet();

            List<FileInfo> listFileInfo = new List<FileInfo>();
            int ipreWriteDataCount = 0;
            //----------------------------------

            try
            {
                // A null result, whether from the lookup or from the as cast, fails the task with
                // Invalid ExecTaskID.
                dtEXECTaskListVw objEXECTaskInfor = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider).SearchByID(execTaskID) as dtEXECTaskListVw;
                if (objEXECTaskInfor != null)
                {
                    sTaskID = objEXECTaskInfor.mTaskID;
                    sTaskName = objEXECTaskInfor.mTaskName;
                    sSrcDatabaseID = objEXECTaskInfor.mSrcDatabaseID;
                    sSrcDatabaseName = objEXECTaskInfor.mvSrcDatabaseName;
                    sDstDatabaseID = objEXECTaskInfor.mDstDatabaseID;                    
                    sDstDatabaseName = objEXECTaskInfor.mvDstDatabaseName;                    
                    sDstDataTableID = objEXECTaskInfor.mDstDataTableID;
                    sDstDataTableSchema = objEXECTaskInfor.mvDstDataTableSchema;                    
                    sDstDataTableName = objEXECTaskInfor.mvDstDataTableName;
                    sPreScriptOnDst = objEXECTaskInfor.mPreScriptOnDst;
                    sFinScriptOnDst = objEXECTaskInfor.mFinScriptOnDst;
                    sTaskStatus = objEXECTaskInfor.mTaskStatus;
                    iOriginalDataVersion = objEXECTaskInfor.mTaskDataVersion;

                    // File settings come from dtPKGTaskFile rows filtered by TaskID; only the
                    // first row returned is used.
                    dtBaseOpr daObjectAccessor = new dtBaseOpr(new dtPKGTaskFile(new typLoginUserInfo()), _CurDataProvider);
                    clsQuery curQuery = daObjectAccessor.mCurDataInfo.GetQuerySet();
                    curQuery.mWhereSet.AddItem("TaskID", sTaskID);

                    ArrayList arrFileResult = daObjectAccessor.SearchIntoArrayList(curQuery);
                    if (arrFileResult != null && arrFileResult.Count > 0)
                    {
                        Hashtable row = arrFileResult[0] as Hashtable;
                        tmpFolderName = clsArrayOpr.GetHashTableString(row, "FolderNameTemplate");
                        tmpFileName = clsArrayOpr.GetHashTableString(row, "FileNameTemplate");
                        tmpSheetName = clsArrayOpr.GetHashTableString(row, "SheetName");
                        tmpCSVSeparator = clsArrayOpr.GetHashTableString(row, "CSVSeparator");
                        tmpAreaRow = clsArrayOpr.GetHashTableInt(row, "DataAreaRow");
                        tmpAreaColumn = clsArrayOpr.GetHashTableInt(row, "DataAreaColumn");
                        tmpAcceptBasicEmptyFolder = clsArrayOpr.GetHashTableInt(row, "AcceptEmptyFolder");

                        // The folder, file and sheet name templates and both scripts get the same
                        // custom-parameter substitution as in the database path.
                        _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, tmpFolderName, out tmpFolderName);
                        
                        //Remove space character before folder name
                        if (!string.IsNullOrWhiteSpace(tmpFolderName))
                            tmpFolderName = tmpFolderName.Replace("\n","").Replace("\t","").Replace("\r","").Trim();                         

                        _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, tmpFileName, out tmpFileName);
                        _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, tmpSheetName, out tmpSheetName);
                        _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, sPreScriptOnDst, out sPreScriptOnDst);
                        _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, sFinScriptOnDst, out sFinScriptOnDst);
                    }
                    else
                        throw new clsException(sFetchFileServiceName, "", "Need to configure the target files infor.");
                }
                else
                    throw new clsException(sFetchFileServiceName, "", "Invalid ExecTaskID");

                //Back to fetch file process
                srcDBConnCred = _ObjResProvider.GetConnectionCredForDatabase(sSrcDatabaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                // Each credential is checked right after it is fetched, so the error message says
                // which side is missing.
                if (srcDBConnCred.IsEmpty)
                    throw new clsException(sFetchFileServiceName, "", "Invalid src database connection credential infor.");

                dstDBConnCred = _ObjResProvider.GetConnectionCredForDatabase(sDstDatabaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);   
                if (dstDBConnCred.IsEmpty)
                    throw new clsException(sFetchFileServiceName, "", "Invalid dest database connection credential infor.");

                // The pre-script runs as in the database path, with no command timeout, but no log
                // entry is written after it.
                if (!string.IsNullOrEmpty(sPreScriptOnDst))
                {
                    this._ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, iOriginalDataVersion);
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(dstDBConnCred.GetConnectionString()))
                        {
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sPreScriptOnDst, conn);
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new clsException("TaskPreScript", sPreScriptOnDst, ex);
                    }
                }

                //step 04: Fetch File on folder extract data and Write data into buffer table
                
                using (clsSecurityManagerExt secConnCred = new clsSecurityManagerExt(srcDBConnCred))    
                {
                    // Files are listed under the source credential. The share path comes from the
                    // same credential, and the resolved folder name is appended with Path.Combine,
                    // so a rooted folder name replaces the share path.
                    secConnCred.BeginImpersonate();
                    string sFetchFilePath = srcDBConnCred.GetShareFolderFullPath();
                    sFetchFilePath = Path.Combine(sFetchFilePath, tmpFolderName);
                     
                    FileInfo[] fiSeries = null;
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(sFetchFilePath);
                        // GetFiles lists only the top level of the folder; any access error is
                        // rethrown with the full path.
                        fiSeries = di.GetFiles();
                    }
                    catch (Exception ex)
                    {
                        throw new clsException("FetchShareFolder", sFetchFilePath, ex.Message);
                    }

                    if (fiSeries.Length != 0)
                    {
                        foreach (FileInfo fileInfor in fiSeries)
                        {
                            // Any name that contains ~$ is skipped, such as the lock files Office
                            // writes next to open documents.
                            if (fileInfor.Name.IndexOf("~$") == -1) // avoid exception when temp file ~$ appear
                                listFileInfo.Add(fileInfor);
                        }

                        // An empty folder, or one with only skipped files, fails unless
                        // AcceptEmptyFolder is non-zero; in that case no file loads, but the
                        // target is still cleared below.
                        if (listFileInfo.Count == 0 && tmpAcceptBasicEmptyFolder == 0)
                            throw new clsException(sFetchFileServiceName, "", "No matched files in the source share folder.");
                    }
                    else if (tmpAcceptBasicEmptyFolder == 0)
                        throw new clsException(sFetchFileServiceName, "", "The source share folder is empty.");
                }
                ArrayList arrFieldMapping = _ObjExecProvider.GetSrcAndDstTableFieldsMappingListForSpecificTaskID(sTaskID, sDstDataTableID);
                if (arrFieldMapping == null || arrFieldMapping.Count == 0)
                    throw new clsException("DataMapping", "", "Can't find column mapping information between external DB table and working DB table");
                dictDBPreWriteMapping = _ObjExecProvider.ValidateDBMappingList(arrFieldMapping);
                //Step05: Write data into 

                //Cleanup the old data from working DB before synchronize data;
                if (_ObjExecProvider.CleanExistingDataBeforeSynchronize(dstDBConnCred, execTaskID))
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "CleanTargetTable", string.Empty, iOriginalDataVersion, true, "Target working table has been cleaned.");

                // Files load in the order GetFiles returned them, and the version is checked
                // before each one. A failure in any file stops the whole task after the earlier
                // files have already been written.
                foreach (System.IO.FileInfo curFile in listFileInfo)
                {
                    this._ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, iOriginalDataVersion);
                    try
                    {
                        string sWriteToTableName = string.Empty;
                        // Unlike the database path, a missing schema falls back to dbo, giving
                        // [dbo].[table].
                        sWriteToTableName = string.Format("[{0}].[{1}]", string.IsNullOrWhiteSpace(sDstDataTableSchema) ? "dbo" : sDstDataTableSchema, sDstDataTableName);
                        DataTable data = this.RetrieveDataFromFile(srcDBConnCred, tmpSheetName, tmpAreaColumn, tmpAreaRow, tmpCSVSeparator, curFile, dictDBPreWriteMapping);
                        // A file with no data rows is not bulk-copied, but it is still logged as
                        // fetched.
                        if (data != null && data.Rows.Count > 0)
                        {
                            this.WriteDataIntoWorkingDB(dstDBConnCred.GetConnectionString(), sWriteToTableName, dictDBPreWriteMapping, null, data, execCaseID, execTaskID, sTaskID, sTaskName, taskCategory, iOriginalDataVersion, ref ipreWriteDataCount);
                        }
                        base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "FetchFileContent", curFile.Name, iOriginalDataVersion, enuTaskStatusCategory.Completed.ToString(), "File content fetch completed",data.Rows.Count);
                    }
                    catch (Exception FetchFileError)
                    {
                        // Every error from a file, including a clsException from
                        // RetrieveDataFromFile, is wrapped again with action FetchFileContent and
                        // the file name, so the inner action name and data do not reach the log.
                        throw new clsException("FetchFileContent", curFile.Name, FetchFileError.Message);
                    }                    
                }

                //External script node: do some script after write data into working DB
                if (!string.IsNullOrEmpty(sFinScriptOnDst))
                {
                    this._ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, iOriginalDataVersion);
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(dstDBConnCred.GetConnectionString()))
                        {
                            conn.Open();
                            SqlCommand cmd = new SqlCommand(sFinScriptOnDst, conn);
                            cmd.CommandTimeout = 0;
                            cmd.ExecuteNonQuery();
                            conn.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The outer clsException catch logs this failure under the FinalScript
                        // action.
                        bExecResult = false;
                        throw new clsException("FinalScript", sFinScriptOnDst, ex.Message);
                    }
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "TaskFinalScript", sFinScriptOnDst, iOriginalDataVersion, bExecResult, "Task Final Script executed.");
                }
            }
            catch (clsException cEx)
            {
                // The action name and data of the clsException go into the failure log entry.
                bExecResult = false;
                sErrorInfor = cEx.Message;
                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, cEx.mActionName, cEx.mActionData, iOriginalDataVersion, enuTaskStatusCategory.Failed.ToString(), cEx.Message);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged under the FetchData action.
                bExecResult = false;
                sErrorInfor = ex.Message;
                base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "FetchData", "", iOriginalDataVersion, false, sErrorInfor);
            }
            finally
            {
                // Runs whether or not the try succeeded, and stores the row total counted so far.
                this.Update_ExecTask_Status(execTaskID, bExecResult ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, sErrorInfor, ipreWriteDataCount);
                // Unlike the database path, this completion entry also carries the row total.
                if (bExecResult)
                    base.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID, sTaskID, sTaskName, "FetchData", "", iOriginalDataVersion, true, "Data sync completed", ipreWriteDataCount);
            }
        }

        /// <summary>
        /// Parses one file into a DataTable under the source credential, choosing a parser by file
        /// extension. CSV gives untyped columns named by its first line, while xlsx and xls keep
        /// only mapped header columns, typed from the destination field types. Any other extension
        /// returns an empty table with no columns.
        /// </summary>
        private DataTable RetrieveDataFromFile(clsConnectionCredential srcConnCred, string sheetName, int startCol, int startRow, string csvSeparator, FileInfo fi, clsDBMappingStructureSet dicDBMapping)
        {
            bool bExecResult = true;
            DataTable tmpTable = new DataTable();
            using (clsSecurityManagerExt secConnCred = new clsSecurityManagerExt(srcConnCred))
            {
                secConnCred.BeginImpersonate();
                if (fi.Exists)
                {
                    // The extension without its dot is compared case-insensitively, so Data.CSV
                    // takes the CSV branch.
                    string fileExt = fi.Extension.Replace(".", "");
                    if (fileExt.Equals(enuFileExtension.csv.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        int iLine = 0;
                        List<string> arrFirstLine = new List<string>();
                        List<string> arrDataLine = new List<string>();

                        #region Read csv file

                        using (StreamReader sr = new StreamReader(fi.FullName))
                        {
                            while (!sr.EndOfStream && bExecResult)
                            {
                                // Each line is trimmed, so leading spaces of the first field and
                                // trailing spaces of the last field are lost.
                                string dataLine = sr.ReadLine().Trim();
                                string[] seperator;
                                // With no separator configured, a comma is used; otherwise the
                                // setting is a semicolon-separated list of separators, so "|;\t"
                                // splits on both | and a tab.
                                if (string.IsNullOrWhiteSpace(csvSeparator))
                                    seperator = new string[] { "," };
                                else
                                    seperator = csvSeparator.Split(';');

                                if (iLine == 0)
                                {
                                    // The header is split twice, once dropping empty entries and
                                    // once keeping them; "Id,,Name" gives 2 and 3 items and is
                                    // rejected for its empty column name.
                                    arrFirstLine = dataLine.Split(seperator, StringSplitOptions.RemoveEmptyEntries).ToList();
                                    int iOldLen = arrFirstLine.Count;
                                    if (iOldLen > 0)
                                    {
                                        arrFirstLine = dataLine.Split(seperator, StringSplitOptions.None).ToList();
                                        if (arrFirstLine.Count > iOldLen)
                                            throw new clsException("FetchFileContent", "", "The csv file contains empty string column name in its 1st line");

                                        foreach (string sHeader in arrFirstLine)
                                        {
                                            // CSV columns are added without a type, so every value
                                            // stays a string in this table.
                                            tmpTable.Columns.Add(sHeader);
                                        }
                                        //validate mapping source fields
                                        string fieldsNotfound = this.ValidateDstFiledsInSrcFieldList(arrFirstLine, dicDBMapping);
                                        // Every mapped source field must appear in the header,
                                        // compared case-insensitively.
                                        if (!string.IsNullOrWhiteSpace(fieldsNotfound))
                                            throw new clsException("FetchFileContent", fieldsNotfound, "the data file missed these fileds");
                                    }
                                    else
                                        throw new clsException("FetchFileContent", fi.Name, "The csv file does not contain any column name in its 1st line");
                                }
                                else if (iLine > 0)
                                {
                                    arrDataLine = dataLine.Split(seperator, StringSplitOptions.None).ToList();
                                    if (arrDataLine.Count != arrFirstLine.Count)
                                    {
                                        throw new clsException("FetchFileContent", iLine.ToString(), string.Format("Line {0} contains more columns of data than the 1st line of headers", iLine));
                                    }
                                    DataRow adr = tmpTable.NewRow();
                                    for (int column = 0; column < arrDataLine.Count; column++)
                                    {
                                        adr[column] = arrDataLine[column];
                                    }
                                    tmpTable.Rows.Add(adr);
                                }
                                iLine = iLine + 1;
                            }
                        }

                        #endregion
                    }

                    else if (fileExt.Equals(enuFileExtension.xlsx.ToString(), StringComparison.CurrentCultureIgnoreCase) || fileExt.Equals(enuFileExtension.xls.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Opens the workbook with ExcelPackage; the using block closes it once the
                        // rows are read.
                        using (ExcelPackage excelPackage = new ExcelPackage(fi))
                        {
                            ExcelWorksheet workSheet = null; 
                            // Newlines are stripped from a configured sheet name before lookup;
                            // without a sheet name, the sheet at index 0 is used.
                            if (!string.IsNullOrEmpty(sheetName))
                            {
                                sheetName = sheetName.Replace(Environment.NewLine, string.Empty);

                                workSheet = excelPackage.Workbook.Worksheets[sheetName];   
                            }                              
                            else
                                workSheet = excelPackage.Workbook.Worksheets[0];

                            sheetName = workSheet.Name;

                            if (workSheet.Dimension != null)
                            {
                                int startColumn = workSheet.Dimension.Start.Column;
                                int totalColumn = workSheet.Dimension.End.Column;

                                int startRowIndex = workSheet.Dimension.Start.Row;
                                int totalRow = workSheet.Dimension.End.Row;

                                List<string> tempSrcFieldName = new List<string>();

                                // A positive configured start column or row replaces the start of
                                // the sheet's used range, and zero keeps it; for example, a used
                                // range starting at B2 with row setting 4 and column setting 0
                                // reads headers from row 4, starting at column B.
                                if (startCol > 0 && startCol != startColumn)
                                    startColumn = startCol;
                                if (startRow > 0 && startRow != startRowIndex)
                                    startRowIndex = startRow;
                                // startRowIndex refer to the header row, start from
                                //put source data to final datatable  
                                Dictionary<int, int> dicFormerAndLatterColPosition = new Dictionary<int, int>();
                                // Maps each sheet column number to the mapping's source field
                                // name, which is used to look up that field's type and format for
                                // each cell.
                                Hashtable hsSrcPosition = new Hashtable();
                                // Next DataTable column index. dicFormerAndLatterColPosition maps
                                // each sheet column to this index, so headers Id, blank, Name and
                                // Extra in columns 2 to 5, with Extra unmapped, give 2→0 and 4→1.
                                int iNewColumnCount = 0;
                                for (int col = startColumn; col <= totalColumn; col++)
                                {
                                    // Header cells are read by their displayed Text and trimmed;
                                    // blank headers and headers with no mapping are skipped.
                                    string colHeader = workSheet.Cells[startRowIndex, col].Text.Trim();
                                    if (!string.IsNullOrWhiteSpace(colHeader))
                                    {
                                        clsDBMappingStructure srcFieldMapping = dicDBMapping.GetSrcField(colHeader);
                                        if (srcFieldMapping != null)
                                        {
                                            // The column type comes from the destination field
                                            // type through SQLDBTypeConvertToNet; a header
                                            // repeated in two sheet columns makes the second
                                            // Columns.Add fail with a duplicate name.
                                            tmpTable.Columns.Add(colHeader, clsDataTypeConvert.SQLDBTypeConvertToNet(srcFieldMapping.mDstDBFieldType));
                                            tempSrcFieldName.Add(colHeader);

                                            dicFormerAndLatterColPosition.Add(col, iNewColumnCount);
                                            iNewColumnCount = iNewColumnCount + 1;

                                            hsSrcPosition.Add(col, srcFieldMapping.mSrcFieldName);
                                        }
                                    }
                                }

                                // A header row with no mapped column is an error that names the
                                // sheet and row.
                                if (tmpTable.Columns.Count <= 0)
                                    throw new clsException("FetchFileContent", sheetName, string.Format("The excel file does not contain any column name on Sheet:{0} in its row {1}", sheetName, startRowIndex));

                                // Only matched headers are passed in, so any mapping field absent
                                // from the header row is reported here by name.
                                string fieldsNotfound = this.ValidateDstFiledsInSrcFieldList(tempSrcFieldName, dicDBMapping);
                                if (!string.IsNullOrWhiteSpace(fieldsNotfound))
                                    throw new clsException("FetchFileContent", fieldsNotfound, "Part of source columns doesn't be found in file:" + fieldsNotfound);

                                // Every row after the header, down to the end of the used range,
                                // becomes a DataTable row, including rows whose mapped cells are
                                // all blank.
                                for (int row = startRowIndex + 1; row <= totalRow; row++)
                                {
                                    DataRow targetRow = tmpTable.NewRow();
                                    for (int col = startColumn; col <= totalColumn; col++)
                                    {
                                        if (dicFormerAndLatterColPosition.ContainsKey(col))
                                        {
                                            // Cell Text is the displayed string, so number and
                                            // date formatting in the sheet affects what
                                            // ConvertByDbType receives, together with the
                                            // mapping's mSrcDataFormat.
                                            string sValue = workSheet.Cells[row, col].Text;

                                            clsDBMappingStructure srcFieldMapping = dicDBMapping.GetSrcField(hsSrcPosition[col].ToString());
                                          
                                            try
                                            {
                                                targetRow[dicFormerAndLatterColPosition[col]] = clsDataTypeConvert.ConvertByDbType(sValue, srcFieldMapping.mDstDBFieldType, srcFieldMapping.mSrcDataFormat);
                                            }
                                            catch (Exception ex)
                                            {
                                                // A conversion failure reports the sheet row number,
                                                // source field, target type and raw value.
                                                throw new clsException("ConvertData", string.Format("Row:{0}-Col:{1},DataType:{2},Value:{3}", row, srcFieldMapping.mSrcFieldName, srcFieldMapping.mDstDBFieldType, sValue), ex.Message);
                                            }
                                        }
                                    }
                                    tmpTable.Rows.Add(targetRow);
                                }
                            }
                            else
                                throw new clsException("RetriveFileConent", fi.Name, "The execl file doesn't contain any data in its first sheet.");
                        }
                    }
                }
                else
                    throw new clsException("FetchFileContent", fi.Name, "The file has been removed or can't access.");
            }
            return tmpTable;
        }

        /// <summary>
        /// Returns the bracketed names of mapping source fields missing from srcFields, compared
        /// case-insensitively with the current culture. For mappings A, B and C with srcFields a
        /// and c, the result is [B]; an empty string means every field was found.
        /// </summary>
        private string ValidateDstFiledsInSrcFieldList(List<string> srcFields, clsDBMappingStructureSet dstDBMapping)
        {
            string sNotFountFields = string.Empty;
            foreach (clsDBMappingStructure row in dstDBMapping.mMappingSet)
            {
                if (!srcFields.Contains(row.mSrcFieldName, System.StringComparer.CurrentCultureIgnoreCase))
                    sNotFountFields = sNotFountFields + string.Format("[{0}]", row.mSrcFieldName);
            }
            return sNotFountFields;
        }
    }
}
