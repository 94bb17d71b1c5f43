/*
 * Hands out database connection credentials by asking a resource dispatcher for a resource ID and
 * then reading account details stored under that ID. Each public method builds a
 * procPLTResourceDispatcher on the shared data provider, sets its request fields, calls
 * ProcExecute and reads mResID; a null or empty ID ends in an exception instead of a credential.
 * ApplyNewWorkingDB requests a SQLFarmWorker resource and feeds the returned ID, as a data source
 * ID, into GetConnectionCredForDataSource. GetConnectionCredForDatabase maps the same account view
 * and then adds database and SAP fields read from a database view.
 */
#region using

using System;

using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.BizData;

#endregion

namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    /// <summary>
    /// 资源管理的入口类,负责处理分配资源的请求，或返回资源的配置文件，FreeResource请求
    /// </summary>
    public class clsResourceProvider
    {
        #region Define private data provider

        /// <summary>
        /// 处理资源的DataProvider, 基于IOMD DB
        /// </summary>
        private clsMSSqlAccessOpr _curDataProvider = null;

        #endregion

        #region Constructor and Clear Up for special settings

        /// <summary>
        /// 外部调用用新的Sql Connection的构造函数
        /// </summary>
        /// <param name="supportDBConnectionString">worker专用支撑数据库连接串</param>
        public clsResourceProvider(string supportDBConnectionString) : this(new clsMSSqlAccessOpr(supportDBConnectionString)) { }

        /// <summary>
        /// 内部使用构造函数
        /// </summary>
        /// <param name="curSupportDataProvider">Worker的支撑数据库DP</param>
        public clsResourceProvider(clsMSSqlAccessOpr curSupportDataProvider)
        {
            // The provider is kept as given and used for every dispatch and lookup in this
            // instance; the string constructor builds a new clsMSSqlAccessOpr from the connection
            // string and chains here.
            this._curDataProvider = curSupportDataProvider;
        }
        #endregion

        #region Public API functions

        /// <summary>
        /// 为独占式连接类型的SQL Worker分配独立的服务资源，并返回Credential
        /// </summary>
        /// <param name="execCaseID">请求执行Case ID</param>
        /// <returns></returns>
        public clsConnectionCredential ApplyNewWorkingDB(string execCaseID)
        {
            //Return the instance.
            clsConnectionCredential curWorkingConnCred = new clsConnectionCredential();

            //请求以Result的模式分配服务资源. 应该会返回ResourceID, Action返回最字符格式
            procPLTResourceDispatcher curResRequest = new procPLTResourceDispatcher(this._curDataProvider)
            {
                mResType = enuResourceCategory.SQLFarmWorker.ToString(),
                mExecCaseID = execCaseID
            };
            // ProcExecute must run before mResID is read; its inputs are only the resource type
            // SQLFarmWorker and the case ID set in the initializer.
            curResRequest.ProcExecute();

            //提取ResourceID
            string resourceID = curResRequest.mResID;

            //根据得到的ResourceID提取数据库访问信息
            if (string.IsNullOrEmpty(resourceID) == false)
            {
                // The worker's resource ID is passed as a data source ID into a second dispatch
                // for a database account at D_SuperAccount level, so that method's own exception
                // applies if the second request yields no ID.
                curWorkingConnCred = this.GetConnectionCredForDataSource(resourceID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.D_SuperAccount);
            }
            else
            {
                // On a null or empty ID the default credential created above is never returned.
                throw new clsException("ApplyWorkerRes", "", "Doesn't set the worker for SQL Farm.");
            }

            //Return
            return curWorkingConnCred;
        }

        /// <summary>
        /// 请求Data Source相关的数据库访问Credential
        /// </summary>
        /// <param name="dataSourceID"></param>
        /// <param name="accCategory"></param>
        /// <param name="accLevel"></param>
        /// <returns></returns>
        public clsConnectionCredential GetConnectionCredForDataSource(string dataSourceID, enuAccountCategory accCategory, enuDataAccessLevel accLevel)
        {
            //Return the instance.
            clsConnectionCredential rtnCred = new clsConnectionCredential();

            //local variant
            string resourceID = string.Empty;

            //请求以Result的模式分配服务资源. 应该会返回ResourceID, Action返回最字符格式
            procPLTResourceDispatcher curResRequest = new procPLTResourceDispatcher(this._curDataProvider);
            // Enum arguments are sent as their member names through ToString, so DataSourceAccount
            // travels as the text "DataSourceAccount".
            curResRequest.mResType = enuResourceCategory.DataSourceAccount.ToString();
            curResRequest.mDataSourceID = dataSourceID;
            curResRequest.mAccountCategory = accCategory.ToString();
            curResRequest.mDataAccessLevel = accLevel.ToString();
            // After this call mResID carries the account resource ID, or is empty, in which case
            // mResContent supplies the error text below.
            curResRequest.ProcExecute();

            //获取请求的ID.
            resourceID = curResRequest.mResID;

            //根据得到的ResourceID提取数据库访问信息
            if (string.IsNullOrEmpty(resourceID) == false)
            {
                //提取数据库相关信息, 代码较复杂. 
                dtCOMMDatabaseAccountVw curResult = new dtBaseOpr(new dtCOMMDatabaseAccountVw(new typLoginUserInfo()), this._curDataProvider).SearchByID(resourceID) as dtCOMMDatabaseAccountVw;
                // Enum.Parse turns the stored category text back into the enum; it throws
                // ArgumentException when the text matches no member name.
                rtnCred.DataSourceCategory = (enuDataSourceCategory)Enum.Parse(typeof(enuDataSourceCategory), curResult.mvDataSourceCategory);
                rtnCred.DataSourceID = curResult.mvDataSourceID;
                rtnCred.DataSourceName = curResult.mvDSName;
                rtnCred.OLEDBProvider = curResult.mvOLEDBProvider;
                rtnCred.DBProviderName = curResult.mvDBProviderName;
                rtnCred.ServicePort = curResult.mvServicePort;
                rtnCred.IdleTimeout = curResult.mvDSIdleTimeOut;
                rtnCred.PeakConnectionLimit = curResult.mvDSPeakConnectionLimit;
                rtnCred.PoolSize = curResult.mvDSPoolSize;
                // The account category comes from the stored view row, not from the accCategory
                // argument that was sent with the request.
                rtnCred.AccountCategory = (enuAccountCategory)Enum.Parse(typeof(enuAccountCategory), curResult.mAccountCategory);
                rtnCred.AccountDomain = curResult.mAccountDomain;
                rtnCred.AccountName = curResult.mAccount;
                // Domain, account name and password are copied as stored in the account view.
                rtnCred.AccountPwd = curResult.mPassword;
            }
            else
            {
                // The dispatcher's mResContent becomes the exception text, with the data source ID
                // passed alongside it.
                throw new clsException("GetDataSourceConnCred", dataSourceID, curResRequest.mResContent);
            }

            //Return
            return rtnCred;
        }


        /// <summary>
        /// 请求Database相关的DS数据库访问Credential
        /// </summary>
        /// <param name="databaseID">databaseID</param>
        /// <param name="accCategory">accCategory</param>
        /// <param name="accLevel">accLevel</param>
        /// <returns>Returns the credential</returns>
        public clsConnectionCredential GetConnectionCredForDatabase(string databaseID, enuAccountCategory accCategory, enuDataAccessLevel accLevel)
        {
            //Return the instance.
            clsConnectionCredential rtnCred = new clsConnectionCredential();

            //请求以Result的模式分配服务资源. 应该会返回ResourceID, Action返回最字符格式
            procPLTResourceDispatcher curResRequest = new procPLTResourceDispatcher(this._curDataProvider)
            {
                mDatabaseID = databaseID,
                mResType = enuResourceCategory.DatabaseAccount.ToString(),
                mAccountCategory = accCategory.ToString(),
                mDataAccessLevel = accLevel.ToString()
            };


            // Same dispatch as for a data source, but keyed by mDatabaseID with resource type
            // DatabaseAccount.
            curResRequest.ProcExecute();

            //获取请求的ID.
            string resourceID = curResRequest.mResID;

            //根据得到的ResourceID提取数据库访问信息
            if (string.IsNullOrEmpty(resourceID) == false)
            {
                //提取数据库相关信息, 代码较复杂. 
                dtCOMMDatabaseAccountVw curResult = new dtBaseOpr(new dtCOMMDatabaseAccountVw(new typLoginUserInfo()), this._curDataProvider).SearchByID(resourceID) as dtCOMMDatabaseAccountVw;
                // This account mapping repeats the one in GetConnectionCredForDataSource field for
                // field, so a change to either should be made in both.
                rtnCred.DataSourceCategory = (enuDataSourceCategory)Enum.Parse(typeof(enuDataSourceCategory), curResult.mvDataSourceCategory);
                rtnCred.DataSourceID = curResult.mvDataSourceID;
                rtnCred.DataSourceName = curResult.mvDSName;
                rtnCred.OLEDBProvider = curResult.mvOLEDBProvider;
                rtnCred.DBProviderName = curResult.mvDBProviderName;
                rtnCred.ServicePort = curResult.mvServicePort;
                rtnCred.IdleTimeout = curResult.mvDSIdleTimeOut;
                rtnCred.PeakConnectionLimit = curResult.mvDSPeakConnectionLimit;
                rtnCred.PoolSize = curResult.mvDSPoolSize;
                rtnCred.AccountCategory = (enuAccountCategory)Enum.Parse(typeof(enuAccountCategory), curResult.mAccountCategory);
                rtnCred.AccountDomain = curResult.mAccountDomain;
                rtnCred.AccountName = curResult.mAccount;
                rtnCred.AccountPwd = curResult.mPassword;

                //提取database information.
                dtCOMMDatabaseVw curdbResult = new dtBaseOpr(new dtCOMMDatabaseVw(new typLoginUserInfo()), this._curDataProvider).SearchByID(databaseID) as dtCOMMDatabaseVw;

                // The database view is looked up by the databaseID argument, not by the account
                // resource ID, so each successful call runs two lookups after the dispatch.
                rtnCred.DatabaseID = curdbResult.mDatabaseID;
                rtnCred.DatabaseName = curdbResult.mDatabaseName;

                // SAP fields are copied from the database view for every database, whatever data
                // source category was parsed above.
                rtnCred.SAP_AppServerHost = curdbResult.mAppServerHost;
                rtnCred.SAP_ClientLanguage = curdbResult.mClientLanguage;
                rtnCred.SAP_ClientNumber = curdbResult.mClientNumber;
                rtnCred.SAP_GroupServer = curdbResult.mGrpServer;
                rtnCred.SAP_SystemNumber = curdbResult.mSystemNumber;
            }
            else
            {
                // This throws a plain Exception rather than clsException, so handlers that catch
                // only clsException miss it; with DatabaseAccount, D_SuperAccount and database ID
                // DB1 the message reads "Can't found the DatabaseAccount and D_SuperAccount level
                // account for DB1 database".
                throw new Exception(string.Format("Can't found the {0} and {1} level account for {2} database", accCategory.ToString(), accLevel.ToString(), databaseID));
            }

            //Return
            return rtnCred;
        }
        #endregion
    }
}
