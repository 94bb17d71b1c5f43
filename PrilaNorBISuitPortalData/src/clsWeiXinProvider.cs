/*
 * Stores and manages media files attached to WeChat messages, using the user and data provider it
 * inherits from clsBasicBizOpr. Reads use a files view filtered by message ID. Uploads insert
 * straight through ADO.NET with the inherited connection string. Updates and deletes go through
 * the generic dtBaseOpr against the table object. Upload and update share the same mapping from a
 * file extension to a WeChat media type name, so the stored MediaFileType is a type name and not
 * the raw extension.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.WeiXinData;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.BizLogic.ResDispatcher;

using PrilaNor.BISuit.Utilities.Database;

namespace PrilaNor.BISuit.Portal.Data
{
    #region Class methodOpr

    public class clsWeiXinProvider : clsBasicBizOpr
    {
        /// <summary>
        /// Delegates to clsEnumOpr with the FullEnum output category, so the string's format is
        /// whatever that helper produces for enuWeChatMessageType.
        /// </summary>
        public string Get_MessageType_List()
        {
            return clsEnumOpr.GetEnumValueList<enuWeChatMessageType>(clsEnumOpr.enuEnumOutCategory.FullEnum);
        }

        public string Get_MessageTargetType_List()
        {
            return clsEnumOpr.GetEnumValueList<enuWeChatMessageTargetObjType>(clsEnumOpr.enuEnumOutCategory.FullEnum);
        }

        /// <summary>
        /// Builds the query from the view's own query set, so the where and order-by clauses are
        /// added on top of its defaults.
        /// </summary>
        public ArrayList Get_Package_Task_Wx_MediaFileList(string wxMsgID)
        {
            dtBaseOpr objOpr = new dtBaseOpr(new dtPKGTaskWXMediaFilesVw(_CurUserInfo), _CurDataProvider);

            clsQuery querySet = objOpr.mCurDataInfo.GetQuerySet();
            querySet.mWhereSet.AddItem("WX_MsgID", wxMsgID);
            querySet.mOrderBySet.AddOrderBy("MediaFileName");

            return objOpr.SearchIntoArrayList(querySet);
        }

        public bool Set_Package_Task_Wx_UploadMeidaFile(string wxMsgID, string fileName, string extFileName,
            string fullPath)
        {
            // Strips every dot before matching, so ".jpg" becomes "JPG" and "tar.gz" becomes
            // "TARGZ", which falls through to file.
            extFileName = extFileName.Replace(".", "").ToUpper();
            // JPG and PNG map to image, AMR to voice, MP4 to video, and any other extension,
            // including empty, falls back to file.
            string fileType = extFileName.Equals("JPG") || extFileName.Equals("PNG") ? enuWeChatMediaFileType.image.ToString()
                : (extFileName.Equals("AMR") ? enuWeChatMediaFileType.voice.ToString()
                : (extFileName.Equals("MP4") ? enuWeChatMediaFileType.video.ToString() : enuWeChatMediaFileType.file.ToString()));

            // Each parameter name is the column name prefixed with @, which is why the values
            // below are added as @MediaFileID, @WX_MsgID and so on.
            string strInsert = string.Format("INSERT INTO [{0}].[{1}] ([{2}],[{3}],[{4}],[{5}],[{6}],[{7}]) values (@{2},@{3},@{4},@{5},@{6},@{7})",
                    "PKG", "TaskWX_MediaFiles", "MediaFileID", "WX_MsgID", "IsTaskRelated",
                    "MediaFileName", "MediaFileType", "MediaFileData");
            using (SqlConnection conn = new SqlConnection(_CurDataConnectionString))
            {
                SqlCommand cmd = new SqlCommand(strInsert, conn);

                // Formatting a GUID without hyphens gives a 32-character hex string as the row
                // key.
                cmd.Parameters.AddWithValue("@MediaFileID", Guid.NewGuid().ToString().Replace("-", ""));
                cmd.Parameters.AddWithValue("@WX_MsgID", wxMsgID);
                // Rows inserted by this upload path are always marked as not task related.
                cmd.Parameters.AddWithValue("@IsTaskRelated", 0);
                cmd.Parameters.AddWithValue("@MediaFileName", fileName);
                cmd.Parameters.AddWithValue("@MediaFileType", fileType);
                // The whole file is read into memory before the connection opens, so a missing or
                // unreadable path throws here and no row is inserted.
                cmd.Parameters.AddWithValue("@MediaFileData", System.IO.File.ReadAllBytes(fullPath));

                conn.Open();
                cmd.ExecuteNonQuery(); 
            }
            
            // Success is reported as true whenever no exception was thrown; failures reach the
            // caller as exceptions, not as false.
            return true;
        }


        public ArrayList Set_Package_Task_WX_MediaFiles_Update(Hashtable ht)
        {
            ArrayList outArr = new ArrayList();

            // On input MediaFileType holds an extension such as "png". It is rewritten in place to
            // the type name, here "image", before the row is saved.
            string fileType = clsArrayOpr.GetHashTableString(ht, "MediaFileType").Replace(".", "").ToUpper();

            string mediaFileType = fileType.Equals("JPG") || fileType.Equals("PNG") ? enuWeChatMediaFileType.image.ToString()
                : (fileType.Equals("AMR") ? enuWeChatMediaFileType.voice.ToString()
                : (fileType.Equals("MP4") ? enuWeChatMediaFileType.video.ToString() : enuWeChatMediaFileType.file.ToString()));

            clsArrayOpr.UpdateKeyValue(ht, "MediaFileType", mediaFileType);


            // FulfillUserOperate fills outArr. A false result turns into null, so callers must
            // check for null rather than for an empty list.
            if (!new dtBaseOpr(new dtPKGTaskWXMediaFiles(_CurUserInfo), _CurDataProvider).FulfillUserOperate(ht, outArr)) return null;

            return outArr;
        }


        public int Set_Package_Task_WX_DeleteMediaFile(ArrayList arrList, out string errMsg)
        {
            int iRtn = 0;
            errMsg = string.Empty;

            try
            {
                dtBaseOpr objOpr = new dtBaseOpr(new dtPKGTaskWXMediaFiles(_CurUserInfo), _CurDataProvider);

                clsQuery deleteSet = objOpr.mCurDataInfo.GetQuerySet();
                // Every selected ID is collected into this one nested where set, which is then
                // added to the delete query as a single item.
                clsWhereSet inSet = new clsWhereSet(false);

                foreach (Hashtable ht in arrList)
                {
                    string id = clsArrayOpr.GetHashTableString(ht, "MediaFileID");

                    inSet.AddItem("MediaFileID", id);
                }

                deleteSet.mWhereSet.AddItem(inSet);

                // Returns Delete's result. If an exception is thrown, the method returns 0 and
                // errMsg carries the exception message.
                iRtn = objOpr.Delete(deleteSet);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return iRtn;
        } 
    }
    #endregion
}
