/*
 * Runs the database work of a data-flow execution case: it creates a destination table, a working
 * database, linked servers and SQL objects, grants access, runs scripts and refreshes customized
 * parameters from a source query. Each public method takes a case ID and a task ID and reads the
 * task's settings through dtBaseOpr queries on _CurDataProvider. It gets a credential from
 * _ObjResProvider and builds the access object that matches the credential's data source category.
 * Every error becomes an exception that the method's own catch blocks log, and a finally block
 * writes the task's Completed or Failed status. Linked-server tasks store their per-case names in
 * the task list, and the script tasks read those names back, so the linked-server tasks must run
 * first.
 */
namespace PrilaNor.BISuit.Utilities.Database
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using PrilaNor.BISuit.BizLogic.BizData;
    using PrilaNor.BISuit.BizLogic.DatabaseHelper;
    using PrilaNor.BISuit.BizLogic.ServiceManagement;
    using PrilaNor.BISuit.DataAccess;
    using PrilaNor.BISuit.Framework;

    /// <summary>
    /// The expert of data to database operator
    /// </summary>
    public class clsDatabaseProvider : clsServiceBasicDataOpr
    {
        /// <summary>
        /// A text representing linkserver name mark
        /// </summary>
        private const string CONST_DBLinkedServer_Mark = "ɯ";

        /// <summary>
        /// Create empty table in configurated database
        /// </summary>
        /// <param name="execCaseID">The current ExecCaseID</param>
        /// <param name="execTaskID">The current ExecTaskID</param>
        public void CreateTableStructure(string execCaseID, string execTaskID)
        {
            // isSucess starts true and only the two catch blocks clear it. A run that reaches the
            // end of the try without throwing therefore counts as success, even when no table was
            // made, for example when the task ID or the database ID is blank.
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            // These are declared outside the try because the catch and finally blocks pass them to
            // the log. A value that is still empty when an exception is thrown is logged as empty.
            String strDstDatabaseID = string.Empty;
            String strDataTableID = string.Empty;
            String strDataTableName = string.Empty;
            String strDataTableSchema = string.Empty;
            String strCreationScript = string.Empty;
            String strFailedFields = string.Empty;

            try
            {
                // Looks up the execution task in the task list view to learn which configured data
                // table (the task's TaskID) and which destination database it targets. Only the
                // first returned row is read.
                dtBaseOpr dobTaskList = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider);
                clsQuery theQuery = dobTaskList.mCurDataInfo.GetQuerySet();
                theQuery.mSelectSet.AddSelItem(dtEXECTaskListVw.CONST_DstDatabaseID);
                theQuery.mSelectSet.AddSelItem(dtEXECTaskListVw.CONST_TaskID);

                theQuery.mWhereSet.AddItem(dtEXECTaskListVw.CONST_ExecTaskID, execTaskID);

                ArrayList objRetList = dobTaskList.SearchIntoArrayList(theQuery);

                // No row means the ExecTaskID matches nothing. The else branch turns that into a
                // clsException, so the failure is logged with the task ID as action data.
                if (objRetList != null && objRetList.Count > 0)
                {
                    Hashtable htData = objRetList[0] as Hashtable;

                    strDataTableID = clsArrayOpr.GetHashTableString(htData, dtEXECTaskListVw.CONST_TaskID);
                    strDstDatabaseID = clsArrayOpr.GetHashTableString(htData, dtEXECTaskListVw.CONST_DstDatabaseID);
                    // Both IDs must be present. If either is blank, the whole creation is skipped
                    // and the task still ends as Completed with a success log.
                    if (!string.IsNullOrWhiteSpace(strDataTableID) && !string.IsNullOrWhiteSpace(strDstDatabaseID))
                    {
                        // Loads the table definition by ID to get its name and schema, which the
                        // engine-specific table builders below are constructed with.
                        dtCOMMDataTable objTable = new dtBaseOpr(new dtCOMMDataTable(new typLoginUserInfo()), _CurDataProvider).SearchByID(strDataTableID) as dtCOMMDataTable;

                        strDataTableName = objTable.mDataTableName;
                        strDataTableSchema = objTable.mDataTableSchema;

                        // The aliases give the field rows the column names of an ADO.NET schema
                        // table (ColumnName, ColumnSize, DataTypeName, AllowDBNull and so on), and
                        // that DataTable is what goes to AddFieldList. Only fields with IsDeleted
                        // 0 and IsEnabled 1 are read. They are sorted by ordinal and then by name,
                        // so fields that share an ordinal still come out in a fixed order.
                        dtBaseOpr dobFields = new dtBaseOpr(new dtCOMMDataTableField(new typLoginUserInfo()), _CurDataProvider);
                        theQuery = dobFields.mCurDataInfo.GetQuerySet();
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldName, "ColumnName");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldLength, "ColumnSize");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldDBType, "DataTypeName");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldPrecision, "NumericPrecision");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldScale, "NumericScale");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsIndex);
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsComputedField);
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_DefaultValue, "ColumnDefaultValue");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_FieldOrdinal, "ColumnOrdinal");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsPrimaryKey);
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsNullable, "AllowDBNull");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsIncrease, "IsAutoIncrement");
                        theQuery.mSelectSet.AddSelItem(dtCOMMDataTableField.CONST_IsLong, "IsLong");
                        theQuery.mWhereSet.AddItem(dtCOMMDataTableField.CONST_DataTableID, strDataTableID);
                        theQuery.mWhereSet.AddItem(dtCOMMDataTableField.CONST_IsDeleted, 0);
                        theQuery.mWhereSet.AddItem(dtCOMMDataTableField.CONST_IsEnabled, 1);
                        theQuery.mOrderBySet.AddOrderBy(dtCOMMDataTableField.CONST_FieldOrdinal);
                        theQuery.mOrderBySet.AddOrderBy(dtCOMMDataTableField.CONST_FieldName);

                        DataTable objFieldsList = dobFields.SearchIntoDataTable(theQuery);

                        // The table is created with the read-only database account credential of the
                        // destination database.
                        clsConnectionCredential newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strDstDatabaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly);
                        // Each supported engine gets its own access object and table builder, and
                        // every builder is used the same way: add the field list, keep the text
                        // naming the fields that could not be added, then generate the CREATE
                        // script. An unsupported category throws a plain Exception, which the
                        // general handler logs under the CreateTable action.
                        clsDataAccessOpr theDataAccess = null;
                        switch (newConnCred.DataSourceCategory)
                        {
                            case enuDataSourceCategory.MSSqlServer:
                                theDataAccess = new clsMSSqlAccessOpr(newConnCred.GetConnectionString());
                                clsDataTableBasic TableMsSQL = new clsDataTableMsSQL(strDataTableSchema, strDataTableName);
                                strFailedFields = TableMsSQL.AddFieldList(objFieldsList, false);
                                strCreationScript = TableMsSQL.GenerateCreationScript();
                                break;
                            case enuDataSourceCategory.MySQL:
                                theDataAccess = new clsMySQLAccessOpr(newConnCred.GetConnectionString());
                                clsDataTableBasic TableMySQL = new clsDataTableMySQL(strDataTableSchema, strDataTableName);
                                strFailedFields = TableMySQL.AddFieldList(objFieldsList, false);
                                strCreationScript = TableMySQL.GenerateCreationScript();
                                break;
                            case enuDataSourceCategory.Oracle:
                                theDataAccess = new clsOracleODPAccessOpr(newConnCred.GetConnectionString());
                                clsDataTableBasic TableOracle = new clsDataTableOracle(strDataTableSchema, strDataTableName);
                                strFailedFields = TableOracle.AddFieldList(objFieldsList, false);
                                strCreationScript = TableOracle.GenerateCreationScript();
                                break;
                            case enuDataSourceCategory.PostgreSQL:
                                theDataAccess = new clsPostgreSQLAccessOpr(newConnCred.GetConnectionString());
                                clsDataTableBasic TablePostgreSQL = new clsDataTablePostergreSQL(strDataTableSchema, strDataTableName);
                                strFailedFields = TablePostgreSQL.AddFieldList(objFieldsList, false);
                                strCreationScript = TablePostgreSQL.GenerateCreationScript();
                                break;
                            default:
                                throw new Exception("Unsupported data source");
                        }

                        // A field that can't be read (a missing name or an unknown type) fails the
                        // task before the table is made without it.
                        if (!string.IsNullOrEmpty(strFailedFields))
                        {
                            throw new clsException("CreateTable", strDataTableName, strFailedFields.Trim());
                        }

                        // An empty script is not run and does not count as a failure. The table is
                        // created only after the failed-field check above has passed.
                        if (!string.IsNullOrWhiteSpace(strCreationScript))
                        {
                            theDataAccess.ExecuteNonQuery(strCreationScript);
                        }
                    }
                }
                else
                {
                    // Reached when the task view returned no row for the ExecTaskID.
                    throw new clsException("CreateTable", execTaskID, "Invlaid ExecTaskID");
                }
            }
            catch (clsException ex)
            {
                // A clsException carries its own action name and action data, so the log uses
                // those values with a Failed status string instead of the fixed CreateTable
                // values.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateTable.ToString(), execCaseID, execTaskID,
                                strDataTableID, strDataTableName, ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a database error from ExecuteNonQuery or the
                // unsupported-source exception, is logged with the fixed action name and the table
                // name as action data.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateTable.ToString(), execCaseID, execTaskID,
                                strDataTableID, strDataTableName, "CreateTable", strDataTableName, -1, false, strReturnNote);
            }
            finally
            {
                // Runs on every path, so the task's status is written exactly once whether the
                // work succeeded or failed. On failure the caught exception's message becomes the
                // status note; on success the note stays empty.
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                // The success log is written after the status update, and only when neither catch
                // block ran.
                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateTable.ToString(), execCaseID, execTaskID, strDataTableID, strDataTableName,
                        "CreateTable", strDataTableName, -1, true, "Created Table:" + strDataTableName);
                }
            }
        }

        /// <summary>
        /// Create new working db instance
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        public void CreateDBInstance(string execCaseID, string execTaskID)
        {
            // As in the other task methods, only the catch blocks clear isSucess. The finally
            // block turns it into the task's status and decides whether the success log is
            // written.
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            // One action label is shared by every log call and every exception in this method.
            string strActionName = "CreateWorkingDB";
            string strDBInstanceID = string.Empty;
            string strActionData = string.Empty;

            string strCreateScript = string.Empty;

            try
            {
                // A progress record is logged before any work, with 0 where the later calls pass
                // -1, so a start entry exists even if the lookups below fail.
                this.Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateWorkingDB.ToString(), execCaseID, execTaskID, string.Empty, string.Empty,
                    strActionName, strActionData, 0, true, "Creating new working db...");

                // Reads the case's package number from the execution view. Only the first row is
                // used, and no row at all means the ExecCaseID is invalid.
                dtBaseOpr dobPackageNo = new dtBaseOpr(new dtEXECExecutionVw(new typLoginUserInfo()), _CurDataProvider);
                clsQuery theQuery = dobPackageNo.mCurDataInfo.GetQuerySet();
                theQuery.mSelectSet.AddSelItem(dtEXECExecutionVw.CONST_PackageNo);
                theQuery.mWhereSet.AddItem(dtEXECExecutionVw.CONST_ExecCaseID, execCaseID);

                ArrayList objRetList = dobPackageNo.SearchIntoArrayList(theQuery);
                if (objRetList != null && objRetList.Count > 0)
                {
                    Hashtable htData = objRetList[0] as Hashtable;
                    string strPackageNo = clsArrayOpr.GetHashTableString(htData, dtEXECExecutionVw.CONST_PackageNo);

                    //  Apply a new working database
                    clsConnectionCredential newConnCred = _ObjResProvider.ApplyNewWorkingDB(execCaseID);
                    // ApplyNewWorkingDB runs first because the credential it returns is what the
                    // helper works with, together with the case ID and the package number. The
                    // helper returns the new instance's ID and fills the two out values.
                    strDBInstanceID = new clsDatabaseHelper(_CurDataProvider).CreateNewDBInstance(execCaseID, strPackageNo, newConnCred, out strActionData, out strCreateScript);

                    // An empty instance ID counts as failure. The helper's creation script is not
                    // used here, but its action data is logged by the general handler.
                    if (!string.IsNullOrEmpty(strDBInstanceID))
                    {
                        // The stored procedure links the new working DB ID to the case. It runs
                        // only after a non-empty ID came back, so the case is never linked to an
                        // empty ID.
                        procEXECInitiateWorkingDBForCase theProc = new procEXECInitiateWorkingDBForCase(_CurDataProvider);
                        theProc.mExecCaseID = execCaseID;
                        theProc.mWorkingDBID = strDBInstanceID;
                        theProc.ProcExecute();
                    }
                    else
                    {
                        throw new clsException(strActionName, string.Empty, "The new working DB ID is empty.");
                    }
                }
                else
                {
                    throw new clsException(strActionName, execCaseID, "Invalid ExecCaseID");
                }
            }
            catch (clsException ex)
            {
                // The item ID and name in this log are empty because this task has no data table
                // or script record; the exception's action name and data identify the step
                // instead.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateWorkingDB.ToString(), execCaseID, execTaskID, string.Empty, string.Empty,
                                ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                // strActionData holds whatever the helper wrote before the error. If the error
                // happened before the helper ran, it is still empty.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateWorkingDB.ToString(), execCaseID, execTaskID, string.Empty, string.Empty,
                                strActionName, strActionData, -1, false, strReturnNote);
            }
            finally
            {
                // The status note is the exception message on failure and empty on success, the
                // same as in the other task methods.
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateWorkingDB.ToString(), execCaseID, execTaskID, string.Empty, string.Empty,
                        strActionName, strActionData, -1, true, "Working DB Created");
                }
            }
        }

        /// <summary>
        /// Create linked Server in the working DB server
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        public void CreateDBLinkedServer(string execCaseID, string execTaskID)
        {
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            // The case ID with its hyphens removed and in upper case becomes the suffix of the
            // linked server name, so each case gets its own name. For example, a case ID of
            // 1a2b-3c4d gives 1A2B3C4D. This runs before the try, so a null execCaseID throws out
            // of the method before any status is written.
            String strDBGUID = execCaseID.Replace("-", "").ToUpper();
            String strLinkedServerName = string.Empty;
            String strWorkingDBID = string.Empty;
            String strLinkedServerID = string.Empty;
            String strTaskName = string.Empty;

            try
            {
                // The second output of this lookup is the linked server ID for this task type, and
                // the third is the task name used in the logs.
                strWorkingDBID = _ObjExecProvider.GetExecTaskWorkingDBID(execTaskID, out strLinkedServerID, out strTaskName);
                // Both the working DB ID and the linked server ID are required. If either is
                // missing, the task fails with the linked server ID as action data.
                if (!string.IsNullOrEmpty(strWorkingDBID) && !string.IsNullOrEmpty(strLinkedServerID))
                {
                    //  Check db connection
                    clsConnectionCredential newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strWorkingDBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                    // An empty working-DB credential stops the task before the linked server
                    // record is read.
                    if (!newConnCred.IsEmpty)
                    {
                        dtBaseOpr objLinkedService = new dtBaseOpr(new dtPKGLinkedServerVw(new typLoginUserInfo()), _CurDataProvider);
                        // Reads the linked server definition by ID. The view supplies the base
                        // name, the source data source name and database, the data source category
                        // and the OLE DB provider.
                        dtPKGLinkedServerVw objLinkedServerVw = objLinkedService.SearchByID(strLinkedServerID) as dtPKGLinkedServerVw;
                        if (objLinkedServerVw != null)
                        {
                            // Because the name is assigned here, a later exception in the general
                            // handler is logged with this base name, while the success log shows
                            // the final, suffixed name.
                            strLinkedServerName = objLinkedServerVw.mDBLinkedServerName;
                            string strDataSourceCategory = objLinkedServerVw.mvDataSourceCategory;
                            string strSrcDS = objLinkedServerVw.mvDSName;
                            string strCatalog = objLinkedServerVw.mvDatabaseName;
                            // The linked server logs in to the source with the working-DB database
                            // account, not with an account stored on the linked server record.
                            string strUserID = newConnCred.AccountName;
                            string strPassword = newConnCred.AccountPwd;
                            string strOLEDBProvider = objLinkedServerVw.mvOLEDBProvider;

                            //  Gen linked server Name by mark new name
                            strLinkedServerName = strLinkedServerName.Replace(CONST_DBLinkedServer_Mark, "");
                            strLinkedServerName = strLinkedServerName + "_" + strDBGUID;

                            // The helper works on the working DB server reached through
                            // newConnCred. It is given the new name, the provider, the source data
                            // source, the catalog, the source category and the login pair taken
                            // from the working-DB credential.
                            clsDatabaseHelper dbHelper = new clsDatabaseHelper(_CurDataProvider);
                            string strCreateScript;
                            // The creation script from the helper is not used here. Only an
                            // exception from the helper stops the name from being recorded below.
                            dbHelper.CreateLinkedService(newConnCred, strLinkedServerName, strOLEDBProvider, strSrcDS, strCatalog, strDataSourceCategory, strUserID, strPassword, out strCreateScript);

                            // The final name is saved in this task's return data.
                            // GetLinkedServerNameList later reads it back for the script tasks of
                            // the same case, keyed by this task's name, so this write must succeed
                            // for those scripts to be rewritten.
                            RecordLinkedServerNameInExecTaskList(execTaskID, strLinkedServerName);
                        }
                        else
                        {
                            throw new clsException("CreateLinkServer", strLinkedServerID, "The task's LinkedServer Infor is invalid");
                        }
                    }
                    else
                    {
                        throw new clsException("CreateLinkedServer", string.Empty, "Can't get the working DB connection Cred Info.");
                    }
                }
                else
                {
                    throw new clsException("CreateLinkedServer", strLinkedServerID, "The related linkedServer infor is empty.");
                }
            }
            catch (clsException ex)
            {
                // The logged item is the linked server ID with the task name, so failures can be
                // traced to the linked server record.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateDBLinkServer.ToString(), execCaseID, execTaskID, strLinkedServerID, strTaskName,
                                ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                // For an unexpected exception, the action data is whatever strLinkedServerName
                // held at that point: empty, the base name, or the suffixed name.
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateDBLinkServer.ToString(), execCaseID, execTaskID, strLinkedServerID, strTaskName,
                        "CreateLinkedServer", strLinkedServerName, -1, false, strReturnNote);
            }
            finally
            {
                // The status update runs after either catch block or after the try completes.
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateDBLinkServer.ToString(), execCaseID, execTaskID, strLinkedServerID, strTaskName,
                        "CreateLinkedServer", strLinkedServerName, -1, true, "Created LinkServer:" + strLinkedServerName);
                }
            }
        }

        /// <summary>
        /// Create Database Script
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        public void CreateDBScript(string execCaseID, string execTaskID)
        {
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            String strWorkingDBID = string.Empty;
            String strScriptID = string.Empty;
            String strScriptName = string.Empty;
            String strScriptCategory = string.Empty;
            String strScriptContent = string.Empty;
            String strTaskName = string.Empty;
            String strComputedScript = string.Empty;

            try
            {
                // Here the second output is the ID of the DB script record that this task runs.
                // Both it and the working DB ID must be present.
                strWorkingDBID = _ObjExecProvider.GetExecTaskWorkingDBID(execTaskID, out strScriptID, out strTaskName);
                if (!string.IsNullOrEmpty(strWorkingDBID) && !string.IsNullOrEmpty(strScriptID))
                {
                    //  Check db connection
                    clsConnectionCredential newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strWorkingDBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                    // An empty working-DB credential fails the task before the script record is
                    // read.
                    if (!newConnCred.IsEmpty)
                    {
                        dtBaseOpr objScript = new dtBaseOpr(new dtPKGDBScript(new typLoginUserInfo()), _CurDataProvider);
                        // Loads the script record. Its name and category drive the drop statement,
                        // and its content is the text that creates the object.
                        dtPKGDBScript objScriptVw = objScript.SearchByID(strScriptID) as dtPKGDBScript;
                        if (objScriptVw != null)
                        {
                            strScriptName = objScriptVw.mScriptName;
                            strScriptCategory = objScriptVw.mScriptCategory;
                            strScriptContent = objScriptVw.mScriptContent;

                            // Empty content fails the task; the action data logged is that empty
                            // content.
                            if (!string.IsNullOrEmpty(strScriptContent))
                            {
                                // Every linked server task name of the case is replaced in the
                                // script by the per-case name that its task recorded. For example,
                                // if a task named LS_Sales recorded LS_Sales_1A2B3C4D, the text
                                // LS_Sales.db.dbo.t becomes LS_Sales_1A2B3C4D.db.dbo.t.
                                // String.Replace works on plain text and is case-sensitive across
                                // the whole script, so the task name is replaced wherever it
                                // appears. Pairs with an empty name or an empty value are skipped.
                                Dictionary<string, string> dicLinks = GetLinkedServerNameList(execCaseID);
                                foreach (string strKey in dicLinks.Keys)
                                {
                                    string strValue = dicLinks[strKey];
                                    if (!string.IsNullOrEmpty(strKey) && !string.IsNullOrEmpty(strValue))
                                    {
                                        strScriptContent = strScriptContent.Replace(strKey, strValue);
                                    }
                                }

                                // The case's customized parameters are substituted next, into the
                                // text that already holds the rewritten linked server names. A
                                // false result fails the task with the parser's error message.
                                if (!_ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, strScriptContent, out strComputedScript, out string strError))
                                {
                                    throw new clsException("CreateDBScript", string.Empty, strError);
                                }

                                // Only SQL Server and MySQL working databases are accepted here.
                                // Any other category fails with that category as the action data.
                                clsDataAccessOpr theDataAccess = null;
                                switch (newConnCred.DataSourceCategory)
                                {
                                    case enuDataSourceCategory.MSSqlServer:
                                        theDataAccess = new clsMSSqlAccessOpr(newConnCred.GetConnectionString());
                                        break;

                                    case enuDataSourceCategory.MySQL:
                                        theDataAccess = new clsMySQLAccessOpr(newConnCred.GetConnectionString());
                                        break;

                                    default:
                                        throw new clsException("CreateDBScript", newConnCred.DataSourceCategory.ToString(), "Not supported working DB category");
                                }

                                // The work runs inside an impersonation scope created from the
                                // working-DB credential. The using block disposes the manager
                                // after the inner try, catch and finally have finished.
                                using (clsSecurityManagerExt theSecMngr = new clsSecurityManagerExt(newConnCred))
                                {
                                    theSecMngr.BeginImpersonate();
                                    try
                                    {
                                        // The drop statement and the create text are sent as one
                                        // array inside one transaction, drop first, so an existing
                                        // object of that name is removed before it is created
                                        // again. When the name or the category is empty, the drop
                                        // text is an empty string.
                                        string strDropScript = GetObjectDropScript(strScriptName, strScriptCategory);

                                        theDataAccess.TransactionBegin();
                                        theDataAccess.ExecuteNonQuery(new string[] { strDropScript, strComputedScript });
                                        theDataAccess.TransactionCommit();
                                    }
                                    catch (Exception ex)
                                    {
                                        // The transaction is rolled back before the error is
                                        // wrapped in a clsException with the script name as action
                                        // data. The outer clsException handler then logs it.
                                        theDataAccess.TransactionRollBack();

                                        throw new clsException("CreateDBScript", strScriptName, ex);
                                    }
                                    finally
                                    {
                                        // The access object is disposed whether the transaction
                                        // committed or rolled back.
                                        theDataAccess.Dispose();
                                    }
                                }
                            }
                            else
                            {
                                throw new clsException("CreateDBScript", strScriptContent, "The script content is empty");
                            }
                        }
                        else
                        {
                            throw new clsException("CreateDBScript", strScriptID, "Invalid related DBScript IT");
                        }
                    }
                    else
                    {
                        throw new clsException("CreateDBScript", string.Empty, "Can't get the working DB connection Cred Info.");
                    }
                }
                else
                {
                    throw new clsException("CreateDBScript", strScriptID, "The related scriptID is empty");
                }
            }
            catch (clsException ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                                ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                // strComputedScript is logged here. A failure after parameter substitution
                // therefore records the text that was about to run; before substitution the value
                // is empty.
                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                                "CreateSQLScript", strComputedScript, -1, false, strReturnNote);
            }
            finally
            {
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                        "CreateSQLScript", string.Empty, -1, true, "SQL Script Created");
                }
            }
        }

        /// <summary>
        /// Create pre SQL script
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        public void CreatePreSQLScript(string execCaseID, string execTaskID)
        {
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            String strWorkingDBID = string.Empty;
            String strScriptID = string.Empty;
            String strScriptName = string.Empty;
            String strScriptCategory = string.Empty;
            String strScriptContent = string.Empty;
            String strTaskName = string.Empty;

            String strComputedScript = string.Empty;
            String strOrgDBName = string.Empty;

            try
            {
                //  Get ExecTask Related WorkingDBID
                strWorkingDBID = _ObjExecProvider.GetExecTaskWorkingDBID(execTaskID, out strScriptID, out strTaskName);
                // The second output here is the ID of a platform pre-script record rather than of
                // a DB script record.
                if (!string.IsNullOrEmpty(strWorkingDBID) && !string.IsNullOrEmpty(strScriptID))
                {
                    clsConnectionCredential newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strWorkingDBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);
                    if (!newConnCred.IsEmpty)
                    {
                        dtBaseOpr dobPLTPreScript = new dtBaseOpr(new dtPLTPlatformConfigurePreScript(new typLoginUserInfo()), _CurDataProvider);
                        // Besides its title, content and category, the pre-script record carries a
                        // database name that can change which database the script runs in.
                        dtPLTPlatformConfigurePreScript objPlatformVw = dobPLTPreScript.SearchByID(strScriptID) as dtPLTPlatformConfigurePreScript;
                        if (objPlatformVw != null)
                        {
                            strOrgDBName = objPlatformVw.mDBName;
                            strScriptName = objPlatformVw.mTitle;
                            strScriptContent = objPlatformVw.mScriptContent;
                            strScriptCategory = objPlatformVw.mScriptCategory;

                            if (!string.IsNullOrEmpty(strScriptContent))
                            {
                                // Applies the same linked server name rewrite as CreateDBScript,
                                // using the names recorded by this case's linked server tasks.
                                Dictionary<string, string> dicLinks = GetLinkedServerNameList(execCaseID);
                                foreach (string strKey in dicLinks.Keys)
                                {
                                    string strValue = dicLinks[strKey];
                                    if (!string.IsNullOrEmpty(strKey) && !string.IsNullOrEmpty(strValue))
                                    {
                                        strScriptContent = strScriptContent.Replace(strKey, strValue);
                                    }
                                }

                                // Parameter substitution happens after the name rewrite. A false
                                // result stops the task before any connection is made.
                                if (!_ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, strScriptContent, out strComputedScript, out string strError))
                                {
                                    throw new clsException("CreatePreSQLScript", string.Empty, strError);
                                }

                                // Initiate Cred Info
                                if (!string.IsNullOrEmpty(strOrgDBName))
                                {
                                    // This must be set before GetConnectionString below, so that
                                    // the connection opens the pre-script's database with the
                                    // working-DB account. When DBName is empty, the credential
                                    // keeps its own database.
                                    newConnCred.DatabaseName = strOrgDBName;
                                }

                                clsDataAccessOpr theDataAccess = null;
                                // The accepted categories match CreateDBScript, SQL Server and
                                // MySQL, and the check uses the credential after its database name
                                // may have changed.
                                switch (newConnCred.DataSourceCategory)
                                {
                                    case enuDataSourceCategory.MSSqlServer:
                                        theDataAccess = new clsMSSqlAccessOpr(newConnCred.GetConnectionString());
                                        break;

                                    case enuDataSourceCategory.MySQL:
                                        theDataAccess = new clsMySQLAccessOpr(newConnCred.GetConnectionString());
                                        break;

                                    default:
                                        throw new clsException("CreatePreSQLScript", newConnCred.DataSourceCategory.ToString(), "Not supported working DB category");
                                }

                                using (clsSecurityManagerExt theSecMngr = new clsSecurityManagerExt(newConnCred))
                                {
                                    theSecMngr.BeginImpersonate();
                                    try
                                    {
                                        // Unlike CreateDBScript, the transaction begins before the
                                        // drop text is built. The drop and the create text are
                                        // then sent as two separate calls inside it, and any
                                        // failure rolls both back.
                                        theDataAccess.TransactionBegin();

                                        string strDropScript = GetObjectDropScript(strScriptName, strScriptCategory);
                                        theDataAccess.ExecuteNonQuery(strDropScript);

                                        theDataAccess.ExecuteNonQuery(strComputedScript);

                                        theDataAccess.TransactionCommit();
                                    }
                                    catch (Exception ex)
                                    {
                                        theDataAccess.TransactionRollBack();

                                        throw new clsException("CreatePreSQLScript", strScriptName, ex);
                                    }
                                    finally
                                    {
                                        // The access object is disposed on both the commit path
                                        // and the rollback path.
                                        theDataAccess.Dispose();
                                    }
                                }
                            }
                            else
                            {
                                throw new clsException("CreatePreSQLScript", strScriptContent, "The preScript content is empty.");
                            }
                        }
                        else
                        {
                            throw new clsException("CreatePreSQLScript", strScriptID, "Invalid preScript ID");
                        }
                    }
                    else
                    {
                        throw new clsException("CreatePreSQLScript", string.Empty, "Can't get the working DB connection Cred info.");
                    }
                }
                else
                {
                    // The working DB ID is the action data here, even when it is the script ID
                    // that is missing.
                    throw new clsException("CreatePreSQLScript", strWorkingDBID, "Can't get the working DB or related scriptID Infor");
                }
            }
            catch (clsException ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSysPreSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                                ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                // As in CreateDBScript, the logged action data is the substituted script if
                // substitution had finished, and empty otherwise.
                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSysPreSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                                "CreateSQLScript", strComputedScript, -1, false, strReturnNote);
            }
            finally
            {
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.CreateSysPreSQLScript.ToString(), execCaseID, execTaskID, strScriptID, strTaskName,
                        "CreateSQLScript", string.Empty, -1, true, "Pre SQL Script Created");
                }
            }
        }

        /// <summary>
        /// Grant access for working db instance created in the working db server
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        public void GrantAccessForDBInstance(string execCaseID, string execTaskID)
        {
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            String strTaskID = string.Empty;
            String strTaskName = string.Empty;
            String strWorkingDBID = string.Empty;

            try
            {
                // For this task the second output is stored as strTaskID and is only used in
                // log records.
                strWorkingDBID = _ObjExecProvider.GetExecTaskWorkingDBID(execTaskID, out strTaskID, out strTaskName);
                // Only the working DB ID is required. The second output is kept only for the log
                // records.
                if (!string.IsNullOrEmpty(strWorkingDBID))
                {
                    Dictionary<string, int> dicUsersGotAccess = new Dictionary<string, int>();

                    // The read-write credential of the working DB is passed unchanged to
                    // GrantDBAccess below.
                    clsConnectionCredential newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strWorkingDBID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite);

                    // The case's package ID comes from the execution table. Only the first row is
                    // read, and no row at all means the ExecCaseID is invalid.
                    dtBaseOpr dobExecution = new dtBaseOpr(new dtEXECExecution(new typLoginUserInfo()), _CurDataProvider);
                    clsQuery theQuery = dobExecution.mCurDataInfo.GetQuerySet();
                    theQuery.mSelectSet.AddSelItem(dtEXECExecution.CONST_PackageID);
                    theQuery.mWhereSet.AddItem(dtEXECExecution.CONST_ExecCaseID, execCaseID);

                    ArrayList objRet = dobExecution.SearchIntoArrayList(theQuery);
                    if (objRet != null && objRet.Count > 0)
                    {
                        string strPackageID = clsArrayOpr.GetHashTableString((objRet[0] as Hashtable), dtEXECExecution.CONST_PackageID);
                        if (!string.IsNullOrEmpty(strPackageID))
                        {
                            // return db privilege to the package owenr
                            dtBaseOpr dobPackage = new dtBaseOpr(new dtPKGPackageVw(new typLoginUserInfo()), _CurDataProvider);
                            theQuery = dobPackage.mCurDataInfo.GetQuerySet();
                            theQuery.mSelectSet.AddSelItem(dtPKGPackageVw.CONST_PackageOwnerNTAccount);
                            theQuery.mWhereSet.AddItem(dtPKGPackageVw.CONST_PackageID, strPackageID);

                            // The owner lookup is optional: no row or an empty account simply
                            // leaves the owner out of the map.
                            objRet = dobPackage.SearchIntoArrayList(theQuery);
                            if (objRet != null && objRet.Count > 0)
                            {
                                string strOwnerAccount = clsArrayOpr.GetHashTableString((objRet[0] as Hashtable), dtPKGPackageVw.CONST_PackageOwnerNTAccount);
                                if (!string.IsNullOrEmpty(strOwnerAccount))
                                {
                                    // The owner goes in first with the value 1.
                                    dicUsersGotAccess.Add(strOwnerAccount, 1);
                                }
                            }

                            // post others db privilege
                            dtBaseOpr dobPackageUser = new dtBaseOpr(new dtPKGUserVw(new typLoginUserInfo()), _CurDataProvider);
                            theQuery = dobPackageUser.mCurDataInfo.GetQuerySet();
                            theQuery.mSelectSet.AddSelItem(dtPKGUserVw.CONST_EmployeeNTAccount);
                            theQuery.mSelectSet.AddSelItem(dtPKGUserVw.CONST_IsPkgOwner);
                            theQuery.mWhereSet.AddItem(dtPKGUserVw.CONST_PackageID, strPackageID);
                            theQuery.mWhereSet.AddItem(dtPKGUserVw.CONST_IsDeleted, 0);
                            theQuery.mWhereSet.AddItem(dtPKGUserVw.CONST_IsEnabled, 1);

                            // Enabled, non-deleted package users are added with their own
                            // IsPkgOwner flag. An account that is already present, such as the
                            // owner, keeps its first value. Example: owner userA with user rows
                            // (userA, 0) and (userB, 0) gives {userA: 1, userB: 0}.
                            objRet = dobPackageUser.SearchIntoArrayList(theQuery);
                            if (objRet != null && objRet.Count > 0)
                            {
                                foreach (Hashtable htData in objRet)
                                {
                                    string strEmployeeAccount = clsArrayOpr.GetHashTableString(htData, dtPKGUserVw.CONST_EmployeeNTAccount);
                                    int intIsPkgOwner = clsArrayOpr.GetHashTableInt(htData, dtPKGUserVw.CONST_IsPkgOwner);
                                    if (!dicUsersGotAccess.ContainsKey(strEmployeeAccount))
                                    {
                                        dicUsersGotAccess.Add(strEmployeeAccount, intIsPkgOwner);
                                    }
                                }
                            }

                            // The grant runs once, with the whole map, after every lookup has
                            // finished. When no owner and no users were found, the map passed is
                            // empty.
                            new clsDatabaseHelper(_CurDataProvider).GrantDBAccess(newConnCred, dicUsersGotAccess);
                        }
                        else
                        {
                            // An execution row without a package ID fails the task with empty
                            // action data.
                            throw new clsException("GrantAccess", string.Empty, "Invalid Package ID");
                        }
                    }
                    else
                    {
                        throw new clsException("GrantAccess", execCaseID, "Invalid ExecCaseID");
                    }
                }
                else
                {
                    throw new clsException("GrantAccess", strWorkingDBID, "Can't obtain the related WorkingDB ID");
                }
            }
            catch (clsException ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.GrantAccess.ToString(), execCaseID, execTaskID, strTaskID, strTaskName,
                                ex.mActionName, ex.mActionData, -1, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.GrantAccess.ToString(), execCaseID, execTaskID, strTaskID, strTaskName,
                        "GrantAccess", string.Empty, -1, false, strReturnNote);
            }
            finally
            {
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), enuTaskCategory_DataFlow.GrantAccess.ToString(), execCaseID, execTaskID, strTaskID, strTaskName,
                        "GrantAccess", string.Empty, -1, true, "Access Granted");
                }
            }
        }

        /// <summary>
        /// Revise customized parameters by the output of the source database query
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        /// <param name="taskCategory">The current task category</param>
        public void ReviseParameter(string execCaseID, string execTaskID, string taskCategory)
        {
            // In this method the success note is built in the finally block from the two counters
            // below, instead of staying empty.
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            //  log description string
            String strActionName = "ReviseParameter";
            String strTaskID = string.Empty;
            String strTaskName = string.Empty;
            String strScript = string.Empty;
            String strTaskStatus = string.Empty;
            // intExecTaskVersion stays 0 until the task is read, and every log call and the status
            // update pass it on.
            int intExecTaskVersion = 0;
            String strSrcDatabaseID = string.Empty;

            //  Revise Parameter
            String strDatabaseName = string.Empty;
            clsConnectionCredential newConnCred = null;

            // loopDataCols is the number of columns the source query returned; revisedParams is
            // how many of those columns matched a customized parameter.
            int loopDataCols = 0;
            int revisedParams = 0;

            try
            {
                dtBaseOpr dobTaskList = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider);
                // The task record supplies the query to run (mScriptOnSrc), the source database ID
                // and name, and the task's data version.
                dtEXECTaskListVw objTaskList = dobTaskList.SearchByID(execTaskID) as dtEXECTaskListVw;
                if (objTaskList != null)
                {
                    strTaskID = objTaskList.mTaskID;
                    strTaskName = objTaskList.mTaskName;
                    strScript = objTaskList.mScriptOnSrc;
                    strTaskStatus = objTaskList.mTaskStatus;
                    intExecTaskVersion = objTaskList.mTaskDataVersion;
                    strSrcDatabaseID = objTaskList.mSrcDatabaseID;
                    strDatabaseName = objTaskList.mvSrcDatabaseName;
                }
                else
                {
                    throw new clsException(strActionName, string.Empty, "The ExecTaskID is invalid.");
                }

                //  Check db connection
                newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strSrcDatabaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly);
                // The source database is queried with its read-only account. An empty credential
                // fails the task with the database name in the message.
                if (newConnCred.IsEmpty)
                {
                    throw new clsException(strActionName, string.Empty, "Invalid connection credential-" + strDatabaseName);
                }

                // The case's parameters are substituted into the source query before it runs. This
                // overload has no error output.
                _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, strScript, out strScript);

                // Loads the case's customized parameters, those with IsSysParam 0. With none, the
                // task fails before the source is queried.
                dtBaseOpr dobParams = new dtBaseOpr(new dtEXECParameterSet(new typLoginUserInfo()), _CurDataProvider);
                clsQuery theQuery = dobParams.mCurDataInfo.GetQuerySet();
                theQuery.mSelectSet.AddSelItem(dtEXECParameterSet.CONST_ParamID);
                theQuery.mSelectSet.AddSelItem(dtEXECParameterSet.CONST_ParameterName);
                theQuery.mWhereSet.AddItem(dtEXECParameterSet.CONST_ExecCaseID, execCaseID);
                theQuery.mWhereSet.AddItem(dtEXECParameterSet.CONST_IsSysParam, 0);

                ArrayList objRetParams = dobParams.SearchIntoArrayList(theQuery);
                if (objRetParams == null || objRetParams.Count == 0)
                {
                    throw new clsException(strActionName, string.Empty, "No customized parameter which will be revised.");
                }

                //  Recompute local parameter
                clsDataAccessOpr theDataAO = null;
                // SQL Server, MySQL and PostgreSQL sources are supported; any other category fails
                // the task.
                switch (newConnCred.DataSourceCategory)
                {
                    case enuDataSourceCategory.MSSqlServer:
                        theDataAO = new clsMSSqlAccessOpr(newConnCred.GetConnectionString());
                        break;

                    case enuDataSourceCategory.MySQL:
                        theDataAO = new clsMySQLAccessOpr(newConnCred.GetConnectionString());
                        break;


                    case enuDataSourceCategory.PostgreSQL:
                        theDataAO = new clsPostgreSQLAccessOpr(newConnCred.GetConnectionString());
                        break;

                    default:

                        throw new clsException(strActionName, newConnCred.DataSourceCategory.ToString(), "Not supported data source category.");
                }

                using (clsSecurityManagerExt theSecMngr = new clsSecurityManagerExt(newConnCred))
                {
                    theSecMngr.BeginImpersonate();

                     // The query runs under impersonation with the source credential, and only its
                     // first row is used. Each column whose name matches a parameter, ignoring
                     // case, sets that parameter's value to the column's value as text.
                     DataTable dtParamValue = theDataAO.ExecuteTable(strScript);
                    if (dtParamValue != null && dtParamValue.Rows.Count > 0)
                    {
                        loopDataCols = dtParamValue.Columns.Count;

                        foreach (DataColumn dc in dtParamValue.Columns)
                        {
                            string strParamName = dc.ColumnName;
                            // Columns with no matching parameter are skipped and not counted in
                            // revisedParams.
                            string strParamID = GetParamIDbyParamName(objRetParams, strParamName);

                            if (!string.IsNullOrEmpty(strParamID))
                            {
                                dtEXECParameterSet newParamValue = new dtEXECParameterSet(new typLoginUserInfo());
                                newParamValue.mParamID = strParamID;
                                // ToString on a DBNull value gives an empty string, so a NULL
                                // result sets the parameter value to empty.
                                newParamValue.mParameterValue = dtParamValue.Rows[0][strParamName].ToString();
                                dobTaskList.Update(newParamValue);

                                revisedParams++;
                            }
                        }

                        // A success record carrying the count is logged here, inside the scope,
                        // and another one follows in the finally block.
                        Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                            strTaskID, strTaskName, strActionName, strScript, intExecTaskVersion, true, "Params Revised", revisedParams);
                    }
                    else
                    {
                        // A query that returns no rows fails the task, even though the query
                        // itself ran.
                        throw new clsException(strActionName, string.Empty, "Can't obtain the script output for parameter revision.");
                    }
                }
            }
            catch (clsException ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                                strTaskID, strTaskName, ex.mActionName, ex.mActionData, intExecTaskVersion, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                                strTaskID, strTaskName, strActionName, string.Empty, intExecTaskVersion, false, strReturnNote);
            }
            finally
            {
                if (isSucess)
                {
                    // Example: a query that returns 3 columns, 2 of which match parameters, gives
                    // the note "Output 3 result, and 2 customzied parameters have been revised.".
                    strReturnNote = string.Format("Output {0} result, and {1} customzied parameters have been revised.", loopDataCols.ToString(), revisedParams.ToString());
                }

                // This overload also passes revisedParams to the status update. On failure it
                // holds the count reached before the error.
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote, revisedParams);

                if (isSucess)
                {
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                        strTaskID, strTaskName, strActionName, strReturnNote, intExecTaskVersion, true, "Resive completed", revisedParams);
                }
            }
        }

        /// <summary>
        /// Get ParamID By ParameterName
        /// </summary>
        /// <param name="objRet">The ParameterSet</param>
        /// <param name="paramName">The parameter name</param>
        /// <returns></returns>
        private string GetParamIDbyParamName(ArrayList objRet, string paramName)
        {
            // Scans the parameter rows in order. The first row whose ParameterName equals
            // paramName under a case-insensitive current-culture comparison supplies the ParamID,
            // so a column named StartDate matches a parameter named startdate. When nothing
            // matches, the empty string is returned, and the caller treats that as no match.
            string strRet = string.Empty;

            foreach (Hashtable objHt in objRet)
            {
                if (string.Equals(clsArrayOpr.GetHashTableString(objHt, dtEXECParameterSet.CONST_ParameterName), paramName, StringComparison.CurrentCultureIgnoreCase))
                {
                    strRet = clsArrayOpr.GetHashTableString(objHt, dtEXECParameterSet.CONST_ParamID);
                    break;
                }
            }

            return strRet;
        }

        /// <summary>
        /// Execute script in the destination database
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <param name="execTaskID">The current execTaskID</param>
        /// <param name="taskCategory">The current task category</param>
        public void ExecuteSQLScript(string execCaseID, string execTaskID, string taskCategory)
        {
            Boolean isSucess = true;
            String strReturnNote = string.Empty;

            //  log description string
            String strActionName = "ExecSQL";
            String strExecTaskID = string.Empty;
            String strTaskName = string.Empty;
            String strScript = string.Empty;
            String strTaskStatus = string.Empty;
            String strDstDatabaseID = string.Empty;
            String strDstDatabaseName = string.Empty;
            int intExecTaskVersion = 0;

            //  Execute Script
            clsConnectionCredential newConnCred = null;

            try
            {
                // The task record gives the script text (mScriptOnSrc), the destination database
                // ID and name, the task version and its status.
                dtEXECTaskListVw objTaskList = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider).SearchByID(execTaskID) as dtEXECTaskListVw;
                if (objTaskList != null)
                {
                    strExecTaskID = objTaskList.mExecTaskID;
                    strTaskName = objTaskList.mTaskName;
                    strScript = objTaskList.mScriptOnSrc;
                    strDstDatabaseID = objTaskList.mDstDatabaseID;
                    strDstDatabaseName = objTaskList.mvDstDatabaseName;
                    intExecTaskVersion = objTaskList.mTaskDataVersion;
                    strTaskStatus = objTaskList.mTaskStatus;
                }
                else
                {
                    throw new clsException(strActionName, string.Empty, "The ExecTaskID is invalid.");
                }

                //  Check db connection
                newConnCred = _ObjResProvider.GetConnectionCredForDatabase(strDstDatabaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly);
                // The destination is reached with its read-only database account, as in
                // CreateTableStructure. An empty credential fails the task with the database name
                // in the message.
                if (newConnCred.IsEmpty)
                {
                    throw new clsException(strActionName, string.Empty, "Invalid connection credential-" + strDstDatabaseName);
                }

                // Parameters are substituted before the engine is chosen, so an unsupported
                // category fails only after this step.
                _ObjExecProvider.ParseSQLScriptByCustomizedParameters(execCaseID, strScript, out strScript);

                clsDataAccessOpr theDataAO = null;
                // SQL Server, MySQL and PostgreSQL destinations are supported; any other category
                // fails with that category as the action data.
                switch (newConnCred.DataSourceCategory)
                {
                    case enuDataSourceCategory.MSSqlServer:
                        theDataAO = new clsMSSqlAccessOpr(newConnCred.GetConnectionString());
                        break;

                    case enuDataSourceCategory.MySQL:
                        theDataAO = new clsMySQLAccessOpr(newConnCred.GetConnectionString());
                        break;

                    case enuDataSourceCategory.PostgreSQL:
                        theDataAO = new clsPostgreSQLAccessOpr(newConnCred.GetConnectionString());
                        break;

                    default:
                        throw new clsException(strActionName, newConnCred.DataSourceCategory.ToString(), "Not supported data source category.");
                }

                using (clsSecurityManagerExt theSecMngr = new clsSecurityManagerExt(newConnCred))
                {
                    theSecMngr.BeginImpersonate();

                    // The version check runs inside the impersonation scope, just before
                    // execution. If it throws, the script never runs and the task fails.
                    _ObjExecProvider.CheckExecTaskDataVersionIsAligned(execTaskID, intExecTaskVersion);

                    // The script runs as a single non-query call, with no transaction opened here.
                    theDataAO.ExecuteNonQuery(strScript);
                }
            }
            catch (clsException ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                                strExecTaskID, strTaskName, ex.mActionName, ex.mActionData, intExecTaskVersion, enuTaskStatusCategory.Failed.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                isSucess = false;
                strReturnNote = ex.Message;

                Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                                strExecTaskID, strTaskName, strActionName, string.Empty, intExecTaskVersion, false, strReturnNote);
            }
            finally
            {
                Update_ExecTask_Status(execTaskID, isSucess ? enuTaskStatusCategory.Completed : enuTaskStatusCategory.Failed, strReturnNote);

                if (isSucess)
                {
                    // On success, the substituted script is logged as the action data.
                    Record_SvcOpsLog(enuServiceCategory.DataFlowService.ToString(), taskCategory, execCaseID, execTaskID,
                        strExecTaskID, strTaskName, strActionName, strScript, intExecTaskVersion, true, "Exec Completed");
                }
            }
        }

        /// <summary>
        /// Update linked server name in exec task
        /// </summary>
        /// <param name="execTaskID">The ExecTask ID</param>
        /// <param name="linkedServerName">The linkedserver name</param>
        private void RecordLinkedServerNameInExecTaskList(string execTaskID, string linkedServerName)
        {
            // Writes the name into the TaskReturnData column of the task row through an UPDATE
            // built from the query set. Both values must be non-empty, or the method throws a
            // clsException that the caller's handler logs.
            if (!string.IsNullOrEmpty(execTaskID) && !string.IsNullOrEmpty(linkedServerName))
            {
                dtBaseOpr objOpr = new dtBaseOpr(new dtEXECTaskList(new typLoginUserInfo()), _CurDataProvider);
                clsQuery theQuery = objOpr.mCurDataInfo.GetQuerySet();
                theQuery.mUpdateSet.AddItem(dtEXECTaskList.CONST_TaskReturnData, linkedServerName);
                theQuery.mWhereSet.AddItem(dtEXECTaskList.CONST_ExecTaskID, execTaskID);

                objOpr.Update(theQuery.ToString(enuQueryOperate.enuUpdate));
            }
            else
            {
                throw new clsException("CreateLinkedServer", linkedServerName, "The linkedServer Name or ExecTaskID is empty");
            }
        }

        /// <summary>
        /// Get LinkedService ServerName list and taskname in current execution
        /// </summary>
        /// <param name="execCaseID">The current execCaseID</param>
        /// <returns></returns>
        private Dictionary<string, string> GetLinkedServerNameList(string execCaseID)
        {
            // Builds a map from task name to recorded linked server name for every
            // CreateDBLinkServer task of the case, read from the task list view. A row with empty
            // return data gives an empty value, which the callers skip.
            Dictionary<string, string> dicRet = new Dictionary<string, string>();
            dtBaseOpr objOpr = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider);
            clsQuery theQuery = objOpr.mCurDataInfo.GetQuerySet();
            // DISTINCT merges rows that have the same name and return data. Two rows with the same
            // task name but different return data would both reach Add, which throws
            // ArgumentException for a repeated key.
            theQuery.mSelectSet.mIsDistinct = true;
            theQuery.mSelectSet.AddSelItem(dtEXECTaskList.CONST_TaskName);
            theQuery.mSelectSet.AddSelItem(dtEXECTaskList.CONST_TaskReturnData);

            theQuery.mWhereSet.AddItem(dtEXECTaskList.CONST_ExecCaseID, execCaseID);
            theQuery.mWhereSet.AddItem(dtEXECTaskList.CONST_TaskCategory, enuTaskCategory_DataFlow.CreateDBLinkServer.ToString());

            ArrayList objList = objOpr.SearchIntoArrayList(theQuery);
            // An empty result gives an empty map, and the callers then leave their script text
            // unchanged.
            foreach (Hashtable htData in objList)
            {
                dicRet.Add(
                    clsArrayOpr.GetHashTableString(htData, dtEXECTaskList.CONST_TaskName),
                    clsArrayOpr.GetHashTableString(htData, dtEXECTaskList.CONST_TaskReturnData));
            }

            return dicRet;
        }

        /// <summary>
        /// Generate object drop script
        /// </summary>
        /// <param name="objectName">The object name</param>
        /// <param name="objectCategory">The object category</param>
        /// <returns>Retrun the drop script</returns>
        private string GetObjectDropScript(String objectName, String objectCategory)
        {
            // The trigger case is tested first and does not check for a non-empty name, so even an
            // empty name yields a drop statement. Example: name trg_Audit with category TRIGGER
            // gives IF OBJECT_ID(N'trg_Audit') IS NOT NULL DROP TRIGGER trg_Audit;.
            if (string.Equals(objectCategory, "trigger", StringComparison.CurrentCultureIgnoreCase))
            {
                return string.Format(" IF OBJECT_ID(N'{0}') IS NOT NULL DROP TRIGGER {0};", objectName);
            }
            else if (!string.IsNullOrEmpty(objectName) && !string.IsNullOrEmpty(objectCategory))
            {
                // Other categories are inserted into the statement as given: vwSales with category
                // VIEW gives IF OBJECT_ID(N'vwSales') IS NOT NULL DROP VIEW vwSales;. The T-SQL
                // OBJECT_ID check means nothing is dropped when the object does not exist.
                return string.Format(" IF OBJECT_ID(N'{0}') IS NOT NULL DROP {1} {0};", objectName, objectCategory);
            }
            else
            {
              // With no name or no category the result is an empty string, and both callers still
              // pass it to ExecuteNonQuery.
              return  string.Empty;
            }
        }
    }
}
