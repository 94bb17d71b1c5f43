/*
 * Reads execution-case and exec-task settings from a support database and prepares SQL scripts for
 * running. Each lookup wraps the clsMSSqlAccessOpr given at construction in a dtBaseOpr, fills its
 * query set with select and where items, and reads the resulting Hashtable rows or a count.
 * ParseSQLScriptByCustomizedParameters swaps marked parameter names for per-case values and
 * settles a business date. ParseSQLScriptForSubQuery cuts a marked sub-query out of a script, and
 * the mapping methods load and dedupe source-to-destination field rows. Other members truncate a
 * task's destination table on request and confirm that an exec task is still Processing at the
 * expected data version.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.BizData;


namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    /// <summary>
    /// Incorporate serveral interface for object in BISuit system to refer from another perspective.
    /// In this interface, more information for object and attribute about ExecKit can be achieved.
    /// </summary>
    public class clsExecCaseProvider
    {
        /// <summary>
        /// Shared by every lookup this class builds; the string constructor creates one from the
        /// connection string.
        /// </summary>
        private clsMSSqlAccessOpr _curDataProvider;


        /// <summary>
        /// Intital the data pro config path
        /// </summary>
        public clsExecCaseProvider(string supportDBConnectionString) :
            this(new clsMSSqlAccessOpr(supportDBConnectionString))
        {
        }

        /// <summary>
        /// Intitial to gain the data access provider
        /// </summary>
        /// <param name="curSupportDataProvider"></param>
        public clsExecCaseProvider(clsMSSqlAccessOpr curSupportDataProvider)
        {
            _curDataProvider = curSupportDataProvider;
        }

        /// <summary>
        /// Reads the exec-task list view for the given ExecTaskID and uses only the first row: it
        /// returns DstDatabaseID and outputs TaskID and TaskName, and all three stay empty when no
        /// row matches.
        /// </summary>
        public string GetExecTaskWorkingDBID(string execTaskID, out string taskID, out string taskName)
        {
            string workingDBID = string.Empty;
            taskID = string.Empty;
            taskName = string.Empty;

            //fetch the Database ID on current ExecTask
            dtBaseOpr sqlDBContext = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _curDataProvider);
            clsQuery sql_ExecWorkingDBID = sqlDBContext.mCurDataInfo.GetQuerySet();
            sql_ExecWorkingDBID.mSelectSet.AddSelItem("DstDatabaseID");
            sql_ExecWorkingDBID.mSelectSet.AddSelItem("TaskID");
            sql_ExecWorkingDBID.mSelectSet.AddSelItem("TaskName");
            sql_ExecWorkingDBID.mWhereSet.AddItem("ExecTaskID", execTaskID);

            ArrayList resInfo = sqlDBContext.SearchIntoArrayList(sql_ExecWorkingDBID);
            if (resInfo != null && resInfo.Count > 0)
            {
                Hashtable curitem = resInfo[0] as Hashtable;
                workingDBID = clsArrayOpr.GetHashTableString(curitem, "DstDatabaseID");
                taskID = clsArrayOpr.GetHashTableString(curitem, "TaskID");
                taskName = clsArrayOpr.GetHashTableString(curitem, "TaskName");
            }
            return workingDBID;
        }

        /// <summary>
        /// get working database ID on current Execution Case
        /// </summary>
        /// <param name="execCaseID"></param>
        /// <returns></returns>
        public string GetExecCaseWorkingDBID(string execCaseID)
        {
            string workingDBID = string.Empty;
            // A null or blank case ID skips the query and returns an empty string; otherwise the
            // ExecOnDatabaseID of the first matching execution row is returned, or empty when
            // there is none.
            if (!string.IsNullOrWhiteSpace(execCaseID))
            {
                //fetch the Database ID on current ExecTask
                dtBaseOpr sqlDBContext = new dtBaseOpr(new dtEXECExecution(new typLoginUserInfo()), _curDataProvider);
                clsQuery sql_ExecWorkingDBID = sqlDBContext.mCurDataInfo.GetQuerySet();
                sql_ExecWorkingDBID.mSelectSet.AddSelItem("ExecOnDatabaseID");
                sql_ExecWorkingDBID.mWhereSet.AddItem("ExecCaseID", execCaseID);

                ArrayList resInfo = sqlDBContext.SearchIntoArrayList(sql_ExecWorkingDBID);
                if (resInfo != null && resInfo.Count > 0)
                {
                    workingDBID = clsArrayOpr.GetHashTableString(resInfo[0] as Hashtable, "ExecOnDatabaseID");
                }
            }
            return workingDBID;
        }

        /// <summary>
        /// Same parsing, with the resolved business date discarded.
        /// </summary>
        public bool ParseSQLScriptByCustomizedParameters(string execCaseID, string srcScript, out string dstScript)
        {
            string tmpBizDate = string.Empty;
            return ParseSQLScriptByCustomizedParameters(execCaseID, srcScript, out dstScript, out tmpBizDate);
        }

        /// <param name="execCaseID"></param>
        /// <param name="srcScript">###YearMonth###</param>
        /// <returns></returns>
        public bool ParseSQLScriptByCustomizedParameters(string execCaseID, string srcScript, out string dstScript, out string bizDate)
        {
            // Each line of the script is scanned for pairs of the customized-parameter mark; the
            // name between a pair is looked up for the case and the whole marked text is replaced
            // by its value, while other text is copied unchanged. Afterwards bizDate is settled
            // from the value of a replaced parameter flagged IsBizDate, else from the case's
            // stored IsBizDate parameter, else from clsDateTimeOpr.GetDateYMD(). The fallback
            // query runs even when the script is empty.
            bool res = true;
            bizDate = string.Empty;

            string mark = ConstServiceMarkDefinition.CONST_CustomizedParameter;
            if (string.IsNullOrEmpty(srcScript))
            {
                dstScript = string.Empty;
            }
            else
            {
                // Splitting on both CR and LF with empty entries removed drops blank lines, and
                // each kept line is rebuilt with AppendLine, so the output uses
                // Environment.NewLine and a mark pair split across two lines is never matched.
                List<string> detailItems = srcScript.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                StringBuilder sb = new StringBuilder();
                foreach (string item in detailItems)
                {
                    bool isFinished = false;
                    int lastSrc = 0;
                    int srcIdx = 0;
                    int srcEnd = 0;
                    while (!isFinished && res)
                    {
                        srcIdx = item.IndexOf(mark, srcIdx);
                        if (srcIdx >= 0)
                        {
                            // The closing mark is searched from one character after the opening
                            // one. With the opening mark at index 4 and the next at 14, subsrc is
                            // Substring(4, 11), characters 4 through 14, and after a replacement
                            // copying resumes at 15.
                            srcEnd = item.IndexOf(mark, srcIdx + 1);
                            if (srcEnd >= 0)
                            {
                                string subsrc = item.Substring(srcIdx, srcEnd - srcIdx + 1);
                                if (Parse_IsCompletedString(subsrc))
                                {
                                    sb.Append(item.Substring(lastSrc, srcIdx - lastSrc));

                                    string dstItem = string.Empty;
                                    bool isBizDate = false;
                                    // Parse_GetReplacement throws when the case ID or name is
                                    // empty or no parameter row exists, so a missing parameter
                                    // aborts the parse with an exception.
                                    if (Parse_GetReplacement(execCaseID, subsrc.Replace(mark, ""), out dstItem, out isBizDate))
                                    {
                                        if (isBizDate)
                                        {
                                            // When several replaced parameters are flagged as the
                                            // business date, the last one in the script wins.
                                            bizDate = dstItem;
                                        }

                                        sb.Append(dstItem);
                                        lastSrc = (srcEnd + 1);
                                        srcIdx = lastSrc;
                                    }
                                    else
                                    {
                                        res = false;
                                        isFinished = true;
                                    }
                                }
                                else
                                {
                                    // A candidate that is not a plain name keeps its text, and the
                                    // closing mark is retried as the opening mark of the next
                                    // pair, so text such as a comparison sitting between two marks
                                    // does not hide a real parameter after it.
                                    srcIdx = srcEnd;
                                }
                            }
                        }

                        // Reached when no further opening mark exists or an opening mark has no
                        // closing one; the rest of the line from lastSrc, including any unmatched
                        // mark, is copied and the line ends.
                        if ((srcIdx < 0) || (srcEnd < 0))
                        {
                            sb.Append(item.Substring(lastSrc, item.Length - lastSrc));
                            isFinished = true;
                        }
                    }
                    sb.AppendLine();
                }
                dstScript = sb.ToString();
            }

            //append biz date from BizSchedule working status
            //BizCalander don't support to decide a certain day out of working status
            if (string.IsNullOrEmpty(bizDate))
            {
                // Takes the first parameter row of the case flagged IsBizDate; mTopNum limits the
                // query to one row.
                dtBaseOpr sqlDBContext = new dtBaseOpr(new dtEXECParameterSet(new typLoginUserInfo()), _curDataProvider);
                clsQuery sql_BizDate = sqlDBContext.mCurDataInfo.GetQuerySet();
                sql_BizDate.mSelectSet.mTopNum = 1;
                sql_BizDate.mSelectSet.AddSelItem("ParameterValue");
                sql_BizDate.mWhereSet.AddItem("ExecCaseID", execCaseID);
                sql_BizDate.mWhereSet.AddItem("IsBizDate", 1);

                ArrayList resInfo = sqlDBContext.SearchIntoArrayList(sql_BizDate);
                if (resInfo != null && resInfo.Count > 0)
                {
                    Hashtable curItem = resInfo[0] as Hashtable;
                    bizDate = clsArrayOpr.GetHashTableString(curItem, "ParameterValue");
                }

                if (string.IsNullOrEmpty(bizDate))
                {
                    bizDate = clsDateTimeOpr.GetDateYMD();
                }
            }
            
            return res;
        }

        /// <param name="srcScript"></param>
        /// <param name="mainQuery"></param>
        /// <param name="iItemCount"></param>
        /// <param name="isINT"></param>
        /// <param name="subQuery"></param>
        public void ParseSQLScriptForSubQuery(string srcScript, out string mainQuery, out int iItemCount, out bool isINT, out string subQuery)
        {
            // Lines outside a segment go to the main query. Within a segment, the begin mark and
            // the character just before it are replaced in the main query by the replacement mark,
            // the text between the begin and end marks goes to the sub-query, and text after the
            // end mark returns to the main query. The collected sub-query must then read count;INT
            // or STR;query, which fills the out values.
            mainQuery = string.Empty;
            subQuery = string.Empty;
            iItemCount = 0;
            isINT = false;

            StringBuilder mainQuerySB = new StringBuilder();
            StringBuilder subQuerySB = new StringBuilder();
            if (!string.IsNullOrEmpty(srcScript))
            {
                //mark definiation and replacement
                string beginMark = ConstServiceMarkDefinition.CONST_Script_SubSet_Begin;
                string endMark = ConstServiceMarkDefinition.CONST_Script_SubSet_End;
                string replacementMark = ConstServiceMarkDefinition.CONST_Script_SubSetReplace;

                int beginMarkLength = beginMark.Length;

                List<string> originalQueryItems = srcScript.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                bool isInBeginMark = false;
                foreach (string item in originalQueryItems)
                {
                    int btPos = item.IndexOf(beginMark);
                    // The end mark is searched from the begin mark when one is on the line, so an
                    // end mark earlier on that line is not taken for this segment.
                    int endPos = item.IndexOf(endMark, (btPos > 0 ? btPos : 0));
                    if (btPos > 0)
                    {
                        isInBeginMark = true;
                    }

                    //for item not defined with sub query by surpporting mark
                    if (!isInBeginMark)
                    {
                        mainQuerySB.AppendLine(item);
                    }
                    else if ((btPos > 0) && (endPos > 0))
                    {
                        // Begin and end on one line: with the begin mark at index 12, the main
                        // part keeps characters 0 to 10 and adds the replacement mark. It then
                        // adds the trimmed text starting one character past endPos plus the begin
                        // mark's length, or nothing when the line ends there.
                        string mainQueryPart = string.Format("{0}{1}{2}", item.Substring(0, btPos - 1), replacementMark, (item.Length > endPos + beginMarkLength) ? item.Substring(endPos + beginMarkLength + 1).Trim() : item.Substring(endPos + beginMarkLength));
                        mainQuerySB.AppendLine(mainQueryPart);
                        subQuerySB.AppendLine(item.Substring(btPos + beginMarkLength, endPos - btPos - beginMarkLength));

                        isInBeginMark = false;
                    }
                    else if (btPos > 0)
                    {
                        // Begin mark with no end on this line: the main query gets the prefix and
                        // the replacement mark, and the segment stays open, so following lines go
                        // to the sub-query.
                        mainQuerySB.AppendLine(string.Format("{0}{1}", item.Substring(0, btPos - 1), replacementMark));
                        if (endPos > 0)
                        {
                            mainQuerySB.Append(item.Substring(endPos + beginMarkLength + 1));
                            subQuerySB.AppendLine(item.Substring(btPos + beginMarkLength, endPos - btPos - beginMarkLength));

                            isInBeginMark = false;
                        }
                        else
                        {
                            subQuerySB.AppendLine(item.Substring(btPos + beginMarkLength));
                        }
                    }
                    else if (endPos >= 0)
                    {
                        // Closing line of a multi-line segment: text before the end mark ends the
                        // sub-query, and text after it is appended to the main query without a
                        // line break.
                        subQuerySB.AppendLine(item.Substring(0, endPos));
                        mainQuerySB.Append(item.Substring(endPos + beginMarkLength));

                        isInBeginMark = false;
                    }
                    else
                    {
                        subQuerySB.AppendLine(item);
                    }
                }
            }
            mainQuery = mainQuerySB.ToString();

            string tmpSubQuery = subQuerySB.ToString();
            if (!string.IsNullOrEmpty(tmpSubQuery))
            {
                //Parse the sub query items
                string[] paraItems = tmpSubQuery.Split((";").ToCharArray());
                // The sub-query text must split on semicolons into exactly three parts. For
                // 100;INT;select ID from table, the count is 100, isINT is true and subQuery is
                // select ID from table followed by the line break AppendLine added. A semicolon
                // inside the query gives more parts and throws, and INT is matched
                // case-sensitively.
                if ((null != paraItems) && (paraItems.Length == 3))
                {
                    if (int.TryParse(paraItems[0], out iItemCount))
                    {
                        isINT = string.Equals(paraItems[1], "INT");
                        subQuery = paraItems[2];
                    }
                    else
                    {
                        throw new Exception("Invalid item count qty in sub query. for example: {100;INT/STR;select ID from table}");
                    }
                }
                else
                {
                    throw new Exception("Invalid sub Query String. for example: {100;INT/STR;select ID from table}");
                }
            }

            return;
        }

        /// <param name="curTaskStatus"></param>
        /// <returns></returns>
        public bool CheckTaskStatusIsReadyForProduce(string curTaskStatus)
        {
            // Enum.IsDefined with a string matches member names exactly and case-sensitively, so a
            // numeric string or a differently cased name is not defined and throws; a null status
            // makes IsDefined throw ArgumentNullException.
            bool res = false;
            if (Enum.IsDefined(typeof(enuTaskStatusCategory), curTaskStatus))
            {
                enuTaskStatusCategory curStatus = (enuTaskStatusCategory)Enum.Parse(typeof(enuTaskStatusCategory), curTaskStatus);
                // Ready, Processing and Completed all count as ready, so a completed task can be
                // produced again.
                if (curStatus == enuTaskStatusCategory.Ready || curStatus == enuTaskStatusCategory.Processing || curStatus == enuTaskStatusCategory.Completed)
                {
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else
            {
                throw new Exception("Undefined task status:" + curTaskStatus);
            }
            return res;
        }



        /// <summary>
        /// Get Src and Dst table fields mapping list for specific taskID
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="dstTableID"></param>
        /// <returns></returns>
        public ArrayList GetSrcAndDstTableFieldsMappingListForSpecificTaskID(string taskID, string dstTableID)
        {
            // Returns raw rows of FieldName, SrcFieldName, FieldDBType and DataFormat for the task
            // and destination table, only where SrcFieldName is not null; this is the input shape
            // that ValidateDBMappingList and ValidateDBMappingList_V22 read.
            dtBaseOpr dtAdp = new dtBaseOpr(new dtPKGTaskDBMappingVw(new typLoginUserInfo()), _curDataProvider);
            clsQuery selMapping = dtAdp.mCurDataInfo.GetQuerySet();
            selMapping.mSelectSet.AddSelItem("FieldName");
            selMapping.mSelectSet.AddSelItem("SrcFieldName");
            selMapping.mSelectSet.AddSelItem("FieldDBType");
            selMapping.mSelectSet.AddSelItem("DataFormat");
            selMapping.mWhereSet.AddItem("TaskID", taskID);
            selMapping.mWhereSet.AddItem("DataTableID", dstTableID);
            selMapping.mWhereSet.AddItem("SrcFieldName", enuSQLCompare.enuIsNotNull, string.Empty);

            return dtAdp.SearchIntoArrayList(selMapping);
        }

        //1 src fields and dst fields has 1:M mapping possibility
        /// <summary>
        /// validate the source and target mapping detail list. 
        /// Source data fields don't exist in source table, but exists in target table dynamically created
        /// there within SrcFieldName and DataFormat 
        /// </summary>
        /// <param name="arrDBMapping"></param>
        /// <returns></returns>
        public Dictionary<string, string> ValidateDBMappingList_V22(ArrayList arrDBMapping)
        {
            // Keys are destination field names and values are source names. Rows with an empty
            // source or destination are skipped and the first row for each destination wins: rows
            // A to X, B to X and A to Y give X to A and Y to A. Dictionary keys compare
            // case-sensitively, so ID and id stay apart, and every element must be a Hashtable or
            // the foreach cast throws.
            Dictionary<string, string> resItems = new Dictionary<string, string>();
            foreach (Hashtable curItem in arrDBMapping)
            {
                string srcFieldName = clsArrayOpr.GetHashTableString(curItem, "SrcFieldName");
                string dataFormat = clsArrayOpr.GetHashTableString(curItem, "DataFormat");
                string dstFieldName = clsArrayOpr.GetHashTableString(curItem, "FieldName");
                string dstFieldDBtype = clsArrayOpr.GetHashTableString(curItem, "FieldDBType");

                if (!string.IsNullOrEmpty(srcFieldName) && !string.IsNullOrEmpty(dstFieldName) && !resItems.Keys.Contains(dstFieldName))
                {
                    resItems.Add(dstFieldName, srcFieldName);
                }
            }
            return resItems;
        }

        //1 src fields and dst fields has 1:M mapping possibility
        /// <summary>
        /// Validate the source and target mapping detail list. 
        /// Source data fields don't exist in source table, but exists in target table dynamically created
        /// </summary>
        /// <param name="arrDBMapping"></param>
        /// <returns></returns>
        public clsDBMappingStructureSet ValidateDBMappingList(ArrayList arrDBMapping)
        {
            // Same filtering as ValidateDBMappingList_V22, but each kept row becomes a mapping
            // item carrying its data format and database type. The duplicate check on
            // targetFldItems is case-sensitive while the set's own lookups ignore case, so ID and
            // id both enter and GetDstField returns the one added first.
            clsDBMappingStructureSet resItems = new clsDBMappingStructureSet();

            List<string> targetFldItems = new List<string>();
            foreach (Hashtable curItem in arrDBMapping)
            {
                string srcFieldName = clsArrayOpr.GetHashTableString(curItem, "SrcFieldName");
                string dataFormat = clsArrayOpr.GetHashTableString(curItem, "DataFormat");
                string dstFieldName = clsArrayOpr.GetHashTableString(curItem, "FieldName");
                string dstFieldDBtype = clsArrayOpr.GetHashTableString(curItem, "FieldDBType");
                if (!string.IsNullOrEmpty(srcFieldName) && !string.IsNullOrEmpty(dstFieldName) && !targetFldItems.Contains(dstFieldName))
                {
                    targetFldItems.Add(dstFieldName);

                    resItems.AddMappingItem(srcFieldName, dataFormat, dstFieldName, dstFieldDBtype);
                }
            }
            return resItems;
        }


        /// <summary>
        /// Clean existing data in the target table on each running if it is required by setting of Task
        /// </summary>
        /// <param name="wkrDBCred"></param>
        /// <param name="execTaskID"></param>
        /// <returns></returns>
        public bool CleanExistingDataBeforeSynchronize(clsConnectionCredential wkrDBCred, string execTaskID)
        {
            // A table is truncated only when the exec task's row has
            // IsCleanDstDataTableBeforeSyncData = 1 and a non-empty destination table name;
            // otherwise false is returned and nothing is done. The TRUNCATE runs on the worker
            // database from wkrDBCred, not on the support database, true comes back only after it
            // completes, and SQL errors propagate.
            bool res = false;
            if (!string.IsNullOrEmpty(execTaskID))
            {
                dtBaseOpr sqlDBContext = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _curDataProvider);
                clsQuery sql_DBOnTaskID = sqlDBContext.mCurDataInfo.GetQuerySet();
                sql_DBOnTaskID.mSelectSet.AddSelItem("DstDataTableSchema");
                sql_DBOnTaskID.mSelectSet.AddSelItem("DstDataTableName");
                sql_DBOnTaskID.mWhereSet.AddItem("ExecTaskID", execTaskID);
                sql_DBOnTaskID.mWhereSet.AddItem("IsCleanDstDataTableBeforeSyncData", 1);

                ArrayList resInfo = sqlDBContext.SearchIntoArrayList(sql_DBOnTaskID);
                if (resInfo != null && resInfo.Count > 0)
                {
                    Hashtable curItem = resInfo[0] as Hashtable;
                    string tableSchema = clsArrayOpr.GetHashTableString(curItem, "DstDataTableSchema");
                    string tableName = clsArrayOpr.GetHashTableString(curItem, "DstDataTableName");
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        string cleanScript = string.Empty;
                        if (!string.IsNullOrEmpty(tableSchema))
                        {
                            // Doubling ] escapes it inside a bracketed T-SQL identifier, so a name
                            // like a]b becomes [a]]b]; without a schema, the name resolves against
                            // the connection's default schema.
                            cleanScript = string.Format("Truncate table [{0}].[{1}]", tableSchema.Replace("]", "]]"), tableName.Replace("]", "]]"));
                        }
                        else
                        {
                            cleanScript = string.Format("Truncate table [{0}]", tableName.Replace("]", "]]"));
                        }

                        using (System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(wkrDBCred.GetConnectionString()))
                        {
                            sqlConn.Open();
                            System.Data.SqlClient.SqlCommand dbCmd = new System.Data.SqlClient.SqlCommand(cleanScript, sqlConn);
                            dbCmd.ExecuteNonQuery();

                            res = true;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Invalid execCaseID or execTaskID");
            }
            return res;
        }

        /// <summary>
        /// Check the original data or state for ExecTask is changed meantime
        /// </summary>
        /// <param name="execTaskID"></param>
        /// <param name="originalDataVersion"></param>
        public void CheckExecTaskDataVersionIsAligned(string execTaskID, int originalDataVersion)
        {
            // Counts exec-task rows with this ID, the absolute value of the version and status
            // Processing; zero rows means the task was changed or moved on, and the method throws.
            // Passing -5 matches a stored version 5.
            try
            {
                dtBaseOpr dtOp = new dtBaseOpr(new dtEXECTaskList(new typLoginUserInfo()), _curDataProvider);
                clsQuery selVersion = dtOp.mCurDataInfo.GetQuerySet();
                selVersion.mWhereSet.AddItem("ExecTaskID", execTaskID);
                selVersion.mWhereSet.AddItem("TaskDataVersion", Math.Abs(originalDataVersion));
                selVersion.mWhereSet.AddItem("TaskStatus", enuSQLCompare.enuEqual, enuTaskStatusCategory.Processing.ToString());
                if (dtOp.mDataAccessProvider.ExecuteCount(selVersion) == 0)
                {
                    throw new clsException("VersionTracking", string.Format("Oringal version:{0}", originalDataVersion.ToString()),
                        "Data version or status has been changed.");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the version mismatch thrown above and an
                // OverflowException from Math.Abs on int.MinValue, is rethrown as a clsException
                // carrying the exec task ID and the caught message.
                throw new clsException("VersionTracking", execTaskID, ex.Message);
            }
        }


        /// <summary>
        /// Decides whether text found between two marks, marks included, is a parameter name. A
        /// candidate containing a comma, colon, space, quote, equals sign, arithmetic operator, !,
        /// &lt;, &gt;, dot or parenthesis splits into more than one piece and is rejected, as is
        /// exactly ##; null or empty counts as complete.
        /// </summary>
        private bool Parse_IsCompletedString(string subSQL)
        {
            if (!string.IsNullOrEmpty(subSQL))
            {
                char[] spliterChars = { ',', ':', ' ', '\'', '=', '+', '-', '/', '*', '!', '>', '<', '.', '(', ')' };
                if ((subSQL.Split(spliterChars).Length > 1) || (string.Equals(subSQL, "##")))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up the first parameter row with IsDatabase = 0 that has this name for the case,
        /// returns its value and sets isBizDate when IsBizDate is 1. It returns true or throws: an
        /// empty case ID or name, or no matching row, raises an exception. A row with an empty
        /// value gives an empty replacement, so the marked text simply drops out of the script.
        /// </summary>
        private bool Parse_GetReplacement(string execCaseID, string srcMark, out string dstReplacement, out bool isBizDate)
        {
            bool res = true;
            dstReplacement = string.Empty;
            isBizDate = false;
            if (!string.IsNullOrEmpty(execCaseID) && !string.IsNullOrEmpty(srcMark))
            {
                dtBaseOpr sqlDBContext = new dtBaseOpr(new dtEXECParameterSet(new typLoginUserInfo()), _curDataProvider);
                clsQuery sql_Parameter = sqlDBContext.mCurDataInfo.GetQuerySet();
                sql_Parameter.mSelectSet.mTopNum = 1;
                sql_Parameter.mSelectSet.AddSelItem("ParameterValue");
                sql_Parameter.mSelectSet.AddSelItem("IsBizDate");
                sql_Parameter.mWhereSet.AddItem("ParameterName", srcMark);
                sql_Parameter.mWhereSet.AddItem("ExecCaseID", execCaseID);
                sql_Parameter.mWhereSet.AddItem("IsDatabase", 0);

                ArrayList resInfo = sqlDBContext.SearchIntoArrayList(sql_Parameter);
                if (resInfo != null && resInfo.Count > 0)
                {
                    Hashtable curItem = resInfo[0] as Hashtable;
                    dstReplacement = clsArrayOpr.GetHashTableString(curItem, "ParameterValue");
                    isBizDate = (clsArrayOpr.GetHashTableInt(curItem, "IsBizDate") == 1);
                    return res;
                }
                else
                {
                    throw new Exception(string.Format("Can't find the customized the parameter for {0}", srcMark));
                }
            }
            else
            {
                throw new Exception("Invalid execCaseID or Source Mark");
            }
        }
    }
}
