/*
 * Serves platform administration requests from the portal's page scripts and writes plain text or
 * JSON back. Page_Load loads the session user into a new clsPlatformProvider for each request. It
 * then reads the method request value, finds a public parameterless method of this class with that
 * exact name by reflection, and invokes it. Each handler reads its own request values, calls the
 * provider member of the same purpose, and writes the result straight into the response. Paged
 * lists answer with code, data, count and msg keys, item lookups with data and msg, logical
 * deletes with count and msg, and updates with the provider's returned list.
 */
using PrilaNor.BISuit.Framework;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// Summary description for svcPlatformProvider
    /// </summary>    
    public class svcPlatformProvider : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the requested handler name for this request; it is set once in Page_Load before
        /// dispatch.
        /// </summary>
        private string _methodName = string.Empty;
        /// <summary>
        /// Created fresh in Page_Load on each non-postback request, and every handler below relies
        /// on it already holding the session user, so handlers must only run through the dispatch
        /// in Page_Load.
        /// </summary>
        private clsPlatformProvider _objBizOpr;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Dispatch happens only when ASP.NET does not treat the request as a postback; a
            // postback gets no handler output.
            if (!this.Page.IsPostBack)
            {
                _objBizOpr = new clsPlatformProvider();
                // The session user info is handed to the provider, and if it reports failure,
                // Server.Transfer passes the request to the default page and ends processing here,
                // so no handler runs for it.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer("../default.aspx");
                }

                // A missing method value becomes an empty string, which GetMethod accepts and
                // simply fails to match, so the null check below reports it instead of GetMethod
                // throwing on null.
                _methodName = Request["method"] ?? string.Empty;
                // Only public instance methods declared on this class are matched, so inherited
                // Page members and the protected Page_Load cannot be reached; matching is
                // case-sensitive, for example method=get_UserRoleAccess finds nothing.
                System.Reflection.MethodInfo uiMethod = typeof(svcPlatformProvider).GetMethod(_methodName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);

                try
                {
                    if (uiMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    if (_InitateBasicInfor())
                    {
                        // Invoke passes no arguments, so every public method here must stay
                        // parameterless and take its input from Request.
                        uiMethod.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised inside a handler arrive here wrapped in
                    // TargetInvocationException by MethodInfo.Invoke.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// generate basic lookup information
        /// </summary>
        /// <returns></returns>
        private bool _InitateBasicInfor()
        {
            #region no need to get base information

            #endregion

            // These handlers need no lookup data, so this gate always lets dispatch proceed.
            return true;
        }

        /// <summary>
        /// Retrieved current user menu list
        /// </summary>
        public void Get_CurrentUserMenuList()
        {
            // The provider already returns JSON text, so it is written without another encoding
            // pass, unlike the ArrayList results elsewhere.
            string menuJson = _objBizOpr.Get_CurrentUserMenuList();
            Response.Write(menuJson);
        }

        /// <summary>
        /// Get current user function list
        /// </summary>
        public void Get_UserRoleAccess()
        {
            ArrayList userTasks = _objBizOpr.Get_CurrentUserRoleAccess();
            Response.Write(clsJSON.Encode(userTasks));
        }

        /// <summary>
        /// get platform service slave list
        /// </summary>
        public void Get_Platform_ServiceSlaveList()
        {
            #region get data

            // The client's page is 1-based and is passed on as a 0-based index, so page=3 becomes
            // 2; Convert.ToInt32 turns a missing value into 0, giving -1, and throws
            // FormatException on non-numeric text.
            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string keyword = Request["Keyword"];
            string serviceCategory = Request["ServiceCategory"];
            string taskCategory = Request["TaskCategory"];
            int totalCount = 0;
            // The provider fills totalCount with the full match count, not the size of this page,
            // so the client can size its pager.
            ArrayList returnList = _objBizOpr.Get_Platform_ServiceSlaveList(serviceCategory, taskCategory, keyword, intStart-1, intLimit, out totalCount);

            Hashtable jsonHash = new Hashtable();
            // Code 0 and an empty msg mark success; this handler produces no failure code itself.
            jsonHash["code"] = 0;
            jsonHash["data"] = returnList;
            jsonHash["count"] = totalCount;
            jsonHash["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// get the platform service slave information item
        /// </summary>
        public void Get_Platform_ServiceSlaveItem()
        {
            string serviceSlaveID = Request["ServiceID"];
            Hashtable jsonHash = new Hashtable();
            // A missing or empty ServiceID skips the lookup and returns only msg, with no data
            // key.
            if (!string.IsNullOrEmpty(serviceSlaveID))
            {
                Hashtable serviceItem = _objBizOpr.Get_Platform_ServiceSlaveItem(serviceSlaveID);
                jsonHash.Add("data", serviceItem);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Service ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Set the service slave when update
        /// </summary>
        public void Set_Platform_ServiceSlave_Update()
        {
            Hashtable serviceSlaveItems = clsJSON.Decode(Request["ServiceSlaveItem"]) as Hashtable;
            ArrayList returnList = new ArrayList();
            // A body that is not a JSON object becomes null through the as cast, and an empty
            // object is skipped too; both cases reply with an empty JSON array and save nothing.
            if ((serviceSlaveItems != null) && serviceSlaveItems.Count > 0)
            {
                returnList = _objBizOpr.Set_Platform_ServiceSlave_Update(serviceSlaveItems);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the service items to be logic delete
        /// </summary>
        public void Set_Platform_ServiceSlave_LogicDelete()
        {
            // IDs must decode to a JSON array; anything else reaches the provider as null.
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            // The provider's returned count is echoed as count, alongside any error text it set.
            int rtnInt = _objBizOpr.Set_Platform_ServiceSlave_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Retrieved the platform configuration information
        /// </summary>
        public void Get_PlatformConfigure_Item()
        {
            Hashtable jsonHash = new Hashtable();
            Hashtable platformItem = _objBizOpr.Get_PlatformConfigure_Item();
            jsonHash.Add("data", platformItem);
            jsonHash.Add("msg", "");
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Update configure information of the platform
        /// </summary>
        public void Set_PlatformConfigure_Update()
        {
            Hashtable platformItem = clsJSON.Decode(Request["platformItem"]) as Hashtable;
            ArrayList returnList = new ArrayList();
            // Only a non-empty decoded configuration object is saved; otherwise the reply is an
            // empty array.
            if ((platformItem != null) && platformItem.Count > 0)
            {
                returnList = _objBizOpr.Set_PlatformConfigure_Update(platformItem);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Validate the authentication information
        /// </summary>
        public void Authentication_Validation()
        {
            string authenticatedCompanyName = Request["AuthenticatedCompanyName"];
            string authenticatedExpiredDate = Request["AuthenticatedExpiredDate"];
            string authenticatedCode = Request["AuthenticatedCode"];
            // The reply is the bare text true or false, not a JSON object.
            if (_objBizOpr.Authentication_Validation(authenticatedCompanyName, authenticatedExpiredDate, authenticatedCode))
            {
                Response.Write("true");
            }
            else
            {
                Response.Write("false");
            }
        }

        /// <summary>
        /// Retrieved reporting for execution summary
        /// </summary>
        public void Get_Reporting_ExecutionSummary()
        {
            // StartDay and EndDay are passed on as raw strings, with no parsing or range check
            // here.
            string startDay = Request["StartDay"];
            string endDay = Request["EndDay"];


            ArrayList returnList = _objBizOpr.Get_Reporting_ExecutionSummary(startDay, endDay);
            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Retrieved reporting for task summary
        /// </summary>
        public void Get_Reporting_TaskSummary()
        {
            string startDay = Request["StartDay"];
            string endDay = Request["EndDay"];


            ArrayList returnList = _objBizOpr.Get_Reporting_TaskSummary(startDay, endDay);
            Response.Write(clsJSON.Encode(returnList));
        }
    }
}
