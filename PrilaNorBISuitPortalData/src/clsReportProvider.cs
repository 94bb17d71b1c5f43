/*
 * Lists, reads, saves and soft-deletes report definitions for the current user. Lists and single
 * reads use the view class dtRPTReportVw, while saves and deletes use dtRPTReport. Each method
 * wraps its class in a dtBaseOpr over _CurDataProvider and shapes that operator's query set before
 * running it.
 */
#region 命名空间引用
using System;
using System.Collections;

using System.ServiceModel;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Framework;
#endregion

namespace PrilaNor.BISuit.Portal.Data
{
    public class clsReportProvider : clsBasicBizOpr
    {
        #region 报表操作

        /// <summary>
        /// 获取报表清单
        /// </summary>
        /// <param name="key"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="iCount"></param>
        /// <returns></returns>
        public ArrayList Get_ReportList(string key, int startPage, int pageSize, out int iCount)
        {
            // The search key is passed through GetSafeString before it is used in a filter.
            string safeKey = clsString.GetSafeString(key);

            dtBaseOpr opr = new dtBaseOpr(new dtRPTReportVw(_CurUserInfo), _CurDataProvider);
            clsQuery query = opr.mCurDataInfo.GetQuerySet();

            // A negative startPage or pageSize leaves the query set's own paging value in place,
            // so -1 asks for the default.
            if (startPage > -1)
            {
                query.mStartPage = startPage;
            }
            if (pageSize > -1)
            {
                query.mPageSize = pageSize;
            }

            // A non-empty key is matched partly against the report number, the name and the report
            // type, grouped in one where set.
            if (!string.IsNullOrEmpty(safeKey))
            {
                clsWhereSet set = new clsWhereSet(false);
                set.AddItem(AllField.ReportNo, enuSQLCompare.enuLikeAll, safeKey);
                set.AddItem(AllField.Name, enuSQLCompare.enuLikeAll, safeKey);
                set.AddItem(AllField.ReportType, enuSQLCompare.enuLikeAll, safeKey);
                query.mWhereSet.AddItem(set);
            }

            // Logically deleted reports are left out, and the rest are sorted by name.
            query.mWhereSet.AddItem(AllField.IsDeleted, 0);
            query.mOrderBySet.AddOrderBy(AllField.Name);

            // iCount comes from the same filters through ExecuteCount, before the page is fetched.
            iCount = opr.mDataAccessProvider.ExecuteCount(query);

            return opr.SearchIntoArrayList(query);
        }


        /// <summary>
        /// 获取报表
        /// </summary>
        /// <param name="curID"></param>
        /// <returns></returns>
        public Hashtable Get_Report_Item(string curID)
        {
            // The ID is passed through GetSafeString before the view is searched.
            curID = clsString.GetSafeString(curID);

            dtBaseOpr opr = new dtBaseOpr(new dtRPTReportVw(_CurUserInfo), _CurDataProvider);
            Hashtable htItem = opr.SearchByIDIntoHashTable(curID);

            return htItem;
        }

        /// <summary>
        /// 更新报表
        /// </summary>
        /// <param name="htItem"></param>
        /// <returns></returns>
        public ArrayList Set_Report_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();

            dtBaseOpr opr = new dtBaseOpr(new dtRPTReport(_CurUserInfo), _CurDataProvider);

            // Null means failure; otherwise the list holds the key of the row it wrote.
            bool isSuccess = opr.FulfillUserOperate(htItem, arrImpactedIDs);
            if (!isSuccess)
            {
                return null;
            }
            else
            {
                return arrImpactedIDs;
            }
        }

        /// <summary>
        /// 逻辑删除报表
        /// </summary>
        /// <param name="arrList"></param>
        /// <param name="errMsg"></param>
        public int Set_Report_LogicDelete(ArrayList arrList, out string errMsg)
        {
            // On an exception 0 is returned and the message is placed in errMsg.
            int iRes = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr opr = new dtBaseOpr(new dtRPTReport(_CurUserInfo), _CurDataProvider);
                clsQuery qSet = opr.mCurDataInfo.GetQuerySet();
                qSet.mUpdateSet.AddItem(AllField.IsDeleted, 1);
                qSet.mUpdateSet.AddItem(AllField.SYS_UpdatedBy, _CurUserInfo.mUserID);
                qSet.mUpdateSet.AddItem(AllField.SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());

                clsWhereSet set = new clsWhereSet(false);
                // Each row with a ReportID adds a set pairing that ID with its SYS_UpdatedKey, so
                // reports changed since they were read are not matched. Rows with an empty ID are
                // skipped.
                foreach (Hashtable ht in arrList)
                {
                    string id = clsArrayOpr.GetHashTableString(ht, AllField.ReportID);
                    string updateKey = clsArrayOpr.GetHashTableString(ht, AllField.SYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(id))
                    {
                        clsWhereSet set2 = new clsWhereSet(true);
                        set2.AddItem(AllField.ReportID, id);
                        set2.AddItem(AllField.SYS_UpdatedKey, updateKey);
                        set.AddItem(set2);
                    }
                }
                qSet.mWhereSet.AddItem(set);
                // The value returned is the count that Update reports, which can be smaller than
                // the number of rows passed in.
                iRes = opr.Update(qSet);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            return iRes;
        }

        #endregion
    }
}
