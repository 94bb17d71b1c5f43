/*
 * Page endpoint for approval forms. On first load it binds a clsApproveDataProvider to the
 * session's CurrentUserInfo and transfers to default.aspx if that fails. It then calls the public
 * method named by the "method" request value through reflection. Set_ApproveFormData deserializes
 * a JSON form from the request, saves it through the business object, and writes a JSON result.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Reflection;
using Newtonsoft.Json;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.Framework;


namespace PrilaNor.BISuit.Portal.Data
{
    public partial class svcApproveDataProvider : System.Web.UI.Page
    {
        private string _methodName = string.Empty;
        private clsApproveDataProvider _objBizOpr;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                _objBizOpr = new clsApproveDataProvider();
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer(@"../default.aspx");
                }

                // Using an empty string instead of null makes GetMethod return null, so a missing
                // name ends in the "Invoid method call" exception inside the try.
                _methodName = Request["method"] ?? string.Empty;
                System.Reflection.MethodInfo selectedMethod = GetType().GetMethod(_methodName);

                try
                {
                    if (selectedMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }
                    else if (_InitateBasicInfor())
                    {
                        selectedMethod.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Currently always returns true, so the check before invoking never blocks the call.
        /// </summary>
        private bool _InitateBasicInfor()
        {
      
            return true;
        }

        public void Set_ApproveFormData()
        {
            // The form arrives as JSON in the ApproveFormData request value and is mapped onto
            // clsApproveForm.
            clsApproveForm formData = JsonConvert.DeserializeObject<clsApproveForm>(Request["ApproveFormData"]);
            string errMsg = string.Empty;
            
            string newApplicationFormID = _objBizOpr.Set_ApproveFormData(formData, out errMsg);
       
            
        
            Hashtable newHashTable = new Hashtable();
            newHashTable.Add("ApplicationFormID", newApplicationFormID);
            // Code is "0" when a form ID came back and "1" when it is null or empty; for example,
            // an empty ID gives Code "1", with errMsg explaining why.
            newHashTable.Add("Code", string.IsNullOrEmpty(newApplicationFormID) ? "1" : "0");
            newHashTable.Add("ErrMsg", errMsg);
            // The client receives one JSON object with the keys ApplicationFormID, Code and
            // ErrMsg.
            Response.Write(JsonConvert.SerializeObject(newHashTable));
        }


        
    }
}
