/*
 * Lets portal scripts switch schedules on or off and rerun or cancel single execution cases.
 * Page_Load puts the session user into a new clsSchedulerProvider, resolves the method request
 * value to a public parameterless handler declared on this class, and invokes it. Each handler
 * turns request text into typed values, calls the provider, and writes back either a JSON object
 * or a plain error string.
 */
using PrilaNor.BISuit.Framework;
using System;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// Summary description for svcSchedulerProvider
    /// </summary>    
    public class svcSchedulerProvider : System.Web.UI.Page
    {
        private string _methodName = string.Empty;
        /// <summary>
        /// Per-request provider, set in Page_Load before any handler runs.
        /// </summary>
        private clsSchedulerProvider _objBizOpr;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                _objBizOpr = new clsSchedulerProvider();
                // When user restoration fails, the request is transferred to the default page and
                // ended, so no scheduler action runs for it.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer("../default.aspx");
                }

                _methodName = Request["method"] ?? string.Empty;
                // The lookup is exact-name and case-sensitive and is limited to public instance
                // methods of this class; a miss is reported by the null check below.
                System.Reflection.MethodInfo uiMethod = typeof(svcSchedulerProvider).GetMethod(_methodName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);

                try
                {
                    if (uiMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    if (_InitateBasicInfor())
                    {
                        // No arguments are passed, so handlers read everything from Request.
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

        /// <summary>
        /// Let the scheduler become active or not
        /// </summary>
        public void Activity_Activate_Scheduler()
        {
            string scheduleIDsJson = Request["ScheduleIDs"];
            string activeInstruction = Request["IsActivate"];
            string runItNow = Request["RunIt"];
            // RunIt counts as true for any value except empty or false in any casing, so
            // RunIt=FALSE gives false, but RunIt=0 or RunIt=no gives true.
            bool boolRunItNow = ((string.IsNullOrEmpty(runItNow) || string.Equals(runItNow, "false", StringComparison.OrdinalIgnoreCase)) ? false : true);
            // ScheduleIDs must be a JSON array; otherwise null is passed to the provider.
            ArrayList scheduleIDList = clsJSON.Decode(scheduleIDsJson) as ArrayList;
            // IsActivate works the other way round: only true in any casing turns it on, so
            // IsActivate=1 or yes leaves the flag false.
            bool boolIsActivate = ((string.IsNullOrEmpty(activeInstruction) || !string.Equals(activeInstruction.ToLower(), "true")) ? false : true);            
            string errMsg = string.Empty;
            ArrayList returnList = _objBizOpr.Activity_Activate_Scheduler(scheduleIDList, boolIsActivate, boolRunItNow, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("data", returnList);
            jsonHash.Add("errMsg", errMsg);
            // The provider's message goes under the key errMsg, next to its returned list as data.
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Re-run one exec case 
        /// </summary>
        public void Activity_ExecCase_Rerun()
        {
            string execCaseID = Request["ExecCaseID"];
            string errMsg = string.Empty;

            if (!_objBizOpr.Activity_ExecCase_Rerun(execCaseID, out errMsg))
            {
                // A failed rerun always yields non-empty text: the provider's message, or a
                // default when it gave none.
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = "Re-Run the ExecCase failed";
                }
            }
            else
            {
                // Success clears any text the provider set, so an empty response body is the
                // success signal.
                errMsg = string.Empty;
            }
            
            Response.Write(errMsg);
        }

        /// <summary>
        /// Cancel one exec case 
        /// </summary>
        public void Activity_ExecCase_Cancel()
        {
            string execCaseID = Request["ExecCaseID"];
            string errMsg = string.Empty;                    

            // Cancel follows the same contract as rerun: an empty body on success and a message on
            // failure.
            if (!_objBizOpr.Activity_ExecCase_Cancel(execCaseID, out errMsg))
            {
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = "Cancel the ExecCase failed";
                }
            }
            else
            {
                errMsg = string.Empty;
            }
            
            Response.Write(errMsg);
        }
    }
}
