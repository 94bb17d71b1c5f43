/*
 * Serves account, role, data role, function and operation administration for the portal's security
 * pages. Page_Load restores the session user into a fresh clsSecurityProvider. It then looks up
 * the handler named by the method request value among the public parameterless methods declared on
 * this class, and invokes it. Handlers read request values, decode JSON into Hashtable or
 * ArrayList, call the matching provider members and write JSON back: paged lists as code, data,
 * count and msg; single items as data and msg, sometimes with a subList; logical deletes as count
 * and msg; updates as the provider's returned list. Some handlers merge two provider calls into
 * one reply.
 */
using PrilaNor.BISuit.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace PrilaNor.BISuit.Portal.Data
{
    /// <summary>
    /// Summary description for svcSecurityProvider
    /// </summary>    
    public class svcSecurityProvider : System.Web.UI.Page
    {
        /// <summary>
        /// Name of the requested handler; it is only read during dispatch.
        /// </summary>
        private string _methodName = string.Empty;
        /// <summary>
        /// Created in Page_Load for each non-postback request and shared by every handler for that
        /// request; a handler called any other way would find it null.
        /// </summary>
        private clsSecurityProvider _objBizOpr;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip dispatch entirely and return no handler output.
            if (!this.Page.IsPostBack)
            {
                _objBizOpr = new clsSecurityProvider();
                // The session user is checked before dispatch; on failure Server.Transfer moves
                // the request to the default page and ends it, so none of the security handlers
                // run.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer("../default.aspx");
                }

                // The ?? keeps GetMethod from receiving null; an empty name just fails to match
                // and is reported below.
                _methodName = Request["method"] ?? string.Empty;
                // The binding flags confine dispatch to public instance methods declared here, so
                // Page members and Page_Load are excluded; matching is case-sensitive, so
                // method=get_rolelist finds nothing.
                System.Reflection.MethodInfo uiMethod = typeof(svcSecurityProvider).GetMethod(_methodName,
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);

                try
                {
                    if (uiMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }

                    // Dispatch proceeds only while _InitateBasicInfor returns true, which it
                    // always does as written.
                    if (_InitateBasicInfor())
                    {
                        // No arguments are passed, so every handler below must be parameterless.
                        uiMethod.Invoke(this, null);
                    }
                }
                catch (Exception ex)
                {
                    // Handler exceptions come through Invoke wrapped in TargetInvocationException
                    // and leave Page_Load from here.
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
        /// Retrieved account list
        /// </summary>
        public void Get_AccountList()
        {
            #region get data

            // The client numbers pages from 1 and the provider from 0, so page=2 becomes index 1;
            // a missing page converts to 0 and becomes -1.
            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string keyword = Request["keyword"];
            int totalCount = 0;
            // The provider sets totalCount to the full match count, independent of limit.
            ArrayList returnList = _objBizOpr.Get_AccountList(keyword, intStart - 1, intLimit, out totalCount);

            Hashtable hashtable = new Hashtable();
            // Code 0 with an empty msg is the success shape of every paged list in this class.
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// get the account information item
        /// </summary>
        public void Get_Account_Item()
        {
            string accountID = Request["AccountID"];
            Hashtable jsonHash = new Hashtable();
            // Without an AccountID only msg is returned; otherwise the account row and its role
            // list come from two provider calls and go out as data and subList.
            if (!string.IsNullOrEmpty(accountID))
            {
                Hashtable accountItem = _objBizOpr.Get_Account_Item(accountID);
                ArrayList accountRoleList = _objBizOpr.Get_Account_Role_List(accountID);
                jsonHash.Add("data", accountItem);
                jsonHash.Add("subList", accountRoleList);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Account ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Set the account when update
        /// </summary>
        public void Set_Account_Update()
        {
            string accountItemJson = Request["AccountItem"];
            string roleIDsJson = Request["RoleIDs"];
            string dataRoleIDsJson = Request["DataRoleIDs"];

            // Each of the three values is decoded separately, and one that is not the expected
            // JSON shape becomes null; null role lists still reach the provider when the account
            // item is present.
            Hashtable accountItem = clsJSON.Decode(accountItemJson) as Hashtable;
            ArrayList roleIDList = clsJSON.Decode(roleIDsJson) as ArrayList;
            ArrayList dataRoleIDList = clsJSON.Decode(dataRoleIDsJson) as ArrayList;

            ArrayList returnList = new ArrayList();
            // The save happens only for a non-empty account object; otherwise the reply is an
            // empty array.
            if ((accountItem != null) && accountItem.Count > 0)
            {
                returnList = _objBizOpr.Set_Account_Update(accountItem, roleIDList,  dataRoleIDList);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the account items to be logic delete
        /// </summary>
        public void Set_Account_LogicDelete()
        {
            // IDs must decode to a JSON array, or the provider receives null; the reply carries
            // the provider's count and message.
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            int rtnInt = _objBizOpr.Set_Account_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Retrieved role list
        /// </summary>
        public void Get_RoleList()
        {
            #region get data

            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string isOnlyEnabled = Request["OnlyEnabled"];
            string keyword = Request["keyword"];
            int totalCount = 0;
            // OnlyEnabled is true only for YES in any casing, so yes gives true, while Y, true or
            // a missing value give false.
            ArrayList returnList = _objBizOpr.Get_RoleList(keyword,
                                                            ((!string.IsNullOrEmpty(isOnlyEnabled) && isOnlyEnabled.ToUpper().Equals("YES")) ? true : false),
                                                            intStart - 1, 
                                                            intLimit, 
                                                            out totalCount);

            Hashtable hashtable = new Hashtable();
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// get the role information item
        /// </summary>
        public void Get_Role_Item()
        {
            string roleID = Request["RoleID"];
            Hashtable jsonHash = new Hashtable();
            // Without a RoleID the reply holds msg only.
            if (!string.IsNullOrEmpty(roleID))
            {
                Hashtable roleItem = _objBizOpr.Get_Role_Item(roleID);
                jsonHash.Add("data", roleItem);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Role ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Get the role access function id list
        /// </summary>
        public void Get_Role_FunIDs()
        {
            string refRoleID = Request["RoleID"];
            // An empty RoleID writes nothing at all, leaving an empty response body instead of
            // JSON.
            if (!string.IsNullOrEmpty(refRoleID))
            {
                ArrayList returnList = _objBizOpr.Get_Role_FunIDs(refRoleID);
                Response.Write(clsJSON.Encode(returnList));
            }
        }

        /// <summary>
        /// Retrieved the role function operation access list
        /// </summary>
        public void Get_Role_FunctionOprList()
        {
            string refRoleID = Request["RoleID"];
            // A missing RoleID gives the same empty body as Get_Role_FunIDs.
            if (!string.IsNullOrEmpty(refRoleID))
            {
                ArrayList returnList = _objBizOpr.Get_Role_FunctionOprList(refRoleID);
                Response.Write(clsJSON.Encode(returnList));
            }
        }

        /// <summary>
        /// Set the role when update
        /// </summary>
        public void Set_Role_Update()
        {
            string roleItemJson = Request["RoleItem"];
            string funListJson = Request["FunList"];

            // FunList is decoded regardless of the role check and passed as given, so a null list
            // can reach the provider with a valid role item.
            ArrayList funList = clsJSON.Decode(funListJson) as ArrayList;
            Hashtable roleItem = clsJSON.Decode(roleItemJson) as Hashtable;
            ArrayList returnList = new ArrayList();
            // An empty or non-object RoleItem skips the save and replies with [].
            if ((roleItem != null) && roleItem.Count > 0)
            {
                returnList = _objBizOpr.Set_Role_Update(roleItem, funList);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the role items to be logic delete
        /// </summary>
        public void Set_Role_LogicDelete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            // Reply shape is the provider's count plus its message, even when the message is
            // empty.
            int rtnInt = _objBizOpr.Set_Role_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Retrieved data role list
        /// </summary>
        public void Get_DataRoleList()
        {
            #region get data

            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string isOnlyEnabled = Request["OnlyEnabled"];
            string keyword = Request["keyword"];
            int totalCount = 0;
            // Data roles use the same OnlyEnabled rule: only YES in any casing sets the flag.
            ArrayList returnList = _objBizOpr.Get_DataRoleList(keyword,
                                                            ((!string.IsNullOrEmpty(isOnlyEnabled) && isOnlyEnabled.ToUpper().Equals("YES")) ? true : false),
                                                            intStart - 1,
                                                            intLimit,
                                                            out totalCount);

            Hashtable hashtable = new Hashtable();
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// Retrieved data role information item
        /// </summary>
        public void Get_DataRole_Item()
        {
            string roleID = Request["DataRoleID"];
            Hashtable jsonHash = new Hashtable();
            // No DataRoleID means a reply with msg only.
            if (!string.IsNullOrEmpty(roleID))
            {
                Hashtable roleItem = _objBizOpr.Get_DataRole_Item(roleID);
                jsonHash.Add("data", roleItem);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Data Role ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }
        
        /// <summary>
        /// Set data role when update
        /// </summary>
        public void Set_DataRole_Update()
        {
            string dataRoleItemJson = Request["DataRoleItem"];
            Hashtable dataRoleItem = clsJSON.Decode(dataRoleItemJson) as Hashtable;
            ArrayList returnList = new ArrayList();
            // Only a non-empty data role object is saved; otherwise [] is written.
            if ((dataRoleItem != null) && dataRoleItem.Count > 0)
            {
                returnList = _objBizOpr.Set_DataRole_Update(dataRoleItem);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the data role items to be logic delete
        /// </summary>
        public void Set_DataRole_LogicDelete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            int rtnInt = _objBizOpr.Set_DataRole_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Delete the data role items
        /// </summary>
        public void Set_DataRoleItems_Delete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            // Same count and msg reply as the logical deletes, but routed to
            // Set_DataRoleItems_Delete.
            int rtnInt = _objBizOpr.Set_DataRoleItems_Delete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Get the data role items list
        /// </summary>
        public void Get_DataRowItems_List()
        {
            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string dataRoleID= Request["DataRoleID"];
            int totalCount = 0;
            // DataRoleID is passed on unchecked, so a missing value reaches the provider as null;
            // paging follows the usual page minus one rule.
            ArrayList returnList = _objBizOpr.Get_DataRowItems_List(dataRoleID, intStart - 1, intLimit, out totalCount);

            Hashtable hashtable = new Hashtable();
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// Set the database items
        /// </summary>
        public void Set_DataRoleItem_Update()
        {
            // The request key is DataRoleDatabaseItem; a non-object or empty value writes []
            // without calling the provider.
            Hashtable dataRoleDatabaseItem = clsJSON.Decode(Request["DataRoleDatabaseItem"]) as Hashtable;
            ArrayList returnList = new ArrayList();
            if ((dataRoleDatabaseItem != null) && dataRoleDatabaseItem.Count > 0)
            {
                returnList = _objBizOpr.Set_DataRoleItem_Update(dataRoleDatabaseItem);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Retrieved the function operation list
        /// </summary>
        public void Get_SysOperation()
        {
            #region get data
            int intStart = Convert.ToInt32(Request["page"]);
            int intLimit = Convert.ToInt32(Request["limit"]);
            string isOnlyEnabled = Request["IsOnlyEnabled"];
            string keyword = Request["keyword"];
            int totalCount = 0;
            // This filter defaults the other way: it is false only when IsOnlyEnabled is exactly
            // NO, case-sensitive, so a missing value, no, or any other text passes true, unlike
            // the YES rule in the role lists.
            ArrayList returnList = _objBizOpr.Get_SysOperation(keyword
                                                                , ((!string.IsNullOrEmpty(isOnlyEnabled) && string.Equals(isOnlyEnabled, "NO")) ? false : true)
                                                                , intStart - 1
                                                                , intLimit
                                                                , out totalCount); 
                                                                

            Hashtable hashtable = new Hashtable();
            hashtable["code"] = 0;
            hashtable["data"] = returnList;
            hashtable["count"] = totalCount;
            hashtable["msg"] = string.Empty;
            #endregion

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// Retrieved the function operation information item
        /// </summary>
        public void Get_SysOperation_Item()
        {
            string operationID = Request["OprID"];
            Hashtable jsonHash = new Hashtable();
            // No OprID gives a reply with msg only.
            if (!string.IsNullOrEmpty(operationID))
            {
                Hashtable operationItem = _objBizOpr.Get_SysOperation_Item(operationID);
                jsonHash.Add("data", operationItem);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid Operation ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Set the function operation
        /// </summary>
        public void Set_SysOperation_Update()
        {
            Hashtable oprItem = clsJSON.Decode(Request["OprItem"]) as Hashtable;
            ArrayList returnList = new ArrayList();
            if ((oprItem != null) && oprItem.Count > 0)
            {
                returnList = _objBizOpr.Set_SysOperation_Update(oprItem);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the function operation to be logic delete
        /// </summary>
        public void Set_SysOperation_LogicDelete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            int rtnInt = _objBizOpr.Set_SysOperation_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Retrieved system function list
        /// </summary>
        public void Get_SysFunctionList()
        {
            // The whole function list is returned unpaged, so count is simply the number of rows
            // returned.
            ArrayList functionRows = _objBizOpr.Get_SysFunctionList();            

            Hashtable hashtable = new Hashtable();
            hashtable["code"] = 0;
            hashtable["data"] = functionRows;
            hashtable["count"] = functionRows.Count;
            hashtable["msg"] = string.Empty;

            Response.Write(clsJSON.Encode(hashtable));
        }

        /// <summary>
        /// Retrieved system function for tree view
        /// </summary>
        public void Get_SysFunctionList_ForTree()
        {
            ArrayList functionRows = _objBizOpr.Get_SysFunctionList_ForTree();
            // The tree data is written as a bare JSON array, without the code or msg wrapper.
            string jsonText = clsJSON.Encode(functionRows);
            Response.Write(jsonText);
        }

        /// <summary>
        /// Retrieved the function operation item list
        /// </summary>
        public void Get_SysFunctionOprItems_ForTree()
        {
            // OprIDs is handed to the provider as raw request text rather than decoded here; an
            // empty value writes nothing.
            string operationIDList = Request["OprIDs"];
            if (!string.IsNullOrEmpty(operationIDList))
            {
                ArrayList returnRows = _objBizOpr.Get_SysFunctionOprItems_ForTree(operationIDList);
                Response.Write(clsJSON.Encode(returnRows));
            }
        }

        /// <summary>
        /// Retrieved the business function information item
        /// </summary>
        public void Get_SysFunction_Item()
        {
            string functionID = Request["FunID"];
            Hashtable jsonHash = new Hashtable();
            // With a FunID the reply holds the function row as data and its operation list as
            // subList; without one, only msg.
            if (!string.IsNullOrEmpty(functionID))
            {
                Hashtable functionItem = _objBizOpr.Get_SysFunction_Item(functionID);
                ArrayList functionOprList = _objBizOpr.Get_SysFunction_OprList(functionID);
                jsonHash.Add("data", functionItem);
                jsonHash.Add("subList", functionOprList);
                jsonHash.Add("msg", "");
            }
            else
            {
                jsonHash.Add("msg", "Invalid DataTable ID");
            }
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Set the function access information 
        /// </summary>
        public void Set_SysFunction_Update()
        {
            string functionItemJson = Request["SysFunItem"];
            string operationIDsJson = Request["OprIDs"];

            Hashtable functionItem = clsJSON.Decode(functionItemJson) as Hashtable;
            ArrayList operationIDList = clsJSON.Decode(operationIDsJson) as ArrayList;

            List<string> operationIDs = new List<string>();
            // Each decoded ID becomes its ToString text; when OprIDs is missing or not an array,
            // the ?? substitutes an empty list, so the provider gets an empty List<string>.
            foreach (object objItem in operationIDList ?? new ArrayList())
            {
                operationIDs.Add(objItem.ToString());
            }

            ArrayList returnList = new ArrayList();
            // Only a non-empty function object is saved, though the ID conversion above runs
            // either way.
            if ((functionItem != null) && functionItem.Count > 0)
            {                
                returnList = _objBizOpr.Set_SysFunction_Update(functionItem, operationIDs);
            }

            Response.Write(clsJSON.Encode(returnList));
        }

        /// <summary>
        /// Set the businesss function information to be logic delete
        /// </summary>
        public void Set_SysFunction_LogicDelete()
        {
            ArrayList idList = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string errMsg = string.Empty;
            int rtnInt = _objBizOpr.Set_SysFunction_LogicDelete(idList, out errMsg);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("count", rtnInt);
            jsonHash.Add("msg", errMsg);
            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Retrieved all the current function operation info and role access
        /// </summary>
        public void Get_SysFunctionOprAndFunIDs()
        {
            string roleID = Request["RoleID"];
            // Every function operation and the given role's operations are returned side by side
            // as FunOprList and RoleFunOprList; RoleID is not checked, so a missing value reaches
            // the provider as null.
            ArrayList sysFunctionOprRows = _objBizOpr.Get_SysFunctionOprList();
            ArrayList roleFunOprRows = _objBizOpr.Get_Role_FunctionOprList(roleID);

            Hashtable jsonHash = new Hashtable();
            jsonHash.Add("FunOprList", sysFunctionOprRows);
            jsonHash.Add("RoleFunOprList", roleFunOprRows);

            Response.Write(clsJSON.Encode(jsonHash));
        }

        /// <summary>
        /// Validate user feature
        /// </summary>
        public void Validate_User_Feature()
        {
            string functionKey = Request["FunctionKey"];
            // The provider's result is written directly, without JSON encoding.
            Response.Write(_objBizOpr.Validate_User_Feature(functionKey));
        }
    }
}
