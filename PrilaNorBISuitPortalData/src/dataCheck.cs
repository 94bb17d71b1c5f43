/*
 * Page that runs a public method of itself named by the "method" request value, but only on the
 * first (non-postback) load. Its single handler writes "Done" to the response, so it serves as a
 * reachability check.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Reflection;
using Newtonsoft.Json;
using PrilaNor.BISuit.Framework;


namespace PrilaNor.BISuit.Portal.Data
{
    public partial class dataCheck : System.Web.UI.Page
    {
        private string _methodName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
             
                // If no method value is sent this is null, and GetMethod then throws
                // ArgumentNullException outside the try.
                _methodName = Request["method"];
                MethodInfo selectedMethod = GetType().GetMethod(_methodName);
                try
                {
                    if (selectedMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    // The method is invoked with no arguments, so only parameterless public
                    // methods can be targets.
                    selectedMethod.Invoke(this, null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public void CheckUserLoginInfo()
        {
            Response.Write(@"Done");
        }
    }
}
