/*
 * Builds a connection string for one of five database kinds from a typDBConnectConfig. The format
 * is picked by DataSourceCategory and, for SQL Server, also by account category, by whether a
 * database should be named and by whether the string feeds an SSIS package. The second overload
 * packs loose arguments into a config and hands it to the first, so all formatting lives in one
 * method. A category or account category with no matching case yields an empty string instead of
 * an exception, so callers must check for it.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Holds no fields; both methods are static and build a fresh string on every call.
    /// </summary>
    public class clsConnectionBuilder
    {
        /// <summary>
        /// 取得透過 Configuration檔設定編排出來的數據庫聯機字串
        /// </summary>
        /// <returns></returns>
        public static string GetDatabaseConnectionString(typDBConnectConfig connConfig)
        {
            // Stays empty when no case below assigns it, for example an unlisted
            // DataSourceCategory or an SQL Server AccountCategory other than the three handled
            // ones.
            string connectionString = string.Empty;
            string[] arrDataSourceNames;
            // Each category has its own syntax; only SQL Server looks at AccountCategory, and only
            // SQL Server and Oracle look at IsForSSISPackage.
            switch (connConfig.DataSourceCategory)
            {
                case enuDataSourceCategory.MSSqlServer:
                    switch (connConfig.AccountCategory)
                    {
                        case enuAccountCategory.DatabaseAccount:
                            // A database is named only when IsIncludDB is set and DatabaseName is
                            // neither null, empty nor the "*" wildcard from myDBConst;
                            // DatabaseName "*" drops Initial Catalog, so the login's default
                            // database is used.
                            if (connConfig.IsIncludDB && !string.IsNullOrEmpty(connConfig.DatabaseName) && !string.Equals(connConfig.DatabaseName, myDBConst.con_Default_DatabaseName))
                            {
                                //include database field
                                if (connConfig.IsForSSISPackage)
                                {
                                    // The SSIS form adds the OLE DB Provider and Auto
                                    // Translate=False, which the plain form leaves out; Connect
                                    // Timeout=0 in every SQL Server form means wait without limit.
                                    connectionString = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Provider={4};Auto Translate=False;Connect Timeout=0;",
                                       connConfig.DataSourceName, connConfig.DatabaseName,
                                       connConfig.AccountName, connConfig.AccountPwd, connConfig.OLEDBProvider);
                                }
                                else
                                {
                                    // Plain form with the SQL login name and password and the
                                    // named database.
                                    connectionString = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Connect Timeout=0;",
                                       connConfig.DataSourceName,
                                       connConfig.DatabaseName,
                                       connConfig.AccountName,
                                       connConfig.AccountPwd);
                                }

                            }
                            else
                            {
                                if (connConfig.IsForSSISPackage)
                                {
                                    // Same pair of forms as above, without Initial Catalog.
                                    connectionString = string.Format("Data Source={0};User ID={1};Password={2};Provider={3};Auto Translate=False;Connect Timeout=0;",
                                        connConfig.DataSourceName,
                                        connConfig.AccountName,
                                        connConfig.AccountPwd,
                                        connConfig.OLEDBProvider);
                                }
                                else
                                {
                                    connectionString = string.Format("Data Source={0};User ID={1};Password={2};Connect Timeout=0;",
                                        connConfig.DataSourceName,
                                        connConfig.AccountName,
                                        connConfig.AccountPwd);
                                }
                            }
                            break;
                        // NT service and local service accounts share one branch: both connect with
                        // Windows credentials and never use AccountName or AccountPwd.
                        case enuAccountCategory.NTServiceAccount:
                        case enuAccountCategory.LocalServiceAccount:
                            // Same database-name test as the account branch.
                            if (connConfig.IsIncludDB && !string.IsNullOrEmpty(connConfig.DatabaseName) && !string.Equals(connConfig.DatabaseName, myDBConst.con_Default_DatabaseName))
                            {
                                //trusted and include database field
                                if (connConfig.IsForSSISPackage)
                                {
                                    // The OLE DB form uses Integrated Security=SSPI while the
                                    // plain form below uses TRUE; both request Windows
                                    // authentication.
                                    connectionString = string.Format("Data Source={0};Initial Catalog={1};Provider={2};Integrated Security=SSPI;Auto Translate=False;Connect Timeout=0;",
                                       connConfig.DataSourceName,
                                       connConfig.DatabaseName,
                                       connConfig.OLEDBProvider);
                                }
                                else
                                {
                                    connectionString = string.Format("Data Source={0};Initial Catalog={1};Integrated Security=TRUE;Connect Timeout=0;",
                                         connConfig.DataSourceName,
                                         connConfig.DatabaseName);
                                }
                            }
                            else
                            {
                                //trusted and normal
                                if (connConfig.IsForSSISPackage)
                                {
                                    connectionString = string.Format("Data Source={0};Provider={1};Integrated Security=SSPI;Auto Translate=False;Connect Timeout=0;",
                                       connConfig.DataSourceName,
                                       connConfig.OLEDBProvider);
                                }
                                else
                                {
                                    // With no database named, only the server and Windows
                                    // authentication are given.
                                    connectionString = string.Format("Data Source={0};Integrated Security=TRUE;Connect Timeout=0;",
                                      connConfig.DataSourceName);
                                }

                            }
                            break;
                        // Any other account category leaves the string empty.
                        default:
                            break;
                    }
                    break;
                case enuDataSourceCategory.Oracle:
                    // DataSourceName may list several hosts separated by ';'; more than one
                    // switches to an address list with load balancing and failover turned on.
                    arrDataSourceNames = connConfig.DataSourceName.Split(';');
                    if (arrDataSourceNames.Length > 1)
                    {
                        connectionString = "Data Source=(DESCRIPTION =(ADDRESS_LIST =(LOAD_BALANCE=ON)(FAILOVER=ON)";
                        foreach (string host in arrDataSourceNames)
                        {
                            // Every host gets the same port, 1521 when ServicePort is 0; for
                            // "h1;h2" with port 0 this yields two ADDRESS entries, both with PORT
                            // = 1521.
                            connectionString += string.Format("(ADDRESS = (PROTOCOL = TCP)(HOST = {0})(PORT = {1}))",
                                                    host,
                                                    (connConfig.ServicePort == 0)? "1521" : connConfig.ServicePort.ToString());
                        }
                        // DatabaseName is used as the Oracle service name, and IsIncludDB is not
                        // consulted for Oracle.
                        connectionString += string.Format(")(CONNECT_DATA =(SERVER = DEDICATED)(SERVICE_NAME = {0})));",
                                                connConfig.DatabaseName);
                        connectionString += string.Format("User Id={0};Password={1};", connConfig.AccountName, connConfig.AccountPwd);
                    }
                    else
                    {
                        // A DataSourceName with no ';' builds a plain single-address descriptor
                        // with the same port default.
                        connectionString = string.Format("Data Source=(DESCRIPTION =(ADDRESS = (PROTOCOL = TCP)(HOST = {0})(PORT = {1}))",
                                       connConfig.DataSourceName,
                                        (connConfig.ServicePort == 0) ? "1521" : connConfig.ServicePort.ToString());
                        connectionString += string.Format("(CONNECT_DATA =(SERVER = DEDICATED)(SERVICE_NAME = {0})));",
                                                connConfig.DatabaseName);
                        connectionString += string.Format("User Id={0};Password={1};", connConfig.AccountName, connConfig.AccountPwd);
                    }
                    // For SSIS the OLE DB provider and Persist Security Info are appended after
                    // the credentials.
                    if (connConfig.IsForSSISPackage)
                    {
                        connectionString += string.Format("Provider={0};Persist Security Info=True;", connConfig.OLEDBProvider);
                    }
                    break;
                // No port is written for Vertica, so ServicePort is ignored here.
                case enuDataSourceCategory.Vertica:
                    connectionString = string.Format("Host={0};Database={1};User={2};Password={3}",
                        connConfig.DataSourceName, connConfig.DatabaseName, connConfig.AccountName, connConfig.AccountPwd);
                    break;
                case enuDataSourceCategory.MySQL:
                    // ServicePort 0 falls back to 3306; any other value is written as is.
                    connectionString = string.Format("Server={0};Port={1};Database={2};Uid={3};Pwd={4};",
                        connConfig.DataSourceName,
                        (connConfig.ServicePort == 0) ? "3306" : connConfig.ServicePort.ToString(),
                        connConfig.DatabaseName,
                        connConfig.AccountName,
                        connConfig.AccountPwd);
                    break;
                case enuDataSourceCategory.PostgreSQL:
                    // A zero port is written back into connConfig as 5432 before formatting, so
                    // the port in the string is 5432 whenever none was configured.
                    if (connConfig.ServicePort == 0)
                    {
                        connConfig.ServicePort =5432; //pg default port
                    }
                    connectionString = string.Format("Host={0};Database={1};User ID={2};Password={3};Port={4};",
                        connConfig.DataSourceName,
                        connConfig.DatabaseName,
                        connConfig.AccountName,
                        connConfig.AccountPwd,
                        (connConfig.ServicePort == 0) ? "5432" : connConfig.ServicePort.ToString());
                    break;
                default:
                    break;
            }

            return connectionString;
        }

        /// <summary>
        /// 取得透過 Configuration檔設定編排出來的數據庫聯機字串
        /// </summary>
        /// <returns></returns>
        public static string GetDatabaseConnectionString(enuDataSourceCategory dsCategory,
            string serverName, string dbName, string accountName, string accountPwd)
        {
            // Only the fields set here are filled; AccountCategory and ServicePort keep whatever
            // initial values typDBConnectConfig gives them, and those decide the SQL Server and
            // port branches of the main overload.
            typDBConnectConfig connConfig = new typDBConnectConfig()
                    {
                        DataSourceCategory = dsCategory, //盡量指定
                        DataSourceName = serverName,
                        DatabaseName = dbName,
                        AccountName = accountName,
                        AccountPwd = accountPwd,
                        IsIncludDB = true,
                        IsForSSISPackage = false
                    };
            // IsIncludDB true and IsForSSISPackage false give the plain form, which names the
            // database unless dbName is empty or "*".
            return GetDatabaseConnectionString(connConfig);
        }
    }
}
