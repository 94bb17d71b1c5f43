/*
 * On each page load that is not a callback, logs out any existing login and clears the stored user
 * info from the session. It then fills the user name fields and the displayed domain name from the
 * request's authenticated identity.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PrilaNor.BISuit.Portal.Data;

namespace PrilaNor.BISuit.Portal
{
    public class Default : System.Web.UI.Page
    {
        private clsLoginProvider _objLogin;

        protected HtmlMeta i18n_pagename;
        protected HtmlInputText UserName;
        protected HtmlInputHidden CurrDomainUserName;
        protected HtmlButton btnDomainUser;
        protected HtmlGenericControl currentDomainName;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsCallback)
            {
                _objLogin = new clsLoginProvider();
                _objLogin.Logoff();
                // This is the same key as clsBasicBizOpr.CON_SESSION_CURRENT_USER_INFO, so
                // clearing it drops the stored login user.
                Session["CurrentUserInfo"] = null;
                var userName = Page.User.Identity.Name;
                UserName.Value = userName;
                CurrDomainUserName.Value = userName;
                currentDomainName.InnerHtml = userName;
            }
        }
    }
}
