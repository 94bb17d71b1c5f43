/*
 * Application class whose start handler is empty, so startup runs no initialization.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;

namespace PrilaNor.BISuit.Portal
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
        }
    }
}
