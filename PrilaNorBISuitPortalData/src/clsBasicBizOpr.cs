/*
 * Base class for portal business operations. Its constructors read connection strings and app
 * settings from configuration into static fields shared by every instance, then build per-instance
 * SQL data and log providers and a resource dispatcher. The user-taking constructor also attaches
 * the login user. Helper methods use the data provider to fetch new record numbers and the single
 * platform configuration row.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Configuration;
using System.Web;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Comm;
using PrilaNor.BISuit.BizLogic.DBHelper;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// IRequiresSessionState is an ASP.NET marker interface with no members to implement.
    /// </summary>
    public class clsBasicBizOpr : System.Web.SessionState.IRequiresSessionState
    {
        public const string CON_SESSION_CURRENT_USER_INFO = "CurrentUserInfo";
        public const string CON_LOGIN_URL = "../default.aspx";
        public const string CON_PLATFORM = "PrilaNor BIExpress Application";

        public clsBasicBizOpr() : this(string.Empty)
        {
        }

        public clsBasicBizOpr(string connStr)
        {
            // _CurDataProvider is an instance field and is null on any new object, so this block
            // runs on every construction and rewrites the shared static settings each time.
            if (_CurDataProvider == null)
            {
                //Initialize DataProvider
                if (!string.IsNullOrEmpty(connStr))
                {
                    _CurDataConnectionString = connStr;
                }
                else
                {
                    // Without an explicit string, this named connection string must exist in
                    // configuration, or ToString on the null entry throws.
                    _CurDataConnectionString = ConfigurationManager.ConnectionStrings["FE_BISuit_SupportDBConnectionSet"].ToString();
                }
                _CurServiceMark = ConfigurationManager.AppSettings["FE_BISuit_LocalServiceProviderMark"];
                _CurDefaultLang = ConfigurationManager.AppSettings["FE_BISuit_DefaultLanguage"];
                _CurDataProvider = new clsMSSqlAccessOpr(_CurDataConnectionString);

                //Initialize ResourceManager
                _objResMgr = new BizLogic.ResDispatcher.clsResDispatcher(_CurDataConnectionString, _CurServiceMark);
            }
            // The log string is static, so configuration is read only while it is still empty. A
            // missing log setting falls back to the data connection string.
            if (_CurLogProvider == null)
            {
                //Initialize LogProider
                if (string.IsNullOrEmpty(_CurLogConnectionString))
                {
                    var logConnSetting = ConfigurationManager.ConnectionStrings["FE_BISuit_LogDBConnectionSet"];
                    _CurLogConnectionString = logConnSetting != null ? logConnSetting.ToString() : string.Empty;
                }
                if (string.IsNullOrEmpty(_CurLogConnectionString))
                {
                    _CurLogConnectionString = _CurDataConnectionString;
                }
                _CurLogProvider = new clsMSSqlAccessOpr(_CurLogConnectionString);
            }
            //init debug mode
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["FE_BISuit_SysDebugMode"])
                && string.Equals(ConfigurationManager.AppSettings["FE_BISuit_SysDebugMode"], "true"))
            {
                _isDebug = true;
            }
            else
            {
                _isDebug = false;
            }
        }

        // Custom constructor: the providers are set up as for the page's own construction.
        public clsBasicBizOpr(typLoginUserInfo user) : this(string.Empty)
        {
            this._CurUserInfo = user;
        }

        /// <summary>
        /// Returns false only for null input. A non-null object of another type still returns true,
        /// but the as cast leaves _CurUserInfo null.
        /// </summary>
        public bool ResetUserInfo(object curInfo)
        {
            bool retVal = true;
            if (curInfo != null)
            {
                this._CurUserInfo = curInfo as typLoginUserInfo;
            }
            else
            {
                this._CurUserInfo = null;
                retVal = false;
            }
            return retVal;
        }

        public string Sys_GetNewRecordNo(string category, string subCategory)
        {
            var proc = new BizLogic.BizData.procPLTGetNewRecordNo(this._CurDataProvider);
            proc.mCategory = category;
            // An empty subCategory is passed to the procedure as null.
            proc.mSubCategory = string.IsNullOrEmpty(subCategory) ? null : subCategory;
            proc.ProcExecute();
            return proc.mNO;
        }

        public int GetAuthenticatedLimitation()
        {
            // The default is one character of CON_PLATFORM parsed as a hex digit. A validated
            // registration resets the result to zero.
            int surplusHours = Int32.Parse(CON_PLATFORM.Substring(19, 1), System.Globalization.NumberStyles.HexNumber);
            BizLogic.BizData.dtPLTPlatformConfigure config = GetPlatformConfigure();
            var authentication = new clsAuthenticationOps();
            if (authentication.ValidateRegistration(config.mAuthenticatedCompanyName, config.mAuthenticatedExpiredDate, config.mAuthenticatedCode))
            {
                surplusHours = 0;
            }
            return surplusHours;
        }

        public BizLogic.BizData.dtPLTPlatformConfigure GetPlatformConfigure()
        {
            // Queries with a blank typLoginUserInfo rather than the current user, and takes only
            // the first row.
            var opr = new dtBaseOpr(new BizLogic.BizData.dtPLTPlatformConfigure(new typLoginUserInfo()), this._CurDataProvider);
            var querySet = opr.mCurDataInfo.GetQuerySet();
            querySet.mSelectSet.mTopNum = 1;
            var list = opr.SearchIntoList(querySet);
            if (list != null && list.Count > 0)
            {
                return list[0] as BizLogic.BizData.dtPLTPlatformConfigure;
            }
            else
            {
                // Throws when the configuration table has no rows, so GetAuthenticatedLimitation
                // fails too.
                throw new clsException("GetPlatformInfo", string.Empty, "No platform configuration inforamtion was initialized");
            }
        }

        #region Members

        //ConnectionStrings
        public static string _CurDataConnectionString = string.Empty;
        /// <summary>
        /// These statics are shared across all instances and requests, and the last construction's
        /// values win.
        /// </summary>
        public static string _CurLogConnectionString = string.Empty;
        public static bool _isDebug = false;

        //Service PlatformMark
        public static string _CurServiceMark = string.Empty;

        //Language
        public static string _CurDefaultLang = string.Empty;

        //UserInfo
        public typLoginUserInfo _CurUserInfo;

        //User Object
        public clsUserOpr _objUser;

        /// <summary>
        /// Per-instance providers are created by the constructor, using the static connection
        /// strings.
        /// </summary>
        public clsMSSqlAccessOpr _CurDataProvider;
        public clsMSSqlAccessOpr _CurLogProvider;

        public BizLogic.ResDispatcher.clsResDispatcher _objResMgr;

        #endregion
    }
}
