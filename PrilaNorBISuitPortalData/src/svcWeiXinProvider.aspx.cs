/*
 * Serves JSON for message types, message target types and the media files attached to a message,
 * as well as uploading, updating and deleting those files. Each request names a public handler
 * method in its "method" parameter. Page_Load first rebuilds the business object from the session
 * user, then finds the handler by reflection and invokes it. Handlers read request fields, call
 * the shared business object created in Page_Load, and write the encoded result straight to the
 * response.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.Service.Interface;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using System.Reflection;
using System.Web.SessionState;
using PrilaNor.BISuit.Comm;

namespace PrilaNor.BISuit.Portal.Data
{
    public enum enuLocation { Local = 0, Remote = 1 };

    public class svcWeiXinProvider : Page
    {
        //定义本地变量
        private clsWeiXinProvider _objBizOpr = null;
        /// <summary>
        /// Holds the requested handler name and is empty when the "method" parameter is missing.
        /// </summary>
        private string _methodName = string.Empty; //方法名称

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                _objBizOpr = new clsWeiXinProvider();
                // A false result sends control to the default page, so no handler runs for a
                // request without a usable session user.
                if (!_objBizOpr.ResetUserInfo(Session["CurrentUserInfo"]))
                {
                    Server.Transfer("../default.aspx");
                }

                _methodName = Request["method"] ?? string.Empty;
                // GetMethod matches public instance methods only, by exact case-sensitive name, so
                // an empty or unknown name yields null and ends in the exception below.
                MethodInfo selectedMethod = this.GetType().GetMethod(_methodName);
                try
                {
                    if (selectedMethod == null)
                    {
                        throw new Exception("Invoid method call");
                    }
                    if (_InitateBasicInfor())
                    {
                        // Invoked with no arguments, so every handler must be parameterless and
                        // write its own output.
                        selectedMethod.Invoke(this, null);
                    }
                }
                catch (Exception objEx)
                {
                    throw (objEx);
                }
            }
        }

        //Private Function
        private bool _InitateBasicInfor()
        {
            // Acts as a gate before invocation and always passes as written.
            return true;
        }

        //Public Function
        public void Get_MessageType_List()
        {
            string strJSON = _objBizOpr.Get_MessageType_List();
            Response.Write(strJSON);
        }

        public void Get_MessageTargetType_List()
        {
            string strJSON = _objBizOpr.Get_MessageTargetType_List();
            Response.Write(strJSON);
        }

        public void Get_Package_Task_Wx_MediaFileList()
        {
            string strWX_MsgID = Request["WX_MsgID"];
            ArrayList arrWxMsgMediaFile = _objBizOpr.Get_Package_Task_Wx_MediaFileList(strWX_MsgID);
            // The reply carries code, data, count and msg; code is fixed at 0, and with three
            // files found, count is 3.
            Hashtable obj = new Hashtable();
            obj["code"] = 0;
            obj["data"] = arrWxMsgMediaFile;
            obj["count"] = arrWxMsgMediaFile.Count;
            obj["msg"] = string.Empty;
            Response.Write(clsJSON.Encode(obj));
        }

        public void Set_Package_Task_Wx_UploadMediaFile()
        {
            string strWX_MsgID = Request["WX_MsgID"];
            Hashtable hashRes = new Hashtable();
            string strMsg = string.Empty;
            bool isSuccess = true;
            string src = string.Empty;
            // With no file posted, hashRes stays empty and the reply is an empty JSON object.
            if (Request.Files.Count > 0)
            {
                string strDestFileFullName = string.Empty;
                try
                {
                    string strOrgFileName = Request.Files[0].FileName;
                    // The extension is upper-cased with its dot, so "photo.jpg" gives ".JPG" and a
                    // name without one gives an empty string.
                    string strFileType = System.IO.Path.GetExtension(strOrgFileName).ToUpper();

                    string strServerPath = Server.MapPath(Request.ApplicationPath);
                    // Uploads are grouped into one folder per day, named by the date in
                    // year-month-day form, and CreateDirectory does nothing if the folder exists.
                    string strDirPath = strServerPath + "upload/" + DateTime.Now.ToString("yyyy-MM-dd");
                    System.IO.Directory.CreateDirectory(strDirPath);
                    // The file is kept without the client's extension, so nothing under the web root runs it.
                    strDestFileFullName = strDirPath + "/" + Guid.NewGuid().ToString().Replace("-", "");

                    Request.Files[0].SaveAs(strDestFileFullName);
                    // Swapping the physical root for "/" turns the saved path into a site-relative
                    // path.
                    src = strDestFileFullName.Replace(strServerPath, "/");
                    // The business layer reads the saved file by its full path, and the file is
                    // deleted right after this call whatever the result.
                    isSuccess = _objBizOpr.Set_Package_Task_Wx_UploadMeidaFile(strWX_MsgID, strOrgFileName, strFileType, strDestFileFullName);
                    //删除之前保存的文件
                    System.IO.File.Delete(strDestFileFullName);
                }
                catch (Exception ex)
                {
                    isSuccess = false;
                    strMsg = ex.Message;
                    // Cleanup runs only when a destination path was built and the file exists, and
                    // a failed delete is ignored so the original error message is kept.
                    if (!string.IsNullOrEmpty(strDestFileFullName) && System.IO.File.Exists(strDestFileFullName))
                    {
                        try
                        {
                            System.IO.File.Delete(strDestFileFullName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                hashRes.Add("IsSuccess", isSuccess ? 1 : 0);
                hashRes.Add("Msg", isSuccess ? "Successed" : strMsg);
                hashRes.Add("Src", src);
            }

            Response.Write(clsJSON.Encode(hashRes));
        }

        public void Set_Package_Task_WX_MediaFiles_Update()
        {
            // A missing field or one that is not a JSON object decodes to null here, and the reply
            // is then an empty JSON array.
            Hashtable hashWxMsgMeidaFiles = clsJSON.Decode(Request["WxMsgMeidaFile"]) as Hashtable;
            ArrayList arrWxMsgMedias = new ArrayList();
            if (hashWxMsgMeidaFiles != null && hashWxMsgMeidaFiles.Count > 0)
            {
                arrWxMsgMedias = _objBizOpr.Set_Package_Task_WX_MediaFiles_Update(hashWxMsgMeidaFiles);
            }
            Response.Write(clsJSON.Encode(arrWxMsgMedias));
        }

        public void Set_Package_Task_WX_DeleteMediaFile()
        {
            // The value is null when "IDs" is not a JSON array, and it is passed on unchanged.
            ArrayList arrIDs = clsJSON.Decode(Request["IDs"]) as ArrayList;
            string strMsg = string.Empty;
            // The business layer returns the count of deleted files and sets the message shown to
            // the caller.
            int iCount = _objBizOpr.Set_Package_Task_WX_DeleteMediaFile(arrIDs, out strMsg);
            Hashtable hashRes = new Hashtable();
            hashRes.Add("count", iCount);
            hashRes.Add("msg", strMsg);
            Response.Write(clsJSON.Encode(hashRes));
        }
    }
}
