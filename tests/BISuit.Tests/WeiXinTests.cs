/*
 * xUnit tests for the WeChat provider, the approval form provider, placeholder filling in message
 * objects, and portal pages called over HTTP. Provider() and TempFile() are shared setup: each
 * test gets a new provider tied to the admin user, and a uniquely named temp file. The media test
 * runs in order: it uploads files, lists them, changes their types and then deletes them, all
 * under one message ID. The HTTP test logs in before it calls the other pages.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.BizLogic.WeiXinData;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.Portal.Data;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// WeChat messages and a task's media files, approving form data, and the data check page.
    /// </summary>
    public class WeiXinTests
    {
        /// <summary>
        /// Each call builds a new provider and resets it to the admin user, so two calls in one
        /// test give two separate instances.
        /// </summary>
        private static clsWeiXinProvider Provider()
        {
            clsWeiXinProvider provider = new clsWeiXinProvider();
            provider.ResetUserInfo(Repository.Admin());
            return provider;
        }

        /// <summary>
        /// The file name is a fresh mark plus the extension, so tests never share a file; the three
        /// bytes only give the upload some content.
        /// </summary>
        private static string TempFile(string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), Repository.NewMark() + extension);
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            return path;
        }

        [Fact]
        public void MessageTypeListsGiveNumbersAndNames()
        {
            // The list decodes to an ArrayList of Hashtables, and ids are compared as long (6L).
            ArrayList types = (ArrayList)clsJSON.Decode(Provider().Get_MessageType_List());
            Assert.Equal(7, types.Count);
            Assert.Equal(6L, ((Hashtable)types[6])["id"]);
            Assert.Equal("taskcard", ((Hashtable)types[6])["text"]);
            // This compares raw JSON text, so key order and spacing must match exactly.
            Assert.Contains("{\"id\":2,\"text\":\"tag\"}", Provider().Get_MessageTargetType_List());
        }

        [Fact]
        public void MediaFilesAreUploadedListedRetypedAndDeleted()
        {
            string msgID = Repository.NewMark();
            clsWeiXinProvider provider = Provider();
            // Extensions are passed both with a leading dot (".png") and without one ("amr"), and
            // each upload reports true.
            Assert.True(provider.Set_Package_Task_Wx_UploadMeidaFile(msgID, "b.png", ".png", TempFile(".png")));
            Assert.True(provider.Set_Package_Task_Wx_UploadMeidaFile(msgID, "a.amr", "amr", TempFile(".amr")));

            ArrayList files = provider.Get_Package_Task_Wx_MediaFileList(msgID);
            // The list comes back ordered by file name: a.amr comes before b.png even though it
            // was uploaded second.
            Assert.Equal(new[] { "a.amr", "b.png" }, new[] { ((Hashtable)files[0])["MediaFileName"], ((Hashtable)files[1])["MediaFileName"] });
            // The extension sets the stored kind: amr gives voice and png gives image.
            Assert.Equal(new[] { "voice", "image" }, new[] { ((Hashtable)files[0])["MediaFileType"], ((Hashtable)files[1])["MediaFileType"] });

            Hashtable first = (Hashtable)files[0];
            // Changing the type by extension reclassifies the file: ".mp4" gives video, and "xls",
            // which is not audio or image, gives file.
            Assert.NotNull(provider.Set_Package_Task_WX_MediaFiles_Update(new Hashtable { { "MediaFileID", first["MediaFileID"] }, { "MediaFileType", ".mp4" } }));
            Assert.NotNull(provider.Set_Package_Task_WX_MediaFiles_Update(new Hashtable { { "MediaFileID", ((Hashtable)files[1])["MediaFileID"] }, { "MediaFileType", "xls" } }));
            files = provider.Get_Package_Task_Wx_MediaFileList(msgID);
            Assert.Equal(new[] { "video", "file" }, new[] { ((Hashtable)files[0])["MediaFileType"], ((Hashtable)files[1])["MediaFileType"] });

            string errMsg;
            // An ID that matches no file deletes nothing and returns 0.
            Assert.Equal(0, provider.Set_Package_Task_WX_DeleteMediaFile(new ArrayList { new Hashtable { { "MediaFileID", "unknown" } } }, out errMsg));
            // An empty selection names no file, and deletes none.
            Assert.Equal(0, provider.Set_Package_Task_WX_DeleteMediaFile(new ArrayList(), out errMsg));
            Assert.NotEmpty(errMsg);
            // The count returned is the number of rows removed, here both files.
            Assert.Equal(2, provider.Set_Package_Task_WX_DeleteMediaFile(new ArrayList(files), out errMsg));
            Assert.Empty(provider.Get_Package_Task_Wx_MediaFileList(msgID));
            // A null list also returns 0 and sets errMsg, like the empty list above.
            Assert.Equal(0, provider.Set_Package_Task_WX_DeleteMediaFile(null, out errMsg));
            Assert.NotEmpty(errMsg);
        }

        [Fact]
        public void ApprovedFormDataIsStored()
        {
            clsApproveDataProvider provider = new clsApproveDataProvider();
            provider.ResetUserInfo(Repository.Admin());
            string errMsg;
            string formID = provider.Set_ApproveFormData(JsonConvert.DeserializeObject<clsApproveForm>(
                "{\"PackageID\":\"p1\",\"FormNo\":\"F-1\",\"FormName\":\"Leave\",\"FormNameEn\":\"Leave\",\"FormContent\":\"{}\",\"AppliantID\":\"u1\"}"), out errMsg);
            // On success the provider clears errMsg to an empty string and returns the new form's
            // ID.
            Assert.Equal(string.Empty, errMsg);
            // The form is read back by that ID through a separate data provider, so the check
            // reads what was stored.
            dtWFApplicationForms form = new dtBaseOpr(new dtWFApplicationForms(Repository.Admin()), Repository.NewProvider()).SearchByID(formID) as dtWFApplicationForms;
            Assert.Equal("F-1", form.mFormNo);
            // The JSON field AppliantID ends up in mApplicantID.
            Assert.Equal("u1", form.mApplicantID);
            Assert.Equal(1, form.mIsEnabled);

            // A null form returns an empty ID and this exact message text.
            Assert.Equal(string.Empty, provider.Set_ApproveFormData(null, out errMsg));
            Assert.Equal("Invalid applicantion form", errMsg);
        }

        [Fact]
        public void MessagesFillTheirPlaceholdersFromARow()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Agent");
            table.Columns.Add("Name");
            table.Columns.Add("Due", typeof(DateTime));
            DataRow row = table.Rows.Add("1000002", "Ann", new DateTime(2024, 5, 6));

            // Placeholders name a column, as {{Name}}, or a column and a format, as
            // {{Due|yyyy-MM-dd}}.
            clsMessageText text = new clsMessageText { agentid = "{{Agent}}" };
            text.text.content = "Hi {{Name}}, due {{Due|yyyy-MM-dd}}";
            // The two user IDs are joined with "|" into touser, and the target kinds that are not
            // used are left out of the JSON.
            text.InitToObjectIDs(new[] { "u1", "u2" }, enuWeChatMessageTargetObjType.user);
            text.InitDataContent(row);
            Hashtable sent = (Hashtable)clsJSON.Decode(JsonConvert.SerializeObject(text));
            Assert.Equal("u1|u2", sent["touser"]);
            Assert.False(sent.ContainsKey("toparty"));
            Assert.Equal("text", sent["msgtype"]);
            Assert.Equal("1000002", sent["agentid"]);
            // The date 2024-05-06 is formatted with yyyy-MM-dd, which gives 2024-05-06.
            Assert.Equal("Hi Ann, due 2024-05-06", ((Hashtable)sent["text"])["content"]);

            clsMessageTaskCard task = new clsMessageTaskCard();
            task.taskcard.title = "{{Name}}";
            task.taskcard.btn.Add(new clsContentTaskCardButton { key = "ok", name = "Approve {{Name}}" });
            // Filling reaches into the button list, so each button name gets its placeholders
            // replaced too.
            task.InitDataContent(row);
            Assert.Equal("Approve Ann", task.taskcard.btn[0].name);

            clsMessageTextCard card = new clsMessageTextCard();
            card.textcard.description = "{{Due|d MMM}}";
            card.InitDataContent(row);
            Assert.Equal("6 May", card.textcard.description);

            clsMessageVideo video = new clsMessageVideo();
            video.video.title = "{{Missing}}";
            // A column the row lacks causes a throw; Assert.Throws needs exactly System.Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => video.InitDataContent(row));

            clsMessageFile file = new clsMessageFile { agentid = "{{Agent}}" };
            file.file.media_id = "{{Name}}";
            // agentid is filled, but media_id keeps its literal text, so the file body is not
            // among the filled fields.
            file.InitDataContent(row);
            Assert.Equal("1000002", file.agentid);
            Assert.Equal("{{Name}}", file.file.media_id);
        }

        [Fact]
        public void MediaFileUploadAndDataCheckOverHttp()
        {
            PortalHttpTests http = new PortalHttpTests();
            http.Call("Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo", "UserName=admin&Password=admin&LoginMode=user");
            // Login is sent first on the same helper instance, and the check page is expected to
            // answer Done after it.
            Assert.Equal("Done", http.Call("Data/dataCheck.aspx?method=CheckUserLoginInfo", null));

            string msgID = Repository.NewMark();
            string boundary = "----" + Repository.NewMark();
            // The multipart body is built by hand. Each part opens with "--" plus the boundary,
            // and the last boundary ends with "--". One part carries the WX_MsgID field and the
            // other carries c.jpg.
            string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"WX_MsgID\"\r\n\r\n" + msgID + "\r\n"
                + "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"c.jpg\"\r\nContent-Type: image/jpeg\r\n\r\nJPEGDATA\r\n"
                + "--" + boundary + "--\r\n";
            string answer = http.Call("Data/svcWeiXinProvider.aspx?method=Set_Package_Task_Wx_UploadMediaFile", body, "multipart/form-data; boundary=" + boundary);
            Assert.Contains("\"IsSuccess\":1", answer);
            // The file was kept under the web root without the client's extension.
            Assert.DoesNotContain(".jpg", answer);
            // The stored row is read back in-process to confirm the client's file name and the
            // image type.
            ArrayList files = Provider().Get_Package_Task_Wx_MediaFileList(msgID);
            Assert.Equal("c.jpg", ((Hashtable)files[0])["MediaFileName"]);
            Assert.Equal("image", ((Hashtable)files[0])["MediaFileType"]);
        }
    }
}
