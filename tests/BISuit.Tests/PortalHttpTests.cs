/*
 * Drives the started portal over HTTP, the way a browser would. Each instance has its own cookie
 * container, so the session cookie set at sign-in is sent on every later call in the same test.
 * xUnit makes a new instance for each test, so each test starts signed out. Call sends a GET, or a
 * form POST when a body is given. Upload sends fields and one file as multipart/form-data.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// The started portal (start.sh) over HTTP, with its session cookie.
    /// </summary>
    public class PortalHttpTests
    {
        /// <summary>
        /// Holds the session cookie across the calls of one test.
        /// </summary>
        private readonly CookieContainer _cookies = new CookieContainer();

        public string Call(string path, string form)
        {
            return Call(path, form, "application/x-www-form-urlencoded");
        }

        /// <summary>
        /// A null form sends a GET. Any other value is posted as the body with the given content
        /// type. The wait is capped at two minutes. A status other than success makes GetResponse
        /// throw.
        /// </summary>
        public string Call(string path, string form, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Repository.PortalUrl + path);
            request.CookieContainer = _cookies;
            request.Timeout = 120000;
            if (form != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Posts the fields and one file (field "file") as multipart/form-data, as a browser's
        /// upload does.
        /// </summary>
        public string Upload(string path, IDictionary fields, string fileName, byte[] content)
        {
            // A new boundary is made for each upload. It is written after "--" before each part
            // and closes the body with "--" at the end.
            string boundary = Guid.NewGuid().ToString("N");
            StringBuilder head = new StringBuilder();
            foreach (DictionaryEntry field in fields)
            {
                // Each field becomes its own part, with its value as plain text.
                head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value);
            }
            head.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\n", boundary, fileName);
            head.Append("Content-Type: application/octet-stream\r\n\r\n");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Repository.PortalUrl + path);
            request.CookieContainer = _cookies;
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (Stream stream = request.GetRequestStream())
            {
                // The header text, then the raw file bytes, then the closing boundary are written
                // in that order, so the file content sits between its part header and the end of
                // the body.
                foreach (byte[] part in new[] { Encoding.UTF8.GetBytes(head.ToString()), content, Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n") })
                {
                    stream.Write(part, 0, part.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void SignInThenAskWhoIsSignedIn()
        {
            // Uses eight characters of the mark so the user name is fresh for each run.
            string name = "eve" + Repository.NewMark().Substring(0, 8);
            string accountID = LoginTests.NewAccount(name, "pw", 1, null);

            // The empty path serves the sign-in page, which holds the UserName field.
            Assert.Contains("id=\"UserName\"", Call(string.Empty, null));
            // A good sign-in returns an empty ErrMsg and the account's ID, and the session cookie
            // is kept for the calls that follow.
            Assert.Equal("{\"ErrMsg\":\"\",\"AccountID\":\"" + accountID + "\"}",
                Call("Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo", "UserName=" + name + "&Password=pw&LoginMode=user"));
            Assert.Equal("True", Call("Data/svcLoginProvider.aspx?method=CheckCurUserIsLogin", null));
            // The current user's name comes back as "User " followed by the account name.
            Assert.Contains("\"mUserName\":\"User " + name + "\"", Call("Data/svcLoginProvider.aspx?method=Get_CurrentUserInfo", null));

            // The entry page ends the sign-in.
            Call("default.aspx", null);
            Assert.Equal("False", Call("Data/svcLoginProvider.aspx?method=CheckCurUserIsLogin", null));
        }

        [Fact]
        public void PagesSendARequestWithoutSignInToTheEntryPage()
        {
            foreach (string page in new[] { "svcCommProvider.aspx", "svcSecurityProvider.ashx", "svcPlatformProvider.ashx",
                "svcPackageProvider.ashx", "svcSchedulerProvider.ashx", "svcReportProvider.ashx", "svcWeiXinProvider.aspx",
                "svcApproveDataProvider.aspx" })
            {
                // Without a sign-in, each data page answers with the sign-in form instead of the
                // requested data.
                Assert.Contains("action=\"Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo\"", Call("Data/" + page + "?method=Get_LocationList", null));
            }
        }
    }
}
