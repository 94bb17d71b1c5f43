/*
 * Serves the portal's platform pages for the user held in _CurUserInfo. It turns that user's menu
 * rows into the nested HTML of a layui side navigation, and it lists, reads, saves and
 * soft-deletes service host records. It also reads and updates the platform configuration row,
 * checks a registration code, and returns execution and task statistics for a date range. Menu,
 * role, host and configuration work runs against _CurDataProvider, while the two reports run
 * against _CurLogProvider. The host and configuration methods each wrap a data class in a
 * dtBaseOpr and add their filters, paging and ordering to its query set before running it.
 */
#region 命名空间引用
using System;
using System.Collections;
using System.Text;

using System.ServiceModel;
using PrilaNor.BISuit.Service.Interface;
using PrilaNor.BISuit.Framework;
#endregion
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using System.ServiceModel.Channels;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Comm;

namespace PrilaNor.BISuit.Portal.Data
{
    public class clsPlatformProvider : clsBasicBizOpr
    {
        #region 基本菜单操作
        /// <summary>
        /// 获取当前用户的菜单
        /// </summary>
        /// <returns></returns>
        public string Get_CurrentUserMenuList()
        {

            // Collects the whole menu markup line by line; it is returned only when the procedure
            // yields at least one row.
            StringBuilder builder = new StringBuilder();

            //菜单列表
            procSECGetUserMenu proc = new procSECGetUserMenu(_CurDataProvider);
            // The account ID and the admin flag, passed as 1 or 0, are the procedure's only inputs
            // here.
            proc.maccountID = _CurUserInfo.mAccountID;
            proc.misDefAdmin = _CurUserInfo.IsAdmin ? 1 : 0;

            ArrayList menuList = proc.ProcExecuteReturnArrayList();
            // The error text is read before the branch so it can be returned in place of markup
            // when no rows come back.
            string errorDesc = proc.merrDesc;

            if ((menuList != null) && (menuList.Count > 0))
            {
                // One 14-digit stamp is taken per call and put in place of every "$rdt$" in the
                // URLs. For example, "main.html?t=$rdt$" becomes "main.html?t=" followed by those
                // digits, so each build of the menu gives the URLs a new value.
                string dtRefresh = DateTime.Now.ToString("yyyyMMddHHmmss");

                //building the new menu list!
                if ((menuList != null) && (menuList.Count > 0))
                {
                    // Opens the outer tree list, which the steps after the loop end with "</ul>".
                    builder.AppendLine("<ul class='layui-nav layui-nav-tree' lay-shrink='all' id='LAY-system-side-menu' lay-filter='layadmin-system-side-menu'>");
                }

                // preType starts at -1, so the first row has no previous level to close.
                int preType = -1;
                // A second-level item with a URL has closed its dd and opened no child list.
                string preURL = string.Empty;

                // Nesting comes only from the order of the rows, so each parent must come before
                // its children. For example, the levels first, second (no URL), third, first give
                // "<li>", then "<dl><dd>…<dl>", then a third-level "<dd>". On the last row they
                // give "</dl></dd></dl></li>" before the next "<li>".
                foreach (Hashtable menuItem in menuList)
                {
                    string funID = clsArrayOpr.GetHashTableString(menuItem, AllField.FunID);
                    string funKey = clsArrayOpr.GetHashTableString(menuItem, AllField.FunKey);
                    string funTitle = clsArrayOpr.GetHashTableString(menuItem, AllField.FunTitle);
                    string funURL = clsArrayOpr.GetHashTableString(menuItem, AllField.FunURL);
                    int isPopup = clsArrayOpr.GetHashTableInt(menuItem, AllField.IsPopup);
                    int isSplit = clsArrayOpr.GetHashTableInt(menuItem, AllField.IsSplit);
                    string icon = clsArrayOpr.GetHashTableString(menuItem, AllField.IconKey);
                    int menuType = clsArrayOpr.GetHashTableInt(menuItem, AllField.MenuType);

                    // The stamp is substituted before the URL is tested for emptiness, so an empty
                    // URL stays empty.
                    funURL = funURL.Replace("$rdt$", dtRefresh);
                    // Moving back up the tree closes what the deeper levels left open: a third
                    // level or a second level without a URL closes its open child list and item,
                    // and landing on a first-level item also closes the previous first-level list
                    // and item.
                    if (preType > menuType)
                    {
                        if (preType == clsMenuSetting.VisibleType.ThirdMenu || (preType == clsMenuSetting.VisibleType.SecondMenu && string.IsNullOrEmpty(preURL)))
                        {
                            builder.AppendLine("</dl>");
                            builder.AppendLine("</dd>");
                        }
                        if (menuType == clsMenuSetting.VisibleType.FirstMenu)
                        {
                            builder.AppendLine("</dl>");
                            builder.AppendLine("</li>");

                            // The separator is written before the new item's "<li>" when that new
                            // row has IsSplit 1, so it marks the line above that item.
                            if (isSplit ==1)
                            {
                                builder.AppendLine("<hr style='width:90%;margin:auto;'>");
                            }
                        }
                    }

                    // The level check above fires only when moving up the tree, so a first-level
                    // item right after another first-level item is closed here instead. A
                    // second-level row after a first-level one opens the child list that its
                    // entries go into.
                    if (preType == clsMenuSetting.VisibleType.FirstMenu)
                    {
                        if (menuType == clsMenuSetting.VisibleType.FirstMenu)
                        {
                            builder.AppendLine("</dl>");
                            builder.AppendLine("</li>");

                            if (isSplit==1)
                            {
                                builder.AppendLine("<hr style='width:90%;margin:auto;'>");
                            }

                        }
                        else if (menuType == clsMenuSetting.VisibleType.SecondMenu)
                        {
                            builder.AppendLine("<dl class='layui-nav-child'>");
                        }
                    }

                    switch (menuType)
                    {
                        case clsMenuSetting.VisibleType.FirstMenu:
                            // data-name carries the row's FunID on every level.
                            builder.AppendLine(string.Format("<li data-name='{0}' class='layui-nav-item'>", funID));
                            if (!string.IsNullOrEmpty(funURL))
                            {
                                // When IsPopup > 0 the URL goes into href with target=_blank;
                                // otherwise it goes into lay-href with no target. The tooltip
                                // joins the title with an i18n span keyed by FunKey.
                                builder.AppendLine(string.Format("<a lay-tips='{1}<span data-i18n-text=\"{2}\"></span>' lay-direction='2' {4}='{0}' {3}>", funURL, funTitle, funKey, isPopup > 0 ? "target=_blank" : "", isPopup > 0 ? "href" : "lay-href"));
                                if (!string.IsNullOrEmpty(icon))
                                {
                                    builder.AppendLine(string.Format("<i class='fa {0}' style='font-size:16px; width:20px;'></i>",icon));
                                }
                                builder.AppendLine(string.Format("<cite>  <span data-i18n-text=\"{1}\">{0}</span></cite>", funTitle, funKey));
                                builder.AppendLine("</a>");
                                
                            }
                            else
                            {
                                // Without a URL the first-level anchor has only a tooltip and acts
                                // as the heading for any child list opened by the next row.
                                builder.AppendLine(string.Format("<a lay-tips='{0}' lay-direction='2'>", funTitle));
                                if (!string.IsNullOrEmpty(icon))
                                {
                                    builder.AppendLine(string.Format("<i class='fa {0}' style='font-size:16px; width:20px;'></i>", icon));
                                }
                                builder.AppendLine(string.Format("<cite>  <span data-i18n-text=\"{1}\">{0}</span></cite>", funTitle, funKey));
                                builder.AppendLine("</a>");
                            }

                            break;
                        case clsMenuSetting.VisibleType.SecondMenu:
                            // A second-level row with a URL is a leaf, and its "<dd>" is closed
                            // straight away.
                            builder.AppendLine(string.Format("<dd data-name='{0}'>", funID));
                            if (!string.IsNullOrEmpty(funURL))
                            {
                                builder.AppendLine(string.Format("<a {2}='{0}' {1}>", funURL, isPopup > 0 ? "target=_blank" : "", isPopup > 0 ? "href" : "lay-href"));
                                if (!string.IsNullOrEmpty(icon))
                                {
                                    builder.AppendLine(string.Format("<i class='fa {0}' style='font-size:16px; width:20px;margin-left:15px;'></i>", icon));
                                }
                                builder.AppendLine(string.Format("<cite>  <span data-i18n-text=\"{1}\">{0}</span></cite>", funTitle, funKey));
                                builder.AppendLine("</a>");

                                builder.AppendLine("</dd>");
                            }
                            else
                            {
                                // A second-level row without a URL is a group. It opens a nested
                                // list and leaves its "<dd>" open; because preURL will be empty,
                                // the closing checks above and after the loop end both later.
                                builder.AppendLine("<a>");
                                if (!string.IsNullOrEmpty(icon))
                                {
                                    builder.AppendLine(string.Format("<i class='fa {0}' style='font-size:16px; width:20px;margin-left:15px;'></i>", icon));
                                }
                                builder.AppendLine(string.Format("<cite>  <span data-i18n-text=\"{1}\">{0}</span></cite>", funTitle, funKey));
                                builder.AppendLine("</a>");
                                builder.AppendLine("<dl class='layui-nav-child'>");
                            }
                            break;

                        case clsMenuSetting.VisibleType.ThirdMenu:
                            // Third-level rows are always leaves; their URL is not checked, so an
                            // empty FunURL gives an empty link attribute.
                            builder.AppendLine(string.Format("<dd data-name='{0}'><a {3}='{1}' {2}>",funID,funURL, isPopup > 0 ? "target=_blank" : "", isPopup > 0 ? "href" : "lay-href"));
                            if (!string.IsNullOrEmpty(icon))
                            {
                                builder.AppendLine(string.Format("<i class='fa {0}' style='font-size:16px; width:20px;'></i>", icon));
                            }
                            builder.AppendLine(string.Format("<cite>  <span data-i18n-text=\"{1}\">{0}</span></cite>", funTitle, funKey));
                            builder.AppendLine("</a></dd>");
                            break;

                        // A row of any other level writes no markup but still becomes preType for
                        // the next row.
                        default:
                            break;
                    }


                    // The level and URL of this row decide what the next row, or the final closing
                    // step, has to close.
                    preType = menuType;
                    preURL = funURL;

                }


                // The lists the last items left open are closed, then the last first-level item
                // and the outer list.
                if ((menuList != null) && (menuList.Count > 0))
                {
                    if (preType == clsMenuSetting.VisibleType.ThirdMenu || (preType == clsMenuSetting.VisibleType.SecondMenu && string.IsNullOrEmpty(preURL)))
                    {
                        builder.AppendLine("</dl>");
                        builder.AppendLine("</dd>");
                    }
                    // After a second- or third-level row, the first-level child list is still
                    // open. After a first-level row no such list was opened, so only "</li>"
                    // follows.
                    if (preType == clsMenuSetting.VisibleType.SecondMenu || preType == clsMenuSetting.VisibleType.ThirdMenu)
                    {
                        builder.AppendLine("</dl>");
                    }
                    builder.AppendLine("</li>");
                    builder.AppendLine("</ul>");
                }
                return builder.ToString();
            }
            else
            {
                // With a null or empty list the procedure's error text is returned, so callers get
                // a string either way and must tell markup from a message themselves.
                return errorDesc;
            }
        }

        /// <summary>
        /// 获取当前用户可以访问的角色
        /// </summary>
        /// <returns></returns>
        public ArrayList Get_CurrentUserRoleAccess()
        {
            // The role rows for the account are returned exactly as the procedure gives them.
            procSECGetUserRoleAccess proc = new procSECGetUserRoleAccess(_CurDataProvider);
            proc.mAccountID = _CurUserInfo.mAccountID;

            return proc.ProcExecuteReturnArrayList();

        }

        #endregion

        #region 操作系统配置

        /// <summary>
        /// 获取应用的服务器地址
        /// </summary>
        /// <returns></returns>
        public ArrayList Get_Platform_ServiceSlaveList(string serviceCatgory,string taskCategory,string keyword,int startPage,int pageSize,out int iCount)
        {
            dtBaseOpr opr = new dtBaseOpr(new dtPLTServiceSlave(_CurUserInfo), _CurDataProvider);
            clsQuery query = opr.mCurDataInfo.GetQuerySet();
            query.mStartPage = startPage;
            query.mPageSize = pageSize;
            // The category filters are exact matches and are added only when a value is given.
            if (!string.IsNullOrEmpty(serviceCatgory))
            {
                query.mWhereSet.AddItem(AllField.ServiceCategory, serviceCatgory);
            }
            if (!string.IsNullOrEmpty(taskCategory))
            {
                query.mWhereSet.AddItem(AllField.TaskCategory, taskCategory);
            }

            // One keyword is matched partly against both the task category and the host name,
            // grouped in its own where set.
            if (!string.IsNullOrEmpty(keyword))
            {
                clsWhereSet set = new clsWhereSet(false);
                set.AddItem(AllField.TaskCategory, enuSQLCompare.enuLikeAll, keyword);
                set.AddItem(AllField.HostName, enuSQLCompare.enuLikeAll, keyword);
                set.AddItem(AllField.HostName, enuSQLCompare.enuLikeAll, keyword);
                query.mWhereSet.AddItem(set);
            }

            // Rows marked deleted by the logical delete below are left out.
            query.mWhereSet.AddItem(AllField.IsDeleted, 0);
            query.mOrderBySet.AddOrderBy(AllField.ServiceCategory);
            query.mOrderBySet.AddOrderBy(AllField.HostName);
            query.mOrderBySet.AddOrderBy(AllField.TaskCategory);

            // iCount is taken from the same query through ExecuteCount before the page of rows is
            // fetched.
            iCount = opr.mDataAccessProvider.ExecuteCount(query);

            return opr.SearchIntoArrayList(query);
        }

        public Hashtable Get_Platform_ServiceSlaveItem(string serviceID)
        {
            // The ID is passed through GetSafeString before it reaches the lookup.
            serviceID = clsString.GetSafeString(serviceID);

            dtBaseOpr opr = new dtBaseOpr(new dtPLTServiceSlave(_CurUserInfo), _CurDataProvider);
            Hashtable htItem = opr.SearchByIDIntoHashTable(serviceID);

            return htItem;
        }

        public ArrayList Set_Platform_ServiceSlave_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();


            // A host saved with IsFailed 0 has its ErrMsg blanked, so it does not keep an earlier
            // error text.
            if (clsArrayOpr.GetHashTableInt(htItem, "IsFailed") == 0)
            {
                clsArrayOpr.UpdateKeyValue(htItem, "ErrMsg", string.Empty);
            }

            dtBaseOpr opr = new dtBaseOpr(new dtPLTServiceSlave(_CurUserInfo), _CurDataProvider);

            // Null means the whole operation failed; otherwise the list holds the key of the row
            // it wrote.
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
        /// 逻辑删除包
        /// </summary>
        /// <param name="arrList"></param>
        /// <param name="errMsg"></param>
        public int Set_Platform_ServiceSlave_LogicDelete(ArrayList arrList, out string errMsg)
        {
            // iRes stays 0 when anything throws, and the message goes to errMsg instead.
            int iRes = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr opr = new dtBaseOpr(new dtPLTServiceSlave(_CurUserInfo), _CurDataProvider);
                clsQuery qSet = opr.mCurDataInfo.GetQuerySet();
                qSet.mUpdateSet.AddItem(AllField.IsDeleted, 1);
                qSet.mUpdateSet.AddItem(AllField.SYS_UpdatedBy, _CurUserInfo.mUserID);
                qSet.mUpdateSet.AddItem(AllField.SYS_UpdatedTime, clsDateTimeOpr.GetFullDateTime());

                // Each row with a ServiceID adds a set that pairs that ID with the SYS_UpdatedKey
                // the caller holds; rows with an empty ID are skipped. A row whose key has changed
                // since it was read does not match, so it is neither updated nor counted.
                clsWhereSet set = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string id = clsArrayOpr.GetHashTableString(ht, AllField.ServiceID);
                    string updateKey = clsArrayOpr.GetHashTableString(ht, AllField.SYS_UpdatedKey);

                    if (!string.IsNullOrEmpty(id))
                    {
                        clsWhereSet set2 = new clsWhereSet(true);
                        set2.AddItem(AllField.ServiceID, id);
                        set2.AddItem(AllField.SYS_UpdatedKey, updateKey);
                        set.AddItem(set2);
                    }
                }
                qSet.mWhereSet.AddItem(set);
                // The value returned is the count that Update reports.
                iRes = opr.Update(qSet);

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iRes;
        }
        #endregion

        #region 操作系统配置

        /// <summary>
        /// 获取系统配置档
        /// </summary>
        /// <returns></returns>
        public Hashtable Get_PlatformConfigure_Item()
        {
            // An empty Hashtable is returned when the configuration table has no rows.
            Hashtable resHt = new Hashtable();

            dtBaseOpr opr = new dtBaseOpr(new dtPLTPlatformConfigure(_CurUserInfo), _CurDataProvider);
            clsQuery query = opr.mCurDataInfo.GetQuerySet();

            // No filter is added, and only the first row found is used.
            ArrayList resList = opr.SearchIntoArrayList(query);
            if (resList != null && resList.Count > 0)
            {
                resHt = resList[0] as Hashtable;
            }

            return resHt;
        }

        /// <summary>
        /// 更新应用系统
        /// </summary>
        /// <param name="htItem"></param>
        /// <returns></returns>
        public ArrayList Set_PlatformConfigure_Update(Hashtable htItem)
        {
            ArrayList arrImpactedIDs = new ArrayList();

            // This has the same contract as the host update: null on failure, otherwise the list
            // filled by FulfillUserOperate.
            dtBaseOpr opr = new dtBaseOpr(new dtPLTPlatformConfigure(_CurUserInfo), _CurDataProvider);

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
        #endregion

        #region 授权验证
        public bool Authentication_Validation(string companyName, string expiredDT, string authenticatedCode)
        {
            // The check is handed whole to clsAuthenticationOps, and its result is returned
            // unchanged.
            return new clsAuthenticationOps().ValidateRegistration(companyName, expiredDT, authenticatedCode);
        }
        #endregion

        #region 数据报告
        /// <summary>
        /// 获取执行单元数量及错误数量统计信息
        /// </summary>
        /// <returns></returns>
        public ArrayList Get_Reporting_ExecutionSummary(string startD,string endD)
        {
            DateTime startDT = DateTime.Now.AddDays(-30);
            DateTime endDT = DateTime.Now;
            // TryParse resets its out value when it fails, so the default must be assigned again.
            // For example, startD "abc" gives the day 30 days before now.
            if (string.IsNullOrWhiteSpace(startD) || !DateTime.TryParse(startD, out startDT))
            {
                startDT = DateTime.Now.AddDays(-30);
            }

            if (string.IsNullOrWhiteSpace(endD) || !DateTime.TryParse(endD, out endDT))
            {
                endDT = DateTime.Now;
            }

            // Reports read from the log provider, not the main data provider.
            procLOGGetExecutionData proc = new procLOGGetExecutionData(_CurLogProvider);
            // Only the date part reaches the procedure, so the time of day given in startD or endD
            // is dropped.
            proc.mStartDate = startDT.ToString("yyyy-MM-dd");
            proc.mEndDate = endDT.ToString("yyyy-MM-dd");
            // The procedure always gets 30 as its refresh window, whatever range was asked for.
            proc.mRefreshLastDays = 30;

            // The procedure's table is turned into a list of row Hashtables for the caller.
            ArrayList resList = clsArrayOpr.ConvertTableToArrayList(proc.ProcExecuteReturnTable());

            return resList;

        }


        /// <summary>
        /// 获取任务相关的统计数据
        /// </summary>
        /// <returns></returns>
        public ArrayList Get_Reporting_TaskSummary(string startD, string endD)
        {
            // The same date defaults and fallbacks as the execution summary apply here.
            DateTime startDT = DateTime.Now.AddDays(-30);
            DateTime endDT = DateTime.Now;
            if (string.IsNullOrWhiteSpace(startD) || !DateTime.TryParse(startD, out startDT))
            {
                startDT = DateTime.Now.AddDays(-30);
            }

            if (string.IsNullOrWhiteSpace(endD) || !DateTime.TryParse(endD, out endDT))
            {
                endDT = DateTime.Now;
            }

            // Only the procedure differs from the execution summary; its inputs are the same.
            procLOGGetTaskCategoryData proc = new procLOGGetTaskCategoryData(_CurLogProvider);
            proc.mStartDate = startDT.ToString("yyyy-MM-dd");
            proc.mEndDate = endDT.ToString("yyyy-MM-dd");
            proc.mRefreshLastDays = 30;

            ArrayList resList = clsArrayOpr.ConvertTableToArrayList(proc.ProcExecuteReturnTable());

            return resList;
        }
        #endregion
    }
}
