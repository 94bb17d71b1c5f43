/*
 * Runs an ASP.NET page as a JSON endpoint that picks one public handler by the request's "method"
 * value and runs it through reflection. Page_Load creates the clsCommProvider business object and
 * hands it the session's CurrentUserInfo; if ResetUserInfo rejects it, the request is transferred
 * to the default page. Only public, instance, parameterless, void methods declared on this class
 * can be dispatched. Each handler reads its own request fields, calls the matching business method
 * on the shared _objBizOpr field and writes one string to the Response. Paged lists take a 1-based
 * page number and reply with a code/data/count/msg Hashtable encoded by clsJSON.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Reflection;
using System.ServiceModel;

using PrilaNor.BISuit.BizLogic;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.Comm;

namespace PrilaNor.BISuit.Portal.Data
{
    public partial class svcCommProvider : System.Web.UI.Page
    {
        /// <summary>
        /// Business object for the current request, assigned only inside Page_Load before dispatch.
        /// Handlers use it without a null check, so they work only when Page_Load invokes them.
        /// </summary>
        private clsCommProvider _objBizOpr = null;
        /// <summary>
        /// Name of the handler to run, read from the request. It stays empty when the request has
        /// no "method" value.
        /// </summary>
        private string _methodName = string.Empty;

        /// <summary>
        /// Entry point for each request: it checks the session user, finds the requested handler
        /// and invokes it. A handler writes the whole response body, so one request runs at most
        /// one handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Dispatch happens only when the page is not posting back to itself, so a postback
            // writes no handler output.
            if (!this.Page.IsPostBack)
            {
                //Create business object
                _objBizOpr = new clsCommProvider();
                //Reset User Info
                if (false == _objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    // When ResetUserInfo returns false, control moves to the default page and no
                    // handler runs. The return stops the rest of Page_Load in case control comes
                    // back after the transfer.
                    Server.Transfer("../default.aspx");
                    return;
                }

                // The HttpRequest indexer searches QueryString, Form, Cookies and ServerVariables
                // in that order, so "method" may come from a URL or a posted form. The ?? turns a
                // missing value into "", because GetMethod throws ArgumentNullException on a null
                // name. An empty name simply finds no method.
                _methodName = Request["method"] ?? string.Empty;
                // Public | Instance | DeclaredOnly leaves out private helpers such as
                // _InitateBasicInfor, static members and everything inherited from Page. Without
                // IgnoreCase the name must match exactly. For example, "get_locationlist" finds
                // nothing, while "Get_LocationList" finds the handler.
                MethodInfo method = typeof(svcCommProvider).GetMethod(_methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                try
                {
                    // A method is accepted only if it exists and has the shape of a handler: no
                    // parameters and a void return. For example, method=Page_Load is protected, so
                    // the lookup returns null and this exception is thrown. The thrown exception
                    // is rethrown by the catch below, so the caller gets a server error rather
                    // than a JSON body.
                    if (method == null || method.GetParameters().Length != 0 || method.ReturnType != typeof(void))
                        throw new Exception("Invoid method call");

                    // This gate runs before any handler. _InitateBasicInfor currently returns
                    // true, so each request that passes the checks above is dispatched.
                    if (_InitateBasicInfor())
                    {
                        // The handler runs with no arguments on this page instance, so it shares
                        // Request, Response and _objBizOpr. An exception inside the handler
                        // reaches the catch wrapped in a TargetInvocationException.
                        method.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                { throw ex; }

            }
        }

        /// <summary>
        /// Returns the constant true, so the gate in Page_Load never blocks a handler.
        /// </summary>
        private bool _InitateBasicInfor()
        {
            return true;
        }

        /// <summary>
        /// Single-list handlers like this one write the business object's string unchanged, without
        /// the code/data/count/msg envelope the paged handlers use.
        /// </summary>
        public void Get_DataSourceCategoryList()
        {
            string jsonString = _objBizOpr.Get_DataSourceCategoryList();
            Response.Write(jsonString);
        }

        public void Get_DBScriptCategoryList()
        {
            string jsonString = _objBizOpr.Get_DBScriptCategoryList();
            Response.Write(jsonString);
        }

        public void Get_AccountCategoryList()
        {
            string jsonString = _objBizOpr.Get_AccountCategoryList();
            Response.Write(jsonString);
        }

        public void Get_DataAccessLevelList()
        {
            string jsonString = _objBizOpr.Get_DataAccessLevelList();
            Response.Write(jsonString);
        }

        public void Get_LocationList()
        {
            string jsonString = _objBizOpr.Get_LocationList();
            Response.Write(jsonString);
        }
        public void Get_KeyValuesCategoryList()
        {
            string jsonString = _objBizOpr.Get_KeyValuesCategoryList();
            Response.Write(jsonString);
        }

        public void Get_ParamServeObjCategoryList()
        {
            string jsonString = _objBizOpr.Get_ParamServeObjCategoryList();
            Response.Write(jsonString);
        }

        public void Get_ParamCategoryList()
        {
            string jsonString = _objBizOpr.Get_ParamCategoryList();
            Response.Write(jsonString);
        }

        /// <summary>
        /// Sends both parameter lookup lists in one reply. The two strings go into the Hashtable
        /// as-is under "serveobjcategory" and "paramcategory". Each value is therefore the same
        /// string the matching single-list handler returns.
        /// </summary>
        public void Get_ParamCategoryAndServeObjList()
        {
            string jsonStringOfSOCategory = _objBizOpr.Get_ParamServeObjCategoryList();
            string jsonStringOfParamCategory = _objBizOpr.Get_ParamCategoryList();

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("serveobjcategory", jsonStringOfSOCategory);
            rtnObj.Add("paramcategory", jsonStringOfParamCategory);
            Response.Write(clsJSON.Encode(rtnObj));
        }
        public void Get_FrequencyList()
        {
            string jsonString = _objBizOpr.Get_FrequencyList();
            Response.Write(jsonString);
        }

        /// <summary>
        /// Collects four master-data lists for one client call. It returns an empty "msg" plus four
        /// keys, each holding the string the business object returned.
        /// </summary>
        public void Get_CommMasterDataList()
        {
            Hashtable rtnObj = new Hashtable();

            string categoryList = _objBizOpr.Get_DataSourceCategoryList();
            string locationList = _objBizOpr.Get_LocationList();
            string sexList = _objBizOpr.Get_SexList();
            string statusList = _objBizOpr.Get_EmployeeStatusList();


            rtnObj.Add("msg", "");
            rtnObj.Add("dataSourceCategory", categoryList);
            rtnObj.Add("locationCategory", locationList);
            rtnObj.Add("sex", sexList);
            rtnObj.Add("employeeStatus", statusList);

            //Master Data
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Writes the service category string directly with no envelope, as the next few handlers
        /// also do.
        /// </summary>
        public void Get_ServiceCategoryList()
        {
            Response.Write(_objBizOpr.Get_ServiceCategoryList());
        }

        public void Get_TaskCategoryList()
        {
            // The task list is filtered by the "ServiceCategory" request value. If that value is
            // missing, null is passed to the business method.
            string serviceCategory = Request["ServiceCategory"];
            Response.Write(_objBizOpr.Get_TaskCategoryList(serviceCategory));
        }

        public void Get_ServiceMethodCategoryList()
        {
            Response.Write(_objBizOpr.Get_ServiceMethodCategoryList());
        }

        public void Get_TaskStatusCategoryList()
        {
            Response.Write(_objBizOpr.Get_TaskStatusCategoryList());
        }

        public void Get_LogicTypeList()
        {
            Response.Write(_objBizOpr.Get_LogicTypeList());
        }

        public void Get_PreConditionFailureDirectionList()
        {
            Response.Write(_objBizOpr.Get_PreConditionFailureDirectionList());
        }

        /// <summary>
        /// Shared paging pattern: "page" is 1-based and "limit" is the page size. Convert.ToInt32
        /// turns a missing value into 0 and throws FormatException on non-numeric text.
        /// </summary>
        public void Get_DataSourceList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string keyword = Request["keyword"];

            // Receives the total row count of the whole filtered set from the out parameter, not
            // just this page. The business call below is given pageIndex - 1. For example,
            // page=3&limit=20 becomes index 2 and size 20; a missing page becomes index -1.
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_DataSourceList(dsCategory, keyword, pageIndex - 1, pageSize, out totalCount);

            // Standard list envelope: "code" is always 0, "data" holds this page's rows, "count"
            // holds the total for the pager and "msg" is empty.
            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }


        /// <summary>
        /// Item lookups send "data" only when an ID was given. An empty or missing DataSourceID
        /// returns just an error "msg" and never calls the business object.
        /// </summary>
        public void Get_DataSourceItem()
        {
            string dataSourceID = Request["DataSourceID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(dataSourceID))
            {
                Hashtable newObj = _objBizOpr.Get_DataSource_Item(dataSourceID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid Data Source ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        public void Set_DataSource_LogicDelete()
        {
            // Deletes take "IDs" as a JSON array. If the value is missing or not an array, the
            // "as" cast gives null and that null is passed on. The business method reports its
            // affected row count and a message, which go back as "count" and "msg".
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_DataSource_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Update handlers return the business result array. The business method is skipped when
        /// "DSItem" is missing, is not a JSON object or has no keys; in that case an empty JSON
        /// array is written.
        /// </summary>
        public void Set_DataSource_Update()
        {
            Hashtable dsItem = clsJSON.Decode(Request["DSItem"]) as Hashtable;

            ArrayList rtnObj = new ArrayList();
            if ((dsItem != null) && (dsItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_DataSource_Update(dsItem);
            }

            Response.Write(clsJSON.Encode(rtnObj));
        }

        public void Get_DataBaseList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string keyword = Request["keyword"];

            // Splits the keyword on commas into several search terms. For example, "sales,hr"
            // becomes ["sales","hr"] and "a,,b" keeps an empty middle entry. A missing or empty
            // keyword passes null rather than an empty array.
            string[] keywords = null;
            if (!string.IsNullOrEmpty(keyword))
            {
                keywords = keyword.Split(',');
            }


            string filtersString = Request["Filters"];
            // "Filters" is decoded only when present. Text that decodes to something other than an
            // object becomes null through the cast.
            Hashtable filters = string.IsNullOrEmpty(filtersString) ? null : clsJSON.Decode(filtersString) as Hashtable;

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_DataBaseList(dsCategory, keywords, filters, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));

        }
        /// <summary>
        /// Same item pattern keyed by "DatabaseID": "data" plus an empty "msg" when the ID is
        /// given, otherwise only an error "msg".
        /// </summary>
        public void Get_DataBase_Item()
        {
            string databaseID = Request["DatabaseID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(databaseID))
            {
                Hashtable newObj = _objBizOpr.Get_DataBase_Item(databaseID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid Database ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same guarded update pattern for "DBItem": if the item is null or has no keys, no
        /// business call is made and "[]" is written.
        /// </summary>
        public void Set_DataBase_Update()
        {
            Hashtable dbItem = clsJSON.Decode(Request["DBItem"]) as Hashtable;
            ArrayList rtnObj = new ArrayList();
            if ((dbItem != null) && (dbItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_DataBase_Update(dbItem);
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        public void Set_DataBase_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_DataBase_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Writes the Hashtable from Get_DataBase_SysFarmDB encoded as it is, with no request input
        /// and no envelope.
        /// </summary>
        public void Get_DataBase_SysFarmDB()
        {
            // 访问业务模型获取数据
            Hashtable data = _objBizOpr.Get_DataBase_SysFarmDB();
            Response.Write(clsJSON.Encode(data));
        }

        /// <summary>
        /// Lists tables of one database, identified by the "database" request value, with the
        /// standard paging and envelope.
        /// </summary>
        public void Get_DataTableList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string strDbId = Request["database"];
            string keyword = Request["keyword"];

            string showWorkingTable = Request["WorkingTable"];
            // Working tables are included only when "WorkingTable" is exactly "true".
            // String.Equals is ordinal and case-sensitive, so "True" or "1" counts as false.
            bool hasWorkingTable = (!string.IsNullOrEmpty(showWorkingTable) && showWorkingTable.Equals("true")) ? true : false;

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_DataTableList(dsCategory, strDbId, keyword, hasWorkingTable, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }


        /// <summary>
        /// Same item pattern keyed by "DataTableID".
        /// </summary>
        public void Get_DataTable_Item()
        {
            string dataTableID = Request["DataTableID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(dataTableID))
            {
                Hashtable newObj = _objBizOpr.Get_DataTable_Item(dataTableID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid DataTable ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        public void Set_DataTable_Update()
        {
            string strDTInfo = Request["DataTableItem"];
            string strFieldList = Request["FieldList"];

            // The table item and its field list are decoded separately. Only the table item
            // decides whether the update runs, so a missing or malformed "FieldList" is passed on
            // as null.
            Hashtable dtItem = clsJSON.Decode(strDTInfo) as Hashtable;
            ArrayList fieldList = clsJSON.Decode(strFieldList) as ArrayList;

            ArrayList rtnObj = new ArrayList();
            if ((dtItem != null) && (dtItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_DataTable_Update(dtItem, fieldList);
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern: decoded "IDs" array in, "count" and "msg" out.
        /// </summary>
        public void Set_DataTable_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_DataTable_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Field deletes use the same "IDs" array shape as table deletes, but call a separate
        /// business method.
        /// </summary>
        public void Set_DataTable_Field_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_DataTable_Field_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Field lists are not paged. "count" is the number of rows returned, and the envelope has
        /// no "msg" key.
        /// </summary>
        public void Get_DataTableField_List()
        {
            string dataTableID = Request["TableID"];

            ArrayList al = _objBizOpr.Get_DataTableField_List(dataTableID);

            Hashtable rtnObj = new Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = al.Count;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Account list filtered by category, database and keyword, with the standard 1-based
        /// paging converted to 0-based.
        /// </summary>
        public void Get_DataBaseAccountList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string databaseName = Request["database"];
            string keyword = Request["keyword"];

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_DataBaseAccountList(dsCategory, databaseName, keyword, pageIndex - 1, pageSize, out totalCount);

            Hashtable rtnObj = new Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Unlike the other update handlers, this one does not check the decoded item before
        /// calling the business object. A null result raises "Update Error", which surfaces through
        /// Page_Load's rethrow instead of becoming a JSON reply.
        /// </summary>
        public void Set_DataBaseAccount_Update()
        {
            Hashtable accountInfo = clsJSON.Decode(Request["AccountItem"]) as Hashtable;
            ArrayList rtnObj = _objBizOpr.Set_DataBaseAccount_Update(accountInfo);
            if (rtnObj == null) throw new Exception("Update Error");
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern, but the handler name spells "Database" while the business
        /// method spells "DataBase". A client must use this handler's exact spelling in "method".
        /// </summary>
        public void Set_DatabaseAccount_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_DataBaseAccount_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same item pattern keyed by "AccountID".
        /// </summary>
        public void Get_DataBaseAccount_Item()
        {
            string accountID = Request["AccountID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(accountID))
            {
                Hashtable newObj = _objBizOpr.Get_DataBaseAccount_Item(accountID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid Account ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// User list with keyword and optional JSON "Filters". Filters that are missing or not an
        /// object are passed as null.
        /// </summary>
        public void Get_UserList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];

            string filtersString = Request["Filters"];
            Hashtable filterHash = string.IsNullOrEmpty(filtersString) ? null : clsJSON.Decode(filtersString) as Hashtable;

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_UserList(keyword, filterHash, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same unchecked update as the account handler: a null result from Set_User_Update throws
        /// "Update Error".
        /// </summary>
        public void Set_User_Update()
        {
            Hashtable userInfo = clsJSON.Decode(Request["UserItem"]) as Hashtable;
            ArrayList rtnObj = _objBizOpr.Set_User_Update(userInfo);
            if (rtnObj == null) throw new Exception("Update Error");
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern for users.
        /// </summary>
        public void Set_User_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_User_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same item pattern keyed by "UserID".
        /// </summary>
        public void Get_User_Item()
        {
            string userID = Request["UserID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(userID))
            {
                Hashtable newObj = _objBizOpr.Get_User_Item(userID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid User ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Department list has only paging input. It sets "msg" to "ok" where the other paged
        /// handlers send an empty string.
        /// </summary>
        public void Get_DepartmentList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            int total = 0;

            ArrayList al = _objBizOpr.Get_DepartmentList(pageIndex - 1, pageSize, out total);


            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = total;
            rtnObj["msg"] = "ok";
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same item pattern keyed by "DepartmentID". Its error text is the literal string in the
        /// else branch.
        /// </summary>
        public void Get_Department_Item()
        {
            string deptID = Request["DepartmentID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(deptID))
            {
                Hashtable newObj = _objBizOpr.Get_Department_Item(deptID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid DataTable ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }


        /// <summary>
        /// Guarded update for "DeptItem": "[]" when the item is missing or has no keys.
        /// </summary>
        public void Set_Department_Update()
        {
            Hashtable deptItem = clsJSON.Decode(Request["DeptItem"]) as Hashtable;

            ArrayList rtnObj = new ArrayList();
            if ((deptItem != null) && (deptItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_Department_Update(deptItem);
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern for departments.
        /// </summary>
        public void Set_Department_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_Department_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Key-value list filtered by the "kvCategory" request value, with standard paging.
        /// </summary>
        public void Get_KeyValuesList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string kvCategory = Request["kvCategory"];
            string keyword = Request["keyword"];

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_KeyValuesList(kvCategory, keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));


        }

        /// <summary>
        /// Same item pattern, keyed by the plain "ID" request value.
        /// </summary>
        public void Get_KeyValues_Item()
        {
            string id = Request["ID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(id))
            {
                Hashtable newObj = _objBizOpr.Get_KeyValues_Item(id);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid KV ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));

        }

        /// <summary>
        /// Guarded update: "kvItem" is read with a lowercase "kv", matching the request field
        /// exactly as the client sends it.
        /// </summary>
        public void Set_KeyValues_Update()
        {
            Hashtable kvItem = clsJSON.Decode(Request["kvItem"]) as Hashtable;

            ArrayList rtnObj = new ArrayList();
            if ((kvItem != null) && (kvItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_KeyValues_Update(kvItem);
            }

            Response.Write(clsJSON.Encode(rtnObj));

        }

        /// <summary>
        /// Same logical-delete pattern for key-value entries.
        /// </summary>
        public void Set_KeyValues_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_KeyValues_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        #region Key Values
        /// <summary>
        /// Picks one fixed key-value category through the enum, so this endpoint needs no request
        /// input and writes the business string as-is.
        /// </summary>
        public void Get_KeyValues_PackageCategory()
        {
            string jsonString = _objBizOpr.Get_KeyValues_SpecialList(enuKeyValuesCategory.PackageCategory);
            Response.Write(jsonString);
        }
        #endregion
        #region Shared
        /// <summary>
        /// Shared picker lists start here. They use the same 1-based paging and envelope as the
        /// management lists.
        /// </summary>
        public void Get_Shared_ApproverGroupList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_ApproverGroupList(keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));

        }

        /// <summary>
        /// Employee picker list with keyword search and standard paging.
        /// </summary>
        public void Get_Shared_EmployeeList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_EmployeeList(keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Data-source picker. Working sources are added only when "WorkingSource" is exactly the
        /// lowercase text "true".
        /// </summary>
        public void Get_Shared_DataSourceList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];

            string keyword = Request["keyword"];
            string showWorkingSource = Request["WorkingSource"];
            bool hasWorkingSource = (!string.IsNullOrEmpty(showWorkingSource) && showWorkingSource.Equals("true")) ? true : false;
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_DataSourceList(dsCategory, keyword, hasWorkingSource, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Database picker with the same exact "true" rule, read from "WorkingDatabase".
        /// </summary>
        public void Get_Shared_DataBaseList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string keyword = Request["keyword"];

            string showWorkingDatabase = Request["WorkingDatabase"];
            bool hasWorkingDB = (!string.IsNullOrEmpty(showWorkingDatabase) && showWorkingDatabase.Equals("true")) ? true : false;

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_DataBaseList(dsCategory, keyword, hasWorkingDB, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Table picker with several filters. The request field names differ from the business
        /// parameter names ("DBName" goes to database and "TblName" to tableName), and packageID is
        /// passed first.
        /// </summary>
        public void Get_Shared_DataTableList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string dsCategory = Request["DataSourceCategory"];
            string packageID = Request["PackageID"];
            string database = Request["DBName"];
            string tableName = Request["TblName"];
            string keyword = Request["Keyword"];
            string taskGroupID = Request["TaskGroupID"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_DataTableList(packageID, dsCategory, database, tableName, keyword, taskGroupID, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Account picker filtered by category and keyword.
        /// </summary>
        public void Get_Shared_DataBaseAccountList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);
            string dsCategory = Request["DataSourceCategory"];
            string keyword = Request["keyword"];

            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_DataBaseAccountList(dsCategory, keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Parameter picker filtered by keyword and the "DataCategory" request value.
        /// </summary>
        public void Get_Shared_CustBizDateParameterList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];
            string dataCategory = Request["DataCategory"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_CustBizDateParameterList(keyword, dataCategory, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Writes the region list as a bare JSON array, without the code/data/count/msg envelope.
        /// </summary>
        public void Get_Shared_BusinessRegionList()
        {
            ArrayList al = _objBizOpr.Get_Shared_BusinessRegionList();
            Response.Write(clsJSON.Encode(al));
        }

        /// <summary>
        /// Encoded with Newtonsoft's JsonConvert rather than clsJSON, as a bare array with no
        /// envelope. Client code should not expect the list fields used by other handlers.
        /// </summary>
        public void Get_Shared_DeptSpecialRoleList()
        {
            ArrayList deptSpecialRoleList = _objBizOpr.Get_Shared_DeptSpecialRoleList();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(deptSpecialRoleList));
        }

        /// <summary>
        /// Also serialized by JsonConvert as a bare array.
        /// </summary>
        public void Get_Shared_EmployeeCategory()
        {
            ArrayList empCategoryList = _objBizOpr.Get_Shared_EmployeeCategory();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(empCategoryList));
        }

        /// <summary>
        /// Report picker with keyword and standard paging.
        /// </summary>
        public void Get_Shared_ReportList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_Shared_ReportList(keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }
        #endregion

        /// <summary>
        /// Reads a table's column structure from the database given by "DatabaseID", schema and
        /// table name. "code" stays 0 even when the business call reports a problem, so clients
        /// should check "msg".
        /// </summary>
        public void Get_TableStructure_ByTable()
        {
            string databaseId = Request["DatabaseID"];
            string tableSchema = Request["DataTableSchema"];
            string tableName = Request["DataTableName"];

            string msg = string.Empty;
            ArrayList data = _objBizOpr.Get_TableStructure_ByTable(databaseId, tableSchema, tableName, out msg);
            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = data;
            rtnObj["count"] = data.Count;
            rtnObj["msg"] = msg;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Derives column structure from a script text sent in "ScriptContent" against the given
        /// database. Results and messages come back in the same envelope as the table-based lookup.
        /// </summary>
        public void Get_TableStructure_ByQuery()
        {
            string databaseId = Request["DatabaseID"];
            string script = Request["ScriptContent"];


            string msg = string.Empty;
            ArrayList data = _objBizOpr.Get_TableStructure_ByQuery(databaseId, script, out msg);
            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = data;
            rtnObj["count"] = data.Count;
            rtnObj["msg"] = msg;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        #region 通知消息

        /// <summary>
        /// Announcement management list with paging only.
        /// </summary>
        public void Get_AnnouncementList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            int total = 0;

            ArrayList al = _objBizOpr.Get_AnnouncementList(pageIndex - 1, pageSize, out total);


            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = total;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }


        /// <summary>
        /// Same item pattern keyed by "AnnounceID".
        /// </summary>
        public void Get_Announcement_Item()
        {
            string announceID = Request["AnnounceID"];

            Hashtable rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(announceID))
            {
                Hashtable newObj = _objBizOpr.Get_Announcement_Item(announceID);
                rtnObj.Add("data", newObj);
                rtnObj.Add("msg", "");
            }
            else
            {
                rtnObj.Add("msg", "Invalid Announcement ID");
            }
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern for announcements.
        /// </summary>
        public void Set_Announcement_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_Announcement_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Guarded update: "[]" when "AnnounceItem" is missing or empty.
        /// </summary>
        public void Set_Announcement_Update()
        {
            Hashtable announceItem = clsJSON.Decode(Request["AnnounceItem"]) as Hashtable;

            ArrayList rtnObj = new ArrayList();
            if ((announceItem != null) && (announceItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_Announcement_Update(announceItem);
            }

            Response.Write(clsJSON.Encode(rtnObj));
        }


        /// <summary>
        /// Calls the message list with false, the opposite flag from the count handler below.
        /// "count" is fixed at 0 whatever the list holds, so clients must use the array length.
        /// </summary>
        public void Get_AnnouncementMessageList()
        {
            ArrayList al = _objBizOpr.Get_AnnouncementMessageList(false);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = 0;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Calls the same business method with true and writes only the number of entries as plain
        /// text. For example, three entries produce the body "3", not JSON.
        /// </summary>
        public void Get_AnnouncementMessageCount()
        {
            ArrayList al = _objBizOpr.Get_AnnouncementMessageList(true);
            Response.Write(al.Count);
        }

        /// <summary>
        /// 消息提示区，关闭按钮时设置检查过的标记
        /// </summary>
        public void Set_AnnouncementChecked()
        {
            // Writes no response body. A missing AnnounceID is passed to the business method as
            // null.
            string announceID = Request["AnnounceID"];
            _objBizOpr.Set_AnnouncementChecked(announceID);
        }

        #endregion 通知消息
        #region Approver Group Management
        /// <summary>
        /// Approver group list with keyword and standard paging.
        /// </summary>
        public void Get_ApproverGroupList()
        {
            int pageIndex = Convert.ToInt32(Request["page"]);
            int pageSize = Convert.ToInt32(Request["limit"]);

            string keyword = Request["keyword"];
            int totalCount = 0;
            // 访问业务模型获取数据
            ArrayList al = _objBizOpr.Get_ApproverGroupList(keyword, pageIndex - 1, pageSize, out totalCount);

            System.Collections.Hashtable rtnObj = new System.Collections.Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = totalCount;
            rtnObj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Writes the group Hashtable serialized by JsonConvert, with no envelope. An empty or
        /// missing ID leaves the body empty rather than returning an error message.
        /// </summary>
        public void Get_ApproverGroup_Item()
        {
            string id = Request["ApproverGroupID"];

            Hashtable  rtnObj = new Hashtable();
            if (!string.IsNullOrEmpty(id))
            {
                 // Replaces the placeholder Hashtable created above with the business result.
                 rtnObj = _objBizOpr.Get_ApproverGroup_Item(id);
                 Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(rtnObj));
            }
        }

        /// <summary>
        /// Guarded update for "ApproverGroupItem": "[]" when it is missing or has no keys.
        /// </summary>
        public void Set_ApproverGroup_Update()
        {
            Hashtable approverGroupItem = clsJSON.Decode(Request["ApproverGroupItem"]) as Hashtable;

            ArrayList rtnObj = new ArrayList();
            if ((approverGroupItem != null) && (approverGroupItem.Count > 0))
            {
                rtnObj = _objBizOpr.Set_ApproverGroup_Update(approverGroupItem);
            }

            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same logical-delete pattern for approver groups.
        /// </summary>
        public void Set_ApproverGroup_LogicDelete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_ApproverGroup_LogicDelete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Same request and reply shape as the logical deletes, but it calls
        /// Set_ApproverGroupItem_Delete for the member entries.
        /// </summary>
        public void Set_ApproverGroupItem_Delete()
        {
            ArrayList ids = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string msg = string.Empty;
            int affectCount = _objBizOpr.Set_ApproverGroupItem_Delete(ids, out msg);

            Hashtable rtnObj = new Hashtable();
            rtnObj.Add("count", affectCount);
            rtnObj.Add("msg", msg);
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Member list of one group, not paged. "count" is the row count, and the envelope has no
        /// "msg" key.
        /// </summary>
        public void Get_ApproverGroupItem_List()
        {
            string approverGroupID = Request["ApproverGroupID"];
            ArrayList al = _objBizOpr.Get_ApproverGroupItem_List(approverGroupID);
            Hashtable rtnObj = new Hashtable();
            rtnObj["code"] = 0;
            rtnObj["data"] = al;
            rtnObj["count"] = al.Count;
            Response.Write(clsJSON.Encode(rtnObj));
        }

        /// <summary>
        /// Adds or updates a user's membership in a group. The business method takes userId first
        /// and groupId second, the reverse of the order they are read here.
        /// </summary>
        public void Set_ApproverGroupItem_Update()
        {
            String groupId = Request["ApproverGroupID"];
            String userId = Request["UserID"]; 

            ArrayList items = _objBizOpr.Set_ApproverGroupItem_Update(userId,groupId);

            Hashtable rtnObj = new Hashtable();
            // Replies with the resulting rows and their count, using "code" 0 and no "msg".
            rtnObj["code"] = 0;
            rtnObj["data"] = items;
            rtnObj["count"] = items.Count;
            Response.Write(clsJSON.Encode(rtnObj));
        }
        #endregion
    }
}
