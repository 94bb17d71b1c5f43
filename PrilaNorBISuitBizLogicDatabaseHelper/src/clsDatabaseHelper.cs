/*
 * Builds and runs setup scripts on working databases: creating a database and recording it in the
 * support database, creating a linked server, and granting Windows logins access. Each script is
 * assembled as text with the QuoteLiteral and QuoteIdentifier helpers and run inside a
 * clsSecurityManagerExt impersonation context built from the target credential. The injected
 * _objDataProvider is used only to insert the registration row. Two static checks compare
 * collations between SQL Server databases and read the Oracle character set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.BizData;

namespace PrilaNor.BISuit.BizLogic.DatabaseHelper
{
    public class clsDatabaseHelper
    {
        /// <summary>
        /// Provider for the support database; CreateNewDBInstance uses it only for the registration
        /// insert, and no other method here reads it.
        /// </summary>
        private clsMSSqlAccessOpr _objDataProvider;

        public clsDatabaseHelper(clsMSSqlAccessOpr dataProvider)
        {
            _objDataProvider = dataProvider;
        }




        /// <summary>
        /// 創建數據庫實例
        /// </summary>
        /// <param name="execCaseID">當次執行包的UUID</param>
        /// <param name="packageNo">8位數字的包編號，剔除特殊字符[-, 空格]之後的結果</param>
        /// <param name="newWkr">工作數據庫連接信息</param>
        /// <param name="newDatabaseName">新生成的數據庫名稱</param>
        /// <param name="createScript">真實執行的創建腳本</param>
        public string CreateNewDBInstance(string execCaseID, string packageNo, clsConnectionCredential newWkr, out string newDatabaseName, out string createScript)
        {
            // Stays empty unless the insert succeeds; every other path throws, so callers never
            // receive an empty ID.
            string resultID = string.Empty;
            createScript = string.Empty;

            // Only execCaseID is checked here; an empty case ID would otherwise produce a name
            // ending in an underscore.
            if (string.IsNullOrEmpty(execCaseID))
            {
                throw new clsException("CreateDBInstance", "", "The packageNo or ExecCaseID is empty.");
            }

            // 預先格式化數據庫名稱，需要剔除掉特殊符號，因為這樣數據庫名稱的長度會縮短，以便於確保總體數據庫名稱長度在128個字符以下
            // 上層已經完成創建DB，此處只需生成數據庫名稱。
            newDatabaseName = string.Format("F{0}_{1}_{2}", DateTime.Now.ToString("yyyyMMdd"), packageNo.Replace("-", "").Replace(" ", ""), execCaseID.ToUpper().Replace("-", ""));

            // Assigned in each supported branch; the default branch throws, so it is never null
            // when the script runs.
            clsDataAccessOpr dataDBProvider = null;
            StringBuilder strBuilder = new StringBuilder();

            dtCOMMDatabase newDtCOMMDB = null;

            switch (newWkr.DataSourceCategory)
            {
                case enuDataSourceCategory.MSSqlServer:

                    // QuoteIdentifier doubles any closing bracket so the name stays inside the
                    // brackets; the generated name has no brackets anyway, so it passes through
                    // unchanged.
                    strBuilder.AppendLine(string.Format("CREATE DATABASE [{0}];", QuoteIdentifier(newDatabaseName)));
                    strBuilder.AppendLine(string.Format("ALTER DATABASE [{0}] SET RECOVERY SIMPLE;", QuoteIdentifier(newDatabaseName)));
                    // The out script is the exact text executed below, because strBuilder is not
                    // changed after this point.
                    createScript = strBuilder.ToString();


                    // The connection string comes from the working credential, so the script runs
                    // on the working server rather than on the support database.
                    dataDBProvider = new clsMSSqlAccessOpr(newWkr.GetConnectionString(false));
                    break;
                case enuDataSourceCategory.MySQL:
                    // MySQL quotes the name with backticks and has no recovery model to set.
                    strBuilder.AppendLine(string.Format("CREATE DATABASE `{0}`;", newDatabaseName.Replace("`", "``")));
                    createScript = strBuilder.ToString();

                    dataDBProvider = new clsMySQLAccessOpr(newWkr.GetConnectionString(false));
                    break;
                default:
                    // Any other category stops before any database is created, so no script runs
                    // and no row is inserted.
                    throw new clsException("CreateWorkingDB", newWkr.DataSourceCategory.ToString(), "Not supported working DB category.");
            }

            // create DB instance.
            using (clsSecurityManagerExt impersonateContext = new clsSecurityManagerExt(newWkr))
            {
                // Impersonation starts before the script runs, so the CREATE DATABASE runs under
                // the identity of the working credential. The context is disposed when the block
                // ends.
                impersonateContext.BeginImpersonate();
                dataDBProvider.ExecuteNonQuery(strBuilder.ToString());
            }

            // The registration row goes to the support database through _objDataProvider, not to
            // the working server. If the insert fails, the physical database already exists and
            // stays in place.
            dtBaseOpr dbOpr = new dtBaseOpr(new BizData.dtCOMMDatabase(new typLoginUserInfo()), _objDataProvider);
            // New() fills the entity with default values; the cast below assumes the entity is the
            // dtCOMMDatabase passed to the constructor.
            dbOpr.mCurDataInfo.New();
            newDtCOMMDB = dbOpr.mCurDataInfo as dtCOMMDatabase;

            newDtCOMMDB.mDatabaseName = newDatabaseName;
            // Marks the row as enabled, not deleted and created by this system, and ties it to the
            // data source through DataSourceID.
            newDtCOMMDB.mIsEnabled = 1;
            newDtCOMMDB.mIsDeleted = 0;
            newDtCOMMDB.mIsSysSQLFarmDB = 1;
            newDtCOMMDB.mDataSourceID = newWkr.DataSourceID;

            // A return of zero or less counts as failure and throws. A positive return means the
            // generated mDatabaseID is returned.
            if (dbOpr.Insert(newDtCOMMDB) > 0)
            {
                resultID = newDtCOMMDB.mDatabaseID;
            }
            else
            {
                throw new clsException("CreateWorkingDB", "", "Create new working DB item in SupportDB failed.");
            }

            return resultID;
        }
        



        
        


        /// <summary>
        /// 在自創建的DB中创建对Oracle类型的DB的Linked Service.
        /// 仅针对MSSQL数据库生效. MYSQL数据库不会创建连接.
        /// </summary>
        /// <param name="wkr">Working Database Connection</param>
        /// <param name="linkedServerName">on Working SQL Instance</param>
        /// <param name="providerName">MSDAORA</param>
        /// <param name="dataSourceName">Source DB Server</param>
        /// <param name="accessUserID">Remote login name</param>
        /// <param name="accessPwd">Remote login password</param>
        public void CreateLinkedService(clsConnectionCredential wkr, string linkedServerName, string providerName, string dataSourceName, string databaseName, string dataSourceCategory, string accessUserID, string accessPwd ,out string createLnkServerScript)
        {
            // Cleared before any check, so the out value is empty if the category check throws.
            createLnkServerScript = string.Empty;

            StringBuilder strBuilder = new StringBuilder();

            // Only SQL Server working instances can host the linked server; MySQL and all other
            // categories throw before any script is built.
            if (wkr.DataSourceCategory == enuDataSourceCategory.MSSqlServer)
            {
                // drop linked service.
                strBuilder.AppendLine(string.Format(@" if exists (select * from master.dbo.sysservers where srvname=N'{0}') " + Environment.NewLine +
                                                    @" begin" + Environment.NewLine +
                                                    @" EXEC master.dbo.sp_dropserver @server=N'{0}', @droplogins='droplogins'" + Environment.NewLine +
                                                    @" end", QuoteLiteral(linkedServerName)));

                // For the SQLONLINESERVER source category, the database name is passed as @datasrc
                // instead of the server name; any other category string uses dataSourceName.
                if (string.Equals(dataSourceCategory, enuDataSourceCategory.SQLONLINESERVER.ToString()))
                {
                    strBuilder.AppendLine(string.Format("exec master.dbo.sp_addlinkedserver @server=N'{0}', @srvproduct=N'{0}',@provider=N'{1}',@datasrc=N'{2}';", QuoteLiteral(linkedServerName), QuoteLiteral(providerName), QuoteLiteral(databaseName)));
                }
                else
                {
                    strBuilder.AppendLine(string.Format("exec master.dbo.sp_addlinkedserver @server=N'{0}', @srvproduct=N'{0}',@provider=N'{1}',@datasrc=N'{2}';", QuoteLiteral(linkedServerName), QuoteLiteral(providerName), QuoteLiteral(dataSourceName)));
                }

                // Maps every local login (@locallogin=NULL) to the single remote user and password
                // instead of the caller's own identity (@useself False).
                strBuilder.AppendLine(string.Format("exec master.dbo.sp_addlinkedsrvlogin @rmtsrvname=N'{0}',@useself=N'False',@locallogin=NULL,@rmtuser=N'{1}',@rmtpassword=N'{2}';", QuoteLiteral(linkedServerName), QuoteLiteral(accessUserID), QuoteLiteral(accessPwd)));
            }
            else
            {
                throw new clsException("CreateLinkedServer", wkr.DataSourceCategory.ToString(), "Not supported working DB category.");
            }

            createLnkServerScript = strBuilder.ToString();
            // create linked server.
            using (clsSecurityManagerExt impersonateContext = new clsSecurityManagerExt(wkr))
            {
                impersonateContext.BeginImpersonate();
                // The connection is created inside the impersonation block, so both the drop and
                // the add run under the working credential. The out script equals the text
                // executed here.
                var dataDBProvider = new clsMSSqlAccessOpr(wkr.GetConnectionString());
                dataDBProvider.ExecuteNonQuery(createLnkServerScript);
            }
        }

        /// <summary>
        /// 为指定的工作数据库授权NT用户访问权限.
        /// </summary>
        /// <param name="dicNTAccount">
        /// Key - NT Account; Value - 1 allow read and write; Value - 0 allow read only;
        /// </param>
        public void GrantDBAccess(clsConnectionCredential wkrConnCred, Dictionary<string, int> dicNTAccount)
        {
            // Counts the accounts whose script has run.
            int iGrantedCount = 0;
            // An empty dictionary skips the whole method, so no impersonation or connection takes
            // place.
            if (dicNTAccount.Count > 0)
            {
                clsDataAccessOpr dataDBProvider = null;
                using (clsSecurityManagerExt impersonateContext = new clsSecurityManagerExt(wkrConnCred))
                {
                    impersonateContext.BeginImpersonate();
                    string databaseName = wkrConnCred.DatabaseName;
                    switch (wkrConnCred.DataSourceCategory)
                    {
                        case enuDataSourceCategory.MSSqlServer:
                            // Every account uses one connection under one impersonation, so an
                            // exception on one account stops all later ones.
                            dataDBProvider = new clsMSSqlAccessOpr(wkrConnCred.GetConnectionString());
                            int flag;
                            string strScript;
                            // grant the access privilege of working DB.
                            foreach (var ntAccount in dicNTAccount.Keys)
                            {
                                // Any value other than 1 gives db_datareader, so 0, 2 or -1 all
                                // grant read-only access.
                                flag = dicNTAccount[ntAccount];
                                // Name comparisons use QuoteLiteral inside quotes, while CREATE
                                // statements use QuoteIdentifier inside brackets. The login is
                                // created if missing. The user is created and the role added only
                                // when no user of that name exists, so an existing user keeps its
                                // roles and a changed flag has no effect.
                                strScript = string.Format(@"
                                                            if( not exists(select loginname from master.dbo.syslogins where name='{0}'))
                                                            begin
	                                                            Create login [{3}] from windows;
                                                            end

                                                            use [{1}];
                                                            if( not exists(select name from sys.sysusers where name='{0}'))
                                                            begin
	                                                            create user [{3}] from login [{3}];
	                                                            exec sp_addrolemember '{2}', '{0}';
                                                            end", QuoteLiteral(ntAccount), QuoteIdentifier(databaseName), flag == 1 ? "db_owner" : "db_datareader", QuoteIdentifier(ntAccount));
                                dataDBProvider.ExecuteNonQuery(strScript);

                                ++iGrantedCount;
                            }
                            break;
                        // MySQL falls through to default and throws, but only when the dictionary
                        // is non-empty.
                        case enuDataSourceCategory.MySQL:
                        default:
                            throw new clsException("GrantAccess", wkrConnCred.DataSourceCategory.ToString(), "Not supported working DB category.");
                    }
                }
            }
        }


        
        /// <summary>
        /// 檢查兩個數據庫之間的Collation是否一直，如果不一致可能無法通過鏈接服務器同步數據. 只针对MS SQL.
        /// </summary>
        public static bool CheckSameCollation(clsConnectionCredential srcConnCred, clsConnectionCredential dstConnCred)
        {
            // Starts as true but is always set by the comparison or by the catch.
            bool result = true;

            string sourceQuery = "SELECT collation_name FROM sys.databases where name=@name";
            string destQuery = "SELECT collation_name FROM sys.databases where name=@name";
            try
            {
                string sourceCollation = string.Empty;
                string destCollation = string.Empty;
                using (System.Data.SqlClient.SqlConnection sourceConn = new System.Data.SqlClient.SqlConnection(srcConnCred.GetConnectionString()))
                {
                    sourceConn.Open();
                    var cmd = new System.Data.SqlClient.SqlCommand(sourceQuery, sourceConn);
                    // Timeout 0 lets the query wait with no limit.
                    cmd.CommandTimeout = 0;
                    // A null database name becomes DBNull, which matches no row, so the collation
                    // stays empty.
                    cmd.Parameters.AddWithValue("@name", (object)srcConnCred.DatabaseName ?? DBNull.Value);
                    var obj = cmd.ExecuteScalar();
                    if (obj != null && obj != DBNull.Value)
                    {
                        sourceCollation = obj.ToString();
                    }
                }

                using (System.Data.SqlClient.SqlConnection destConn = new System.Data.SqlClient.SqlConnection(dstConnCred.GetConnectionString()))
                {
                    destConn.Open();
                    var cmd = new System.Data.SqlClient.SqlCommand(destQuery, destConn);
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@name", (object)dstConnCred.DatabaseName ?? DBNull.Value);
                    var obj = cmd.ExecuteScalar();
                    if (obj != null && obj != DBNull.Value)
                    {
                        destCollation = obj.ToString();
                    }
                }

                // A missing database on both sides gives two empty strings, which compare as equal
                // and return true. Case is ignored, so SQL_Latin1_General_CP1_CI_AS matches
                // sql_latin1_general_cp1_ci_as.
                result = string.Equals(sourceCollation, destCollation, StringComparison.CurrentCultureIgnoreCase);
            }
            catch 
            { 
                // Any failure, such as a refused connection, is reported as a mismatch rather than
                // thrown.
                result = false; 
            }

            return result;
        }



        /// <summary>
        /// 检查Oracle的字符集是否是AL32UTF8
        /// </summary>
        public static bool CheckOracleCharacterSetIsUTF8(clsConnectionCredential srcConnCred)
        {
            bool result = true;

            string query = @"SELECT VALUE FROM NLS_DATABASE_PARAMETERS WHERE PARAMETER='NLS_CHARACTERSET'";

            // Unlike the collation check, nothing here catches exceptions, so connection or query
            // errors reach the caller.
            clsOracleODPAccessOpr ora = new clsOracleODPAccessOpr(srcConnCred.GetConnectionString());
            var obj = ora.ExecuteScalar(query);
            // A null result counts as UTF-8 and returns true. Otherwise the value is upper-cased,
            // so al32utf8 also passes.
            if(obj!=null && !string.Equals(obj.ToString().ToUpper(), "AL32UTF8"))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL string; for example, O'Brien becomes
        /// O''Brien. Null passes through as null.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for use inside [ ]; for example, a]b becomes a]]b. Null passes
        /// through as null.
        /// </summary>
        private static string QuoteIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }




    }
}
