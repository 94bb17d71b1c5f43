/*
 * Serves as a JSON command endpoint for packages and everything attached to them: task groups,
 * scripts, working tables, linked servers, parameters, schedules, tasks and their sub-settings,
 * users and execution records. Each request names one public method in its method field. Page_Load
 * restores the session user into a business object that every handler shares, then finds that
 * method by reflection and invokes it. Handlers read request fields, make one call on the business
 * object and write one reply. Most replies take one of four shapes: paged lists (code, data,
 * count, msg), single items (data, msg), updates (the returned array) and deletes (count, msg).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Reflection;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using System.IO;
using PrilaNor.BISuit.Comm;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// The page is used as a command endpoint rather than a rendered form. Every public,
    /// parameterless, void instance method declared here can be called by name through the method
    /// request field. Adding such a method therefore exposes it to clients, and giving one a
    /// parameter or a return value hides it.
    /// </summary>
    public class svcPackageProvider : System.Web.UI.Page
    { 
        /// <summary>
        /// Holds the name taken from the method field of the current request. It is empty when the
        /// field is absent, and an empty name matches no method.
        /// </summary>
        private string _methodName = string.Empty;

        /// <summary>
        /// Business object for the signed-in user, created anew in Page_Load on each request before
        /// any handler runs. Every handler calls through it, so a handler reached without Page_Load
        /// would find it null.
        /// </summary>
        private clsPackageProvider _objBizOpr = null;

        /// <summary>
        /// The order of steps matters: the user is restored first, then the method name is
        /// resolved, then _InitateBasicInfor gates the call. No handler runs for a session whose
        /// user cannot be restored, or for a name that fails the checks below.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //此处省略了方法的有效性验证代码
            if (!this.Page.IsPostBack)
            {
                ///1 将自己实例化
                _objBizOpr = new clsPackageProvider();

                // ResetUserInfo receives whatever the session holds under CurrentUserInfo, which
                // may be null. A false result sends the request to the default page instead of
                // running any handler.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    // Server.Transfer hands processing to ../default.aspx on the server, without a
                    // round trip to the browser. The return that follows keeps dispatch from
                    // running after it.
                    Server.Transfer("../default.aspx");
                    return;
                }

                ///2 实例化该类
                _methodName = Request["method"] ?? string.Empty;

                // The lookup matches the exact, case-sensitive name among public instance methods
                // declared on this class only, because DeclaredOnly excludes inherited Page
                // members. For example, method=Get_PackageList resolves. method=Page_Load
                // (protected) and method=ToString (inherited) both give null, and so does a
                // missing method field.
                MethodInfo methodInfo = typeof(svcPackageProvider).GetMethod(_methodName,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // A resolved method is still refused unless it returns void and takes no
                // parameters, because it is invoked with a null argument list. Invoke would throw
                // for a method that expects arguments.
                if (methodInfo != null && (methodInfo.ReturnType != typeof(void) || methodInfo.GetParameters().Length != 0))
                {
                    methodInfo = null;
                }

                // Any exception raised inside this block leaves Page_Load unhandled, including the
                // one for a refused name. The client then gets the ASP.NET error response instead
                // of a JSON body.
                try
                {
                    if (methodInfo == null)
                    {
                        // Raised when the name did not resolve or failed the signature check
                        // above; the catch below passes it on.
                        throw new Exception("Invoid method call");
                    }
                    else
                    {
                        ///2 类初始化
                        if (_InitateBasicInfor())
                        {
                            // Runs the chosen handler on this same page instance, so it sees the
                            // current Request, Response and _objBizOpr. Reflection wraps any
                            // exception from inside the handler in a TargetInvocationException
                            // before it reaches the catch.
                            methodInfo.Invoke(this, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is thrown again rather than reported, so a failed call writes
                    // no JSON reply of its own.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 初始化最常用 参数 构造函数或者属性
        /// </summary>
        private bool _InitateBasicInfor()
        {
            // Always returns true, so dispatch is never stopped here. A false result would skip
            // the handler and write nothing at all.
            return true;
        }

        #region PackageList
        /// <summary>
        /// Returns the package list in the paged-list envelope: code 0, the rows as data, the total
        /// as count, and an empty msg. The category and keyword are passed to the business layer as
        /// filters.
        /// </summary>
        public void Get_PackageList()
        {
            // Convert.ToInt32 returns 0 for a missing field and throws FormatException for
            // non-numeric text such as page=abc. That exception surfaces through Page_Load.
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageCategory = Request["PackageCategory"];

            string keyword = Request["keyword"];
            int RecordCount = 0;
            // RecordCount comes back through the out parameter and is reported to the client as
            // count, next to the returned rows.
            ArrayList jar = _objBizOpr.Get_PackageList(PackageCategory, keyword, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        /// <summary>
        /// 根据PackageID读取组件信息
        /// </summary>
        public void Get_Package_Item_Basic()
        {
            //Select Operation
            string PackageID = Request["PackageID"];
            // Single-item envelope: a non-empty PackageID yields data plus an empty msg. Otherwise
            // only msg is present, so a client has to test msg rather than expect a data key.
            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(PackageID))
            {
                // The item comes back as a Hashtable, which clsJSON encodes as a JSON object under
                // data.
                Hashtable htData = _objBizOpr.Get_Package_Item_Basic(PackageID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid Package ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 根据PackageID读取组件信息，用于选择某一个包
        /// </summary>
        public void Get_Package_BasicInfo()
        {
            //Select Operation
            string PackageID = Request["PackageID"];
            // The business layer returns the reply text itself. It is written unchanged, with no
            // envelope and no check on PackageID here.
            string JsonData = _objBizOpr.Get_Package_BasicInfo(PackageID);
            Response.Write(JsonData);
        }

        /// <summary>
        /// 保存组件信息
        /// </summary>
        public void Set_Package_Basic_Update()
        {
            //Data Process
            Hashtable jaPackageItem = clsJSON.Decode(Request["PackageItem"]) as Hashtable;

            // Starts as an empty list, so a missing or unusable PackageItem still gets an encoded
            // empty array instead of a business call.
            ArrayList jaData = new ArrayList();
            // The as cast gives null when the decoded value is not a JSON object, and an object
            // with no keys has Count 0. Either case skips the save.
            if (jaPackageItem != null && jaPackageItem.Count > 0)
            {
                // The list returned by the business call is encoded as is, so its contents are the
                // whole reply.
                jaData = _objBizOpr.Set_Package_Basic_Update(jaPackageItem);
            }
            Response.Write(clsJSON.Encode(jaData));

        }

        /// <summary>
        /// 删除组件
        /// </summary>
        public void Set_Package_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            // IDs is null when the field does not decode to a JSON array. It is passed on
            // unchanged, and the business call decides what that means.
            string ErrMsg = string.Empty;
            // Count is the number reported back. ErrMsg carries whatever text the business call
            // assigns through its out parameter.
            int Count = _objBizOpr.Set_Package_LogicDelete(IDs, out ErrMsg);

            // Delete reply: count and msg only, with no code field, unlike the list replies.
            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", ErrMsg);
            Response.Write(clsJSON.Encode(jaData));
        }

        #region Task Group List

        /// <summary>
        /// 获取任务组列表
        /// </summary>
        public void Get_Package_TaskGroupList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];

            int RecordCount = 0;
            // The business layer takes a zero-based page index, so the one-based page is reduced
            // by one. For example, page=3 and limit=20 become index 2 with size 20, and a missing
            // page becomes index -1.
            ArrayList jar = _objBizOpr.Get_Package_TaskGroupList(PackageID, CurrentPage - 1, PageSize, out RecordCount);

            // Same paged-list envelope as the package list, filled with the task groups of one
            // package.
            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task Group

        /// <summary>
        /// 获取任务组
        /// </summary>
        public void Get_Package_TaskGroupItem()
        {
            //Select Operation
            string TaskGroupID = Request["TaskGroupID"];
            // With an empty TaskGroupID the reply holds only msg; otherwise it holds the item
            // under data and an empty msg.
            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(TaskGroupID))
            {
                Hashtable htData = _objBizOpr.Get_Package_TaskGroupItem(TaskGroupID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid Task Group ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改任务组
        /// </summary>
        public void Set_Package_TaskGroup_Update()
        {
            //Data Process
            Hashtable TaskGroupItem = clsJSON.Decode(Request["TaskGroupItem"]) as Hashtable;

            // An absent, non-object or empty TaskGroupItem leaves this list empty, and the reply
            // is then [].
            ArrayList jaData = new ArrayList();
            if (TaskGroupItem != null && TaskGroupItem.Count > 0)
            {
                jaData = _objBizOpr.Set_Package_TaskGroup_Update(TaskGroupItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除任务组
        /// </summary>
        public void Set_Package_TaskGroup_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            // Needs no initial value, because an out argument is always assigned by the callee
            // before the call returns.
            string TextInfo;
            int Count = _objBizOpr.Set_Package_TaskGroup_LogicDelete(IDs, out TextInfo);

            // The delete reply pairs the business count with its message text.
            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 获取任务组 Shared Task Group
        /// </summary>
        public void Get_Shared_Package_TaskGroup()
        {
            string PackageID = Request["PackageID"];

            // With an empty or missing PackageID nothing is written at all, so the client receives
            // an empty body rather than JSON.
            if (!string.IsNullOrEmpty(PackageID))
            {
                // The business result is encoded directly, with no code or msg envelope.
                Response.Write(clsJSON.Encode(_objBizOpr.Get_Shared_Package_TaskGroup(PackageID)));
            }
        }

        #endregion

        #region DBScript List

        /// <summary>
        /// 获取包组数据脚本列表
        /// </summary>
        public void Get_Package_DBScriptList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // TaskGroupCategory narrows the scripts, and the page index is the requested page
            // minus one, as in the other paged lists.
            ArrayList jar = _objBizOpr.Get_Package_DBScriptList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region DBScript

        /// <summary>
        /// 获取数据脚本项
        /// </summary>
        public void Get_Package_DBScriptItem()
        {
            //Select Operation
            string ScriptID = Request["ScriptID"];

            // Same item-reader shape: data and msg for a given ScriptID, msg alone when the ID is
            // missing or empty.
            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(ScriptID))
            {
                Hashtable htData = _objBizOpr.Get_Package_DBScriptItem(ScriptID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid Script ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改数据脚本项
        /// </summary>
        public void Set_Package_DBScript_Update()
        {
            //Data Process
            Hashtable DBScriptItem = clsJSON.Decode(Request["DBScriptItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (DBScriptItem != null && DBScriptItem.Count > 0)
            {
                // Runs only for a non-empty script object; its returned list becomes the reply.
                jaData = _objBizOpr.Set_Package_DBScript_Update(DBScriptItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除数据脚本项目
        /// </summary>
        public void Set_Package_DBScript_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // The count of handled IDs and the business message are returned together below.
            int Count = _objBizOpr.Set_Package_DBScript_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region WorkingTable List

        /// <summary>
        /// 获取包组工作表列表
        /// </summary>
        public void Get_Package_WorkingTableList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // Paged working-table list for one package, filtered by TaskGroupCategory, with the
            // zero-based page index.
            ArrayList jar = _objBizOpr.Get_Package_WorkingTableList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region WorkingTable

        /// <summary>
        /// 获取工作表数据项
        /// </summary>
        public void Get_Package_WorkingTableItem()
        {
            //Select Operation
            string WorkingTableID = Request["WorkingTableID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(WorkingTableID))
            {
                // The Hashtable for the given WorkingTableID is sent under data.
                Hashtable htData = _objBizOpr.Get_Package_WorkingTableItem(WorkingTableID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid Script ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改工作表数据项
        /// </summary>
        public void Set_Package_WorkingTable_Update()
        {
            //Data Process
            Hashtable WorkingTableItem = clsJSON.Decode(Request["WorkingTableItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (WorkingTableItem != null && WorkingTableItem.Count > 0)
            {
                // Runs only for a non-empty working-table object; otherwise the reply stays an
                // empty array.
                jaData = _objBizOpr.Set_Package_WorkingTable_Update(WorkingTableItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除工作表数据项目
        /// </summary>
        public void Set_Package_WorkingTable_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // The business call reports its count and fills TextInfo for the msg field.
            int Count = _objBizOpr.Set_Package_WorkingTable_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region LinkServer List

        /// <summary>
        /// 获取链接服务器列表
        /// </summary>
        public void Get_Package_LinkedServerList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // Paged linked-server list, with the page index converted from one-based to zero-based
            // before the call.
            ArrayList jar = _objBizOpr.Get_Package_LinkedServerList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region LinkServer

        /// <summary>
        /// 获取链接服务器数据项
        /// </summary>
        public void Get_Package_LinkedServerItem()
        {
            //Select Operation
            string LinkedServerID = Request["LinkedServerID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(LinkedServerID))
            {
                // The Hashtable for the given LinkedServerID is sent under data, next to an empty
                // msg.
                Hashtable htData = _objBizOpr.Get_Package_LinkedServerItem(LinkedServerID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid LinkedServerID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }


        /// <summary>
        /// 修改链接服务器数据项
        /// </summary>
        public void Set_Package_LinkedServer_Update()
        {
            //Data Process
            Hashtable LinkedServerItem = clsJSON.Decode(Request["LinkedServerItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (LinkedServerItem != null && LinkedServerItem.Count > 0)
            {
                // Runs only for a non-empty linked-server object; the returned list is the reply.
                jaData = _objBizOpr.Set_Package_LinkedServer_Update(LinkedServerItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除链接服务器数据项目
        /// </summary>
        public void Set_Package_LinkedServer_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo = string.Empty;
            // The out argument replaces the initial empty string with whatever the business call
            // assigns.
            int Count = _objBizOpr.Set_Package_LinkedServer_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Parameter Select

        /// <summary>
        /// 获取包组的参数列表，支持下拉选择
        /// </summary>
        public void Get_Package_ParameterListForSelect()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            string PackageID = Request["PackageID"];

            // The business layer's string is written as returned, with no encoding here, unlike
            // the encoded paged list below.
            Response.Write(_objBizOpr.Get_Package_ParameterListForSelect(PackageID));
        }

        #endregion

        #region ParameterSet List

        /// <summary>
        /// 获取包组参数设定列表
        /// </summary>
        public void Get_Package_ParameterSetList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // Paged parameter-set list for one package and category, using a zero-based page
            // index.
            ArrayList jar = _objBizOpr.Get_Package_ParameterSetList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region ParameterSet

        /// <summary>
        /// 获取参数集数据项
        /// </summary>
        public void Get_Package_ParameterSetItem()
        {
            //Select Operation
            string ParameterID = Request["ParameterID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(ParameterID))
            {
                // The parameter item for a non-empty ParameterID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_ParameterSetItem(ParameterID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid ParameterID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改参数集数据项
        /// </summary>
        public void Set_Package_ParameterSet_Update()
        {
            //Data Process
            Hashtable ParameterSetItem = clsJSON.Decode(Request["ParameterSetItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (ParameterSetItem != null && ParameterSetItem.Count > 0)
            {
                // Runs only for a non-empty parameter-set object; the returned list is encoded as
                // the reply.
                jaData = _objBizOpr.Set_Package_ParameterSet_Update(ParameterSetItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除参数集数据项目
        /// </summary>
        public void Set_Package_ParameterSet_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the parameter-set IDs.
            int Count = _objBizOpr.Set_Package_ParameterSet_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Package Scheduler List

        /// <summary>
        /// 获取包组层的调度列表
        /// </summary>
        public void Get_Package_SchedulerList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // Paged schedule list for one package and category, using the same page arithmetic as
            // the other lists.
            ArrayList jar = _objBizOpr.Get_Package_SchedulerList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Scheduler

        /// <summary>
        /// 获取调度数据项
        /// </summary>
        public void Get_Package_SchedulerItem()
        {
            //Select Operation
            string ScheduleID = Request["ScheduleID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(ScheduleID))
            {
                // The schedule item for a non-empty ScheduleID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_SchedulerItem(ScheduleID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid ScheduleID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改调度数据项
        /// </summary>
        public void Set_Package_Scheduler_Update()
        {
            //Data Process
            Hashtable SchedulerItem = clsJSON.Decode(Request["SchedulerItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (SchedulerItem != null && SchedulerItem.Count > 0)
            {
                // Runs only for a non-empty schedule object; otherwise the reply is [].
                jaData = _objBizOpr.Set_Package_Scheduler_Update(SchedulerItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除调度数据项
        /// </summary>
        public void Set_Package_Scheduler_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the schedule IDs.
            int Count = _objBizOpr.Set_Package_Scheduler_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task List
        /// <summary>
        /// 获取任务步骤列表
        /// </summary>
        public void Get_Package_TaskList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];
            // ExceptedTaskID is passed to the business layer together with the package and
            // category filters. Like any absent field, it arrives as null when the request omits
            // it.
            string ExceptedTaskID = Request["ExceptedTaskID"];

            int RecordCount = 0;
            // The one-based page becomes a zero-based index here, as in the other paged lists.
            ArrayList jar = _objBizOpr.Get_Package_TaskList(PackageID, TaskGroupCategory, ExceptedTaskID, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task

        /// <summary>
        /// 获取任务数据项目
        /// </summary>
        public void Get_Package_TaskItem()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(TaskID))
            {
                // The task item for a non-empty TaskID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_TaskItem(TaskID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid TaskID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改任务数据项目
        /// </summary>
        public void Set_Package_Task_Update()
        {
            //Data Process
            string sTaskItem = Request["TaskItem"];
            // Nine request fields are read, and each is decoded separately below. One task save
            // therefore carries the task and all its sub-settings in a single request.
            string sPreCondition = Request["PreCondition"];
            string sDBMapping = Request["DBMapping"];
            string sFileInfo = Request["FileInfo"];
            string sGenerateExcelInfo = Request["GenerateExcelInfo"];
            string sEmailInfo = Request["EmailInfo"];
            string sWXMsg = Request["WXMsg"];
            string sFileCopyInfo = Request["FileCopyInfo"];            
            string sTaskConfigure = Request["TaskConfigure"];

            // Each decoded value is cast with as, so a field whose JSON is not of the expected
            // kind becomes null instead of throwing. DBMapping must be an array; the other eight
            // must be objects.
            Hashtable TaskItem = clsJSON.Decode(sTaskItem) as Hashtable;
            Hashtable PreCondition = clsJSON.Decode(sPreCondition) as Hashtable;
            ArrayList jaDBMapping = clsJSON.Decode(sDBMapping) as ArrayList;
            Hashtable FileInfo = clsJSON.Decode(sFileInfo) as Hashtable;
            Hashtable GenerateExcelInfo = clsJSON.Decode(sGenerateExcelInfo) as Hashtable;
            Hashtable EmailInfo = clsJSON.Decode(sEmailInfo) as Hashtable;
            Hashtable WXMsg = clsJSON.Decode(sWXMsg) as Hashtable;
            Hashtable FileCopyInfo = clsJSON.Decode(sFileCopyInfo) as Hashtable;
            Hashtable TaskConfigure = clsJSON.Decode(sTaskConfigure) as Hashtable;

            ArrayList jaData = new ArrayList();
            // Only TaskItem has to be a non-empty object. The other eight parts may be null and
            // are handed to the business layer as they are.
            if (TaskItem != null && TaskItem.Count > 0)
            {
                jaData = _objBizOpr.Set_Package_Task_Update(TaskItem, PreCondition, jaDBMapping, FileInfo, GenerateExcelInfo, 
                    EmailInfo, WXMsg, FileCopyInfo, TaskConfigure);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除任务数据项目
        /// </summary>
        public void Set_Package_Task_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the task IDs.
            int Count = _objBizOpr.Set_Package_Task_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task - DBMapping

        /// <summary>
        /// 获取任务表字段映射列表
        /// </summary>
        public void Get_Package_Task_DBMappingList()
        {
            string TaskID = Request["TaskID"];
            string TableID = Request["TableID"];

            // Unpaged: the mappings are chosen by TaskID and TableID together.
            ArrayList jaData = _objBizOpr.Get_Package_Task_DBMappingList(TaskID, TableID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            // Count is the size of the returned list rather than a separate total, so the business
            // call has to return a list and not null.
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        #endregion

        #region Task - File

        /// <summary>
        /// 获取任务文件信息
        /// </summary>
        public void Get_Package_Task_FileInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // The business Hashtable is encoded directly, without the data/msg wrapper that the
            // item readers use.
            Hashtable jaData = _objBizOpr.Get_Package_Task_FileInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task - GenerateExcel
        /// <summary>
        /// 获取任务生成Excel信息
        /// </summary>
        public void Get_Package_Task_GenerateInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Encodes the task's Excel-generation settings straight from the business call, with
            // no wrapper and no check on TaskID.
            Hashtable jaData = _objBizOpr.Get_Package_Task_GenerateInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - Email
        /// <summary>
        /// 获取任务邮件信息
        /// </summary>
        public void Get_Package_Task_EmailInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Encodes the task's e-mail settings straight from the business call.
            Hashtable jaData = _objBizOpr.Get_Package_Task_EmailInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - FileCopy

        /// <summary>
        /// 获取任务文件复制信息
        /// </summary>
        public void Get_Package_Task_FileCopyInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Encodes the task's file-copy settings straight from the business call.
            Hashtable jaData = _objBizOpr.Get_Package_Task_FileCopyInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 获取任务文件复制源文件列表
        /// </summary>
        public void Get_Package_Task_FileCopySrcItemsList()
        {
            //Select Operation
            string FileCopyID = Request["FileCopyID"];

            // The source items of one file-copy setting; count is taken from the returned list's
            // size.
            ArrayList jaData = _objBizOpr.Get_Package_Task_FileCopySrcItemsList(FileCopyID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 上传任务文件复制源文件
        /// </summary>
        public void Set_Package_Task_FileCopy_Upload()
        {
            //Get File ID

            string FileCopyID = Request["FileCopyID"];
            // Stays empty when no file was posted, so the reply is then an empty JSON object.
            Hashtable jaData = new Hashtable();

            string ErrMsg = string.Empty;
            // Starts true; only the business call's result or an exception can turn it false.
            bool blnSuccess = true;            

            // Declared outside the try so that the finally block can clean up whatever was created
            // before a failure. An empty path means nothing was created, and File.Exists and
            // Directory.Exists both return false for an empty path.
            string newFile = string.Empty;
            string tempDirName = string.Empty;
            string newSrc = string.Empty;

            // Only the first posted file is handled.
            if (Request.Files.Count > 0)
            {
                try
                {
                    // FileName is the client-supplied name. It and its extension go only to the
                    // business layer and never into the stored path.
                    string fileName = Request.Files[0].FileName;
                    string fileExten = Path.GetExtension(fileName);
                    // Physical folder of the application root; the relative part below is appended
                    // directly to this text.
                    string serverDir = Server.MapPath(Request.ApplicationPath);
                    // One folder per day, named in yyyy-MM-dd form. CreateDirectory succeeds
                    // without error when the folder already exists.
                    tempDirName = serverDir + @"upload/" + DateTime.Now.ToString("yyyy-MM-dd");
                    Directory.CreateDirectory(tempDirName);
                    // The file is kept without the client's extension, so nothing under the web root runs it.
                    newFile = tempDirName + @"/" + Guid.NewGuid().ToString().Replace("-", "");
                    // The stored name is a Guid's 36-character text with its four hyphens removed,
                    // which leaves 32 hex digits.
                    Request.Files[0].SaveAs(newFile);

                    // Builds the site-relative form of the path: replacing the physical root with
                    // / turns serverDir + upload/<date>/<32 hex digits> into /upload/<date>/<32
                    // hex digits>.
                    newSrc = newFile.Replace(serverDir, "/");

                    // The business call receives the saved path while the file still exists. Its
                    // boolean result becomes IsSuccess.
                    blnSuccess = _objBizOpr.Set_Package_Task_FileCopy_Upload(FileCopyID, fileName, fileExten, newFile);

                }
                catch (Exception ex)
                {
                    // Any failure, from creating the folder to the business call, is reported
                    // through Msg instead of escaping to Page_Load.
                    blnSuccess = false;
                    ErrMsg = ex.Message;
                }
                finally
                {
                    // Nothing may have been saved yet, and the dated folder is left while it holds
                    // other uploads.
                    if (File.Exists(newFile)) File.Delete(newFile);
                    // GetFileSystemEntries counts both files and subfolders, so the day folder is
                    // removed only when the upload just deleted was its only entry. The saved file
                    // itself is removed whether or not the business call succeeded.
                    if (Directory.Exists(tempDirName) && Directory.GetFileSystemEntries(tempDirName).Length == 0) Directory.Delete(tempDirName);
                }

                // IsSuccess is 1 or 0 rather than a JSON boolean, and Msg is the fixed text
                // Successed on success. Src is set once the file is saved, even if the business
                // call fails afterwards.
                jaData.Add("IsSuccess", blnSuccess ? 1 : 0);
                jaData.Add("Msg", blnSuccess ? "Successed" : ErrMsg);
                jaData.Add("Src", newSrc);
            }
            Response.Write(clsJSON.Encode(jaData));

        }

        /// <summary>
        /// 修改文件复制子项数据项
        /// </summary>
        public void Set_Package_Task_FileCopySrcItem_Update()
        {
            //Data Process
            Hashtable FileCopyItem = clsJSON.Decode(Request["FileCopyItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (FileCopyItem != null && FileCopyItem.Count > 0)
            {
                // Runs only for a non-empty file-copy source object; otherwise the reply is an
                // empty array.
                jaData = _objBizOpr.Set_Package_Task_FileCopySrcItem_Update(FileCopyItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除文件复制子项
        /// </summary>
        public void Set_Package_Task_FileCopy_DeleteSrcItem()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the source-item IDs.
            int Count = _objBizOpr.Set_Package_Task_FileCopy_DeleteSrcItem(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - WXMessage

        /// <summary>
        /// 获取任务微信消息
        /// </summary>
        public void Get_Package_Task_WXMessageInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Encodes the task's message settings straight from the business call.
            Hashtable jaData = _objBizOpr.Get_Package_Task_WXMessageInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task - GenSheet

        /// <summary>
        /// 获取任务Excel表信息
        /// </summary>
        public void Get_Package_Task_SheetList()
        {
            string TaskID = Request["TaskID"];

            // Sheets of one task, unpaged, with count taken from the size of the returned list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_SheetList(TaskID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// Excel表基础信息
        /// </summary>
        public void Get_Package_Task_SheetInfo()
        {
            //Select Operation
            string SheetID = Request["SheetID"];
            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(SheetID))
            {
                // The sheet item for a non-empty SheetID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_Task_SheetInfo(SheetID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid Sheet ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 保存Excel表基础信息
        /// </summary>
        public void Set_Package_GenSheet_Update()
        {
            //Data Process
            Hashtable SheetItem = clsJSON.Decode(Request["SheetItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (SheetItem != null && SheetItem.Count > 0)
            {
                // Runs only for a non-empty sheet object; the returned list is the reply.
                jaData = _objBizOpr.Set_Package_GenSheet_Update(SheetItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除Excel表基础信息
        /// </summary>
        public void Set_Package_GenSheet_Delete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the sheet IDs.
            int Count = _objBizOpr.Set_Package_GenSheet_Delete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - EMail

        /// <summary>
        /// 获取任务Email附件列表
        /// </summary>
        public void Get_Package_Task_EmailAttachmentList()
        {
            //Select Operation
            string EMailID = Request["EMailID"];

            // Attachments of one e-mail setting, unpaged, with count taken from the size of the
            // returned list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_EmailAttachmentList(EMailID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 修改Email附件数据项
        /// </summary>
        public void Set_Package_Task_Email_Update()
        {
            //Data Process
            Hashtable AttachmentItem = clsJSON.Decode(Request["EmailAttachment"]) as Hashtable;

            // The attachment object comes from the EmailAttachment field; when it is missing or
            // empty, the reply is [].
            ArrayList jaData = new ArrayList();
            if (AttachmentItem != null && AttachmentItem.Count > 0)
            {
                jaData = _objBizOpr.Set_Package_Task_Email_Update(AttachmentItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 获取任务Email内嵌图片
        /// </summary>
        public void Get_Package_Task_EmailImgList()
        {
            //Select Operation
            string EMailID = Request["EMailID"];

            // Embedded images of one e-mail setting, with count taken from the size of the
            // returned list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_EmailImgList(EMailID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 获取任务Excel表名称列表
        /// </summary>
        public void Get_Package_Task_GenerateList() {
            //Select Operation
            string PackageID = Request["PackageID"];

            // Keyed by PackageID rather than by a task, so it lists the generation entries across
            // the whole package.
            ArrayList jaData = _objBizOpr.Get_Package_Task_GenerateList(PackageID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 删除邮件附件
        /// </summary>
        public void Set_Package_Task_EMail_DeleteAttachment()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the attachment IDs.
            int Count = _objBizOpr.Set_Package_Task_EMail_DeleteAttachment(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除邮件Img
        /// </summary>
        public void Set_Package_Task_EMail_DeleteEmbeddedImg()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the embedded-image IDs.
            int Count = _objBizOpr.Set_Package_Task_EMail_DeleteEmbeddedImg(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 上传邮件附件
        /// </summary>
        public void Set_Package_Task_EMail_UploadAttachment()
        {
            //Get File ID
            
            string EMailID = Request["EMailID"];

            //文件类型：Attachment，普通邮件附件，EmbedImg，邮件内嵌图片
            string ContentType = Request["ContentType"];

            // Stays an empty object when no file is posted, so the reply is then {}.
            Hashtable jaData = new Hashtable();

            string ErrMsg = string.Empty;
            bool blnSuccess = true;

            /// Save Attach into DataBase
            /// 
            string newFile = string.Empty;
            // Unlike in the file-copy upload, no finally block cleans up here. The only removal is
            // the conditional delete after the business call.
            string tempDirName = string.Empty;
            string newSrc = string.Empty;

            if (Request.Files.Count > 0)
            {
                try
                {
                    string fileName = Request.Files[0].FileName;
                    // The extension is passed on only for embedded images.
                    string fileExten = Path.GetExtension(fileName);
                    string serverDir = Server.MapPath(Request.ApplicationPath);
                    tempDirName = serverDir + @"upload/" + DateTime.Now.ToString("yyyy-MM-dd");
                    Directory.CreateDirectory(tempDirName);
                    // The file is kept without the client's extension, so nothing under the web root runs it.
                    newFile = tempDirName + @"/" + Guid.NewGuid().ToString().Replace("-", "");
                    Request.Files[0].SaveAs(newFile);

                    newSrc = newFile.Replace(serverDir, "/");

                    // ContentType is compared ignoring case under the current culture. Attachment
                    // selects the attachment call, and EmbededImg, spelled exactly as here,
                    // selects the image call.
                    if (string.Equals(ContentType, "Attachment", StringComparison.CurrentCultureIgnoreCase))
                    {
                        blnSuccess = _objBizOpr.Set_Package_Task_EMail_UploadAttachment(EMailID, fileName, newFile);
                    }
                    else if (string.Equals(ContentType, "EmbededImg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        blnSuccess = _objBizOpr.Set_Package_Task_EMail_UploadEmbeddedImg(EMailID, fileName, fileExten, newFile);
                    }

                    // blnSuccess also stays true when ContentType matches neither value; the file
                    // is then saved and deleted without any business call. After a false result or
                    // an exception, the file remains in the day folder.
                    if (blnSuccess) File.Delete(newFile);
                }
                catch (Exception ex)
                {
                    // The error is reported through Msg with IsSuccess 0, and Src keeps whatever
                    // path was already computed.
                    blnSuccess = false;
                    ErrMsg = ex.Message;
                }

                // Same reply shape as the file-copy upload: IsSuccess as 1 or 0, Msg, and the
                // site-relative Src.
                jaData.Add("IsSuccess", blnSuccess ? 1 : 0);
                jaData.Add("Msg", blnSuccess ? "Successed" : ErrMsg);
                jaData.Add("Src", newSrc);
            }
            Response.Write(clsJSON.Encode(jaData));

        }
        #endregion

        #region Task - GenSheet - ColumnFormat

        /// <summary>
        /// 获取任务Excel表列格式信息列表
        /// </summary>
        public void Get_Package_Task_SheetColumnFormatList()
        {
            //Select Operation
            string SheetID = Request["SheetID"];

            // Column formats of one sheet, unpaged, with count taken from the size of the returned
            // list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_SheetColumnFormatList(SheetID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// Excel表列格式基础信息
        /// </summary>
        public void Get_Package_Task_SheetColumnFormat_Item()
        {
            //Select Operation
            string ColumnFormatID = Request["ColumnFormatID"];
            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(ColumnFormatID))
            {
                // The column-format item for a non-empty ColumnFormatID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_Task_SheetColumnFormat_Item(ColumnFormatID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid ColumFormatID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 保存Excel表列格式基础信息
        /// </summary>
        public void Get_Package_Task_SheetColumnFormat_Update()
        {
            //Data Process
            Hashtable ColumnFormatItem = clsJSON.Decode(Request["ColumnFormatItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (ColumnFormatItem != null && ColumnFormatItem.Count > 0)
            {
                // Follows the update shape: the business call runs only for a non-empty object,
                // and a missing one gives [].
                jaData = _objBizOpr.Get_Package_Task_SheetColumnFormat_Update(ColumnFormatItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除Excel表列格式基础信息
        /// </summary>
        public void Get_Package_Task_SheetColumnFormat_Delete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Follows the delete shape: the count and the business message for the given IDs.
            int Count = _objBizOpr.Get_Package_Task_SheetColumnFormat_Delete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - PreCondition

        /// <summary>
        /// 获取任务前置条件信息
        /// </summary>
        public void Get_Package_Task_PreConditionInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // The business Hashtable is encoded directly, without a data/msg wrapper.
            Hashtable jaData = _objBizOpr.Get_Package_Task_PreConditionInfo(TaskID);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 获取任务前置条件设定列表
        /// </summary>
        public void Get_Package_Task_PreConditionList()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Precondition settings of one task, with count taken from the size of the returned
            // list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_PreConditionList(TaskID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 修改步骤的HasPreConditionFlag你
        /// </summary>
        public void Update_Package_Task_HasPreConditionFlag()
        {
            string TaskID = Request["TaskID"];
            // No reply text is written, so the client gets an empty body unless the call throws.
            _objBizOpr.Update_Package_Task_HasPreConditionFlag(TaskID);
        }

        /// <summary>
        /// 获取判断项设定列表
        /// </summary>
        public void Get_Package_Task_ConditionList()
        {
            //Select Operation
            string ConditionSetID = Request["ConditionSetID"];

            // Conditions are listed by ConditionSetID rather than by task.
            ArrayList jaData = _objBizOpr.Get_Package_Task_ConditionList(ConditionSetID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        #endregion

        #region Task - ConditionItem
        /// <summary>
        /// 获取判断项数据项
        /// </summary>
        public void Get_Package_Task_ConditionItem()
        {
            //Select Operation
            string ConditionItemID = Request["ConditionItemID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(ConditionItemID))
            {
                // The condition item for a non-empty ConditionItemID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_Task_ConditionItem(ConditionItemID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid ConditionItem ID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改判断项数据项目
        /// </summary>
        public void Set_Package_Task_ConditionItem_Update()
        {
            //Data Process
            Hashtable ConditionItem = clsJSON.Decode(Request["ConditionItem"]) as Hashtable;          

            ArrayList jaData = new ArrayList();
            if (ConditionItem != null && ConditionItem.Count > 0)
            {
                // Runs only for a non-empty condition object; the returned list is the reply.
                jaData = _objBizOpr.Set_Package_Task_ConditionItem_Update(ConditionItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除判断项数据项目
        /// </summary>
        public void Set_Package_Task_ConditionItem_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the condition IDs.
            int Count = _objBizOpr.Set_Package_Task_ConditionItem_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion

        #region Task - ConditionSwitch

        /// <summary>
        /// 获取任务前置条件的多重判断设定列表
        /// </summary>
        public void Get_Package_Task_ConditionSwitchList()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Switch settings of one task's preconditions, with count taken from the size of the
            // returned list.
            ArrayList jaData = _objBizOpr.Get_Package_Task_ConditionSwitchList(TaskID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        /// <summary>
        /// 获取多重判断数据项
        /// </summary>
        public void Get_Package_Task_ConditionSwitchItem()
        {
            //Select Operation
            string SwitchID = Request["SwitchID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(SwitchID))
            {
                // The switch item for a non-empty SwitchID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_Task_ConditionSwitchItem(SwitchID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid TaskID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除任务多重判断项项目
        /// </summary>
        public void Set_Package_Task_ConditionSwitch_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the switch IDs.
            int Count = _objBizOpr.Set_Package_Task_ConditionSwitch_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改任务前置条件的多重判断设定
        /// </summary>
        public void Set_Package_Task_ConditionSwitch_Update()
        {
            //Data Process
            Hashtable TaskSwitch = clsJSON.Decode(Request["TaskSwitch"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (TaskSwitch != null && TaskSwitch.Count > 0)
            {
                // Runs only for a non-empty TaskSwitch object; otherwise the reply is an empty
                // array.
                jaData = _objBizOpr.Set_Package_Task_ConditionSwitch_Update(TaskSwitch);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 获取任务前置条件的多重子条件设定列表
        /// </summary>
        public void Get_Package_Task_ConditionSwitch_SubConditionList()
        {
            //Select Operation
            string TaskID = Request["TaskID"];
            string SwitchID = Request["SwitchID"];

            // Needs both TaskID and SwitchID, which are passed as they come, null when absent.
            ArrayList jaData = _objBizOpr.Get_Package_Task_ConditionSwitch_SubConditionList(TaskID, SwitchID);

            Hashtable jaSource = new Hashtable();
            jaSource["code"] = 0;
            jaSource["data"] = jaData;
            jaSource["count"] = jaData.Count;       //记录总数 
            jaSource["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaSource));
        }

        #endregion

        #region Task - Approvers

        /// <summary>
        /// 修改或添加Task中的审批人
        /// </summary>
        public void Set_Package_Task_Approvers_Update()
        {
            string TaskID = Request["TaskID"];
            string ApproverID = Request["ApproverID"];
            string ApproverGroupID = Request["ApproverGroupID"];
            string FunctionalRoleID = Request["FunctionalRoleID"];
            string ApproverType = Request["ApproverType"];

            // TaskID and ApproverType must both hold non-whitespace text. ApproverID,
            // ApproverGroupID and FunctionalRoleID are passed as they come, null when absent.
            if (!string.IsNullOrWhiteSpace(TaskID) && !string.IsNullOrWhiteSpace(ApproverType))
            {
                if (_objBizOpr.Set_Package_Task_Approvers_Update(TaskID, ApproverID, ApproverGroupID, FunctionalRoleID,
                    ApproverType))
                {
                    // The reply is the plain text ok only on success. A refused request or a false
                    // result leaves the body empty.
                    Response.Write("ok");
                }
            }
        }

        /// <summary>
        /// 获取Task中的审批人列表
        /// </summary>
        public void Get_Package_Task_Approvers_List()
        {
            string TaskID = Request["TaskID"];

            // Nothing is written when TaskID is missing or empty.
            if (!string.IsNullOrEmpty(TaskID))
            {
                ArrayList jaApproverLst = _objBizOpr.Get_Package_Task_Approvers_List(TaskID);

                Hashtable jaSource = new Hashtable();
                jaSource["code"] = 0;
                jaSource["data"] = jaApproverLst;
                jaSource["count"] = jaApproverLst.Count;       //记录总数 
                jaSource["msg"] = string.Empty;  // 错误信息 

                // Encoded with Newtonsoft.Json instead of clsJSON, so value formatting follows
                // that library's defaults.
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(jaSource));
            }
        }

        /// <summary>
        /// 删除步骤审批人
        /// </summary>
        public void Set_Package_Task_ApproversItem_Delete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the approver IDs.
            int Count = _objBizOpr.Set_Package_Task_ApproversItem_Delete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改任务审批人项
        /// </summary>
        public void Set_Package_Task_ApproversItem_Update()
        {
            //Data Process
            Hashtable NodeApproverItem = clsJSON.Decode(Request["NodeApproverItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();

            if (NodeApproverItem != null && NodeApproverItem.Count > 0)
            {
                // Runs only for a non-empty NodeApproverItem; otherwise the reply is an empty
                // array.
                jaData = _objBizOpr.Set_Package_Task_ApproversItem_Update(NodeApproverItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region Task - CaseSetting

        /// <summary>
        /// 获取案例设置文件信息
        /// </summary>
        public void Get_Package_Task_CaseSettingInfo()
        {
            //Select Operation
            string TaskID = Request["TaskID"];

            // Encodes the task's case settings straight from the business call.
            Hashtable jaData = _objBizOpr.Get_Package_Task_CaseSettingInfo(TaskID);

            Response.Write(clsJSON.Encode(jaData));
        }
#endregion

        #region User List

        /// <summary>
        /// 获取包组用户列表
        /// </summary>
        public void Get_Package_UserList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);
            string PackageID = Request["PackageID"];
            string TaskGroupCategory = Request["TaskGroupCategory"];

            int RecordCount = 0;
            // Paged user list for one package and category, using the zero-based page index.
            ArrayList jar = _objBizOpr.Get_Package_UserList(PackageID, TaskGroupCategory, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion

        #region User

        /// <summary>
        /// 获取包组用户数据项
        /// </summary>
        public void Get_Package_UserItem()
        {
            //Select Operation
            string PackageUserID = Request["PackageUserID"];

            Hashtable jaData = new Hashtable();
            if (!string.IsNullOrEmpty(PackageUserID))
            {
                // The user item for a non-empty PackageUserID is returned under data.
                Hashtable htData = _objBizOpr.Get_Package_UserItem(PackageUserID);

                jaData.Add("data", htData);
                jaData.Add("msg", "");
            }
            else
            {
                jaData.Add("msg", "Invalid PackageUserID");
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 修改用户组用户数据项
        /// </summary>
        public void Set_Package_User_Update()
        {
            //Data Process
            Hashtable UserItem = clsJSON.Decode(Request["UserItem"]) as Hashtable;

            ArrayList jaData = new ArrayList();
            if (UserItem != null && UserItem.Count > 0)
            {
                // Runs only for a non-empty user object; the returned list is the reply.
                jaData = _objBizOpr.Set_Package_User_Update(UserItem);
            }
            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除用户组用户数据项目
        /// </summary>
        public void Set_Package_User_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // Reports the count and the business message for the user IDs.
            int Count = _objBizOpr.Set_Package_User_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData.Add("count", Count);
            jaData.Add("msg", TextInfo);
            Response.Write(clsJSON.Encode(jaData));
        }

        #endregion
        #region Execution

        public void Get_Activity_ExecInfo()
        {
            string ExecCaseID = Request["ExecCaseID"];
            
            // The business result is encoded directly, with no check on ExecCaseID and no
            // envelope.
            Response.Write(clsJSON.Encode(_objBizOpr.Get_Activity_ExecInfo(ExecCaseID)));
        }

        public void Get_Activity_SchedulerList()
        {

            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);

            string Keyword = Request["Keyword"];
            string CronFrequency = Request["CronFrequency"];

            int RecordCount = 0;
            // Filters by CronFrequency and Keyword; the total comes back through RecordCount and
            // is reported as count.
            ArrayList jar = _objBizOpr.Get_Activity_SchedulerList(CronFrequency,Keyword, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        public void Get_Activity_ExecCaseList()
        {

            string Keyword = Request["Keyword"];
            string TaskStatusCategory = Request["TaskStatusCategory"];

            int RecordCount = 0;
            // No paging fields are read here. The business call receives only the status category
            // and keyword and reports the total through RecordCount.
            ArrayList jar = _objBizOpr.Get_Activity_ExecCaseList(TaskStatusCategory,Keyword, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));            
        }

        public void Get_Activity_ExecTaskList()
        {
            string ExecCaseID = Request["ExecCaseID"];
            
            int RecordCount = 0;
            // The tasks of one execution case, with the total taken from the business call.
            ArrayList jar = _objBizOpr.Get_Activity_ExecTaskList(ExecCaseID, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 删除执行案例数据项目
        /// </summary>
        public void Set_ExecutionCase_LogicDelete()
        {
            //Delete Operation
            ArrayList IDs = clsJSON.Decode(Request["IDs"]) as ArrayList;

            string TextInfo;
            // The reply below always reports code 0 and count 0. Only msg carries what the
            // business layer assigned, so a client learns of trouble from msg alone.
            _objBizOpr.Set_ExecutionCase_LogicDelete(IDs, out TextInfo);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = "";
            jaData["count"] = 0;       
            jaData["msg"] = TextInfo;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        /// <summary>
        /// 任务增在生成Excel，直接下载
        /// </summary>
        public void Download_Generate_Excel()
        {
            //Select Operation
            string ExecTaskID = Request["ExecTaskID"];

            string sAttachName = string.Empty;
            string sAttachPath = string.Empty;
            string sLoginName = string.Empty;
            string sLoginPass = string.Empty;
            string sDomain = string.Empty;
            string sFolder = string.Empty;
            // Flag set by the business call: 1 selects impersonation of a local account on the
            // remote server, and any other value selects a domain account.
            int iIsSameWithServer = 0;

            // A non-blank return is an error message. The out values give the file path, the name
            // used for the download, and the account details used to reach the file.
            string ErrMsg = _objBizOpr.Download_Generate_Excel(ExecTaskID, out sAttachPath, out sAttachName,
                out sFolder, out sDomain, out sLoginName, out sLoginPass, out iIsSameWithServer);

            if (string.IsNullOrWhiteSpace(ErrMsg))
            {
                try
                {
                    // Reading the length, setting the headers and sending the file all happen
                    // inside the using block, after the impersonation call and before the manager
                    // is disposed.
                    using (clsSecurityManagerExt objSecurityManager = new clsSecurityManagerExt(sLoginName, sDomain, sLoginPass))
                    {
                        if (iIsSameWithServer == 1)
                        {
                            //Remote Server's Account
                            objSecurityManager.ImpersonateRemoteServerLocalAccount();
                        }
                        else
                        {
                            //Clinet Server ( Domain Account)
                            objSecurityManager.ImpersonateDomainAccount();
                        }
                            
                        FileInfo file = new FileInfo(sAttachPath);
                        // FileInfo.Length throws FileNotFoundException when the path does not
                        // exist. The catch below turns that into the text reply.
                        long lFileSize = file.Length;

                        // Clear drops anything already buffered, so the body holds only the file.
                        Response.Clear();
                        Response.ContentType = "application/x-zip-compressed";
                        // UrlEncode keeps the name usable in the header; for example, Report 1.zip
                        // is sent as Report+1.zip.
                        Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(sAttachName));
                        Response.AddHeader("Content-Length", lFileSize.ToString());
                        // Sends the range from offset 0 for lFileSize bytes, which is the whole
                        // file, without loading it into memory.
                        Response.TransmitFile(sAttachPath, 0, lFileSize);
                        Response.Flush();
                        Response.Close();
                    }
                }
                catch(Exception ex)
                {
                    // A failure in impersonation or file access becomes plain-text output instead
                    // of an exception reaching Page_Load.
                    ErrMsg = ex.Message;
                }
            }

            // ErrMsg is blank after a successful send, so text is written here only on failure,
            // and it is plain text rather than JSON.
            if (!string.IsNullOrWhiteSpace(ErrMsg))
            {
                Response.Write(ErrMsg);
            }        
        }

        public void ExecCase_Rerun()
        {
            // Does what svcSchedulerProvider's Activity_ExecCase_Rerun does.
            clsSchedulerProvider scheduler = new clsSchedulerProvider();
            // Uses its own scheduler object, restored from the same session value. The result of
            // ResetUserInfo is not checked here; Page_Load has already required that value to
            // restore the package business object.
            scheduler.ResetUserInfo(Session["CurrentUserInfo"]);
            string errMsg;
            // An empty body means the rerun succeeded. Otherwise the body is the scheduler's
            // message, or a fixed fallback text when that message is null or empty.
            Response.Write(scheduler.Activity_ExecCase_Rerun(Request["ExecCaseID"], out errMsg) ? string.Empty
                : (string.IsNullOrEmpty(errMsg) ? "Re-Run the ExecCase failed" : errMsg));
        }

        public void Get_Exec_ParamList()
        {
            //Select Operation

            /******************************************************************************************
                create the list
            *******************************************************************************************/
            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);

            string ExecCaseID = Request["ExecCaseID"];

            int RecordCount = 0;
            // Paged parameter values of one execution case; a page of 1 becomes index 0.
            ArrayList jar = _objBizOpr.Get_Exec_ParamList(ExecCaseID, CurrentPage-1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }

        public void Get_ExecServiceOperationLog()
        {

            int CurrentPage = Convert.ToInt32(Request["page"]);
            int PageSize = Convert.ToInt32(Request["limit"]);

            string ExecCaseID = Request["ExecCaseID"];
            string ExecTaskID = Request["ExecTaskID"];

            int RecordCount = 0;
            // Paged log rows selected by both the case ID and the task ID, using the same
            // one-based to zero-based page conversion.
            ArrayList jar = _objBizOpr.Get_ExecServiceOperationLog(ExecCaseID, ExecTaskID, CurrentPage - 1, PageSize, out RecordCount);

            Hashtable jaData = new Hashtable();
            jaData["code"] = 0;
            jaData["data"] = jar;
            jaData["count"] = RecordCount;       //记录总数 
            jaData["msg"] = string.Empty;  // 错误信息 

            Response.Write(clsJSON.Encode(jaData));
        }
        #endregion 
    }
}
