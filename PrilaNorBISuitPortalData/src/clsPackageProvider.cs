/*
 * Reads and writes the portal's package data: packages, task groups, DB scripts, working tables,
 * linked servers, parameters, schedules, tasks with their child settings, condition items and
 * switches, approvers, package users, and execution cases with their logs. Nearly every method
 * wraps an entity object in a dtBaseOpr bound to the inherited _CurDataProvider and _CurUserInfo,
 * fills a clsQuery with filters, ordering and paging, then searches, counts, updates or deletes;
 * rows come back as Hashtables, usually inside ArrayLists. Saves go through FulfillUserOperate,
 * and most deletes are soft, setting IsDeleted plus audit columns while matching each row's
 * SYS_UpdatedKey. Set_Package_Task_Update is the one method that wraps its writes in a provider
 * transaction, while the three upload methods open their own SqlConnection from
 * _CurDataConnectionString.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.Comm;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.DBHelper;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.Utilities.Database;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// Holds no fields of its own. Every method builds fresh dtBaseOpr and query objects per call
    /// and relies on members inherited from clsBasicBizOpr: the data and log providers, the
    /// connection string, the current user and the resource manager.
    /// </summary>
    public class clsPackageProvider : clsBasicBizOpr
    {
        /// <summary>
        /// Scopes the query to the current user's account through mUserAccountID. Category and
        /// keyword are assigned only when they are not blank, so a blank argument leaves that
        /// property unset instead of filtering on an empty value. No paging is applied here: iCount
        /// is simply the number of rows the procedure returned.
        /// </summary>
        public ArrayList Get_PackageList(string packageCategory, string key, out int iCount)
        {
            //用存储过程实现查询
            procPKGQueryPackageByDateRole procQuery = new procPKGQueryPackageByDateRole(_CurDataProvider);
            procQuery.mUserAccountID = _CurUserInfo.mAccountID;
            if (!string.IsNullOrWhiteSpace(packageCategory))
            {
                procQuery.mPackageCategory = packageCategory;
            }
            if (!string.IsNullOrWhiteSpace(key))
            {
                procQuery.mKeyWord = key;
            }
            ArrayList arrPkgs = procQuery.ProcExecuteReturnArrayList();
            iCount = arrPkgs.Count;
            return arrPkgs;
        }

        /// <summary>
        /// Reads from the dtPKGPackageVw view after passing the ID through clsString.GetSafeString.
        /// The result is whatever SearchByIDIntoHashTable gives for that ID; Get_Package_BasicInfo
        /// tests it for null before reading from it.
        /// </summary>
        public Hashtable Get_Package_Item_Basic(string pkgID)
        {
            pkgID = clsString.GetSafeString(pkgID);
            dtBase dtPackage = new dtPKGPackageVw(_CurUserInfo);
            dtBaseOpr optrPkg = new dtBaseOpr(dtPackage, _CurDataProvider);
            return optrPkg.SearchByIDIntoHashTable(pkgID);
        }

        /// <summary>
        /// Returns the keys of the rows written, or null when the save fails. The other Set_..._Update
        /// methods follow the same rule.
        /// </summary>
        public ArrayList Set_Package_Basic_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            // Writes go to the dtPKGPackage table entity, while Get_Package_Item_Basic reads the
            // dtPKGPackageVw view.
            dtBaseOpr optrPkg = new dtBaseOpr(new dtPKGPackage(_CurUserInfo), _CurDataProvider);
            if (!optrPkg.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Soft-deletes every listed package in a single Update: IsDeleted becomes 1 and
        /// SYS_UpdatedBy and SYS_UpdatedTime record the current user and time. Returns Update's
        /// result; any exception is caught, its message goes to errMsg and the result stays 0.
        /// </summary>
        public int Set_Package_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                //Package
                dtBaseOpr optrPkg = new dtBaseOpr(new dtPKGPackage(_CurUserInfo), _CurDataProvider);
                clsQuery queryPkg = optrPkg.mCurDataInfo.GetQuerySet();
                queryPkg.mUpdateSet.AddItem("IsDeleted", 1);
                queryPkg.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                queryPkg.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                // The outer set collects one group per row. Each inner group, built with
                // clsWhereSet(true), pairs the PackageID with the SYS_UpdatedKey the caller last
                // read, so a row whose key has changed since then is not matched and is left as it
                // is.
                clsWhereSet whereSet = new clsWhereSet(false);
                string pkgID = string.Empty;
                foreach (Hashtable hstItem in arrList)
                {
                    pkgID = clsArrayOpr.GetHashTableString(hstItem, "PackageID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    // Items without a PackageID add no condition at all, instead of adding a group
                    // that compares against an empty ID.
                    if (!string.IsNullOrEmpty(pkgID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("PackageID", pkgID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                queryPkg.mWhereSet.AddItem(whereSet);
                result = optrPkg.Update(queryPkg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns the package name, or an empty string when pkgID is empty or no package row comes
        /// back.
        /// </summary>
        public string Get_Package_BasicInfo(string pkgID)
        {
            string basicInfo = string.Empty;
            if (!string.IsNullOrEmpty(pkgID))
            {
                Hashtable hstPkg = Get_Package_Item_Basic(pkgID);
                if (hstPkg != null)
                {
                    basicInfo = clsArrayOpr.GetHashTableString(hstPkg, "PackageName");
                }
            }
            return basicInfo;
        }

        /// <summary>
        /// Pages through a package's non-deleted task groups, ordered by PreferOrder then
        /// TaskGroupName. iCount comes from ExecuteCount on the same query, run before the page is
        /// fetched, so it reflects the same filters as the returned rows.
        /// </summary>
        public ArrayList Get_Package_TaskGroupList(string pkgID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskGroup(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mWhereSet.AddItem("PackageID", pkgID);
            query.mOrderBySet.AddOrderBy("PreferOrder");
            query.mOrderBySet.AddOrderBy("TaskGroupName");
            iCount = taskOperate.mDataAccessProvider.ExecuteCount(query);
            return taskOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Reads the dtPKGTaskGroup table entity itself, the same entity
        /// Set_Package_TaskGroup_Update writes, after clsString.GetSafeString has been applied to
        /// the ID.
        /// </summary>
        public Hashtable Get_Package_TaskGroupItem(string tkgID)
        {
            tkgID = clsString.GetSafeString(tkgID);
            dtBaseOpr taskGroupOpt = new dtBaseOpr(new dtPKGTaskGroup(_CurUserInfo), _CurDataProvider);
            return taskGroupOpt.SearchByIDIntoHashTable(tkgID);
        }

        public ArrayList Set_Package_TaskGroup_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrTaskGroup = new dtBaseOpr(new dtPKGTaskGroup(_CurUserInfo), _CurDataProvider);
            if (!optrTaskGroup.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Same soft-delete pattern as Set_Package_LogicDelete, keyed on TaskGroupID plus
        /// SYS_UpdatedKey; rows with an empty TaskGroupID are skipped, and errors come back in
        /// errMsg with a 0 result.
        /// </summary>
        public int Set_Package_TaskGroup_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrTaskGroup = new dtBaseOpr(new dtPKGTaskGroup(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrTaskGroup.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string tkgID = clsArrayOpr.GetHashTableString(hstItem, "TaskGroupID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(tkgID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("TaskGroupID", tkgID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrTaskGroup.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns only TaskGroupName and TaskGroupID for the package's groups that are enabled and
        /// not deleted, in PreferOrder, with no paging and no count.
        /// </summary>
        public ArrayList Get_Shared_Package_TaskGroup(string pkgID)
        {
            dtBaseOpr optrSharedTaskGroup = new dtBaseOpr(new dtPKGTaskGroup(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrSharedTaskGroup.mCurDataInfo.GetQuerySet();
            query.mSelectSet.AddSelItem("TaskGroupName");
            query.mSelectSet.AddSelItem("TaskGroupID");
            query.mWhereSet.AddItem("PackageID", pkgID);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mWhereSet.AddItem("IsEnabled", 1);
            query.mOrderBySet.AddOrderBy("PreferOrder");
            return optrSharedTaskGroup.SearchIntoArrayList(query);
        }

        #region Package_DBScript
        /// <summary>
        /// Pages through a package's non-deleted DB scripts in CreateSequence order, with iCount
        /// from the same query.
        /// </summary>
        public ArrayList Get_Package_DBScriptList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr dbScriptOperate = new dtBaseOpr(new dtPKGDBScript(_CurUserInfo), _CurDataProvider);
            clsQuery query = dbScriptOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                // When a task group is given, a script qualifies if its TaskGroupIDs column is
                // empty or matches taskGroupID through enuLikeAll. Since a value cannot be both
                // empty and match a non-empty ID, the two items act as alternatives, so scripts
                // tied to no group appear under every group.
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mOrderBySet.AddOrderBy("CreateSequence");
            iCount = dbScriptOperate.mDataAccessProvider.ExecuteCount(query);
            return dbScriptOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Loads one script by ID from dtPKGDBScript, the same entity the update and delete below
        /// use.
        /// </summary>
        public Hashtable Get_Package_DBScriptItem(string dbScriptID)
        {
            dbScriptID = clsString.GetSafeString(dbScriptID);
            dtBaseOpr dbScriptOpt = new dtBaseOpr(new dtPKGDBScript(_CurUserInfo), _CurDataProvider);
            return dbScriptOpt.SearchByIDIntoHashTable(dbScriptID);
        }

        /// <summary>
        /// Saves through FulfillUserOperate and follows the null-on-failure rule described on
        /// Set_Package_Basic_Update.
        /// </summary>
        public ArrayList Set_Package_DBScript_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrDBScript = new dtBaseOpr(new dtPKGDBScript(_CurUserInfo), _CurDataProvider);
            if (!optrDBScript.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Soft-deletes scripts by ScriptID and SYS_UpdatedKey in one Update, skipping items with
        /// no ScriptID; exceptions are caught into errMsg and the result stays 0.
        /// </summary>
        public int Set_Package_DBScript_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrDBScript = new dtBaseOpr(new dtPKGDBScript(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrDBScript.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string scriptID = clsArrayOpr.GetHashTableString(hstItem, "ScriptID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(scriptID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("ScriptID", scriptID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrDBScript.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Package_WorkingTable
        /// <summary>
        /// Pages through a package's non-deleted working tables from the dtPKGWorkingTableVw view,
        /// ordered by DataTableName, with the same optional TaskGroupIDs filter as the script list:
        /// an empty TaskGroupIDs or an enuLikeAll match on taskGroupID.
        /// </summary>
        public ArrayList Get_Package_WorkingTableList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr dbTableOperate = new dtBaseOpr(new dtPKGWorkingTableVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = dbTableOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mOrderBySet.AddOrderBy("DataTableName");
            iCount = dbTableOperate.mDataAccessProvider.ExecuteCount(query);
            return dbTableOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Reads a single working table from the view, not the table entity, after
        /// clsString.GetSafeString is applied to the ID.
        /// </summary>
        public Hashtable Get_Package_WorkingTableItem(string tblID)
        {
            tblID = clsString.GetSafeString(tblID);
            dtBaseOpr dbTableOpt = new dtBaseOpr(new dtPKGWorkingTableVw(_CurUserInfo), _CurDataProvider);
            return dbTableOpt.SearchByIDIntoHashTable(tblID);
        }

        public ArrayList Set_Package_WorkingTable_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            // Saves through dtPKGWorkingTable, whereas both readers above use the
            // dtPKGWorkingTableVw view.
            dtBaseOpr optrDBTable = new dtBaseOpr(new dtPKGWorkingTable(_CurUserInfo), _CurDataProvider);
            if (!optrDBTable.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Soft-deletes by DataTableID paired with SYS_UpdatedKey, in the same shape as the other
        /// logic deletes; empty IDs are skipped and exceptions end up in errMsg with a 0 result.
        /// </summary>
        public int Set_Package_WorkingTable_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrDBTable = new dtBaseOpr(new dtCOMMDataTable(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrDBTable.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string tblID = clsArrayOpr.GetHashTableString(hstItem, "DataTableID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(tblID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("DataTableID", tblID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrDBTable.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Package_LinkedServer
        /// <summary>
        /// Pages through a package's linked servers ordered by DBLinkedServerName. A server is
        /// listed only when it is not deleted and both its database and its data source are enabled
        /// and not deleted; the task group filter works as in the script list.
        /// </summary>
        public ArrayList Get_Package_LinkedServerList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr LSOperate = new dtBaseOpr(new dtPKGLinkedServerVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = LSOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mWhereSet.AddItem("IsDeletedDatabase", 0);
            query.mWhereSet.AddItem("IsEnabledDatabase", 1);
            query.mWhereSet.AddItem("IsDeletedDataSource", 0);
            query.mWhereSet.AddItem("IsEnabledDataSource", 1);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("DBLinkedServerName");
            iCount = LSOperate.mDataAccessProvider.ExecuteCount(query);
            return LSOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Reads one linked server from the dtPKGLinkedServerVw view; saving and deleting use the
        /// dtPKGLinkedServer table entity instead.
        /// </summary>
        public Hashtable Get_Package_LinkedServerItem(string svrID)
        {
            svrID = clsString.GetSafeString(svrID);
            dtBaseOpr optrSvr = new dtBaseOpr(new dtPKGLinkedServerVw(_CurUserInfo), _CurDataProvider);
            return optrSvr.SearchByIDIntoHashTable(svrID);
        }

        public ArrayList Set_Package_LinkedServer_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrSvr = new dtBaseOpr(new dtPKGLinkedServer(_CurUserInfo), _CurDataProvider);
            if (!optrSvr.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Soft-deletes by LinkedServerID plus SYS_UpdatedKey in one Update; failures return 0 with
        /// the exception message in errMsg.
        /// </summary>
        public int Set_Package_LinkedServer_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrSvr = new dtBaseOpr(new dtPKGLinkedServer(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrSvr.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string svrID = clsArrayOpr.GetHashTableString(hstItem, "LinkedServerID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(svrID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("LinkedServerID", svrID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrSvr.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Package_Parameter
        /// <summary>
        /// Builds a JavaScript-style array literal of the package's enabled, non-deleted
        /// parameters, sorted by ParamName. Two rows give [{id:"P1", text:"Start"},{id:"P2",
        /// text:"Say \"hi\""}]. Keys are unquoted and only the name is escaped, and with no rows
        /// the result is [].
        /// </summary>
        public string Get_Package_ParameterListForSelect(string pkgID)
        {
            StringBuilder sb = new StringBuilder();
            dtBaseOpr optrParameterSet = new dtBaseOpr(new dtPKGParameterSetVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrParameterSet.mCurDataInfo.GetQuerySet();
            query.mSelectSet.AddSelItem("ParameterID");
            query.mSelectSet.AddSelItem("ParamName");
            query.mWhereSet.AddItem("PackageID", pkgID);
            query.mWhereSet.AddItem("IsEnabled", 1);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("ParamName");
            ArrayList arrPar = optrParameterSet.SearchIntoArrayList(query);
            if (arrPar != null && arrPar.Count > 0)
            {
                for (int i = 0; i < arrPar.Count; i++)
                {
                    Hashtable hstItem = arrPar[i] as Hashtable;
                    string parameterID = clsArrayOpr.GetHashTableString(hstItem, "ParameterID");
                    string paramName = clsArrayOpr.GetHashTableString(hstItem, "ParamName");
                    // Backslashes are doubled before quotes are escaped. For the name a"b the
                    // result is a\"b; doing the quote step first would give a\\"b, where the
                    // doubled backslash leaves the quote free to close the string early.
                    sb.Append(
                        string.Format("{{id:\"{0}\", text:\"{1}\"}}",
                        parameterID, paramName.Replace("\\", "\\\\").Replace("\"", "\\\""))
                    );
                    // Adds a comma after every entry except the last, so the list has no trailing
                    // comma.
                    if (i < arrPar.Count - 1)
                    {
                        sb.Append(",");
                    }
                }
            }
            return string.Format("[{0}]", sb.ToString());
        }

        /// <summary>
        /// Pages through a package's parameter sets ordered by ParamName, with the same optional
        /// task group filter as the other lists; rows also have to pass the database and data
        /// source flag filters and be non-deleted themselves.
        /// </summary>
        public ArrayList Get_Package_ParameterSetList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr optrParameterSet = new dtBaseOpr(new dtPKGParameterSetVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrParameterSet.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mWhereSet.AddItem("IsDeletedDatabase", 0);
            query.mWhereSet.AddItem("IsEnabledDatabase", 1f, 1f);
            query.mWhereSet.AddItem("IsDeletedDataSource", 0);
            query.mWhereSet.AddItem("IsEnabledDataSource", 1f, 1f);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("ParamName");
            iCount = optrParameterSet.mDataAccessProvider.ExecuteCount(query);
            return optrParameterSet.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Reads one parameter set from the dtPKGParameterSetVw view; the update and delete below
        /// write the dtPKGParameterSet entity.
        /// </summary>
        public Hashtable Get_Package_ParameterSetItem(string parID)
        {
            parID = clsString.GetSafeString(parID);
            dtBaseOpr parOpt = new dtBaseOpr(new dtPKGParameterSetVw(_CurUserInfo), _CurDataProvider);
            return parOpt.SearchByIDIntoHashTable(parID);
        }

        public ArrayList Set_Package_ParameterSet_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrParameter = new dtBaseOpr(new dtPKGParameterSet(_CurUserInfo), _CurDataProvider);
            if (!optrParameter.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Soft-deletes by ParameterID plus SYS_UpdatedKey; items without an ID are skipped, and an
        /// exception is reported through errMsg with a 0 result.
        /// </summary>
        public int Set_Package_ParameterSet_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrParameter = new dtBaseOpr(new dtPKGParameterSet(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrParameter.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string pramID = clsArrayOpr.GetHashTableString(hstItem, "ParameterID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(pramID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("ParameterID", pramID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrParameter.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Package_Scheduler
        /// <summary>
        /// Pages through a package's non-deleted schedules with an explicit column list, ordered by
        /// ScheduleName. Only schedules whose package is enabled and not deleted are returned.
        /// </summary>
        public ArrayList Get_Package_SchedulerList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr schedulerOperate = new dtBaseOpr(new dtPKGScheduleVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = schedulerOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mSelectSet.AddSelItem("ScheduleID");
            query.mSelectSet.AddSelItem("ScheduleName");
            query.mSelectSet.AddSelItem("CronFrequency");
            // Dates come out as text through SQL Server CONVERT style 20 cut to varchar(10), which
            // is yyyy-mm-dd. The times below use style 108 in varchar(8), which is hh:mi:ss. Each
            // expression is aliased back to its own column name, so callers read the usual keys.
            query.mSelectSet.AddSelItem(string.Format("convert(varchar(10),{0},20)", "CronStartDate"), "CronStartDate", true);
            query.mSelectSet.AddSelItem(string.Format("convert(varchar(10),{0},20)", "CronEndDate"), "CronEndDate", true);
            query.mSelectSet.AddSelItem("IsProd");
            query.mSelectSet.AddSelItem("IsEnabled");
            query.mSelectSet.AddSelItem("IsActivated");
            query.mSelectSet.AddSelItem("SchedulerOwnerName");
            query.mSelectSet.AddSelItem("SYS_UpdatedKey");
            query.mSelectSet.AddSelItem(string.Format("Convert(varchar(8),{0},108)", "CronTimePoint"), "CronTimePoint", true);
            query.mSelectSet.AddSelItem(string.Format("convert(varchar(8),{0},108)", "PublishTimePoint"), "PublishTimePoint", true);
            query.mSelectSet.AddSelItem("TaskGroupName");
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                // This list filters on the TaskGroupID column, while the other lists use
                // TaskGroupIDs. It keeps rows where that column is empty or matches taskGroupID
                // through enuLikeAll.
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupID", string.Empty);
                whereCondition.AddItem("TaskGroupID", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mWhereSet.AddItem("IsDeletedPackage", 0);
            query.mWhereSet.AddItem("IsEnabledPackage", 1);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("ScheduleName");
            iCount = schedulerOperate.mDataAccessProvider.ExecuteCount(query);
            return schedulerOperate.SearchIntoArrayList(query);
        }

        public Hashtable Get_Package_SchedulerItem(string schID)
        {
            schID = clsString.GetSafeString(schID);
            dtBaseOpr schOpt = new dtBaseOpr(new dtPKGScheduleVw(_CurUserInfo), _CurDataProvider);
            // An unknown schedule gives null.
            Hashtable result = schOpt.SearchByIDIntoHashTable(schID);
            if (result == null) { return null; }
            // Turns the raw values into the same text shapes the list query produces in SQL:
            // yyyy-MM-dd for the two dates and HH:mm:ss for the two time points.
            result["CronStartDate"] = clsDateTimeOpr.FormatDateObject(result["CronStartDate"], "yyyy-MM-dd");
            result["CronEndDate"] = clsDateTimeOpr.FormatDateObject(result["CronEndDate"], "yyyy-MM-dd");
            result["CronTimePoint"] = clsDateTimeOpr.FormatDateObject(result["CronTimePoint"], "HH:mm:ss");
            result["PublishTimePoint"] = clsDateTimeOpr.FormatDateObject(result["PublishTimePoint"], "HH:mm:ss");
            return result;
        }

        public ArrayList Set_Package_Scheduler_Update(Hashtable htItem)
        {
            ArrayList arrResult = new ArrayList();
            dtBaseOpr optrSch = new dtBaseOpr(new dtPKGSchedule(_CurUserInfo), _CurDataProvider);
            // When the caller leaves ScheduleOwnerID blank and the current user has an ID, the
            // schedule is stamped as owned by the current user. An owner that is already supplied
            // is kept.
            if (!string.IsNullOrWhiteSpace(_CurUserInfo.mUserID) && string.IsNullOrWhiteSpace(clsArrayOpr.GetHashTableString(htItem, "ScheduleOwnerID")))
            {
                clsArrayOpr.UpdateKeyValue(htItem, "ScheduleOwnerID", _CurUserInfo.mUserID);
            }
            if (!optrSch.FulfillUserOperate(htItem, arrResult))
            {
                return null;
            }
            return arrResult;
        }

        /// <summary>
        /// Soft-deletes schedules by ScheduleID plus SYS_UpdatedKey in one Update, with the same
        /// error handling as the other logic deletes.
        /// </summary>
        public int Set_Package_Scheduler_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrSch = new dtBaseOpr(new dtPKGSchedule(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrSch.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string schID = clsArrayOpr.GetHashTableString(hstItem, "ScheduleID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(schID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("ScheduleID", schID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrSch.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        // TaskList
        public ArrayList Get_Package_TaskList(string pkgID, string taskGroupID, string exceptedTaskID, int startPage, int pageSize, out int iCount)
        {
            // Pages through a package's non-deleted tasks ordered by SequenceValue then TaskName,
            // with the usual optional TaskGroupIDs filter.
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            // A non-blank exceptedTaskID drops that one task from both the count and the page,
            // using a not-equal comparison on TaskID.
            if (!string.IsNullOrWhiteSpace(exceptedTaskID))
            {
                query.mWhereSet.AddItem("TaskID", enuSQLCompare.enuNotEqual, exceptedTaskID);
            }
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SequenceValue");
            query.mOrderBySet.AddOrderBy("TaskName");
            iCount = taskOperate.mDataAccessProvider.ExecuteCount(query);
            return taskOperate.SearchIntoArrayList(query);
        }
        /// <summary>
        /// Reads one task from the dtPKGTaskVw view after clsString.GetSafeString is applied to the
        /// ID.
        /// </summary>
        public Hashtable Get_Package_TaskItem(string tskID)
        {
            tskID = clsString.GetSafeString(tskID);
            dtBaseOpr taskOpt = new dtBaseOpr(new dtPKGTaskVw(_CurUserInfo), _CurDataProvider);
            return taskOpt.SearchByIDIntoHashTable(tskID);
        }

        /// <summary>
        /// Saves a task and its optional child settings as one unit. Each non-null child Hashtable
        /// is stamped with the task's ID and saved in turn, and each step runs only while every
        /// earlier save has succeeded. A failed save rolls everything back and returns null; an
        /// exception rolls back and is rethrown; otherwise the transaction commits and the
        /// collected keys are returned.
        /// </summary>
        public ArrayList Set_Package_Task_Update(Hashtable htItem, Hashtable htPreCondition, ArrayList dbMapping, 
            Hashtable fileInfo, Hashtable generateExcelInfo, Hashtable emailInfo, Hashtable wxMsg, Hashtable fileCopyInfo, Hashtable taskConfigure)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            bool flag = false;
            // Begins before the try, so a failure in TransactionBegin itself is not followed by a
            // rollback call.
            this._CurDataProvider.TransactionBegin();
            try
            {
                dtBaseOpr optrTask = new dtBaseOpr(new dtPKGTask(_CurUserInfo), _CurDataProvider);
                flag = optrTask.FulfillUserOperate(htItem, arrImpactedIDs);
                if (flag)
                {
                    // The task ID is read back from the keys the task save returned. This covers a
                    // new task whose ID is only assigned there, so every child row below is keyed to
                    // the same task.
                    string taskID = clsArrayOpr.GetValue(arrImpactedIDs, "TaskID");
                    // Refreshes the task's hasPreCondition flag from its condition items inside
                    // the same transaction. It runs before the precondition row below is saved and
                    // counts only condition items, not that row.
                    Update_Package_Task_HasPreConditionFlag(taskID);

                    if (flag && htPreCondition != null)
                    {
                        clsArrayOpr.UpdateKeyValue(htPreCondition, "TaskID", taskID);
                        optrTask = new dtBaseOpr(new dtPKGTaskPreCondition(_CurUserInfo), _CurDataProvider);
                        flag = optrTask.FulfillUserOperate(htPreCondition, arrImpactedIDs);
                    }
                    // The task's existing DB mappings are deleted whenever the task save succeeds,
                    // even when dbMapping is null, so a null list clears them. The new mapping set
                    // is then written after the delete. If the precondition save has already
                    // failed, the rollback at the end also undoes this delete.
                    optrTask = new dtBaseOpr(new dtPKGTaskDBMapping(_CurUserInfo), _CurDataProvider);
                    clsQuery query = optrTask.mCurDataInfo.GetQuerySet();
                    query.mWhereSet.AddItem("TaskID", taskID);
                    optrTask.Delete(query.ToString(enuQueryOperate.enuDelete));
                    // Mapping results go to a separate list, so the returned key list holds only the
                    // task and the other child saves.
                    ArrayList arrTmp = new ArrayList();
                    if (flag && dbMapping != null)
                    {
                        clsArrayOpr.UpdateKeyValue(dbMapping, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(dbMapping, arrTmp, false);
                    }

                    // The file, generator, email, wxMsg, file copy and configure settings all take
                    // the same step: skip the step when the Hashtable is null, stamp TaskID, save
                    // into arrImpactedIDs, and set flag to false to stop the chain on failure.
                    if (flag && fileInfo != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskFile(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(fileInfo, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(fileInfo, arrImpactedIDs);
                    }

                    if (flag && generateExcelInfo != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskGenerator(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(generateExcelInfo, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(generateExcelInfo, arrImpactedIDs);
                    }

                    if (flag && emailInfo != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskEMail(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(emailInfo, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(emailInfo, arrImpactedIDs);
                    }

                    if (flag && wxMsg != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskWXMsg(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(wxMsg, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(wxMsg, arrImpactedIDs);
                    }
                    if (flag && fileCopyInfo != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskFileCopy(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(fileCopyInfo, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(fileCopyInfo, arrImpactedIDs);
                    }
                    if (flag && taskConfigure != null)
                    {
                        optrTask = new dtBaseOpr(new dtPKGTaskConfigure(_CurUserInfo), _CurDataProvider);
                        clsArrayOpr.UpdateKeyValue(taskConfigure, "TaskID", taskID);
                        flag = optrTask.FulfillUserOperate(taskConfigure, arrImpactedIDs);
                    }
                }
            }
            catch
            {
                // A step that throws leaves no transaction open on the provider.
                _CurDataProvider.TransactionRollBack();
                throw;
            }
            // Commit or rollback is decided once, from the final flag. A failure at any step
            // leaves flag false, so every earlier write in the call, including the mapping delete,
            // is undone.
            if (!flag)
            {
                _CurDataProvider.TransactionRollBack();
                arrImpactedIDs = null;
            }
            else
            {
                _CurDataProvider.TransactionCommit();
            }
            return arrImpactedIDs;
        }
        /// <summary>
        /// Soft-deletes tasks by TaskID plus SYS_UpdatedKey in one Update, built like the other
        /// logic deletes; exceptions come back through errMsg with a 0 result.
        /// </summary>
        public int Set_Package_Task_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrPkgTask = new dtBaseOpr(new dtPKGTaskVw(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrPkgTask.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string tskID = clsArrayOpr.GetHashTableString(hstItem, "TaskID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(tskID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("TaskID", tskID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrPkgTask.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns every non-deleted field of table tblID, ordered by FieldOrdinal then FieldName,
        /// with the task's source mapping merged in. Each mapping whose SrcFieldName is not empty
        /// copies SrcFieldName and DataFormat onto the field whose DataTableFieldID equals its
        /// TableFieldID. For example, mapping {TableFieldID:"F2", SrcFieldName:"Amount"} updates
        /// only the F2 row, and unmapped fields come back exactly as read.
        /// </summary>
        public ArrayList Get_Package_Task_DBMappingList(string taskID, string tblID)
        {
            dtBaseOpr fieldOpt = new dtBaseOpr(new dtCOMMDataTableField(_CurUserInfo), _CurDataProvider);
            clsQuery query = fieldOpt.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("DataTableID", tblID);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("FieldOrdinal");
            query.mOrderBySet.AddOrderBy("FieldName");
            ArrayList arrResult = fieldOpt.SearchIntoArrayList(query);
            dtBaseOpr mappingOpt = new dtBaseOpr(new dtPKGTaskDBMappingVw(_CurUserInfo), _CurDataProvider);
            query = mappingOpt.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("SrcFieldName", enuSQLCompare.enuNotEqual, string.Empty);
            ArrayList arrMapping = mappingOpt.SearchIntoArrayList(query);
            foreach (Hashtable htItem in arrMapping)
            {
                string tableFieldID = clsArrayOpr.GetHashTableString(htItem, "TableFieldID");
                string fieldName = clsArrayOpr.GetHashTableString(htItem, "SrcFieldName");
                string dataFormat = clsArrayOpr.GetHashTableString(htItem, "DataFormat");
                for (int i = 0; i < arrResult.Count; i++)
                {
                    Hashtable hstItem = arrResult[i] as Hashtable;
                    // IDs are compared ignoring case, so "f2" and "F2" count as the same field.
                    if (string.Equals(clsArrayOpr.GetHashTableString(hstItem, "DataTableFieldID"), tableFieldID, StringComparison.CurrentCultureIgnoreCase))
                    {
                        clsArrayOpr.UpdateKeyValue(hstItem, "SrcFieldName", fieldName);
                        clsArrayOpr.UpdateKeyValue(hstItem, "DataFormat", dataFormat);
                        // Stops at the first matching field, so when a field ID appears twice only
                        // its first occurrence receives the mapping.
                        break;
                    }
                }
            }
            return arrResult;
        }

        /// <summary>
        /// Returns the task's file settings row, or null when there is none. If several rows share
        /// the TaskID, the first one returned wins. The generator, email, wxMsg, file copy and
        /// case-setting readers below follow the same rule.
        /// </summary>
        public Hashtable Get_Package_Task_FileInfo(string taskID)
        {
            dtPKGTaskFile dtTaskFile = new dtPKGTaskFile(_CurUserInfo);
            dtBaseOpr optrTaskFile = new dtBaseOpr(dtTaskFile, _CurDataProvider);
            clsQuery query = optrTaskFile.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrTaskFile.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }

        /// <summary>
        /// Reads the generator settings that Set_Package_Task_Update writes through
        /// dtPKGTaskGenerator.
        /// </summary>
        public Hashtable Get_Package_Task_GenerateInfo(string taskID)
        {
            dtBaseOpr optrTaskGen = new dtBaseOpr(new dtPKGTaskGenerator(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrTaskGen.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrTaskGen.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }

        /// <summary>
        /// Returns the task's email settings. Its EMailID is the key used by the attachment and
        /// embedded image methods.
        /// </summary>
        public Hashtable Get_Package_Task_EmailInfo(string taskID)
        {
            dtBaseOpr optrTaskEmail = new dtBaseOpr(new dtPKGTaskEMail(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrTaskEmail.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrTaskEmail.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }

        public Hashtable Get_Package_Task_WXMessageInfo(string taskID)
        {
            dtBaseOpr optrTaskWXMsg = new dtBaseOpr(new dtPKGTaskWXMsg(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrTaskWXMsg.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrTaskWXMsg.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }

        /// <summary>
        /// Lists the generator sheets of a task ordered by SheetIndex then SheetName, with no
        /// paging.
        /// </summary>
        public ArrayList Get_Package_Task_SheetList(string taskID)
        {
            dtBaseOpr optrSheet = new dtBaseOpr(new dtPKGTaskGeneratorSheets(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrSheet.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mOrderBySet.AddOrderBy("SheetIndex");
            query.mOrderBySet.AddOrderBy("SheetName");
            return optrSheet.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Loads one sheet by SheetID after clsString.GetSafeString is applied; the same entity is
        /// used by Set_Package_GenSheet_Update.
        /// </summary>
        public Hashtable Get_Package_Task_SheetInfo(string sheetID)
        {
            sheetID = clsString.GetSafeString(sheetID);
            dtBaseOpr sheetOpt = new dtBaseOpr(new dtPKGTaskGeneratorSheets(_CurUserInfo), _CurDataProvider);
            return sheetOpt.SearchByIDIntoHashTable(sheetID);
        }

        /// <summary>
        /// Lists an email's attachments from the attachments view, ordered by AttachSequence then
        /// AttachmentFileName.
        /// </summary>
        public ArrayList Get_Package_Task_EmailAttachmentList(string emailID)
        {
            dtBaseOpr optrEMailAttachment = new dtBaseOpr(new dtPKGTaskEMailAttachmentsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrEMailAttachment.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("EMailID", emailID);
            query.mOrderBySet.AddOrderBy("AttachSequence");
            query.mOrderBySet.AddOrderBy("AttachmentFileName");
            return optrEMailAttachment.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Lists an email's embedded images ordered by ImgFileName.
        /// </summary>
        public ArrayList Get_Package_Task_EmailImgList(string emailID)
        {
            dtBaseOpr optrEMailImg = new dtBaseOpr(new dtPKGTaskEMailEmbeddedImgs(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrEMailImg.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("EMailID", emailID);
            query.mOrderBySet.AddOrderBy("ImgFileName");
            return optrEMailImg.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Returns generator-type tasks of a package, non-deleted, ordered by SequenceValue then
        /// TaskNo, without paging.
        /// </summary>
        public ArrayList Get_Package_Task_GenerateList(string packageID)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskGeneratorVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("PackageID", packageID);
            // Keeps tasks whose category starts with "Generate" (enuLikeRight writes LIKE 'Generate%').
            query.mWhereSet.AddItem("TaskCategory", enuSQLCompare.enuLikeRight, "Generate");
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SequenceValue");
            query.mOrderBySet.AddOrderBy("TaskNo");
            return taskOperate.SearchIntoArrayList(query);
        }
        /// <summary>
        /// Saves the row into the email attachments entity, dtPKGTaskEMailAttachments, returning
        /// null when FulfillUserOperate fails.
        /// </summary>
        public ArrayList Set_Package_Task_Email_Update(Hashtable ht)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrAttachment = new dtBaseOpr(new dtPKGTaskEMailAttachments(_CurUserInfo), _CurDataProvider);
            if (!optrAttachment.FulfillUserOperate(ht, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }
        /// <summary>
        /// Saves one generator sheet, returning the written keys or null on failure.
        /// </summary>
        public ArrayList Set_Package_GenSheet_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr sheetOpt = new dtBaseOpr(new dtPKGTaskGeneratorSheets(_CurUserInfo), _CurDataProvider);
            if (!sheetOpt.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }
        /// <summary>
        /// Hard-deletes the listed sheets together with their column formats. Format rows for any
        /// listed SheetID go first, so none are left behind for a removed sheet. The returned count
        /// is the sheet delete's result. Unlike the logic deletes, rows match on SheetID alone, and
        /// items with an empty SheetID are not skipped.
        /// </summary>
        public int Set_Package_GenSheet_Delete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                // The format entity is constructed with a new typLoginUserInfo instead of the
                // current user.
                dtBaseOpr subOpr = new dtBaseOpr(new dtPKGTaskGeneratorSheetFormat(new typLoginUserInfo()), _CurDataProvider);
                clsQuery subQuery = subOpr.mCurDataInfo.GetQuerySet();

                dtBaseOpr optrSheet = new dtBaseOpr(new dtPKGTaskGeneratorSheets(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrSheet.mCurDataInfo.GetQuerySet();
                clsWhereSet whereSet = new clsWhereSet(false);
                clsWhereSet subWhereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string sheetID = clsArrayOpr.GetHashTableString(hstItem, "SheetID");
                    whereSet.AddItem("SheetID", sheetID);
                    subWhereSet.AddItem("SheetID", sheetID);
                }
                query.mWhereSet.AddItem(whereSet);
                
                subQuery.mWhereSet.AddItem(subWhereSet);
                subOpr.Delete(subQuery);
                result = optrSheet.Delete(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        #region Generator FileCopy
        /// <summary>
        /// Returns the file copy settings for a task, or null; its FileCopyID keys the source item
        /// methods below.
        /// </summary>
        public Hashtable Get_Package_Task_FileCopyInfo(string taskID)
        {
            dtBaseOpr optrFileCopy = new dtBaseOpr(new dtPKGTaskFileCopy(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrFileCopy.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrFileCopy.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }

        /// <summary>
        /// Lists a file copy's source items from the view, ordered by LocationCategory.
        /// </summary>
        public ArrayList Get_Package_Task_FileCopySrcItemsList(string fileCopyID)
        {
            dtBaseOpr optrSrcItem = new dtBaseOpr(new dtPKGTaskFileCopySrcItemsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrSrcItem.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("FileCopyID", fileCopyID);
            query.mOrderBySet.AddOrderBy("LocationCategory");
            return optrSrcItem.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Stores one uploaded file as a copy source. The whole file at fullPath is read into
        /// memory into FileByteData with LocationCategory "file". The method opens its own
        /// SqlConnection, so the insert is not part of any _CurDataProvider transaction. It returns
        /// true once the insert runs; a missing file or SQL error surfaces as an exception, not as
        /// false.
        /// </summary>
        public bool Set_Package_Task_FileCopy_Upload(string fileCopyID, string fileName, string fileExtName, string fullPath)
        {
            // Only fixed schema, table and column names are formatted into the SQL text, and every
            // value is sent as a parameter. The same placeholder number builds both the bracketed
            // column name and its matching @ parameter.
            string addSQL = string.Format(@"INSERT INTO [{0}].[{1}] ([{2}],[{3}],[{4}],[{5}],[{6}],[{7}]) values (@{2},@{3},@{4},@{5},@{6},@{7})"
            ,
            "PKG",
            "TaskFileCopy_SrcItems",
            "FileCopySrcID",
            "FileCopyID",
            "LocationCategory",
            "SpecificFileName",
            "FileExtension",
            "FileByteData"
            );
            using (SqlConnection conn = new SqlConnection(_CurDataConnectionString))
            {
                SqlCommand cmd = new SqlCommand(addSQL, conn);
                // The new key is a GUID with its four hyphens removed, leaving 32 hex characters.
                cmd.Parameters.AddWithValue("@FileCopySrcID", Guid.NewGuid().ToString().Replace("-", ""));
                cmd.Parameters.AddWithValue("@FileCopyID", fileCopyID);
                cmd.Parameters.AddWithValue("@LocationCategory", "file");
                cmd.Parameters.AddWithValue("@SpecificFileName", fileName);
                cmd.Parameters.AddWithValue("@FileExtension", fileExtName);
                cmd.Parameters.AddWithValue("@FileByteData", File.ReadAllBytes(fullPath));
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        public ArrayList Set_Package_Task_FileCopySrcItem_Update(Hashtable ht)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrSrcItem = new dtBaseOpr(new dtPKGTaskFileCopySrcItems(_CurUserInfo), _CurDataProvider);
            if (!optrSrcItem.FulfillUserOperate(ht, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Hard-deletes copy sources matching any listed FileCopySrcID, with no SYS_UpdatedKey
        /// check. Exceptions come back in errMsg with a 0 result.
        /// </summary>
        public int Set_Package_Task_FileCopy_DeleteSrcItem(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrSrcItem = new dtBaseOpr(new dtPKGTaskFileCopySrcItems(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrSrcItem.mCurDataInfo.GetQuerySet();

                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string fileCopySrcID = clsArrayOpr.GetHashTableString(hstItem, "FileCopySrcID");
                    whereSet.AddItem("FileCopySrcID", fileCopySrcID);
                }

                query.mWhereSet.AddItem(whereSet);
                result = optrSrcItem.Delete(query);

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Generator Edit ColumnStyle
        /// <summary>
        /// Lists a sheet's column formats ordered by ColumnName.
        /// </summary>
        public ArrayList Get_Package_Task_SheetColumnFormatList(string sheetID)
        {
            dtBaseOpr formatOpt = new dtBaseOpr(new dtPKGTaskGeneratorSheetFormat(_CurUserInfo), _CurDataProvider);
            clsQuery query = formatOpt.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("SheetID", sheetID);
            query.mOrderBySet.AddOrderBy("ColumnName");
            return formatOpt.SearchIntoArrayList(query);
        }
        public Hashtable Get_Package_Task_SheetColumnFormat_Item(string columnFormatID)
        {
            columnFormatID = clsString.GetSafeString(columnFormatID);
            dtBaseOpr formatOpt = new dtBaseOpr(new dtPKGTaskGeneratorSheetFormat(_CurUserInfo), _CurDataProvider);
            return formatOpt.SearchByIDIntoHashTable(columnFormatID);
        }
        /// <summary>
        /// Despite its Get_ prefix, this saves a column format through FulfillUserOperate and
        /// returns null when that fails.
        /// </summary>
        public ArrayList Get_Package_Task_SheetColumnFormat_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr formatOpt = new dtBaseOpr(new dtPKGTaskGeneratorSheetFormat(_CurUserInfo), _CurDataProvider);
            if (!formatOpt.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }
        /// <summary>
        /// Hard-deletes column formats matching any listed ColumnFormatID; errors are reported
        /// through errMsg with a 0 result.
        /// </summary>
        public int Get_Package_Task_SheetColumnFormat_Delete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrSheetFormat = new dtBaseOpr(new dtPKGTaskGeneratorSheetFormat(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrSheetFormat.mCurDataInfo.GetQuerySet();
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string columnFormatID = clsArrayOpr.GetHashTableString(hstItem, "ColumnFormatID");
                    whereSet.AddItem("ColumnFormatID", columnFormatID);
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrSheetFormat.Delete(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        #endregion

        #region Generator EMail
        /// <summary>
        /// Hard-deletes attachments matching any listed AttachmentID, with no SYS_UpdatedKey check.
        /// </summary>
        public int Set_Package_Task_EMail_DeleteAttachment(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {

                dtBaseOpr optrFile = new dtBaseOpr(new dtPKGTaskEMailAttachments(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrFile.mCurDataInfo.GetQuerySet();
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string attachmentID = clsArrayOpr.GetHashTableString(hstItem, "AttachmentID");
                    whereSet.AddItem("AttachmentID", attachmentID);
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrFile.Delete(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Hard-deletes embedded images matching any listed ImgID, with the same error handling as
        /// the attachment delete.
        /// </summary>
        public int Set_Package_Task_EMail_DeleteEmbeddedImg(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrFile = new dtBaseOpr(new dtPKGTaskEMailEmbeddedImgs(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrFile.mCurDataInfo.GetQuerySet();
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string imgID = clsArrayOpr.GetHashTableString(hstItem, "ImgID");
                    whereSet.AddItem("ImgID", imgID);
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrFile.Delete(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Works like the file copy upload: it reads the whole file, generates a 32-character GUID
        /// key and inserts on a separate connection. IsTaskRelated is stored as 0 for attachments
        /// added this way. It returns true, and errors propagate as exceptions.
        /// </summary>
        public bool Set_Package_Task_EMail_UploadAttachment(string emailID, string fileName, string fullPath)
        {
            string addSQL = string.Format(@"INSERT INTO [{0}].[{1}] ([{2}],[{3}],[{4}],[{5}],[{6}]) values (@{2},@{3},@{4},@{5},@{6})"
            ,
            "PKG",
            "TaskEMail_Attachments",
            "AttachmentID",
            "EMailID",
            "IsTaskRelated",
            "AttachmentFileName",
            "AttachmentByteData"
            );
            using (SqlConnection conn = new SqlConnection(_CurDataConnectionString))
            {
                SqlCommand cmd = new SqlCommand(addSQL, conn);
                cmd.Parameters.AddWithValue("@AttachmentID", Guid.NewGuid().ToString().Replace("-", ""));
                cmd.Parameters.AddWithValue("@EMailID", emailID);
                cmd.Parameters.AddWithValue("@IsTaskRelated", 0);
                cmd.Parameters.AddWithValue("@AttachmentFileName", fileName);
                cmd.Parameters.AddWithValue("@AttachmentByteData", File.ReadAllBytes(fullPath));
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Stores an embedded image the same way as the attachment upload, keeping the given
        /// fileType in ImgFileType next to the file bytes.
        /// </summary>
        public bool Set_Package_Task_EMail_UploadEmbeddedImg(string emailID, string fileName, string fileType, string fullPath)
        {
            string addSQL = string.Format(@"INSERT INTO [{0}].[{1}] ([{2}],[{3}],[{4}],[{5}],[{6}]) values (@{2},@{3},@{4},@{5},@{6})"
            ,
            "PKG",
            "TaskEMail_EmbeddedImgs",
            "ImgID",
            "EMailID",
            "ImgFileName",
            "ImgFileType",
            "ImgByteData"
            );
            using (SqlConnection conn = new SqlConnection(_CurDataConnectionString))
            {
                SqlCommand cmd = new SqlCommand(addSQL, conn);
                cmd.Parameters.AddWithValue("@ImgID", Guid.NewGuid().ToString().Replace("-", ""));
                cmd.Parameters.AddWithValue("@EMailID", emailID);
                cmd.Parameters.AddWithValue("@ImgFileName", fileName);
                cmd.Parameters.AddWithValue("@ImgFileType", fileType);
                cmd.Parameters.AddWithValue("@ImgByteData", File.ReadAllBytes(fullPath));
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            return true;
        }
        #endregion

        #region PreCondition
        /// <summary>
        /// Skips the query for an empty taskID and returns null; otherwise returns the first
        /// precondition row of the task, or null when none exists.
        /// </summary>
        public Hashtable Get_Package_Task_PreConditionInfo(string taskID)
        {
            if (!string.IsNullOrEmpty(taskID))
            {
                dtBaseOpr preConditionOpr = new dtBaseOpr(new dtPKGTaskPreCondition(_CurUserInfo), _CurDataProvider);
                clsQuery query = preConditionOpr.mCurDataInfo.GetQuerySet();
                query.mWhereSet.AddItem("TaskID", taskID);
                ArrayList arrInfo = preConditionOpr.SearchIntoArrayList(query);
                if (arrInfo != null && arrInfo.Count > 0)
                {
                    return arrInfo[0] as Hashtable;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Lists the task's non-deleted condition items of category "precondition" in SortIndex
        /// order.
        /// </summary>
        public ArrayList Get_Package_Task_PreConditionList(string taskID)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskConditionItemsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("ConditionCategory", "precondition");
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SortIndex");
            return taskOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Sets the task's hasPreCondition column to 1 when at least one non-deleted condition item
        /// has ConditionSetID equal to the task ID, and to 0 otherwise. Only ConditionItemID is
        /// selected because only the row count matters. A blank taskID does nothing, and both
        /// entities are built with a new typLoginUserInfo.
        /// </summary>
        public void Update_Package_Task_HasPreConditionFlag(string taskID)
        {
            if (!string.IsNullOrWhiteSpace(taskID))
            {
                dtBaseOpr optrPreConditionItem = new dtBaseOpr(new dtPKGTaskConditionItems(new typLoginUserInfo()), _CurDataProvider);
                clsQuery query = optrPreConditionItem.mCurDataInfo.GetQuerySet();
                query.mSelectSet.AddSelItem("ConditionItemID");
                query.mWhereSet.AddItem("ConditionSetID", taskID);
                query.mWhereSet.AddItem("IsDeleted", 0);
                ArrayList arrResult = optrPreConditionItem.SearchIntoArrayList(query);

                dtBaseOpr optrTask = new dtBaseOpr(new dtPKGTask(new typLoginUserInfo()), _CurDataProvider);
                query = optrTask.mCurDataInfo.GetQuerySet();
                // Two live items give 1 and none gives 0. A null result from the search also
                // counts as none.
                query.mUpdateSet.AddItem("hasPreCondition", (arrResult != null && arrResult.Count > 0) ? 1 : 0);
                query.mWhereSet.AddItem("TaskID", taskID);
                optrTask.Update(query.ToString(enuQueryOperate.enuUpdate));
            }
        }

        /// <summary>
        /// Lists the non-deleted condition items of one condition set in SortIndex order, whatever
        /// their category.
        /// </summary>
        public ArrayList Get_Package_Task_ConditionList(string conditionSetID)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskConditionItemsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("ConditionSetID", conditionSetID);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SortIndex");
            return taskOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Loads one condition item from the table entity after clsString.GetSafeString is applied
        /// to the ID.
        /// </summary>
        public Hashtable Get_Package_Task_ConditionItem(string conditionItemID)
        {
            conditionItemID = clsString.GetSafeString(conditionItemID);
            dtBaseOpr preConditionOpr = new dtBaseOpr(new dtPKGTaskConditionItems(_CurUserInfo), _CurDataProvider);
            return preConditionOpr.SearchByIDIntoHashTable(conditionItemID);
        }

        public ArrayList Set_Package_Task_ConditionItem_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrConditionItem = new dtBaseOpr(new dtPKGTaskConditionItems(_CurUserInfo), _CurDataProvider);
            if (!optrConditionItem.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            // After the item is saved, its structure path is rebuilt from its parent's path. The
            // ID comes from the first returned key.
            if (arrImpactedIDs != null && arrImpactedIDs.Count > 0)
            {
                string conditionItemID = clsArrayOpr.GetHashTableString(arrImpactedIDs[0] as Hashtable, "ConditionItemID");
                Set_ConditionItems_StructurePath(conditionItemID);
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Builds ConditionItemStructurePath by appending the item's own ID to its parent's path,
        /// read from the view, with no separator. A parent path "A1" and ID "B2" give "A1B2", and a
        /// blank parent path gives just "B2". This relies on the parent's path already being
        /// stored, so parents have to be saved before their children. If the view returns no row,
        /// nothing is updated.
        /// </summary>
        private void Set_ConditionItems_StructurePath(string conditionItemID)
        {
            dtBaseOpr optrCondition = new dtBaseOpr(new dtPKGTaskConditionItemsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrCondition.mCurDataInfo.GetQuerySet();
            query.mSelectSet.AddSelItem("ParentConditionItemID");
            query.mSelectSet.AddSelItem("ParentConditionItemStructurePath");
            query.mWhereSet.AddItem("ConditionItemID", conditionItemID);
            ArrayList arrResult = optrCondition.SearchIntoArrayList(query);
            if (arrResult != null && arrResult.Count > 0)
            {
                string parentConItemStructurePath = clsArrayOpr.GetHashTableString(arrResult[0] as Hashtable, "ParentConditionItemStructurePath");
                if (string.IsNullOrWhiteSpace(parentConItemStructurePath))
                {
                    parentConItemStructurePath = conditionItemID;
                }
                else
                {
                    parentConItemStructurePath = parentConItemStructurePath + conditionItemID;
                }

                dtBaseOpr operate = new dtBaseOpr(new dtPKGTaskConditionItems(_CurUserInfo), _CurDataProvider);
                clsQuery updateQuery = operate.mCurDataInfo.GetQuerySet();
                updateQuery.mUpdateSet.AddItem("ConditionItemStructurePath", parentConItemStructurePath);
                updateQuery.mWhereSet.AddItem("ConditionItemID", conditionItemID);
                operate.Update(updateQuery);
            }
        }

        /// <summary>
        /// Refuses the whole batch when any listed item still has a non-deleted child: it returns 0
        /// with a message and does not try the delete. Otherwise it soft-deletes by ConditionItemID
        /// plus SYS_UpdatedKey like the other logic deletes.
        /// </summary>
        public int Set_Package_Task_ConditionItem_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            if (hasSubTaskConditionItems(arrList))
            {
                errMsg = "The group is not empty, please remove sub items first.";
                return result;
            }
            try
            {
                dtBaseOpr optrCondition = new dtBaseOpr(new dtPKGTaskConditionItems(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrCondition.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string conditionItemID = clsArrayOpr.GetHashTableString(hstItem, "ConditionItemID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(conditionItemID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("ConditionItemID", conditionItemID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrCondition.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Counts the non-deleted items whose ParentConditionItemID equals any listed
        /// ConditionItemID. A count above zero means at least one listed item still has children.
        /// </summary>
        private bool hasSubTaskConditionItems(ArrayList arrList)
        {
            dtBaseOpr optrItems = new dtBaseOpr(new dtPKGTaskConditionItems(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrItems.mCurDataInfo.GetQuerySet();
            clsWhereSet whereSet = new clsWhereSet(false);
            foreach (Hashtable hstItem in arrList)
            {
                whereSet.AddItem("ParentConditionItemID", clsArrayOpr.GetHashTableString(hstItem, "ConditionItemID"));
            }
            query.mWhereSet.AddItem(whereSet);
            query.mWhereSet.AddItem("IsDeleted", 0);
            int count = optrItems.mDataAccessProvider.ExecuteCount(query);
            return count > 0;
        }
        #endregion

        #region Generator Conditional Switch
        /// <summary>
        /// Lists a task's non-deleted condition switches in SortIndex order.
        /// </summary>
        public ArrayList Get_Package_Task_ConditionSwitchList(string taskID)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskConditionSwitchVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SortIndex");
            return taskOperate.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Soft-deletes switches by SwitchID plus SYS_UpdatedKey in one Update; errors return 0
        /// with errMsg set.
        /// </summary>
        public int Set_Package_Task_ConditionSwitch_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrCondition = new dtBaseOpr(new dtPKGTaskConditionSwitch(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrCondition.mCurDataInfo.GetQuerySet();
                //incase of referred by other conditions
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());

                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string switchID = clsArrayOpr.GetHashTableString(hstItem, "SwitchID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(switchID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("SwitchID", switchID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrCondition.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Reads one switch from the dtPKGTaskConditionSwitchVw view; the save below uses the
        /// dtPKGTaskConditionSwitch entity.
        /// </summary>
        public Hashtable Get_Package_Task_ConditionSwitchItem(string switchID)
        {
            switchID = clsString.GetSafeString(switchID);
            dtBaseOpr switchOpt = new dtBaseOpr(new dtPKGTaskConditionSwitchVw(_CurUserInfo), _CurDataProvider);
            return switchOpt.SearchByIDIntoHashTable(switchID);
        }

        public ArrayList Set_Package_Task_ConditionSwitch_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrSwitch = new dtBaseOpr(new dtPKGTaskConditionSwitch(_CurUserInfo), _CurDataProvider);
            if (!optrSwitch.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }

        /// <summary>
        /// Returns the non-deleted condition items that belong to one switch, meaning
        /// ConditionSetID equals switchID. Only items whose ConditionCategory is the LogicCondition
        /// enum name are included, in SortIndex order.
        /// </summary>
        public ArrayList Get_Package_Task_ConditionSwitch_SubConditionList(string taskID, string switchID)
        {
            dtBaseOpr taskOperate = new dtBaseOpr(new dtPKGTaskConditionItemsVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = taskOperate.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("ConditionSetID", switchID);
            query.mWhereSet.AddItem("ConditionCategory", enuTaskCategory_DataFlow.LogicCondition.ToString());
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("SortIndex");
            return taskOperate.SearchIntoArrayList(query);
        }
        #endregion

        #region ezCopy Task - Modal 5   20180527
        /// <summary>
        /// Adds an approver to a task only when no matching row exists. Rows match on TaskID and
        /// ApproverType plus the first non-blank of approverID, approverGroupID and functionRoleID,
        /// checked in that order. It returns true only when a new row is inserted, so an existing
        /// approver gives false.
        /// </summary>
        public bool Set_Package_Task_Approvers_Update(string taskID, string approverID, string approverGroupID, string functionRoleID, string approverType)
        {
            bool result = false;

            dtBaseOpr optrApprover = new dtBaseOpr(new dtPKGWorkFlowNodeApprovers(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrApprover.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("ApproverType", approverType);
            if (!string.IsNullOrWhiteSpace(approverID))
            {
                query.mWhereSet.AddItem("ApproverID", approverID);
            }
            else if (!string.IsNullOrWhiteSpace(approverGroupID))
            {
                query.mWhereSet.AddItem("ApproverGroupID", approverGroupID);
            }
            else if (!string.IsNullOrWhiteSpace(functionRoleID))
            {
                query.mWhereSet.AddItem("FunctionalRoleID", functionRoleID);
            }

            // The count runs on _CurDataProvider directly. With all three IDs blank, any approver
            // of that type on the task matches, so nothing is inserted once one exists.
            if (_CurDataProvider.ExecuteCount(query) == 0)
            {
                dtPKGWorkFlowNodeApprovers dto = new dtPKGWorkFlowNodeApprovers(_CurUserInfo);
                dto.New();
                dto.mTaskID = taskID;
                dto.mApproverType = approverType;
                dto.mApproverID = approverID;
                dto.mApproverGroupID = approverGroupID;
                dto.mFunctionalRoleID = functionRoleID;

                result = optrApprover.Insert(dto) > 0;
            }
            return result;
        }
        /// <summary>
        /// Lists a task's approvers ordered by ApproverType, keeping only rows whose approver group
        /// and employee are not deleted.
        /// </summary>
        public ArrayList Get_Package_Task_Approvers_List(string taskID)
        {
            dtBaseOpr optrApprovers = new dtBaseOpr(new dtPKGWorkFlowNodeApproversVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrApprovers.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            query.mWhereSet.AddItem("ApproverGroupIsDeleted", 0);
            query.mWhereSet.AddItem("EmployeeIsDeleted", 0);
            query.mOrderBySet.AddOrderBy("ApproverType");
            return optrApprovers.SearchIntoArrayList(query);
        }
        /// <summary>
        /// Hard-deletes approver rows matching any listed NodeApproverID; exceptions are reported
        /// in errMsg with a 0 result.
        /// </summary>
        public int Set_Package_Task_ApproversItem_Delete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrApprover = new dtBaseOpr(new dtPKGWorkFlowNodeApprovers(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrApprover.mCurDataInfo.GetQuerySet();
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string nodeApproverID = clsArrayOpr.GetHashTableString(hstItem, "NodeApproverID");
                    whereSet.AddItem("NodeApproverID", nodeApproverID);
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrApprover.Delete(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }
        public ArrayList Set_Package_Task_ApproversItem_Update(Hashtable ht)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrApprover = new dtBaseOpr(new dtPKGWorkFlowNodeApprovers(_CurUserInfo), _CurDataProvider);
            if (!optrApprover.FulfillUserOperate(ht, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }
        #endregion

        #region Task Case Setting - 2018.06.06 - Modal 7.2
        /// <summary>
        /// Returns the task's configure row, or null when none exists. This is the entity
        /// Set_Package_Task_Update writes from taskConfigure.
        /// </summary>
        public Hashtable Get_Package_Task_CaseSettingInfo(string taskID)
        {
            dtBaseOpr optrTaskConfigure = new dtBaseOpr(new dtPKGTaskConfigure(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrTaskConfigure.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("TaskID", taskID);
            ArrayList arrInfo = optrTaskConfigure.SearchIntoArrayList(query);
            if (arrInfo != null && arrInfo.Count > 0)
            {
                return arrInfo[0] as Hashtable;
            }
            return null;
        }
        #endregion

        #region Modal 7.3 - 2018.06.13 UserList
        /// <summary>
        /// Pages through a package's non-deleted users ordered by EmployeeName. Only users whose
        /// employee is enabled and not deleted are included, with the usual optional TaskGroupIDs
        /// filter.
        /// </summary>
        public ArrayList Get_Package_UserList(string pkgID, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr userOperate = new dtBaseOpr(new dtPKGUserVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = userOperate.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            query.mWhereSet.AddItem("PackageID", pkgID);
            if (!string.IsNullOrEmpty(taskGroupID))
            {
                clsWhereSet whereCondition = new clsWhereSet(false);
                whereCondition.AddItem("TaskGroupIDs", string.Empty);
                whereCondition.AddItem("TaskGroupIDs", enuSQLCompare.enuLikeAll, taskGroupID);
                query.mWhereSet.AddItem(whereCondition);
            }
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mWhereSet.AddItem("IsDeletedEmployee", 0);
            query.mWhereSet.AddItem("IsEnabledEmployee", 1);
            query.mOrderBySet.AddOrderBy("EmployeeName");
            iCount = userOperate.mDataAccessProvider.ExecuteCount(query);
            return userOperate.SearchIntoArrayList(query);
        }
        /// <summary>
        /// Reads one package user from the dtPKGUserVw view; saves and deletes use the dtPKGUser
        /// entity.
        /// </summary>
        public Hashtable Get_Package_UserItem(string packageUserID)
        {
            packageUserID = clsString.GetSafeString(packageUserID);
            dtBaseOpr userOpt = new dtBaseOpr(new dtPKGUserVw(_CurUserInfo), _CurDataProvider);
            return userOpt.SearchByIDIntoHashTable(packageUserID);
        }
        public ArrayList Set_Package_User_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();
            dtBaseOpr optrUser = new dtBaseOpr(new dtPKGUser(_CurUserInfo), _CurDataProvider);
            if (!optrUser.FulfillUserOperate(htItem, arrImpactedIDs))
            {
                return null;
            }
            return arrImpactedIDs;
        }
        /// <summary>
        /// Soft-deletes package users by PackageUserID plus SYS_UpdatedKey in one Update, with the
        /// same error handling as the other logic deletes.
        /// </summary>
        public int Set_Package_User_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int result = 0;
            errMsg = string.Empty;
            try
            {
                dtBaseOpr optrUser = new dtBaseOpr(new dtPKGUser(_CurUserInfo), _CurDataProvider);
                clsQuery query = optrUser.mCurDataInfo.GetQuerySet();
                query.mUpdateSet.AddItem("IsDeleted", 1);
                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                clsWhereSet whereSet = new clsWhereSet(false);
                foreach (Hashtable hstItem in arrList)
                {
                    string packageUserID = clsArrayOpr.GetHashTableString(hstItem, "PackageUserID");
                    string sysUpdatedKey = clsArrayOpr.GetHashTableString(hstItem, "SYS_UpdatedKey");
                    if (!string.IsNullOrEmpty(packageUserID))
                    {
                        clsWhereSet whereItem = new clsWhereSet(true);
                        whereItem.AddItem("PackageUserID", packageUserID);
                        whereItem.AddItem("SYS_UpdatedKey", sysUpdatedKey);
                        whereSet.AddItem(whereItem);
                    }
                }
                query.mWhereSet.AddItem(whereSet);
                result = optrUser.Update(query);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return result;
        }

        #endregion


        #region Activity
        /// <summary>
        /// Copies selected fields of one execution case into a Hashtable under fixed keys. An
        /// unknown case gives an empty Hashtable rather than null, so callers test for keys, not
        /// for null.
        /// </summary>
        public Hashtable Get_Activity_ExecInfo(string execCaseID)
        {
            Hashtable result = new Hashtable();
            dtBaseOpr optrExecCase = new dtBaseOpr(new dtEXECExecutionVw(_CurUserInfo), _CurDataProvider);
            dtEXECExecutionVw dtExecCase = optrExecCase.SearchByID(execCaseID) as dtEXECExecutionVw;
            if (dtExecCase != null)
            {
                result.Add("ExecCaseID", dtExecCase.mExecCaseID);
                result.Add("PackageID", dtExecCase.mPackageID);
                result.Add("ScheduleID", dtExecCase.mScheduleID);
                result.Add("ScheduleName", dtExecCase.mvScheduleName);
                result.Add("TaskGroupName", dtExecCase.mvTaskGroupName);
                result.Add("PackageNo", dtExecCase.mvPackageNo);
                result.Add("PackageName", dtExecCase.mvPackageName);
                result.Add("ReportNo", dtExecCase.mvReportNo);
                result.Add("ReportName", dtExecCase.mvReportName);
                result.Add("BizOperateDate", dtExecCase.mBizOperateDate);
                result.Add("ExecOnDatabaseID", dtExecCase.mExecOnDatabaseID);
                result.Add("WkrDataSourceID", dtExecCase.mvWkrDataSourceID);
                result.Add("WkrDataSourceName", dtExecCase.mvWkrDataSourceName);
                result.Add("WkrDatabaseName", dtExecCase.mvWkrDatabaseName);
                result.Add("CaseStatus", dtExecCase.mCaseStatus);
            }
            return result;
        }

        public ArrayList Get_Activity_SchedulerList(string frequency, string key,out int iCount)
        {
            //用存储过程实现查询
            procPKGQueryScheduleByDateRole procQuery = new procPKGQueryScheduleByDateRole(_CurDataProvider);
            // Scopes the schedule query to the current account. Frequency and keyword are set only
            // when not blank, and iCount is the number of rows returned, with no paging.
            procQuery.mUserAccountID = _CurUserInfo.mAccountID;
            if (!string.IsNullOrWhiteSpace(frequency))
            {
                procQuery.mFrequencyCategory = frequency;
            }
            if (!string.IsNullOrWhiteSpace(key))
            {
                procQuery.mKeyWord = key;
            }
            ArrayList arrSchedule = procQuery.ProcExecuteReturnArrayList();
            iCount = arrSchedule.Count;
            return arrSchedule;
        }

        public ArrayList Get_Activity_ExecCaseList(string taskStatusCategory, string key, out int iCount)
        {
            //用存储过程实现查询
            procEXECQueryExecutionByDataRole procQuery = new procEXECQueryExecutionByDataRole(_CurDataProvider);
            procQuery.mUserAccountID = _CurUserInfo.mAccountID;
            // Only null or empty is checked for the status, so a whitespace-only status is still
            // passed to the procedure, unlike the keyword.
            if (!string.IsNullOrEmpty(taskStatusCategory))
            {
                procQuery.mTaskStatusCategory = taskStatusCategory;
            }
            if (!string.IsNullOrWhiteSpace(key))
            {
                procQuery.mKeyWord = key;
            }
            ArrayList arrResult = procQuery.ProcExecuteReturnArrayList();
            iCount = arrResult.Count;
            return arrResult;
        }

        /// <summary>
        /// Lists an execution case's tasks ordered by TaskSequence then SubTaskSequence. No page
        /// size is set, and iCount comes from ExecuteCount on the same query.
        /// </summary>
        public ArrayList Get_Activity_ExecTaskList(string execCaseID, out int iCount)
        {
            dtBaseOpr optrPkgTask = new dtBaseOpr(new dtEXECTaskListVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = optrPkgTask.mCurDataInfo.GetQuerySet();
            query.mWhereSet.AddItem("ExecCaseID", execCaseID);
            query.mOrderBySet.AddOrderBy("TaskSequence");
            query.mOrderBySet.AddOrderBy("SubTaskSequence");
            iCount = optrPkgTask.mDataAccessProvider.ExecuteCount(query);
            return optrPkgTask.SearchIntoArrayList(query);
        }


        /// <summary>
        /// Deletes execution cases one by one. A case still Processing or Pending stops the batch
        /// with an error. When a case has a working data source, its read-write database credential
        /// is fetched and the working database is dropped if it exists; a missing credential is
        /// also an error. The execution row and its database record are soft-deleted only after
        /// that. An error stops the loop with flag false and errMsg set, while cases handled
        /// earlier stay deleted because nothing here runs in a transaction. A null or empty list
        /// returns true.
        /// </summary>
        public bool Set_ExecutionCase_LogicDelete(ArrayList arrList, out string errMsg)
        {
            bool flag = true;
            string execCaseID = string.Empty;
            errMsg = string.Empty;
            if (arrList != null && arrList.Count > 0)
            {
                try
                {
                    foreach (Hashtable hstItem in arrList)
                    {
                        execCaseID = clsArrayOpr.GetHashTableString(hstItem, "ExecCaseID");
                        if (!string.IsNullOrEmpty(execCaseID))
                        {
                            dtBaseOpr optrExecCase = new dtBaseOpr(new dtEXECExecutionVw(_CurUserInfo), _CurDataProvider);
                            dtEXECExecutionVw dtExecCase = optrExecCase.SearchByID(execCaseID) as dtEXECExecutionVw;
                            // Status names are compared with the enum names ignoring case.
                            if (string.Equals(dtExecCase.mCaseStatus, enuTaskStatusCategory.Processing.ToString(), StringComparison.CurrentCultureIgnoreCase)
                                || string.Equals(dtExecCase.mCaseStatus, enuTaskStatusCategory.Pending.ToString(), StringComparison.CurrentCultureIgnoreCase))
                            {
                                flag = false;
                                throw new Exception("Need to complete the current Execution Case first:" +
                                    $"{dtExecCase.mvPackageName}-{dtExecCase.mCaseStatus}");
                            }

                            //Delete Database
                            if (!string.IsNullOrEmpty(dtExecCase.mvWkrDataSourceID))
                            {
                                // The credential lookup may put its own message in errMsg, which
                                // is later overwritten if an exception is thrown.
                                clsConnectionCredential wkrAccountCredential = _objResMgr.GetDataSourceCredential(dtExecCase.mvWkrDataSourceID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.C_ReadAndWrite, ref errMsg);
                                if (!wkrAccountCredential.IsEmpty)
                                {
                                    // The credential is pointed at this case's working database
                                    // before the existence check and the drop.
                                    wkrAccountCredential.DatabaseID = dtExecCase.mExecOnDatabaseID;
                                    wkrAccountCredential.DatabaseName = dtExecCase.mvWkrDatabaseName;
                                    if (clsDBHelper.CheckDatabaseExisting(wkrAccountCredential, dtExecCase.mvWkrDatabaseName))
                                    {
                                        // A failed drop leaves the loop through break with flag
                                        // false, and errMsg holds what DeleteDBInstance reported.
                                        flag = clsDBHelper.DeleteDBInstance(wkrAccountCredential, ref errMsg);
                                        if (!flag) break;
                                    }
                                }
                                else
                                {
                                    throw new Exception("Can't found the credential info for Working Server:" + dtExecCase.mvWkrDataSourceName);
                                }
                            }

                            if (flag)
                            {
                                // The execution row records its deletion in DeletedByID and
                                // DeletedDate, while the database record below uses the
                                // SYS_Updated audit columns.
                                dtBaseOpr optrExec = new dtBaseOpr(new dtEXECExecution(_CurUserInfo), _CurDataProvider);
                                clsQuery query = optrExec.mCurDataInfo.GetQuerySet();
                                query.mUpdateSet.AddItem("IsDeleted", 1);
                                query.mUpdateSet.AddItem("DeletedByID", _CurUserInfo.mUserID);
                                query.mUpdateSet.AddItem("DeletedDate", clsDateTimeOpr.GetFullDateTime());
                                query.mWhereSet.AddItem("ExecCaseID", execCaseID);
                                optrExec.Update(query);

                                dtBaseOpr optrDB = new dtBaseOpr(new dtCOMMDatabase(_CurUserInfo), _CurDataProvider);
                                query = optrDB.mCurDataInfo.GetQuerySet();
                                query.mUpdateSet.AddItem("IsDeleted", 1);
                                query.mUpdateSet.AddItem("SYS_UpdatedBy", _CurUserInfo.mUserID);
                                query.mUpdateSet.AddItem("SYS_UpdatedTime", clsDateTimeOpr.GetFullDateTime());
                                query.mWhereSet.AddItem("DatabaseID", dtExecCase.mExecOnDatabaseID);
                                optrDB.Update(query);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    errMsg = ex.Message;
                }
            }
            return flag;
        }

        /// <summary>
        /// Locates a generated file for an execution task and reads the generator folder settings.
        /// The file path comes from JSON in TaskReturnData, where FilePath "D:\out" and FileName
        /// "r.xlsx" give "D:\out\r.xlsx". Folder, domain, account and the local-server flag come
        /// from the platform configuration. It returns an empty string on success or the exception
        /// message on failure, and outs not reached before an error keep their preset values, with
        /// isSameWithServer at 1.
        /// </summary>
        public string Download_Generate_Excel(string execTaskID, out string filePath, out string fileName, out string genFolder, out string genDomain, out string genAcc, out string genPwd, out int isSameWithServer)
        {
            string error = string.Empty;
            filePath = string.Empty;
            genFolder = string.Empty;
            fileName = string.Empty;
            genDomain = string.Empty;
            genAcc = string.Empty;
            genPwd = string.Empty;
            isSameWithServer = 1;
            try
            {
                dtBaseOpr optrExecTask = new dtBaseOpr(new dtEXECTaskListVw(new typLoginUserInfo()), _CurDataProvider);
                dtEXECTaskList dt = optrExecTask.SearchByID(execTaskID) as dtEXECTaskListVw;
                // TaskReturnData is decoded as JSON and cast to a Hashtable, and the FilePath and
                // FileName keys are read from it.
                Hashtable htdt = clsJSON.Decode(dt.mTaskReturnData) as Hashtable;
                string dirPath = clsArrayOpr.GetHashTableString(htdt, "FilePath");
                fileName = clsArrayOpr.GetHashTableString(htdt, "FileName");
                filePath = Path.Combine(dirPath, fileName);

                clsPlatformProvider pltProvider = new clsPlatformProvider();
                Hashtable htPltConfig = pltProvider.Get_PlatformConfigure_Item();
                genFolder = clsArrayOpr.GetHashTableString(htPltConfig, "FolderForGenerator");
                genDomain = clsArrayOpr.GetHashTableString(htPltConfig, "FolderForGeneratorDomain");
                genAcc = clsArrayOpr.GetHashTableString(htPltConfig, "FolderForGeneratorAcc");
                genPwd = clsArrayOpr.GetHashTableString(htPltConfig, "FolderForGeneratorPwd");
                isSameWithServer = clsArrayOpr.GetHashTableInt(htPltConfig, "FolderForGeneratorIsLocalSameServer");
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return error;
        }

        public ArrayList Get_ExecServiceOperationLog(string execCaseID, string execTaskID, int startPage, int pageSize, out int iCount)
        {
            // Reads from _CurLogProvider rather than the data provider. Both ID filters are
            // optional, so passing neither pages through every service operation log row.
            dtBaseOpr optrLog = new dtBaseOpr(new dtLOGServiceOperation(new typLoginUserInfo()), _CurLogProvider);
            clsQuery query = optrLog.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            if (!string.IsNullOrEmpty(execCaseID))
            {
                query.mWhereSet.AddItem("ExecCaseID", execCaseID);
            }
            if (!string.IsNullOrEmpty(execTaskID))
            {
                query.mWhereSet.AddItem("ExecTaskID", execTaskID);
            }
            // Orders by OpearationDateTime, passing true as the order flag.
            query.mOrderBySet.AddOrderBy("OpearationDateTime", true);
            iCount = optrLog.mDataAccessProvider.ExecuteCount(query);
            return optrLog.SearchIntoArrayList(query);
        }

        /// <summary>
        /// Pages through an execution case's parameters, grouped by IsSysParam and then sorted by
        /// ParameterName. An empty execCaseID leaves the query unfiltered.
        /// </summary>
        public ArrayList Get_Exec_ParamList(string execCaseID, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr optrExecParams = new dtBaseOpr(new dtEXECParameterSet(new typLoginUserInfo()), _CurDataProvider);
            clsQuery query = optrExecParams.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            if (!string.IsNullOrEmpty(execCaseID))
            {
                query.mWhereSet.AddItem("ExecCaseID", execCaseID);
            }
            query.mOrderBySet.AddOrderBy("IsSysParam");
            query.mOrderBySet.AddOrderBy("ParameterName");
            iCount = optrExecParams.mDataAccessProvider.ExecuteCount(query);
            return optrExecParams.SearchIntoArrayList(query);
        }
        #endregion



    }
}
