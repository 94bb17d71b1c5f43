/*
 * Handles report catalogue requests from the portal's page scripts. Page_Load loads the session
 * user into a new clsReportProvider, then uses the method request value to pick a public handler
 * of this class by exact name and calls it without arguments. The handlers list reports page by
 * page, fetch one report, save an edited report and logically delete a set of IDs. Each handler
 * writes JSON built from the provider's results into the response.
 */
using PrilaNor.BISuit.Framework;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// Summary description for svcReportProvider
    /// </summary>    
    public class svcReportProvider : System.Web.UI.Page
    {
        private string _methodName = string.Empty;
        /// <summary>
        /// Built per request in Page_Load; the handlers assume it is already set and holds the
        /// session user.
        /// </summary>
        private clsReportProvider _objBizOpr;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                _objBizOpr = new clsReportProvider();
                // If the provider rejects the session user info, Server.Transfer ends this request
                // at the default page before any handler is looked up.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer("../default.aspx");
                }

                _methodName = Request["method"] ?? string.Empty;
                // DeclaredOnly together with Public and Instance limits callers to the handlers
                // below; names match case-sensitively, and an unknown or empty name yields null.
                System.Reflection.MethodInfo uiMethod = typeof(svcReportProvider).GetMethod(_methodName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);

                try
                {
                    if (uiMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    if (_InitateBasicInfor())
                    {
                        // Handlers take no parameters because Invoke passes none, so any new
                        // handler must follow that shape.
                        uiMethod.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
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

            return true;
        }

        public void Get_ReportList()
        {
            #region get data

            // Client page numbers start at 1 and the provider receives page minus one, so page=1
            // with limit=20 asks for index 0 with 20 rows.
            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            // A missing keyword arrives as null and is passed on unchanged.
            string keyword = Request["keyword"];
            int totalCount = 0;
            ArrayList returnList = _objBizOpr.Get_ReportList(keyword, intStart - 1, intLimit, out totalCount);

            Hashtable hashtable = new Hashtable();
            // Code 0 with an empty msg is the success shape; count is the provider's total, not
            // the page size.
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// get the report information item
        /// </summary>
        public void Get_Report_Item()
        {
            string reportID = Request["ReportID"];
            Hashtable jsonHash = new Hashtable();
            // Without a ReportID the reply carries only the error msg.
            if (!string.IsNullOrEmpty(reportID))
            {
                Hashtable reportItem = _objBizOpr.Get_Report_Item(reportID);
                jsonHash.Add("data", reportItem);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Report ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Set the report when update
        /// </summary>
        public void Set_Report_Update()
        {
            Hashtable reportItem = clsJSON.Decode(Request["ReportItem"]) as Hashtable;
            ArrayList returnList = new ArrayList();
            // Non-object or empty JSON leaves returnList empty, so the client gets [] and nothing
            // is saved.
            if ((reportItem != null) && reportItem.Count > 0)
            {
                returnList = _objBizOpr.Set_Report_Update(reportItem);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the report items to be logic delete
        /// </summary>
        public void Set_Report_LogicDelete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            // errMsg holds whatever text the provider sets and is returned even when empty, next
            // to the provider's count.
            int rtnInt = _objBizOpr.Set_Report_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }
    }
}
