using System;
using PrilaNor.BISuit.DataAccess;

namespace BISuit.Tests
{
    /// <summary>
    /// The repository that db/repository.sh starts: the SQL Server stand-in on loopback.
    /// </summary>
    public static class Repository
    {
        public static string ConnectionString
        {
            get
            {
                string port = Environment.GetEnvironmentVariable("REPO_TDS_PORT") ?? "14330";
                return "Data Source=127.0.0.1," + port + ";Initial Catalog=BISuit;User ID=portal;Password=portal";
            }
        }

        public static clsMSSqlAccessOpr NewProvider()
        {
            return new clsMSSqlAccessOpr(ConnectionString);
        }

        public static string NewMark()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
