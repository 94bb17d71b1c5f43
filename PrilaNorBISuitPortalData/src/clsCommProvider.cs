/*
 * Serves the portal's metadata maintenance pages. It returns enum pick lists as strings, and paged
 * searches, single records, saves and soft deletes for data sources, databases, tables, accounts,
 * users, departments, key values, announcements and approver groups. Most methods wrap a data
 * definition built for _CurUserInfo in a dtBaseOpr over the shared _CurDataProvider, then fill its
 * clsQuery with select columns, condition groups, flag filters and sort columns. That one query
 * object then goes to both ExecuteCount and SearchIntoArrayList. Saves write through the table
 * definition, while reads use the matching view. Two lookups call stored-procedure wrappers and
 * page their full result in memory through GetPageOf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.Comm;
using System.Data;
using System.Reflection;
using System.Text;

using clsDataAccessOpr = PrilaNor.BISuit.DataAccess.clsDataAccessOpr;
using System.Data.OleDb;

using PrilaNor.BISuit.BizLogic.DBHelper;
using PrilaNor.BISuit.Utilities.Database;
using Newtonsoft.Json;

using PrilaNor.BISuit.BizLogic.ServiceManagement;


namespace PrilaNor.BISuit.Portal.Data
{
    #region 通用数据提供类
    /// <summary>
    /// 本实现用于提供用户元数据管理页面的数据支持
    /// </summary>
    public class clsCommProvider : clsBasicBizOpr
    {

        /// <summary>
        /// 判断名称是否为数据类定义的字段名
        /// </summary>
        private static bool IsColumnOf(Type dataType, string columnName)
        {
            // Null or empty names are rejected before any reflection runs, so a blank filter key
            // never reaches a where clause.
            if (string.IsNullOrEmpty(columnName))
                return false;

            // Public static fields are scanned, including inherited ones through FlattenHierarchy.
            // Constants count because they are static fields, and GetValue(null) reads them
            // without an instance.
            foreach (FieldInfo fi in dataType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                // The test compares the field's string value, not the field's own name, and
                // ignores case. A filter key "name" would be accepted if some string field held
                // "Name". Fields of any other type are passed over.
                if (fi.FieldType == typeof(string) && string.Equals(fi.GetValue(null) as string, columnName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            // No field holds this column name, so callers skip the key instead of turning it into
            // a condition.
            return false;
        }

        #region Comm: Base PickList Generations
        public string Get_DataSourceCategoryList()
        {
            // Each of these pick-list getters hands one enum type to clsEnumOpr.GetEnumValueList
            // and returns that string unchanged. None of them touches the database.
            return clsEnumOpr.GetEnumValueList<enuDataSourceCategory>();
        }

        public string Get_DBScriptCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuDBObject>();
        }

        public string Get_LocationList()
        {
            return clsEnumOpr.GetEnumValueList<enuLocation>();
        }

        public string Get_AccountCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuAccountCategory>();
        }

        public string Get_DataAccessLevelList()
        {
            return clsEnumOpr.GetEnumValueList<enuDataAccessLevel>();
        }

        public string Get_EmployeeStatusList()
        {
            // Only the exact, case-sensitive value "cn" selects the Chinese enum. Null, empty,
            // "CN" or any other language code falls through to enuEmployeeStatusEn.
            if (!string.IsNullOrEmpty(_CurDefaultLang) && _CurDefaultLang.Equals("cn"))
            {
                return clsEnumOpr.GetEnumValueList<enuEmployeeStatus>();
            }
            else
            {
                return clsEnumOpr.GetEnumValueList<enuEmployeeStatusEn>();
            }
        }

        public string Get_SexList()
        {
            // Same language rule as Get_EmployeeStatusList: exactly "cn" picks enuSex, and
            // anything else, null included, picks enuSexEn.
            if (!string.IsNullOrEmpty(_CurDefaultLang) && _CurDefaultLang.Equals("cn"))
            {
                return clsEnumOpr.GetEnumValueList<enuSex>();
            }
            else
            {
                return clsEnumOpr.GetEnumValueList<enuSexEn>();
            }
        }

        public string Get_KeyValuesCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuKeyValuesCategory>();
        }

        public string Get_ParamServeObjCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuParamServeObjCategory>();
        }

        public string Get_ParamCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuParamCategory>();
        }

        public string Get_FrequencyList()
        {
            return clsEnumOpr.GetEnumValueList<enuFrequency>();
        }


        public string Get_ServiceCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuServiceCategory>();
        }

        public string Get_TaskCategoryList(string svcCategory)
        {
            // The service category arrives as text and is compared with each enum member's name,
            // ignoring case under the current culture. For example "dataflowservice" selects the
            // data-flow task list.
            if (string.Equals(svcCategory, enuServiceCategory.DataFlowService.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                return clsEnumOpr.GetEnumValueList<enuTaskCategory_DataFlow>();
            }
            else if (string.Equals(svcCategory, enuServiceCategory.ScheduleService.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                return clsEnumOpr.GetEnumValueList<enuTaskCategory_Schedule>();
            }
            else if (string.Equals(svcCategory, enuServiceCategory.WeiXinService.ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                return clsEnumOpr.GetEnumValueList<enuTaskCategory_WX>();
            }
            else
            {
                // An unmatched or null category gives an empty string rather than an empty JSON
                // array, so callers must handle that before parsing.
                return string.Empty;
            }
        }

        public string Get_ServiceMethodCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuServiceMethodCategory>();
        }


        public string Get_TaskStatusCategoryList()
        {
            return clsEnumOpr.GetEnumValueList<enuTaskStatusCategory>();
        }

        public string Get_LogicTypeList()
        {
            return clsEnumOpr.GetEnumValueList<enuLogicType>();
        }

        /// <summary>
        /// The list offers only these two task statuses, each with the same id and text, for
        /// example [{id:"Ignore", text:"Ignore"},{id:"Failed",
        /// text:"Failed"}].
        /// </summary>
        public string Get_PreConditionFailureDirectionList()
        {
            StringBuilder sbFailActionList = new StringBuilder();
            // In the format string {{ and }} produce literal braces, and {0} appears twice so one
            // enum name fills both id and text.
            sbFailActionList.Append(string.Format("{{id:\"{0}\", text:\"{0}\"}}", enuTaskStatusCategory.Ignore.ToString()));
            sbFailActionList.Append(",");
            sbFailActionList.Append(string.Format("{{id:\"{0}\", text:\"{0}\"}}", enuTaskStatusCategory.Failed.ToString()));

            // The two objects are joined by the comma appended above and wrapped in brackets here.
            // The string is assembled by hand, not by a JSON serializer.
            return string.Format("[{0}]", sbFailActionList.ToString());
        }
        #endregion

        #region DB: 数据源资源定义

        /// <summary>
        /// 查找数据源列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_DataSourceList(string dsCategory, string key, int startPage, int pageSize, out int iCount)
        {
            // The raw key passes through clsString.GetSafeString, and the emptiness test below
            // runs on that result, not on the caller's text.
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDataSourceVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            // Paging is applied only for values above -1. Passing -1 for either one leaves
            // whatever GetQuerySet already put on the query, which lets pickers ask for every row.
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            #region Get Select Fields
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrDataSourceKey);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrSYS_UpdatedKey);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrDataSourceCategory);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrInstanceName);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrSourceName);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrIsEnabled);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrIsSQLFarmWorker);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.mstrIsSharedWorker);
            cq.mSelectSet.AddSelItem(dtCOMMDataSourceVw.cstrDataSourceOwnerName);
            #endregion

            if (!string.IsNullOrEmpty(strKey))
            {
                // The keyword group is built with false, the same form this file uses for lists of
                // alternative values, so a hit in any of the five columns qualifies the row.
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMDataSourceVw.mstrInstanceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.mstrSourceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.mstrAlias, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.cstrDataSourceOwnerName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.mstrDBProviderName, enuSQLCompare.enuLikeAll, strKey);
                cq.mWhereSet.AddItem(wsK);
            }

            if (!string.IsNullOrEmpty(dsCategory))
            {
                // The category is an exact match, unlike the keyword's like matches. It is added
                // beside the keyword group, so both must hold.
                cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrDataSourceCategory, dsCategory);
            }

            // Soft-deleted data sources are always excluded. This search does not filter on
            // IsEnabled, so disabled sources still appear for maintenance.
            cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrIsDeleted, 0);

            // Rows sort by location, category, source name, instance name and then enabled flag,
            // each later column only breaking ties left by the earlier ones.
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrLocationCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrSourceName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrInstanceName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrIsEnabled);

            // The count runs on the same clsQuery as the search, so it sees exactly the same
            // conditions. The page itself comes from SearchIntoArrayList.
            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_DataSource_Item(string curID)
        {
            // The lookup goes through the view definition rather than the table, so the returned
            // Hashtable carries the view's columns, including derived ones such as the owner name.
            curID = clsString.GetSafeString(curID);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDataSourceVw(_CurUserInfo), _CurDataProvider);

            return obi.SearchByIDIntoHashTable(curID);
        }

        public ArrayList Set_DataSource_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saving targets dtCOMMDataSource, the table definition, while the searches above read
            // dtCOMMDataSourceVw.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDataSource(_CurUserInfo), _CurDataProvider);

            // FulfillUserOperate fills lstFeedbackScriptInfo with feedback rows. A false result
            // makes this method return null, so callers can tell a failure (null) from a
            // successful save with an empty list.
            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_DataSource_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDataSource(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // A single update statement covers every listed row: IsDeleted becomes 1 and the
                // updater and time are stamped. Nothing is physically removed, and searches hide
                // the rows through their IsDeleted = 0 condition.
                cq.mUpdateSet.AddItem(dtCOMMDataSource.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDataSource.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDataSource.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDataSource.mstrDataSourceKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDataSource.mstrSYS_UpdatedKey);

                    // Rows without a key are skipped silently, so the returned count can be
                    // smaller than the list length.
                    if (!string.IsNullOrEmpty(strID))
                    {
                        // Each row gets its own group, built with true, that pairs the key with
                        // the SYS_UpdatedKey the client last read. A row changed since then no
                        // longer matches and is not counted.
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDataSource.mstrDataSourceKey, strID);
                        wsi.AddItem(dtCOMMDataSource.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                // All per-row groups go into one outer group built with false, so every listed row
                // that still matches is updated in the same statement.
                cq.mWhereSet.AddItem(ws);

                // The result is the row count Update reports. If anything throws, including a null
                // list failing in the loop, iSucc stays 0 and errMsg carries the exception
                // message.
                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        #endregion

        #region DB: 服务节点定义
        /// <summary>
        /// 查找服务节点列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_DataBaseList(string dsCategory, string[] keys, Hashtable htFilter, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            // Unlike Get_DataSourceList, the paging values are copied without the -1 check.
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(dsCategory))
            {
                cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrDataSourceCategory, dsCategory);
            }

            // Each non-blank entry of keys becomes its own six-column like group, and these groups
            // are collected in an outer false set. A row matching any one entry in any one column
            // qualifies.
            if (keys != null)
            {
                clsWhereSet wsK = new clsWhereSet(false);

                foreach (string strK in keys)
                {
                    if (!string.IsNullOrEmpty(clsString.GetSafeString(strK)))
                    {
                        clsWhereSet ws = new clsWhereSet(false);
                        ws.AddItem(dtCOMMDatabaseVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strK);
                        ws.AddItem(dtCOMMDatabaseVw.mstrDSName, enuSQLCompare.enuLikeAll, strK);
                        ws.AddItem(dtCOMMDatabaseVw.mstrDSInstanceName, enuSQLCompare.enuLikeAll, strK);
                        ws.AddItem(dtCOMMDatabaseVw.mstrDSAliasName, enuSQLCompare.enuLikeAll, strK);
                        ws.AddItem(dtCOMMDatabaseVw.mstrAppServerHost, enuSQLCompare.enuLikeAll, strK);
                        ws.AddItem(dtCOMMDatabaseVw.cstrDatabaseOwnerName, enuSQLCompare.enuLikeAll, strK);

                        wsK.AddItem(ws);
                    }
                }

                cq.mWhereSet.AddItem(wsK);
            }

            if (htFilter != null)
            {
                // Conditions for different filter columns share one group built with true, so a
                // row has to satisfy every supplied column.
                clsWhereSet wsO = new clsWhereSet(true);

                // Hashtable keys must be strings, because the loop casts each one. Keys that
                // IsColumnOf does not find among dtCOMMDatabaseVw's column names are skipped, so
                // client-supplied names never become column references.
                foreach (string key in htFilter.Keys)
                {
                    if (!IsColumnOf(typeof(dtCOMMDatabaseVw), key))
                        continue;

                    // A string value is like-matched. An ArrayList value becomes one equality per
                    // element inside a false set: a list of "A" and "B" for one column keeps rows
                    // where that column is A or B. Values of any other type add nothing, and
                    // ArrayList elements must be strings.
                    if (htFilter[key] is string)
                    {
                        wsO.AddItem(key, enuSQLCompare.enuLikeAll, htFilter[key] as string);
                    }
                    else if (htFilter[key] is ArrayList)
                    {
                        ArrayList arryFilter = htFilter[key] as ArrayList;
                        clsWhereSet wsItem = new clsWhereSet(false);
                        foreach (string strFilter in arryFilter)
                        {
                            wsItem.AddItem(key, strFilter);
                        }

                        wsO.AddItem(wsItem);
                    }
                }

                cq.mWhereSet.AddItem(wsO);
            }

            // These fixed conditions drop system farm databases, deleted or disabled data sources
            // and deleted databases, whatever the caller's filters say.
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsSysSQLFarmDB, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsDeletedDataSource, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsEnabledDataSource, 1);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseVw.mstrDSName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseVw.mstrDatabaseName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_DataBase_Item(string databaseID)
        {
            databaseID = clsString.GetSafeString(databaseID);

            // Same lookup shape as Get_DataSource_Item, against the database view.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseVw(_CurUserInfo), _CurDataProvider);

            return obi.SearchByIDIntoHashTable(databaseID);
        }

        public ArrayList Set_DataBase_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saves through dtCOMMDatabase with the same null-on-failure contract as
            // Set_DataSource_Update.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabase(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_DataBase_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDatabase(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // This is the soft delete for databases. It uses the same per-row key plus
                // SYS_UpdatedKey matching as Set_DataSource_LogicDelete, and a null list or any
                // error leaves 0 and fills errMsg.
                cq.mUpdateSet.AddItem(dtCOMMDatabase.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDatabase.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDatabase.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDatabase.mstrDatabaseKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDatabase.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDatabase.mstrDatabaseKey, strID);
                        wsi.AddItem(dtCOMMDatabase.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        public string Get_DataBase_DsCategory(string databaseID)
        {
            string dscategory = string.Empty;

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            // Only the category column is selected, and only the first returned row is read.
            cq.mSelectSet.AddSelItem(dtCOMMDatabaseVw.mstrDataSourceCategory);

            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrDatabaseKey, databaseID);

            ArrayList arrList = obi.SearchIntoArrayList(cq);
            if (arrList != null && arrList.Count > 0)
            {
                // When no row comes back the result stays an empty string. A stored value that is
                // not a string, such as DBNull, becomes null through the as cast.
                dscategory = (arrList[0] as Hashtable)[dtCOMMDatabaseVw.mstrDataSourceCategory] as string;
            }

            return dscategory;
        }

        public Hashtable Get_DataBase_SysFarmDB()
        {
            Hashtable htDb = new Hashtable();

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            // mTopNum 1 keeps a single row. No sort column is set, so this query does not by
            // itself fix which qualifying row that is.
            cq.mSelectSet.mTopNum = 1;
            cq.mSelectSet.AddSelItem(dtCOMMDatabaseVw.mstrDatabaseKey);
            cq.mSelectSet.AddSelItem(dtCOMMDatabaseVw.mstrDSName);
            cq.mSelectSet.AddSelItem(dtCOMMDatabaseVw.mstrDatabaseName);

            // Besides the name condition, the database and its data source must both be enabled
            // and not deleted, and the row must carry the farm worker flag.
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrDatabaseName, "*");
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsEnabled, 1);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsDeletedDataSource, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsEnabledDataSource, 1);
            cq.mWhereSet.AddItem(dtCOMMDatabaseVw.mstrIsSQLFarmWorker, 1);

            ArrayList arrList = obi.SearchIntoArrayList(cq);
            if (arrList != null && arrList.Count > 0)
            {
                // When no row qualifies, the empty Hashtable made at the start is returned instead
                // of null.
                htDb = arrList[0] as Hashtable;
            }

            return htDb;
        }
        #endregion

        #region DB: 逻辑表定义及维护

        /// <summary>
        /// 查找数据库的列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_DataTableList(string dsCategory, string dbName, string key, bool hasWorkingTable, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);
            string strDbName = clsString.GetSafeString(dbName);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDataTableVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(dsCategory))
            {
                cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrDataSourceCategory, dsCategory);
            }

            // The database name is like-matched and applied together with, not instead of, the
            // keyword group below.
            if (!string.IsNullOrEmpty(strDbName))
            {
                cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strDbName);
            }

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMDataTableVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataTableVw.mstrDataTableName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataTableVw.mstrSourceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataTableVw.mstrDSAliasName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataTableVw.cstrTableOwnerName, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // Tables flagged as farm workers are left out unless hasWorkingTable is true.
            if (!hasWorkingTable)
            {
                cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrIsSQLFarmWorker, 0);
            }

            // A table is hidden when the table itself, its database or its data source is
            // soft-deleted.
            cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrIsDatabaseDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDataTableVw.mstrIsDataSourceDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableVw.mstrSourceName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableVw.mstrDatabaseName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableVw.mstrDataTableName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_DataTable_Item(string dataTableID)
        {
            dataTableID = clsString.GetSafeString(dataTableID);

            // The table header comes from the view. The field rows are fetched separately below,
            // and both are packed into one Hashtable.
            Hashtable htTalbe = new dtBaseOpr(new dtCOMMDataTableVw(_CurUserInfo), _CurDataProvider)
                .SearchByIDIntoHashTable(dataTableID);

            dtBaseOpr objField = new dtBaseOpr(new dtCOMMDataTableField(_CurUserInfo), _CurDataProvider);

            clsQuery cq = objField.mCurDataInfo.GetQuerySet();
            cq.mWhereSet.AddItem(dtCOMMDataTableField.mstrDataTableID, dataTableID);
            // Deleted fields are excluded. The IsEnabled sort below is given a second argument of
            // true, which the other sort columns do not get.
            cq.mWhereSet.AddItem(dtCOMMDataTableField.mstrIsDeleted, 0);

            // Fields sort by ordinal first, so the enabled flag and the name only order fields
            // that share an ordinal.
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableField.mstrFieldOrdinal);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableField.mstrIsEnabled, true);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableField.mstrFieldName);

            ArrayList arrFieldList = objField.SearchIntoArrayList(cq);

            Hashtable htData = new Hashtable();
            // Callers read the header under "table" and the field rows under "list", each holding
            // exactly what its lookup returned.
            htData.Add("table", htTalbe);
            htData.Add("list", arrFieldList);

            return htData;
        }

        public ArrayList Set_DataTable_Update(Hashtable htItem, ArrayList lstField)
        {
            ArrayList lstTable = new ArrayList();
            string strTableID = string.Empty;

            // The transaction opens on the shared provider before any write, and both dtBaseOpr
            // instances below run on that provider, so the table row and its fields commit or roll
            // back together.
            _CurDataProvider.TransactionBegin();

            dtBaseOpr obj = new dtBaseOpr(new dtCOMMDataTable(_CurUserInfo), _CurDataProvider);
            // The table is saved first because the field rows need its key, which is read back
            // from the feedback list.
            bool isTrans = obj.FulfillUserOperate(htItem, lstTable);
            strTableID = clsArrayOpr.GetValue(lstTable, dtCOMMDataTable.mstrDataTableKey);

            // A save that reports success but yields no table key is still treated as failure, so
            // no field is ever written without a parent key.
            if (string.IsNullOrEmpty(strTableID))
                isTrans = false;

            // A null or empty field list leaves isTrans as the table save set it, so only the
            // table is committed.
            if (isTrans && lstField != null && lstField.Count > 0)
            {
                ArrayList lstFieldScript = new ArrayList();

                dtBaseOpr objFld = new dtBaseOpr(new dtCOMMDataTableField(_CurUserInfo), _CurDataProvider);

                #region Refill the TableKeyID
                // Every field row gets the saved table key written under DataTableKey, which links
                // newly created fields to a newly created table.
                clsArrayOpr.UpdateKeyValue(lstField, dtCOMMDataTableField.mstrDataTableKey, strTableID);
                #endregion

                // The list form of FulfillUserOperate is called with false as its third argument.
                // Its result replaces isTrans, so a field failure also undoes the table save.
                isTrans = objFld.FulfillUserOperate(lstField, lstFieldScript, false);
            }

            // On failure the transaction rolls back and null is returned. On success it commits
            // and returns the table's feedback list; the field feedback is not passed back.
            if (!isTrans)
            {
                _CurDataProvider.TransactionRollBack();
                lstTable = null;
            }
            else
            {
                _CurDataProvider.TransactionCommit();
            }

            return lstTable;
        }

        public int Set_DataTable_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDataTable(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Same soft-delete pattern as the other logic deletes, applied to logical tables.
                // Their field rows are not changed by this statement.
                cq.mUpdateSet.AddItem(dtCOMMDataTable.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDataTable.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDataTable.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDataTable.mstrDataTableKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDataTable.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDataTable.mstrDataTableKey, strID);
                        wsi.AddItem(dtCOMMDataTable.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        public int Set_DataTable_Field_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDataTableField(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                cq.mUpdateSet.AddItem(dtCOMMDataTableField.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDataTableField.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDataTableField.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDataTableField.mstrDataTableFieldKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDataTableField.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        // Each field row is matched by its key alone. Unlike the other logic
                        // deletes, a field edited since it was read is still marked deleted.
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDataTableField.mstrDataTableFieldKey, strID);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        public List<typTableSchemaItem> Comm_DataTable_GetSchemaList(string databaseID, string schemaName, string tableName, string queryString, out string errMsg)
        {
            List<typTableSchemaItem> lstTableSchema = new List<typTableSchemaItem>();
            // The helper is built with this provider's own connection string. The database to
            // inspect is reached through the credential fetched next.
            clsDBHelper dbHelper = new clsDBHelper(_CurDataConnectionString);

            // The credential is requested for a database account at read-only access level.
            clsConnectionCredential conntCredential = _objResMgr.GetDatabaseConnectCredential(databaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly, out errMsg);

            // An empty credential or any error message skips the schema work, and the empty list
            // created above is returned.
            if (conntCredential.IsEmpty || !string.IsNullOrEmpty(errMsg))
            {
                if (string.IsNullOrEmpty(errMsg))
                {
                    // When the credential is empty but the lookup gave no reason, a message naming
                    // the database ID is supplied, so errMsg is never blank on this path.
                    errMsg = string.Format("Doesn't define the connection string for databaseID:{0}", databaseID);
                }
            }
            else
            {
                try
                {
                    // A non-empty tableName takes priority: the schema and table are used and
                    // queryString is ignored. Only when tableName is null or empty is queryString
                    // analysed.
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        // Both helper calls pass MSSqlServer as the data source category argument.
                        lstTableSchema = dbHelper.GetSchemaListByTable(conntCredential, schemaName, tableName, enuDataSourceCategory.MSSqlServer);
                    }
                    else
                    {
                        lstTableSchema = dbHelper.GetSchemaListByQuery(conntCredential, queryString, enuDataSourceCategory.MSSqlServer);
                    }
                }
                catch (Exception ex)
                {
                    // On an exception the method returns whatever lstTableSchema held before the
                    // failing call, which is the empty list created at the start.
                    errMsg = ex.Message;
                }
            }

            return lstTableSchema;
        }
        #endregion

        #region DB：逻辑表字段定义及维护
        /// <summary>
        /// 查找数据表字段的清单
        /// </summary>
        /// <param name="tableID"></param>
        /// <returns></returns>
        public ArrayList Get_DataTableField_List(string tableID)
        {
            tableID = clsString.GetSafeString(tableID);

            dtBaseOpr obj = new dtBaseOpr(new dtCOMMDataTableField(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obj.mCurDataInfo.GetQuerySet();
            // Only six columns are selected: key, name, database type, length, scale and the
            // system-field flag.
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrDataTableFieldKey);
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrFieldName);
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrFieldDBType);
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrFieldLength);
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrFieldScale);
            cq.mSelectSet.AddSelItem(dtCOMMDataTableField.mstrIsSysField);

            // There is no paging and no count here. Every non-deleted field of the table comes
            // back, ordered by enabled flag and then name.
            cq.mWhereSet.AddItem(dtCOMMDataTableField.mstrDataTableKey, tableID);
            cq.mWhereSet.AddItem(dtCOMMDataTableField.mstrIsDeleted, 0);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableField.mstrIsEnabled);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataTableField.mstrFieldName);

            return obj.SearchIntoArrayList(cq);
        }
        #endregion

        #region DB:C 数据库账户定义
        /// <summary>
        /// 查找数据库帐户列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_DataBaseAccountList(string dsCategory, string dbName, string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);
            // Category, database name and keyword are each passed through GetSafeString, and each
            // condition is added only when that result is non-empty.
            string strCate = clsString.GetSafeString(dsCategory);
            string strDbName = clsString.GetSafeString(dbName);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseAccountVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strCate))
            {
                cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrDataSourceCategory, strCate);
            }

            if (!string.IsNullOrEmpty(strDbName))
            {
                cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strDbName);
            }

            // The keyword is tried against seven columns covering database, data source, account,
            // domain and owner details. A hit in any one of them qualifies the row.
            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDSName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDSInstanceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccount, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccountDomain, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccountOwnerName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccountOwnerEmail, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // The account must not be deleted, and its database and data source must be both
            // enabled and not deleted, so accounts under a disabled source never show here.
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeletedDatabase, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeletedDataSource, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsEnabledDatabase, 1);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsEnabledDataSource, 1);

            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrDatabaseName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrAccount);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_DataBaseAccount_Item(string accountID)
        {
            accountID = clsString.GetSafeString(accountID);

            Hashtable htAccount = new dtBaseOpr(new dtCOMMDatabaseAccountVw(_CurUserInfo), _CurDataProvider)
                .SearchByIDIntoHashTable(accountID);
            // The expiry date is rewritten in place as a yyyy-MM-dd string through
            // clsDateTimeOpr.FormatDateObject, so the page receives a date with no time part.
            htAccount[dtCOMMDatabaseAccountVw.mstrExpireDate] = clsDateTimeOpr.FormatDateObject(htAccount[dtCOMMDatabaseAccountVw.mstrExpireDate], "yyyy-MM-dd");

            return htAccount;
        }

        public ArrayList Set_DataBaseAccount_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Same save contract as the other update methods: the feedback list on success, null
            // when FulfillUserOperate reports failure.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseAccount(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_DataBaseAccount_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDatabaseAccount(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Soft delete for database accounts, matching each row on its account key plus
                // SYS_UpdatedKey.
                cq.mUpdateSet.AddItem(dtCOMMDatabaseAccount.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDatabaseAccount.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDatabaseAccount.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDatabaseAccount.mstrDatabaseAccountKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDatabaseAccount.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDatabaseAccount.mstrDatabaseAccountKey, strID);
                        wsi.AddItem(dtCOMMDatabaseAccount.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }
        #endregion

        #region META：人力资源及项目组人员维护
        /// <summary>
        /// 根据查询字符串查找符合条件的员工列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_UserList(string key, Hashtable htFilter, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMUserVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);

                // The keyword covers name, NT and supplemental accounts, e-mail, department
                // manager name and e-mail, and employee number. Any one of these is enough.
                wsK.AddItem(dtCOMMUserVw.mstrName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrNTAccount, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrSupplementalAccount, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrEmail, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrDepartmentMgrName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrDepartmentMgrEmail, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrEmployeeNo, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            if (htFilter != null)
            {
                clsWhereSet wsO = new clsWhereSet(true);

                foreach (string filterKey in htFilter.Keys)
                {
                    // Filter keys get the same IsColumnOf check as in Get_DataBaseList, here
                    // against dtCOMMUserVw. String values are like-matched and ArrayList values
                    // become alternative equalities.
                    if (!IsColumnOf(typeof(dtCOMMUserVw), filterKey))
                        continue;

                    if (htFilter[filterKey] is string)
                    {
                        wsO.AddItem(filterKey, enuSQLCompare.enuLikeAll, htFilter[filterKey] as string);
                    }
                    else if (htFilter[filterKey] is ArrayList)
                    {
                        ArrayList arryFilter = htFilter[filterKey] as ArrayList;
                        clsWhereSet wsItem = new clsWhereSet(false);
                        foreach (string strFilter in arryFilter)
                        {
                            wsItem.AddItem(filterKey, strFilter);
                        }

                        wsO.AddItem(wsItem);
                    }
                }

                cq.mWhereSet.AddItem(wsO);
            }

            // Only deleted users are excluded. Disabled users still appear, unlike in
            // Get_Shared_EmployeeList.
            cq.mWhereSet.AddItem(dtCOMMUserVw.mstrIsDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtCOMMUserVw.mstrName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public ArrayList Set_User_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saves through dtCOMMUser. A false result from FulfillUserOperate returns null, and
            // success returns the feedback list.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMUser(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_User_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMUser(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Soft delete of users, using the key plus update-key row matching found
                // throughout this file.
                cq.mUpdateSet.AddItem(dtCOMMUser.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMUser.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMUser.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);


                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMUser.mstrUserKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDataSource.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMUser.mstrUserKey, strID);
                        wsi.AddItem(dtCOMMDataSource.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        /// <summary>
        /// 获取员工详细信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Hashtable Get_User_Item(string userID)
        {
            userID = clsString.GetSafeString(userID);

            Hashtable htUser = new dtBaseOpr(new dtCOMMUserVw(_CurUserInfo), _CurDataProvider)
                .SearchByIDIntoHashTable(userID);

            // The birthday, departure and onboard dates are each rewritten as yyyy-MM-dd strings
            // in the returned Hashtable, replacing the stored values.
            htUser[dtCOMMUserVw.mstrBirthDay] = clsDateTimeOpr.FormatDateObject(htUser[dtCOMMUserVw.mstrBirthDay], "yyyy-MM-dd");
            htUser[dtCOMMUserVw.mstrDepartureDate] = clsDateTimeOpr.FormatDateObject(htUser[dtCOMMUserVw.mstrDepartureDate], "yyyy-MM-dd");
            htUser[dtCOMMUserVw.mstrOnboardDate] = clsDateTimeOpr.FormatDateObject(htUser[dtCOMMUserVw.mstrOnboardDate], "yyyy-MM-dd");

            return htUser;
        }
        #endregion META: 人力资源及项目组人员维护

        #region META: 部门信息维护

        /// <summary>
        /// 搜索组织架构
        /// </summary>
        /// <param name="iCount"></param>
        /// <param name="iPage"></param>
        /// <returns></returns>
        public ArrayList Get_DepartmentList(int startPage, int pageSize, out int iCount)
        {
            // No keyword or filter is taken here. Every non-deleted department is counted and
            // paged.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDepartmentVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            cq.mWhereSet.AddItem(dtCOMMDepartmentVw.mstrIsDeleted, 0);
            // Rows sort by structure path first, so PreferOrder and name only order departments
            // whose stored paths are equal.
            cq.mOrderBySet.AddOrderBy(dtCOMMDepartmentVw.mstrDepartmentStructurePath);
            cq.mOrderBySet.AddOrderBy(dtCOMMDepartmentVw.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtCOMMDepartmentVw.mstrName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);
            return obi.SearchIntoArrayList(cq);
        }

        public ArrayList Set_Department_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDepartment(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            // After a successful save, the first feedback row supplies the department key and its
            // structure path is rebuilt. This runs after the save so that the parent link just
            // written is the one read.
            if (lstFeedbackScriptInfo != null && lstFeedbackScriptInfo.Count > 0)
            {
                string strDepartmentID = clsArrayOpr.GetHashTableString(lstFeedbackScriptInfo[0] as Hashtable, dtCOMMDepartment.mstrDepartmentKey);
                Set_Department_StructurePath(strDepartmentID);
            }

            return lstFeedbackScriptInfo;
        }

        public int Set_Department_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            // Deletion is refused when any listed department still has a non-deleted child. In
            // that case the method returns 0 with a fixed message and updates nothing.
            if (hasSubDepartment(arrList))
            {
                errMsg = "子目录不为空.";
                return iSucc;
            }

            try
            {
                // Once the child check passes, this follows the same soft-delete pattern as the
                // other entities, matching on the department key plus SYS_UpdatedKey.
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMDepartment(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                cq.mUpdateSet.AddItem(dtCOMMDepartment.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMDepartment.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMDepartment.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMDepartment.mstrDepartmentKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMDepartment.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMDepartment.mstrDepartmentKey, strID);
                        wsi.AddItem(dtCOMMDepartment.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        /// <summary>
        /// if sub department exits
        /// </summary>
        /// <param name="arrList"></param>
        /// <returns></returns>
        public bool hasSubDepartment(ArrayList arrList)
        {
            dtBaseOpr dpt = new dtBaseOpr(new dtCOMMDepartment(_CurUserInfo), _CurDataProvider);
            clsQuery cq = dpt.mCurDataInfo.GetQuerySet();
            clsWhereSet wsa = new clsWhereSet(false);
            // Each listed department key becomes one alternative parent-key condition, so one
            // child of any listed department is enough to block the batch.
            foreach (Hashtable htOp in arrList)
            {
                wsa.AddItem(dtCOMMDepartment.mstrParentDepartmentKey, clsArrayOpr.GetHashTableString(htOp, dtCOMMDepartment.mstrDepartmentKey));
            }

            cq.mWhereSet.AddItem(wsa);
            cq.mWhereSet.AddItem(dtCOMMDepartment.mstrIsDeleted, 0);

            // Deleted children are ignored. A child included in the same batch still counts,
            // because it has not been deleted yet when this runs.
            return dpt.mDataAccessProvider.ExecuteCount(cq) > 0;
        }

        public Hashtable Get_Department_Item(string dptID)
        {
            dptID = clsString.GetSafeString(dptID);

            Hashtable htOrg = new dtBaseOpr(new dtCOMMDepartmentVw(_CurUserInfo), _CurDataProvider)
                .SearchByIDIntoHashTable(dptID);

            return htOrg;
        }

        /// <summary>
        /// Maintain Structure Path when Level grows;
        /// </summary>
        /// <param name="dptID"></param>
        public void Set_Department_StructurePath(string dptID)
        {
            dtBaseOpr obj = new dtBaseOpr(new dtCOMMDepartmentVw(_CurUserInfo), _CurDataProvider);

            clsQuery cq = obj.mCurDataInfo.GetQuerySet();
            // The view supplies both the parent's ID and the parent's own structure path for this
            // department.
            cq.mSelectSet.AddSelItem(dtCOMMDepartmentVw.mstrParentDepartmentID);
            cq.mSelectSet.AddSelItem(dtCOMMDepartmentVw.mstrParentDepartmentStruturePath);

            cq.mWhereSet.AddItem(dtCOMMDepartmentVw.mstrDepartmentKey, dptID);

            ArrayList arrList = obj.SearchIntoArrayList(cq);

            // If the department is not found, nothing is written.
            if (arrList != null && arrList.Count > 0)
            {
                string strStruturePath = clsArrayOpr.GetHashTableString(arrList[0] as Hashtable, dtCOMMDepartmentVw.mstrParentDepartmentStruturePath);

                // A department whose parent has no path gets its own ID as its path. Otherwise its
                // ID is appended to the parent path with no separator: parent path D1D4 and ID D7
                // give D1D4D7.
                if (string.IsNullOrEmpty(strStruturePath))
                {
                    strStruturePath = dptID;
                }
                else
                {
                    strStruturePath = strStruturePath + dptID;
                }

                // The write goes through the table definition and changes only this one row.
                // Descendants keep their stored paths, and the update count is not checked.
                dtBaseOpr objDepartment = new dtBaseOpr(new dtCOMMDepartment(_CurUserInfo), _CurDataProvider);
                clsQuery cqPath = objDepartment.mCurDataInfo.GetQuerySet();
                cqPath.mUpdateSet.AddItem(dtCOMMDepartment.mstrDepartmentStructurePath, strStruturePath);
                cqPath.mWhereSet.AddItem(dtCOMMDepartment.mstrDepartmentKey, dptID);

                objDepartment.Update(cqPath);
            }
        }
        #endregion

        #region META: 公共据定义选择列表维护
        /// <summary>
        /// 查找数值映射列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_KeyValuesList(string kvCategory, string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);
            string strCate = clsString.GetSafeString(kvCategory);

            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValuesVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            // The category is an exact match, and the keyword is like-matched against the item
            // value only.
            if (!string.IsNullOrEmpty(kvCategory))
            {
                cq.mWhereSet.AddItem(dtMETAKeyValues.mstrCategory, kvCategory);
            }

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtMETAKeyValues.mstrItemValue, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // Deleted entries are excluded and disabled ones kept. Rows sort by category, then
            // PreferOrder, then item value.
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrCategory);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrItemValue);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_KeyValues_Item(string keyID)
        {
            string strKeyID = clsString.GetSafeString(keyID);

            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValuesVw(_CurUserInfo), _CurDataProvider);

            return obi.SearchByIDIntoHashTable(strKeyID);
        }

        public ArrayList Set_KeyValues_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saves key-value entries with the same null-on-failure contract as the other update
            // methods.
            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValues(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_KeyValues_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtMETAKeyValues(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Soft delete for key-value entries, each row matched on its key plus
                // SYS_UpdatedKey.
                cq.mUpdateSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtMETAKeyValues.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtMETAKeyValues.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtMETAKeyValues.mstrKeyValueKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtMETAKeyValues.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtMETAKeyValues.mstrKeyValueKey, strID);
                        wsi.AddItem(dtMETAKeyValues.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        /// <summary>
        /// 获取特定类别的选项值并打包为JASON串
        /// </summary>
        /// <param name="kvCategory"></param>
        /// <returns></returns>
        public string Get_KeyValues_SpecialList(enuKeyValuesCategory kvCategory)
        {
            StringBuilder sb = new StringBuilder();

            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValuesVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            // The enum member's name is the stored category text. Only enabled, non-deleted
            // entries are listed, in PreferOrder and then value order.
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrCategory, kvCategory.ToString());
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsEnabled, 1);

            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrItemValue);

            ArrayList arrList = obi.SearchIntoArrayList(cq);

            int iC = 0;

            // Brackets are added only when rows exist, so an empty category yields an empty
            // string, not "[]".
            if(arrList.Count >0)
            {
                sb.Append("[");
            }

            foreach (Hashtable ht in arrList)
            {
                // iC++ is tested before it increments, so a comma goes before every item except
                // the first: three rows give item,item,item.
                if (iC++ > 0)
                    sb.Append(",");

                // Backslashes are doubled before quotes are escaped, so the backslash added for a
                // quote is not doubled again: a\b'c becomes a\\b\'c.
                string strV = clsArrayOpr.GetHashTableString(ht, dtMETAKeyValues.mstrItemValue);
                // The item value is used for both id and text and is placed inside single quotes,
                // its backslashes and quotes escaped. Keys are left unquoted, matching the other pick lists.
                sb.Append(string.Format("{{id:'{0}',text:'{0}'}}", strV.Replace("\\", "\\\\").Replace("'", "\\'")));
            }

            if(arrList.Count >0)
            {
                sb.Append("]");
            }

            return sb.ToString();
        }
        #endregion

        #region META：寻址列表-员工

        /// <summary>
        /// 查询审批组列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_ApproverGroupList(string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMApproverGroup(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);

                // The group key is an exact match while name and type are like matches, so a
                // pasted group ID finds exactly that group.
                wsK.AddItem(dtCOMMApproverGroup.mstrApproverGroupKey, strKey);
                wsK.AddItem(dtCOMMApproverGroup.mstrApproverGroupName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMApproverGroup.mstrGroupType, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // Only enabled, non-deleted groups appear in this shared picker, whereas
            // Get_ApproverGroupList also lists disabled ones.
            cq.mWhereSet.AddItem(dtCOMMApproverGroup.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMApproverGroup.mstrIsEnabled, 1);

            cq.mOrderBySet.AddOrderBy(dtCOMMApproverGroup.mstrGroupType);
            cq.mOrderBySet.AddOrderBy(dtCOMMApproverGroup.mstrApproverGroupName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        /// <summary>
        /// 查询员工列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_EmployeeList(string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMUserVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);

                // The user key is an exact match. Employee number, name, NT account, e-mail and
                // department name are like matches.
                wsK.AddItem(dtCOMMUserVw.mstrUserKey, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrEmployeeNo, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrNTAccount, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrEmail, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMUserVw.mstrDepartmentName, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // Both disabled and deleted employees are hidden from this picker.
            cq.mWhereSet.AddItem(dtCOMMUserVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMUserVw.mstrIsEnabled, 1);

            cq.mOrderBySet.AddOrderBy(dtCOMMUserVw.mstrName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }
        #endregion

        #region DB:逻辑数据源寻址
        /// <summary>
        /// 查找易逻辑数据源列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_DataSourceList(string dsCategory, string key, bool hasWorkingSource, int startPage, int pageSize, out int iCount)
        {
            string strCate = clsString.GetSafeString(dsCategory);
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDataSourceVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMDataSourceVw.mstrInstanceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.mstrSourceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.mstrAlias, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.cstrDataSourceOwnerName, enuSQLCompare.enuLikeAll, strKey);
                // Data source key and owner e-mail use exact comparison, so they only hit when the
                // keyword is the whole value.
                wsK.AddItem(dtCOMMDataSourceVw.mstrDataSourceKey, enuSQLCompare.enuEqual, strKey);
                wsK.AddItem(dtCOMMDataSourceVw.cstrDataSourceOwnerEmail, enuSQLCompare.enuEqual, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            if (!string.IsNullOrEmpty(strCate))
            {
                cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrDataSourceCategory, strCate);
            }

            // Farm worker sources are hidden unless hasWorkingSource is true, and only enabled,
            // non-deleted sources are returned.
            if (!hasWorkingSource)
            {
                cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrIsSQLFarmWorker, 0);
            }

            cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDataSourceVw.mstrIsEnabled, 1);

            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDataSourceVw.mstrSourceName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }
        #endregion

        #region DB:逻辑数据库寻址

        /// <summary>
        /// 查找数据库的列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_DataBaseList(string dsCategory, string key, bool hasWorkingDB, int startPage, int pageSize, out int iCount)
        {
            procPKGQueryDatabaseByDataRole proc = new procPKGQueryDatabaseByDataRole(_CurDataProvider);

            // Blank or whitespace-only arguments leave the procedure's parameter unset, so what an
            // unset filter means is decided by the procedure.
            if (!string.IsNullOrWhiteSpace(dsCategory))
            {
                proc.mDataSourceCategory = dsCategory;
            }

            if (!string.IsNullOrWhiteSpace(key))
            {
                proc.mKeyWord = key;
            }

            // The current user's account ID is always passed, and hasWorkingDB is mapped to 1 or
            // 0.
            proc.mUserAccountID = _CurUserInfo.mAccountID;
            proc.mIncludWorkingDB = hasWorkingDB ? 1 : 0;

            ArrayList arrList = proc.ProcExecuteReturnArrayList();

            // The procedure returns every matching row, so iCount is the full row count and the
            // page is cut in memory afterwards.
            iCount = arrList.Count;

            return GetPageOf(arrList, startPage, pageSize);
        }

        /// <summary>
        /// The page asked for (zero-based, as the tables' own paging reads it) of the rows a
        /// procedure gave in full; a page size below 1 keeps them all.
        /// </summary>
        private static ArrayList GetPageOf(ArrayList arrList, int startPage, int pageSize)
        {
            if (pageSize < 1)
            {
                // The list that was passed in is returned itself, not a copy.
                return arrList;
            }
            // Negative page numbers act as 0, and the start is clamped to the row count. With 23
            // rows and pageSize 10, page 2 starts at 20 and takes 3 rows, while page 5 starts at
            // 23 and takes none.
            int start = Math.Min(Math.Max(startPage, 0) * pageSize, arrList.Count);
            // ArrayList.GetRange returns a view over the procedure's list rather than a separate
            // copy.
            return arrList.GetRange(start, Math.Min(pageSize, arrList.Count - start));
        }
        #endregion

        #region DB:逻辑表寻址
        /// <summary>
        /// 查找数据库的列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_DataTableList(string packageID, string dsCategory, string dbName, string tblName, string keyword, string taskGroupID, int startPage, int pageSize, out int iCount)
        {
            procPKGQueryDataTableByDataRole proc = new procPKGQueryDataTableByDataRole(_CurDataProvider);
            // The user's account ID is always set. Each optional filter below is set only when it
            // is not blank.
            proc.mUserAccountID = _CurUserInfo.mAccountID;

            if (!string.IsNullOrWhiteSpace(packageID))
            {
                proc.mPackageID = packageID;
            }

            if (!string.IsNullOrWhiteSpace(dsCategory))
            {
                proc.mDataSourceCategory = dsCategory;
            }

            if (!string.IsNullOrWhiteSpace(dbName))
            {
                proc.mDatabaseName = dbName;
            }

            if (!string.IsNullOrWhiteSpace(tblName))
            {
                proc.mTableName = tblName;
            }

            if (!string.IsNullOrWhiteSpace(keyword))
            {
                proc.mKeyWord = keyword;
            }

            if (!string.IsNullOrWhiteSpace(taskGroupID))
            {
                proc.mTaskGroupID = taskGroupID;
            }

            ArrayList arrList = proc.ProcExecuteReturnArrayList();

            // Uses the same in-memory paging and full-count rule as Get_Shared_DataBaseList.
            iCount = arrList.Count;

            return GetPageOf(arrList, startPage, pageSize);
        }
        #endregion

        #region RPT: 报表及自定义日期参数寻址
        /// <summary>
        /// 查找报表列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_ReportList(string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtRPTReportVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtRPTReportVw.mstrName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtRPTReportVw.mstrAlias, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtRPTReportVw.mstrReportNo, enuSQLCompare.enuLikeAll, strKey);
                // The report key is an exact match, while name, alias and report number are like
                // matches. Only enabled, non-deleted reports are returned.
                wsK.AddItem(dtRPTReportVw.mstrReportKey, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            cq.mWhereSet.AddItem(dtRPTReportVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtRPTReportVw.mstrIsEnabled, 1);

            cq.mOrderBySet.AddOrderBy(dtRPTReportVw.mstrName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        /// <summary>
        /// 查找自定义业务日期参数列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataCategory"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_Shared_CustBizDateParameterList(string key, string dataCategory, int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr obi = new dtBaseOpr(new dtPLTCustomizedDateParameterSet(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            // A blank category falls back to "CstDate", so the category condition is always
            // applied.
            string strParamCategory = string.IsNullOrWhiteSpace(dataCategory) ? "CstDate" : dataCategory;
            cq.mWhereSet.AddItem(dtPLTCustomizedDateParameterSet.mstrParamCategory, strParamCategory);
            // This set is filtered on IsEnabled only; there is no deleted-flag condition.
            cq.mWhereSet.AddItem(dtPLTCustomizedDateParameterSet.mstrIsEnabled, 1);

            // The key is not cleaned here. Any non-empty key, whitespace included, is like-matched
            // against the parameter name.
            if (!string.IsNullOrEmpty(key))
            {
                cq.mWhereSet.AddItem(dtPLTCustomizedDateParameterSet.mstrParamName, enuSQLCompare.enuLikeAll, key);
            }

            cq.mOrderBySet.AddOrderBy(dtPLTCustomizedDateParameterSet.mstrParamCategory);
            cq.mOrderBySet.AddOrderBy(dtPLTCustomizedDateParameterSet.mstrParamName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }
        #endregion

        #region META：01 Business Region
        /// <summary>
        /// 查询数据口径列表
        /// </summary>
        /// <returns></returns>
        public ArrayList Get_Shared_BusinessRegionList()
        {
            // This method and the next two differ only in category. Each returns enabled,
            // non-deleted key values of one fixed category in PreferOrder and then value order,
            // with no paging and no count.
            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValues(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsEnabled, 1);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrCategory, enuKeyValuesCategory.BusinessRegion.ToString());

            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrItemValue);

            return obi.SearchIntoArrayList(cq);
        }

        public ArrayList Get_Shared_DeptSpecialRoleList()
        {
            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValues(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsEnabled, 1);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrCategory, enuKeyValuesCategory.SpecialRoleForDept.ToString());

            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrItemValue);

            return obi.SearchIntoArrayList(cq);
        }

        public ArrayList Get_Shared_EmployeeCategory()
        {
            dtBaseOpr obi = new dtBaseOpr(new dtMETAKeyValues(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrIsEnabled, 1);
            cq.mWhereSet.AddItem(dtMETAKeyValues.mstrCategory, enuKeyValuesCategory.EmployeeCategory.ToString());

            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrPreferOrder);
            cq.mOrderBySet.AddOrderBy(dtMETAKeyValues.mstrItemValue);

            return obi.SearchIntoArrayList(cq);
        }
        #endregion META: Working Filiter -- Person

        #region Database Storage Related
        /// <summary>
        /// 根据数据库账户获得表
        /// </summary>
        /// <param name="acID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ArrayList Get_TableStructure_ByTable(string dbID, string sche, string tblName, out string errMsg)
        {
            dbID = clsString.GetSafeString(dbID);
            sche = clsString.GetSafeString(sche);
            tblName = clsString.GetSafeString(tblName);

            ArrayList arrList = new ArrayList();

            try
            {
                clsDataAccessOpr obi = null;
                DataTable dt = null;

                // The credential lookup's error message is not tested before the switch. A later
                // assignment, from AddFieldList or from the catch, replaces it.
                clsConnectionCredential conncredential = _objResMgr.GetDatabaseConnectCredential(dbID, out errMsg);
                // The credential's category chooses the access class for SQL Server, Oracle, MySQL
                // or PostgreSQL. Any other category throws, and the catch turns that into errMsg
                // with an empty list.
                switch (conncredential.DataSourceCategory)
                {
                    case enuDataSourceCategory.MSSqlServer:
                        obi = new clsMSSqlAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.Oracle:
                        obi = new clsOracleODPAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.MySQL:
                        obi = new clsMySQLAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.PostgreSQL:
                        obi = new clsPostgreSQLAccessOpr(conncredential.GetConnectionString());
                        break;
                    default:
                        throw new Exception("Unsupported Data Source");
                }

                dt = obi.PickupDataTableSchema(sche, tblName);

                clsDataTableBasic objTable = new clsDataTableBasic(sche, tblName, conncredential.DataSourceCategory);
                // errMsg becomes whatever AddFieldList returns, and the field list built from the
                // schema table is returned in either case.
                errMsg = objTable.AddFieldList(dt, true);

                arrList = objTable.GetFieldList();
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return arrList;
        }

        public ArrayList Get_TableStructure_ByQuery(string dbID, string scriptContent, out string errMsg)
        {
            ArrayList arrList = new ArrayList();

            try
            {
                clsDataAccessOpr obi = null;

                // As in Get_TableStructure_ByTable, the credential's own error message is not
                // checked before the category switch.
                clsConnectionCredential conncredential = _objResMgr.GetDatabaseConnectCredential(dbID, out errMsg);

                switch (conncredential.DataSourceCategory)
                {
                    case enuDataSourceCategory.MySQL:
                        obi = new clsMySQLAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.MSSqlServer:
                        obi = new clsMSSqlAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.Oracle:
                        obi = new clsOracleODPAccessOpr(conncredential.GetConnectionString());
                        break;

                    case enuDataSourceCategory.PostgreSQL:
                        obi = new clsPostgreSQLAccessOpr(conncredential.GetConnectionString());
                        break;

                    default:
                        throw new Exception("Unsupported data source category");
                }

                // The schema comes from the script's result shape through PickupDataQuerySchema.
                // The same four categories are supported as in Get_TableStructure_ByTable.
                DataTable dt = obi.PickupDataQuerySchema(scriptContent);

                // A query has no schema or table name of its own, so an empty schema and the name
                // "defaultTable" label the resulting field list.
                clsDataTableBasic objTable = new clsDataTableBasic(string.Empty, "defaultTable", conncredential.DataSourceCategory);
                errMsg = objTable.AddFieldList(dt, true);

                arrList = objTable.GetFieldList();
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return arrList;
        }
        #endregion


        #region DB: Finance Fact DataBase Account Locating

        public ArrayList Get_Shared_DataBaseAccountList(string dsCategory, string key, int startPage, int pageSize, out int iCount)
        {
            string strCate = clsString.GetSafeString(dsCategory);
            // The keyword passes through clsString.CleanNewLineEnterTab and then GetSafeString
            // before any emptiness test or match.
            string strKey = clsString.CleanNewLineEnterTab(key);
            strKey = clsString.GetSafeString(strKey);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMDatabaseAccountVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDatabaseName, enuSQLCompare.enuLikeAll, strKey);
                // The database key is an exact match, and the other seven columns are like
                // matches.
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDatabaseKey, enuSQLCompare.enuEqual, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDSName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDSInstanceName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrDatabaseOwnerName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccountOwnerEmail, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccountDomain, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMDatabaseAccountVw.mstrAccount, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            if (!string.IsNullOrEmpty(strCate))
            {
                cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrDataSourceCategory, strCate);
            }

            // Deleted accounts, databases and data sources are excluded, but unlike
            // Get_DataBaseAccountList no enabled flag is checked.
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeleted, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeletedDataSource, 0);
            cq.mWhereSet.AddItem(dtCOMMDatabaseAccountVw.mstrIsDeletedDatabase, 0);

            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrDataSourceCategory);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrDSName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrDatabaseName);
            cq.mOrderBySet.AddOrderBy(dtCOMMDatabaseAccountVw.mstrAccount);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        #endregion

        #region Announcement

        /// <summary>
        /// 查找通告列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_AnnouncementList(int startPage, int pageSize, out int iCount)
        {
            dtBaseOpr obi = new dtBaseOpr(new dtBIZAnnouncementVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            if (startPage > -1) cq.mStartPage = startPage;
            if (pageSize > -1) cq.mPageSize = pageSize;

            // Deleted announcements are excluded. Sorting is by last update time and then enabled
            // flag, in the query's default direction.
            cq.mWhereSet.AddItem(dtBIZAnnouncementVw.mstrIsDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtBIZAnnouncementVw.mstrSYS_UpdatedTime);
            cq.mOrderBySet.AddOrderBy(dtBIZAnnouncementVw.mstrIsEnabled);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_Announcement_Item(string curID)
        {
            curID = clsString.GetSafeString(curID);

            dtBaseOpr obi = new dtBaseOpr(new dtBIZAnnouncementVw(_CurUserInfo), _CurDataProvider);

            return obi.SearchByIDIntoHashTable(curID);
        }

        public ArrayList Set_Announcement_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saves announcements through the table definition, returning null when
            // FulfillUserOperate reports failure.
            dtBaseOpr obi = new dtBaseOpr(new dtBIZAnnouncement(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_Announcement_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtBIZAnnouncement(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Soft delete for announcements, each row matched on its announcement key plus
                // SYS_UpdatedKey.
                cq.mUpdateSet.AddItem(dtBIZAnnouncement.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtBIZAnnouncement.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtBIZAnnouncement.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtBIZAnnouncement.mstrAnnounceKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtBIZAnnouncement.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtBIZAnnouncement.mstrAnnounceKey, strID);
                        wsi.AddItem(dtBIZAnnouncement.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }
        #endregion

        #region Information Push / Message Receive

        /// <summary>
        /// 查找通告消息列表
        /// </summary>
        /// <param name="onlyCheck"></param>
        /// <returns></returns>
        public ArrayList Get_AnnouncementMessageList(bool onlyCheck)
        {
            procBIZGetMessageList proc = new procBIZGetMessageList(_CurDataProvider);
            proc.mUserID = _CurUserInfo.mUserID;
            // onlyCheck is passed to the procedure as 1 or 0, along with the current user's ID.
            // The rows come back unpaged.
            proc.mOnlyCheck = onlyCheck ? 1 : 0;

            return proc.ProcExecuteReturnArrayList();
        }

        public void Set_AnnouncementChecked(string acID)
        {
            dtBaseOpr obi = new dtBaseOpr(new dtBIZAnnouncementChecked(_CurUserInfo), _CurDataProvider);

            // A separate definition object carries the new row. New() is called on it before its
            // fields are set, and obi then inserts it.
            dtBIZAnnouncementChecked dt = new dtBIZAnnouncementChecked(_CurUserInfo);
            dt.New();
            dt.mAnnounceID = acID;
            dt.mUserID = _CurUserInfo.mUserID;
            dt.mCheckedDateTime = clsDateTimeOpr.GetFullDateTime();

            // No existing read mark is looked up first, so each call inserts another row for the
            // same announcement and user.
            obi.Insert(dt);
        }
        #endregion

        #region META03：审批组及组成员配置
        /// <summary>
        /// 查找审批组列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_ApproverGroupList(string key, int startPage, int pageSize, out int iCount)
        {
            string strKey = clsString.GetSafeString(key);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMApproverGroup(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();
            cq.mStartPage = startPage;
            cq.mPageSize = pageSize;

            if (!string.IsNullOrEmpty(strKey))
            {
                clsWhereSet wsK = new clsWhereSet(false);
                wsK.AddItem(dtCOMMApproverGroup.mstrApproverGroupName, enuSQLCompare.enuLikeAll, strKey);
                wsK.AddItem(dtCOMMApproverGroup.mstrGroupType, enuSQLCompare.enuLikeAll, strKey);

                cq.mWhereSet.AddItem(wsK);
            }

            // Deleted groups are excluded but disabled ones are listed, and the paging values are
            // used as passed.
            cq.mWhereSet.AddItem(dtCOMMApproverGroup.mstrIsDeleted, 0);

            cq.mOrderBySet.AddOrderBy(dtCOMMApproverGroup.mstrGroupType);
            cq.mOrderBySet.AddOrderBy(dtCOMMApproverGroup.mstrApproverGroupName);

            iCount = obi.mDataAccessProvider.ExecuteCount(cq);

            return obi.SearchIntoArrayList(cq);
        }

        public Hashtable Get_ApproverGroup_Item(string approverGroupID)
        {
            approverGroupID = clsString.GetSafeString(approverGroupID);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMApproverGroup(_CurUserInfo), _CurDataProvider);

            return obi.SearchByIDIntoHashTable(approverGroupID);
        }

        public ArrayList Set_ApproverGroup_Update(Hashtable htItem)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            // Saves approver groups with the same null-on-failure contract as the other update
            // methods.
            dtBaseOpr obi = new dtBaseOpr(new dtCOMMApproverGroup(_CurUserInfo), _CurDataProvider);

            if (!obi.FulfillUserOperate(htItem, lstFeedbackScriptInfo))
                return null;

            return lstFeedbackScriptInfo;
        }

        public int Set_ApproverGroup_LogicDelete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMApproverGroup(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                // Soft delete for approver groups, each row matched on its group key plus
                // SYS_UpdatedKey. Member rows are left as they are.
                cq.mUpdateSet.AddItem(dtCOMMApproverGroup.mstrIsDeleted, 1);
                cq.mUpdateSet.AddItem(dtCOMMApproverGroup.mstrSYS_UpdatedBy, _CurUserInfo.mUserID);
                cq.mUpdateSet.AddItem(dtCOMMApproverGroup.mstrSYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMApproverGroup.mstrApproverGroupKey);
                    string strSYS_UpdatedKey = clsArrayOpr.GetHashTableString(ht, dtCOMMApproverGroup.mstrSYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(strID))
                    {
                        clsWhereSet wsi = new clsWhereSet(true);
                        wsi.AddItem(dtCOMMApproverGroup.mstrApproverGroupKey, strID);
                        wsi.AddItem(dtCOMMApproverGroup.mstrSYS_UpdatedKey, strSYS_UpdatedKey);

                        ws.AddItem(wsi);
                    }
                }

                cq.mWhereSet.AddItem(ws);

                iSucc = obj.Update(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        public int Set_ApproverGroupItem_Delete(ArrayList arrList, out string errMsg)
        {
            int iSucc = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr obj = new dtBaseOpr(new dtCOMMApproverGroupMembers(_CurUserInfo), _CurDataProvider);
                clsQuery cq = obj.mCurDataInfo.GetQuerySet();
                clsWhereSet ws = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    // Every list element must be a Hashtable. Any other type throws as the loop
                    // reads it, and the exception ends up in errMsg with 0 returned.
                    string strID = clsArrayOpr.GetHashTableString(ht, dtCOMMApproverGroupMembers.mstrApproverGroupMemberKey);

                    // Each member key is added as one alternative equality in the false set, with
                    // no SYS_UpdatedKey condition.
                    ws.AddItem(dtCOMMApproverGroupMembers.mstrApproverGroupMemberKey, strID);
                }

                cq.mWhereSet.AddItem(ws);

                // Members are removed physically through Delete rather than flagged, so they
                // cannot be recovered by clearing a flag.
                iSucc = obj.Delete(cq);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iSucc;
        }

        public ArrayList Set_ApproverGroupItem_Update(string userID, string grpID)
        {
            ArrayList lstFeedbackScriptInfo = new ArrayList();

            dtBaseOpr obj = new dtBaseOpr(new dtCOMMApproverGroupMembers(_CurUserInfo), _CurDataProvider);

            clsQuery cq = obj.mCurDataInfo.GetQuerySet();
            // The existence check matches user and group with no deleted-flag condition, so any
            // existing row for the pair blocks a new one.
            cq.mWhereSet.AddItem(dtCOMMApproverGroupMembers.mstrUserKey, userID);
            cq.mWhereSet.AddItem(dtCOMMApproverGroupMembers.mstrApproverGroupKey, grpID);

            // When the pair already exists nothing is written and the empty feedback list is
            // returned.
            if (_CurDataProvider.ExecuteCount(cq) == 0)
            {
                Hashtable htFeedbackScript = new Hashtable();
                htFeedbackScript.Add(dtCOMMApproverGroupMembers.mstrApproverGroupKey, grpID);
                htFeedbackScript.Add(dtCOMMApproverGroupMembers.mstrUserKey, userID);

                // The save result is not checked, so the caller gets the feedback list as
                // FulfillUserOperate left it. This method never returns null.
                obj.FulfillUserOperate(htFeedbackScript, lstFeedbackScriptInfo);
            }

            return lstFeedbackScriptInfo;
        }


        public ArrayList Get_ApproverGroupItem_List(string grpID)
        {
            grpID = clsString.GetSafeString(grpID);

            dtBaseOpr obi = new dtBaseOpr(new dtCOMMApproverGroupMembersVw(_CurUserInfo), _CurDataProvider);
            clsQuery cq = obi.mCurDataInfo.GetQuerySet();

            // Returns every member row of the group ordered by employee name, with no paging and
            // no deleted-flag condition.
            cq.mWhereSet.AddItem(dtCOMMApproverGroupMembersVw.mstrApproverGroupKey, grpID);

            cq.mOrderBySet.AddOrderBy(dtCOMMApproverGroupMembersVw.mstrEmployeeName);

            return obi.SearchIntoArrayList(cq);
        }
        #endregion METAO3: -- User Group
    }
    #endregion
}
