/*
 * Serves login requests from client script. On a first load it primes the login helper from the
 * session user, then runs the public parameterless method of this page named by the "method"
 * request value. That method writes its reply to the response, and every such method reads or
 * writes the "CurrentUserInfo" session entry.
 */
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Security;
using System.Web.UI;

namespace PrilaNor.BISuit.Portal.Data
{
    public class svcLoginProvider : Page
    {
        /// <summary>
        /// Created on each first load and primed from the session before any handler runs, which
        /// ValidateUserLoginInfo relies on.
        /// </summary>
        private clsLoginProvider _objBizOpr;
        private string _methodName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.Page.IsPostBack == false)
            {
                _objBizOpr = new clsLoginProvider();
                this._objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]);
                #region Call the method with name of "method" passed to here from client-script
                _methodName = Request["method"] ?? string.Empty;
                // DeclaredOnly with Public and Instance limits lookup to this class's own public
                // methods, so inherited Page members and the protected Page_Load cannot be
                // reached.
                MethodInfo theMethod = typeof(svcLoginProvider).GetMethod(_methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // Handlers are invoked with no arguments, so a match that takes parameters is
                // treated as not found.
                if (theMethod != null && theMethod.GetParameters().Length != 0)
                {
                    theMethod = null;
                }
                try
                {
                    if (theMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    if (this._InitateBasicInfor())
                    {
                        theMethod.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                #endregion
            }
        }

        private bool _InitateBasicInfor()
        {
            return true;
        }

        public void CheckCurUserIsLogin()
        {
            bool isLogin = false;
            typLoginUserInfo userInfo = Session["CurrentUserInfo"] as typLoginUserInfo;

            // A missing session entry and an empty user both count as logged out; the bool is
            // written as text, for example "True".
            isLogin = userInfo != null && !userInfo.IsEmpty;

            Response.Write(isLogin);
        }

        public void Get_CurrentUserInfo()
        {
            Response.Write(clsJSON.Encode(Session["CurrentUserInfo"]));
        }

        /// <summary>
        /// 验证登录用户名和密码
        /// </summary>
        public void ValidateUserLoginInfo()
        {
            string userName = Request["UserName"];
            string password = Request["Password"];
            string loginMode = Request["LoginMode"];

            string msg = string.Empty;
            typLoginUserInfo theLoginUserInfo = _objBizOpr.ValidateUserLoginInfo(userName, password, loginMode, out msg);
            // The session entry is replaced with the validation result, so later
            // CheckCurUserIsLogin calls reflect this attempt.
            Session["CurrentUserInfo"] = theLoginUserInfo;
            Hashtable data = new Hashtable();
            data.Add("AccountID", theLoginUserInfo.mAccountID);
            data.Add("ErrMsg", msg);
            Response.Write(clsJSON.Encode(data));
        }
    }
}
