using System;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Class for saving connection credential
    /// </summary>
    public class clsConnectionCredential
    {
        /// <summary>
        /// Data source ID
        /// </summary>
        public string DataSourceID { get; set; }
        /// <summary>
        /// Data source category
        /// </summary>
        public enuDataSourceCategory DataSourceCategory { get; set; }
        /// <summary>
        /// Data source name
        /// </summary>
        public string DataSourceName { get; set; }
        /// <summary>
        /// Database connector provider 
        /// </summary>
        public string DBProviderName { get; set; }
        /// <summary>
        /// Data access OLE DB provider for specific database system
        /// </summary>
        public string OLEDBProvider { get; set; }
        /// <summary>
        /// Service port number
        /// </summary>
        public int ServicePort { get; set; }
        /// <summary>
        /// Peak limit for SAP connection
        /// </summary>
        public int PeakConnectionLimit { get; set; }
        /// <summary>
        /// Idle timeout for SAP connection
        /// </summary>
        public int IdleTimeout { get; set; }
        /// <summary>
        /// Size for SAP connection pool
        /// </summary>
        public int PoolSize { get; set; }
        /// <summary>
        /// SAP application server host
        /// </summary>
        public string SAP_AppServerHost { get; set; }
        /// <summary>
        /// SAP external service system number
        /// </summary>
        public string SAP_SystemNumber { get; set; }
        /// <summary>
        /// SAP client number
        /// </summary>
        public string SAP_ClientNumber { get; set; }
        /// <summary>
        /// SAP client language
        /// </summary>
        public string SAP_ClientLanguage { get; set; }
        /// <summary>
        /// SAP group server
        /// </summary>
        public string SAP_GroupServer { get; set; }
        /// <summary>
        /// Database, schema ID
        /// </summary>
        public string DatabaseID { get; set; }
        /// <summary>
        /// Database name, schema name
        /// </summary>
        public string DatabaseName { get; set; }
        /// <summary>
        /// Table ID
        /// </summary>
        public string DataTableID { get; set; }
        /// <summary>
        /// Table schema name 
        /// </summary>
        public string DataTableSchema { get; set; }
        /// <summary>
        /// Table name
        /// </summary>
        public string DataTableName { get; set; }
        /// <summary>
        /// Account ID
        /// </summary>
        public string AccountID { get; set; }
        /// <summary>
        /// Account category
        /// </summary>
        public enuAccountCategory AccountCategory { get; set; }
        /// <summary>
        /// Account domain
        /// </summary>
        public string AccountDomain { get; set; }
        /// <summary>
        /// Account user name
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// Account password
        /// </summary>
        public string AccountPwd { get; set; }
        /// <summary>
        /// Is the DB included in the connection string
        /// </summary>
        public bool IsIncludDB { get; set; }
        /// <summary>
        /// for SSIS package creating while workflow executing
        /// </summary>
        public bool IsForSSISPackage { get; set; }
        /// <summary>
        /// Is Empty 
        /// </summary>
        public bool IsEmpty { get { return String.IsNullOrEmpty(AccountName); } }
        /// <summary>
        /// Connection timeout carried on the credential; the constructor sets it to 0, and
        /// ConvertToDBConnectConfig does not copy it into the config.
        /// </summary>
        public int iTimeout { get; set; }
        public string relatedExternalDatabaseID { get; set; }
        public string relatedExternalDataTableID { get; set; }
        public string duplexSrcDatabaseID { get; set; }
        /// <summary>
        /// Defaults to a SQL Server source that puts the database in the connection string and does
        /// not target an SSIS package.
        /// </summary>
        public clsConnectionCredential()
        {
            DataSourceCategory = enuDataSourceCategory.MSSqlServer;
            IsIncludDB = true;
            IsForSSISPackage = false;
            iTimeout = 0; 
        }
        /// <summary>
        /// Shortcut for a SQL Server database account with an empty domain; the chained constructor
        /// already sets the category, so the line in the body only repeats it.
        /// </summary>
        public clsConnectionCredential(string dataSource, string database, string user, string pwd)
            : this(enuDataSourceCategory.MSSqlServer, dataSource, database, enuAccountCategory.DatabaseAccount, string.Empty, user, pwd)
        {
            DataSourceCategory = enuDataSourceCategory.MSSqlServer;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one leaves IsIncludDB false, so a connection
        /// string built from it omits the database unless the caller sets the flag.
        /// </summary>
        public clsConnectionCredential(enuDataSourceCategory dsCategory, string dataSource, string database, enuAccountCategory accountCategory, string accountDomain, string accountName, string accountPwd)
        {
            DataSourceCategory = dsCategory;
            DataSourceName = dataSource;
            DatabaseName = database;
            AccountCategory = accountCategory;
            AccountDomain = accountDomain;
            AccountName = accountName;
            AccountPwd = accountPwd;
        }
        /// <summary>
        /// 若database为*时，使用外部传入参数替换
        /// </summary>
        /// <param name="dbName"></param>
        public void ReplaceDBNameForMarkStar(string dbName)
        {
            // Only the literal "*" is replaced; a null, empty or other database name is kept
            // unchanged.
            if (String.Equals(DatabaseName, "*"))
                DatabaseName = dbName;
        }
        /// <summary>
        /// Convert the credential content to structure
        /// </summary>
        /// <returns></returns>
        public typDBConnectConfig ConvertToDBConnectConfig()
        {
            // Copies every connection field except iTimeout and the related/duplex IDs, which stay
            // on the credential only.
            typDBConnectConfig objDBConnConfig = new typDBConnectConfig()
            {
                DataSourceID = this.DataSourceID,
                DataSourceCategory = this.DataSourceCategory,
                DataSourceName = this.DataSourceName,
                OLEDBProvider = this.OLEDBProvider,
                DBProviderName = this.DBProviderName,
                ServicePort = this.ServicePort,
                DatabaseID = this.DatabaseID,
                DatabaseName = this.DatabaseName,
                SAP_IdleTimeout = this.IdleTimeout,
                SAP_PeakConnectionsLimit = this.PeakConnectionLimit,
                SAP_PoolSize = this.PoolSize,
                SAP_AppServerHost = this.SAP_AppServerHost,
                SAP_ClientLanguage = this.SAP_ClientLanguage,
                SAP_ClientNumber = this.SAP_ClientNumber,
                SAP_GroupServer = this.SAP_GroupServer,
                SAP_SystemNumber = this.SAP_SystemNumber,
                AccountID = this.AccountID,
                AccountCategory = this.AccountCategory,
                AccountDomain = this.AccountDomain,
                AccountName = this.AccountName,
                AccountPwd = this.AccountPwd,
                IsIncludDB = this.IsIncludDB,
                IsForSSISPackage = this.IsForSSISPackage
            };

            return objDBConnConfig;
        }

        /// <summary>
        /// Get connection string with db
        /// </summary>
        /// <returns></returns>
        public virtual string GetConnectionString()
        {
            // Uses the stored IsIncludDB and IsForSSISPackage flags; the overloads below let a
            // caller override them for one call.
            return GetConnectionString(this.IsIncludDB, this.IsForSSISPackage);
        }
        /// <summary>
        /// Get connection string with/without db name
        /// </summary>
        /// <param name="incluedDB"></param>
        /// <returns></returns>
        public virtual string GetConnectionString(bool incluedDB)
        {
            return GetConnectionString(incluedDB, this.IsForSSISPackage);
        }
        public virtual string GetConnectionString(bool incluedDB, bool forSSISPackage)
        {
            // The config is rebuilt on every call, so the flag overrides below never change this
            // credential's own properties.
            typDBConnectConfig objConnConfig = this.ConvertToDBConnectConfig();
            objConnConfig.IsIncludDB = incluedDB;
            objConnConfig.IsForSSISPackage = forSSISPackage;

            return clsConnectionBuilder.GetDatabaseConnectionString(objConnConfig);
        }

        /// <summary>
        /// 根据不同的数据源类型获取表名的[嵌套类型]
        /// VERTICA: "schem"."table"
        /// MS SQL : [schema].[table]
        /// </summary>        
        public virtual string GetSafeTableName()
        {
            // Only SQL Server uses bracket quoting; every other category, not just Vertica, gets
            // double-quoted names, e.g. "sales"."orders".
            if (this.DataSourceCategory == enuDataSourceCategory.MSSqlServer)
            {

                // With no schema, only the table name is quoted, e.g. [orders], and the server's
                // default schema applies.
                if (!String.IsNullOrEmpty(this.DataTableSchema))
                    return String.Format("[{0}].[{1}]", this.DataTableSchema, this.DataTableName);
                else
                    return String.Format("[{0}]", this.DataTableName);
            }
            else
            {
                if (!String.IsNullOrEmpty(this.DataTableSchema))
                    return String.Format("\"{0}\".\"{1}\"", this.DataTableSchema, this.DataTableName);
                else
                    return String.Format("\"{0}\"", this.DataTableName);
            }
        }
        /// <summary>
        /// concatena path of share folder full. f ex:\\LOCALHOST\server
        /// </summary>
        /// <returns></returns>
        public string GetShareFolderFullPath()
        {
            // Changes DataSourceName and DatabaseName in place, so later calls see the trimmed
            // values.
            if (DataSourceCategory == enuDataSourceCategory.ShareFolder)
            {
                // Substring throws when DataSourceName is shorter than 2 characters or
                // DatabaseName is empty, so both must be set before this call.
                if (string.Equals(DataSourceName.Substring(0, 2), "\\\\", StringComparison.CurrentCultureIgnoreCase))
                    DataSourceName = DataSourceName.Substring(2);
                // Only one leading and one trailing backslash are removed from the folder part,
                // e.g. "\data\" becomes "data".
                if (string.Equals(DatabaseName.Substring(0, 1), "\\", StringComparison.CurrentCultureIgnoreCase))
                    DatabaseName = DatabaseName.Substring(1);
                // 刪除結尾的\
                if (string.Equals(DatabaseName.Substring(DatabaseName.Length - 1, 1), "\\", StringComparison.CurrentCultureIgnoreCase))
                    DatabaseName = DatabaseName.Substring(0, DatabaseName.Length - 1);

                // Example: host "\\srv" and folder "\share\" give \\srv\share.
                return String.Format(@"\\{0}\{1}", DataSourceName, DatabaseName); 
            }
            else
                return String.Empty;
        }
    }
}
