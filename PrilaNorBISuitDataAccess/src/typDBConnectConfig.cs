/*
 * Holds the settings for one data source connection: server, port and database, the SAP_-prefixed
 * connection elements and the account to connect with. The constructor defaults it to SQL Server
 * with a database account, IsIncludDB true and IsForSSISPackage false; every other property starts
 * at its type's default.
 */
using System.Security;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.DataAccess
{
    public class typDBConnectConfig 
    {
        //基本信息
        public string DataSourceID { get; set; }
        public string DataSourceName { get; set; }
        public enuDataSourceCategory DataSourceCategory { get; set; }
        public string InstanceName { get; set; }
        public string DBProviderName { get; set; }
        public string OLEDBProvider { get; set; }
        public int ServicePort { get; set; }
        public string DatabaseID { get; set; }
        public string DatabaseName { get; set; }
        //SAP ConnectionString elements
        public string SAP_AppServerHost { get; set; }
        public string SAP_SystemNumber { get; set; }
        public string SAP_ClientNumber { get; set; }
        public string SAP_ClientLanguage { get; set; }
        public string SAP_GroupServer { get; set; }
        public int SAP_PeakConnectionsLimit { get; set; }
        public int SAP_IdleTimeout { get; set; }
        public int SAP_PoolSize { get; set; }
        //账号信息
        public string AccountID { get; set; }
        public enuAccountCategory AccountCategory { get; set; }
        public string AccountDomain { get; set; }
        public string AccountName { get; set; }
        public string AccountPwd { get; set; }
        public bool IsIncludDB { get; set; }
        public bool IsForSSISPackage { get; set; }

        public bool IsEmpty
        {
            // Only AccountName decides this; a config with a server and database but no account
            // name counts as empty.
            get { return string.IsNullOrEmpty(this.AccountName); }
        }

        public typDBConnectConfig()
        {
            this.DataSourceCategory = enuDataSourceCategory.MSSqlServer;
            this.AccountCategory = enuAccountCategory.DatabaseAccount;
            this.IsIncludDB = true;
            this.IsForSSISPackage = false;
        }
    }
}
