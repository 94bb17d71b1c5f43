using System;
using System.Configuration;
using PrilaNor.BISuit.DataAccess;

namespace BISuit.Tests
{
    /// <summary>
    /// The repository that db/repository.sh starts (the SQL Server stand-in on loopback), as the
    /// portal's settings name it, and the portal that start.sh starts.
    /// </summary>
    public static class Repository
    {
        public static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["FE_BISuit_SupportDBConnectionSet"].ConnectionString; }
        }

        public static string PortalUrl
        {
            get { return Environment.GetEnvironmentVariable("PORTAL_URL") ?? "http://127.0.0.1:8080/"; }
        }

        /// <summary>The stand-in of the suite's services that start.sh starts (stubs/SuiteServices).</summary>
        public static string SuiteUrl
        {
            get { return "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORTAL_SUITE_PORT") ?? "8091") + "/"; }
        }

        public static clsMSSqlAccessOpr NewProvider()
        {
            return new clsMSSqlAccessOpr(ConnectionString);
        }

        public static string NewMark()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static typLoginUserInfo Admin()
        {
            return new typLoginUserInfo { mUserID = "10000000000000000000000000000001", IsAdmin = true };
        }
    }
}
