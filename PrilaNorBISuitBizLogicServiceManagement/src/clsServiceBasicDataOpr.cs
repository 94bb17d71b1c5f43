/*
 * Gives the service hosts one object for their database work. It opens a support-database provider
 * and a separate operation-log provider, and it reads platform configuration, task rows and
 * generated files through the support connection. Around this sits the slave-service cycle:
 * Get_Slave_Service asks a dispatcher procedure for a host, Validate_Slave_Service pings that host
 * over WCF and flags failures in the database, and callers then record, release and update task
 * invocations and statuses. The Record_ methods build log items, stamp them with the host name,
 * addresses and calling method, and write them through the log provider. The instance shares its
 * support connection with the resource and execution-case providers it creates.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;
using System.Web;

using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.BizLogic.LogData;
using PrilaNor.BISuit.Comm;

namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    /// <summary>
    /// 数据服务基础数据操作类
    /// 给WCF Service提供后台处理支持
    /// </summary>
    public class clsServiceBasicDataOpr:IDisposable
    {

        /// <summary>
        /// 数据操作处理对象
        /// Service Operation本身是一个WCF Service
        /// 本身只需要一个数据连接支持即可工作
        /// </summary>
        public clsMSSqlAccessOpr _CurDataProvider = null;
      
        /// <summary>
        /// 资源提供逻辑组件对象
        /// </summary>
        public clsResourceProvider _ObjResProvider = null;
        /// <summary>
        /// 请求任务处理对象
        /// </summary>
        public clsExecCaseProvider _ObjExecProvider = null;
        /// <summary>
        /// 日志纪录处理对象
        /// </summary>
        private clsServiceOpeartionLog _ObjLogProvider = null;

        /// <summary>
        /// Passes empty strings, so both connection strings come from the configuration file.
        /// </summary>
        public clsServiceBasicDataOpr()
            : this(string.Empty,string.Empty)
        {

        }
        /// <summary>
        /// These hold the connection strings actually used, either the constructor arguments or the
        /// configured entries, and stay readable after construction.
        /// </summary>
        public string _CurSupportDBConnectionString = string.Empty;
        public string _CurServiceOperationLogDBConnectionString = string.Empty;
        public string _CurEnvType = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        public clsServiceBasicDataOpr(string supportDBConnectionString,string serviceOperationLogDBConnectionString)
        {
            // The support provider is created first. Any failure here, including a missing
            // configuration entry whose ConnectionString access throws, is replaced with a generic
            // exception naming the support database, so the original cause does not reach the
            // caller.
            if(_CurDataProvider == null)
            {
                try
                {
                    // A null or empty argument falls back to the named connection string in the
                    // configuration file.
                    if (!string.IsNullOrEmpty(supportDBConnectionString))
                    {
                        _CurSupportDBConnectionString = supportDBConnectionString;
                    }
                    else
                    {
                        _CurSupportDBConnectionString = ConfigurationManager.ConnectionStrings[myWebConfig.con_BISuit_SupportDB_ConnectionSet].ConnectionString;
                    }
                   _CurDataProvider = new clsMSSqlAccessOpr(_CurSupportDBConnectionString);

                }
                catch (Exception ex)
                {
                    throw new Exception("Need to configure the Support DB connection information.");
                }
            }
            // The log provider uses its own connection string, so operation logs can go to a
            // different database than task data. Failures are rethrown the same way, with a
            // log-specific message.
            if (this._ObjLogProvider == null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(serviceOperationLogDBConnectionString))
                    {
                        _CurServiceOperationLogDBConnectionString = serviceOperationLogDBConnectionString;
                    }
                    else
                    {
                        _CurServiceOperationLogDBConnectionString = ConfigurationManager.ConnectionStrings[myWebConfig.con_BISuit_LogDB_ConnectionSet].ConnectionString;
                    }
                    this._ObjLogProvider = new clsServiceOpeartionLog(_CurServiceOperationLogDBConnectionString);

                }
                catch (Exception ex)
                {
                    throw new Exception("Need to configure the Service Operation Log connection information.");
                }
            }
            // Both providers receive this instance's support provider rather than a new
            // connection, so all three work through one connection object.
            _ObjResProvider = new clsResourceProvider(this._CurDataProvider);
            _ObjExecProvider = new clsExecCaseProvider(this._CurDataProvider);
        }
        /// <summary>
        /// Only the data provider is released; a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_CurDataProvider != null)
            {
                _CurDataProvider.Dispose();
            }
            _CurDataProvider = null;
        }

        /// <summary>
        /// Runs the configuration data object's default query set with no added conditions and
        /// converts the resulting table into one configuration object. An empty table raises
        /// clsException instead of returning null, so callers get a non-null result or an
        /// exception.
        /// </summary>
        public dtPLTPlatformConfigure Get_Platform_Configuration()
        {
            dtPLTPlatformConfigure iData = null;
            dtBase objDT = new dtPLTPlatformConfigure(new typLoginUserInfo());
            dtBaseOpr mDtPLTCheck = new dtBaseOpr(objDT, this._CurDataProvider);
            clsQuery mDtPLTQuery = mDtPLTCheck.mCurDataInfo.GetQuerySet();
            DataTable mTBResult = mDtPLTCheck.SearchIntoDataTable(mDtPLTQuery);
            if (mTBResult != null && mTBResult.Rows.Count > 0)
            {
                iData = mDtPLTCheck.ConvertTableToDtBase(mTBResult) as dtPLTPlatformConfigure;
            }
            else
            {
                throw new clsException("PlatformConfigure", "", "doesn't initiate the platform configuration infor.");
            
            }
            return iData;

        }


        /// <summary>
        /// 服务获得Excel文件对象 
        /// </summary>
        /// <param name="genTaskID"></param>
        /// <param name="execCaseID"></param>
        /// <returns></returns>
        public byte[] PickUpGeneratorFile(string genTaskID,string execCaseID, out string fileName)
        {
            byte[] rtnArray = null;
            string rtnFilePath = string.Empty;
            fileName = string.Empty;

            // Loaded first, so a missing platform configuration fails the call before any task
            // lookup. Its generator folder account settings drive the impersonation below.
            dtPLTPlatformConfigure platformConfigure = this.Get_Platform_Configuration();

            dtBase dt = new dtEXECTaskList(new typLoginUserInfo());

            dtBaseOpr mTaskDispalyCheck = new dtBaseOpr(dt, this._CurDataProvider);
            clsQuery mTaskDispalyQuery = mTaskDispalyCheck.mCurDataInfo.GetQuerySet();
            // Only a row of this case and generator task whose status is Completed matches, so a
            // file is returned only after the generator finished. If several rows match, the first
            // one is used.
            mTaskDispalyQuery.mSelectSet.AddSelItem("TaskReturnData");

            mTaskDispalyQuery.mWhereSet.AddItem("ExecCaseID", execCaseID);
            mTaskDispalyQuery.mWhereSet.AddItem("TaskID", genTaskID);
            mTaskDispalyQuery.mWhereSet.AddItem("TaskStatus", enuTaskStatusCategory.Completed.ToString());

            System.Collections.ArrayList table = mTaskDispalyCheck.SearchIntoArrayList(mTaskDispalyQuery);
            // Without a Completed row the call raises Invalid Generator Task, and a row with blank
            // return data raises the attachment error. On these paths the method either returns
            // the file bytes or throws, and never returns null.
            if (table != null && table.Count>0)
            {
                string iTaskAttachment = clsArrayOpr.GetHashTableString(table[0] as Hashtable,"TaskReturnData");

                if (!string.IsNullOrWhiteSpace(iTaskAttachment))
                {
                    // TaskReturnData holds JSON with FilePath and FileName keys. The two values
                    // are concatenated as is, so FilePath must already end with a path separator;
                    // for example, a folder ending in a backslash plus report.xlsx gives the full
                    // file path.
                    Hashtable fileLocation = clsJSON.Decode(iTaskAttachment) as Hashtable;
                    rtnFilePath = clsArrayOpr.GetHashTableString(fileLocation, "FilePath");
                    fileName = clsArrayOpr.GetHashTableString(fileLocation, "FileName");

                    //判断是否要采用 远程服务的Anonymous访问方式
                    using (clsSecurityManagerExt bfManager = new clsSecurityManagerExt(
                                       platformConfigure.mFolderForGeneratorAcc,
                                       platformConfigure.mFolderForGeneratorDomain,
                                       platformConfigure.mFolderForGeneratorPwd))
                    {
                        // A flag of 1 means the generator folder is on the same server, and a
                        // local account is impersonated; any other value uses the domain account.
                        // The file is read inside the using block, before bfManager is disposed.
                        if (platformConfigure.mFolderForGeneratorIsLocalSameServer == 1)
                        {
                            bfManager.ImpersonateRemoteServerLocalAccount();
                        }
                        else
                        {
                            bfManager.ImpersonateDomainAccount();
                        }
                       
                        rtnArray = System.IO.File.ReadAllBytes(rtnFilePath + fileName);
                    }
                }
                else
                {
                    throw new clsException("PickUpGenFile",genTaskID,"The attachment doesn't be created by Generator");
                }
            }
            else
            {
                throw new clsException("PickUpGenFile", genTaskID, "Invalid Generator Task in ExecCase");
            }
            return rtnArray;
        }

        /// <summary>
        /// 获得特殊的统一数据源操作对象
        /// </summary>
        /// <param name="srcCategory"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public clsDataAccessOpr GetSpeicalDataSourceAccessOpr(clsConnectionCredential connCred)
        {
            // Builds the connection string from the credential and delegates, so the same category
            // switch decides the provider type.
            return GetSpeicalDataSourceAccessOpr(connCred.DataSourceCategory, connCred.GetConnectionString());
        }

        public clsDataAccessOpr GetSpeicalDataSourceAccessOpr(enuDataSourceCategory srcCategory, string connString)
        {


            // Each call creates a new access object for the given connection string, and the
            // caller owns it. Categories other than the four listed throw an exception naming the
            // category.
            switch (srcCategory)
            {
                case enuDataSourceCategory.MSSqlServer:
                    return new clsMSSqlAccessOpr(connString);
                case enuDataSourceCategory.MySQL:

                    return new clsMySQLAccessOpr(connString);
                case enuDataSourceCategory.PostgreSQL:
                    
                    return new clsPostgreSQLAccessOpr(connString);
                case enuDataSourceCategory.Oracle:
                    //老版本的相关方法不支持
                    //针对分组Count(*) over()每组只出现结果的一行问题，改成同一个QueryID，16行代表正常的。

                    return new clsOracleODPAccessOpr(connString);

                default:
                    throw new Exception("Not supported Data Source:" + srcCategory.ToString());
            }
        }

        /// <summary>
        /// 寻找一个可用的从服务器
        /// </summary>
        /// <param name="serviceCategory"></param>
        /// <param name="taskCategory"></param>
        /// <param name="environmentType"></param>
        /// <param name="serviceURL"></param>
        /// <returns></returns>
        public string Get_Slave_Service(string serviceCategory, string taskCategory, string environmentType, out string serviceURL)
        {

            bool pingRes = false;
            string serviceID = string.Empty;
            serviceURL = string.Empty;
            // Loops until a host answers or none is left. Each pass asks the dispatcher for a host
            // of the given category and task; a host that fails the ping is flagged failed by
            // Validate_Slave_Service, and the dispatcher is asked again. For example, if the first
            // host returned fails and the second answers, the second ID and URL are returned. If
            // the dispatcher returns no ID, both the ID and the URL come back empty.
            while (!pingRes)
            {
                procPLTResourceDispatcher resDis = new procPLTResourceDispatcher(this._CurDataProvider);
                // The resource type is fixed to the ServiceCategory name, and the environment type
                // is passed through as given, even when empty.
                resDis.mResType = enuResourceCategory.ServiceCategory.ToString();
                resDis.mServiceCategory = serviceCategory;
                resDis.mTaskCategory = taskCategory;
                resDis.mEnvironmentType = environmentType;
                resDis.ProcExecute();

                serviceURL = resDis.mResContent;
                //调用Dispatcher找un用资源
                serviceID = resDis.mResID;

                if (!string.IsNullOrEmpty(serviceID))
                {
                    pingRes = this.Validate_Slave_Service(serviceCategory, taskCategory, serviceID, serviceURL);

                }
                else
                {
                    pingRes = true;
                    serviceID = string.Empty;
                    serviceURL = string.Empty;
                }
            }
            return serviceID;
        }

        /// <summary>
        /// 安排下一步行动项目
        /// </summary>
        /// <param name="execCaseID"></param>
        public bool Register_NextStepTask(string execCaseID,out string errMsg)
        {
            // Returns false with errMsg set instead of throwing, both when no schedule host is
            // found and when the lookup or the WCF call fails.
            bool rtnValue = true;
            errMsg = string.Empty;
            string masterServiceUrl = string.Empty;
            try
            {
                //首先调用给服务计算服务，进行下一步任务处理，如获得计划服务
                if (!string.IsNullOrEmpty(Get_Slave_Service(enuServiceCategory.ScheduleService.ToString()
                    , enuTaskCategory_Schedule.RegisterSchedule.ToString()
                    , string.Empty
                    , out masterServiceUrl)))
                {
                    //向服务调度中心，注册本身的任务
                    //调用ScheduleService服务继续进度
                    using (ChannelFactory<PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract> channelFactory = new ChannelFactory<PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract>(new BasicHttpBinding(), masterServiceUrl))
                    {
                        // The channel uses a default BasicHttpBinding to the dispatched URL. The
                        // factory is disposed after the single RegisterNextStepTask call, so each
                        // call builds a fresh factory.
                        PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract serviceProxy = channelFactory.CreateChannel();
                        serviceProxy.RegisterNextStepTask(execCaseID);

                    }
                }
                else
                {
                    rtnValue = false;
                    errMsg = "No enabled service host for ScheduleService / RegisterSchedule.";
                }
            }
            catch (Exception ex)
            {
                rtnValue = false;
                errMsg = ex.Message;
            }
            return rtnValue;
        }

        /// <summary>
        /// 更新资源出逾期情况
        /// </summary>
        /// <param name="serviceID"></param>
        /// <param name="execCaseID"></param>
        /// <param name="execTaskID"></param>
        public bool Register_Service_Invokeing_Item(string serviceID, string serviceURL, string execCaseID, string execTaskID,out string errMsg)
        {
            bool rtnValue = true;
            errMsg = string.Empty;
            try
            {
                // Recording runs in its own transaction on the shared support connection. On any
                // failure it rolls back and reports through errMsg instead of throwing.
                this._CurDataProvider.TransactionBegin();
                procPLTRecordServiceInvokingItem execProc = new procPLTRecordServiceInvokingItem(this._CurDataProvider)
                {
                    mServiceID = serviceID,
                    mServiceURL = serviceURL,
                    mExecCaseID = execCaseID,
                    mExecTaskID = execTaskID
                };
                execProc.ProcExecute();
                this._CurDataProvider.TransactionCommit();
            }
            catch (Exception ex)
            {
                rtnValue = false;
                errMsg = ex.Message;
                this._CurDataProvider.TransactionRollBack();
            }
            return rtnValue;

            
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="execCaseID"></param>
        /// <param name="execTaskID"></param>
        public void Release_Service_Invoke_Item(string execCaseID, string execTaskID)
        {

            // Unlike the register call, this runs without a transaction or a catch, so procedure
            // errors reach the caller.
            procPLTReleaseServiceInvokingItem execProc = new procPLTReleaseServiceInvokingItem(this._CurDataProvider)
            {
                mExecCaseID = execCaseID,
                mExecTaskID = execTaskID
            };
            execProc.ProcExecute();

        }

        /// <summary>
        /// 检查任务执行的当前状态
        /// </summary>
        /// <param name="execTaskID"></param>
        /// <returns></returns>
        public enuTaskStatusCategory Check_ExecTask_CurrentStatus(string execTaskID)
        {
            // NotDefined is returned when the task row is missing or its status is null or blank.
            // A stored name that is not a member of the enum makes Enum.Parse throw, and the parse
            // here is case-sensitive.
            enuTaskStatusCategory rtnStatus = enuTaskStatusCategory.NotDefined;

            dtBaseOpr taskCheck = new dtBaseOpr(new dtEXECTaskList(new typLoginUserInfo()), this._CurDataProvider);
           
            clsQuery taskQuery = taskCheck.mCurDataInfo.GetQuerySet();
            taskQuery.mSelectSet.AddSelItem("TaskStatus");
            taskQuery.mWhereSet.AddItem("ExecTaskID", execTaskID);

            object rtnQueryResult = taskCheck.SearchScalar(taskQuery);
            if (rtnQueryResult != null && rtnQueryResult != DBNull.Value && !string.IsNullOrWhiteSpace(rtnQueryResult.ToString()))
            {
                string taskStatus = rtnQueryResult.ToString();
                rtnStatus = (enuTaskStatusCategory)Enum.Parse(typeof(enuTaskStatusCategory), taskStatus);
            }
            return rtnStatus;

        }

        public void Check_ExecTask_IsProcessing(string actionName,string execTaskID)
        {
            // Any status other than Processing, including NotDefined for a missing task, throws
            // clsException tagged with the action name.
            if (this.Check_ExecTask_CurrentStatus(execTaskID) != enuTaskStatusCategory.Processing)
            {
                throw new clsException(actionName, string.Empty, "The current task has been cancelled or any exception happened.");
            }
        }

        /// <summary>
        /// 更新任务执行状态
        /// </summary>
        /// <param name="execTaskID"></param>
        /// <param name="taskStatus"></param>
        public void Update_ExecTask_Status(string execTaskID, enuTaskStatusCategory taskStatus, string resultDesc, int qtyOfRecord = 0)
        {
            // Delegates with no audit flag, an empty rerunner ID, and empty task data and return
            // data; the record quantity defaults to 0.
            this.Update_ExecTask_Status(execTaskID, taskStatus, false, string.Empty, resultDesc, string.Empty, string.Empty, qtyOfRecord);
           
        }

        /// <summary>
        /// 更新任务执行状态
        /// </summary>
        /// <param name="execTaskID"></param>
        /// <param name="taskStatus"></param>
        /// <param name="isPastAudit"></param>
        /// <param name="resultDesc"></param>
        public void Update_ExecTask_Status(string execTaskID, enuTaskStatusCategory taskStatus, bool isPastAudit, string reRunnerID, string resultDesc, string taskData, string taskReturnData,int qtyOfRecord)
        {
            // The status is stored as its enum name and the audit flag as 1 or 0. All other values
            // go to the procedure as given, including empty strings.
            procEXECUpdateExecTaskStatus execProc = new procEXECUpdateExecTaskStatus(this._CurDataProvider)
            {
                mExecTaskID = execTaskID,
                mTaskStatus = taskStatus.ToString(),
                mIsPastAudit = isPastAudit?1:0,
                mRerunByID = reRunnerID,
                mResultDesc = resultDesc,
                mTaskData = taskData,
                mTaskReturnData = taskReturnData,
                mQtyOfTaskData=qtyOfRecord

            };
            execProc.ProcExecute();

        }

        #region 判断服务是否可用

        private bool Validate_Slave_Service(string serviceCategory, string taskCategory, string serviceID, string serviceURL)
        {
            bool rtnServiceStatus = false;
            string errMsg = string.Empty;
            //1. 按照类型进行判断

            try
            {
                //如果是DataFlowService 或者 WeiXinService,则是直接WCF方式
                enuServiceCategory iServiceCategory = (enuServiceCategory)Enum.Parse(typeof(enuServiceCategory), serviceCategory);
                // serviceCategory is parsed inside the try, so an unknown name counts as a failed
                // ping. Each known category pings its own contract with Touch over a default
                // BasicHttpBinding, and only a Touch that returns sets the result to true.
                switch (iServiceCategory)
                {
                    case enuServiceCategory.ScheduleService:
                        using (ChannelFactory<PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract> channelFactory = new ChannelFactory<PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract>(new BasicHttpBinding(), serviceURL))
                        {
                            PrilaNor.BISuit.Service.Interface.IScheduleCenterServiceContract serviceProxy = channelFactory.CreateChannel();
                            serviceProxy.Touch();
                            rtnServiceStatus = true;

                        }
                        break;
                    case enuServiceCategory.DataFlowService:
                        using (ChannelFactory<PrilaNor.BISuit.Service.Interface.IDataFlowTaskServiceContract> channelFactory = new ChannelFactory<PrilaNor.BISuit.Service.Interface.IDataFlowTaskServiceContract>(new BasicHttpBinding(), serviceURL))
                        {
                            PrilaNor.BISuit.Service.Interface.IDataFlowTaskServiceContract serviceProxy = channelFactory.CreateChannel();
                            serviceProxy.Touch();
                            rtnServiceStatus = true;
                        }
                        break;
                    case enuServiceCategory.WeiXinService:
                        using (ChannelFactory<PrilaNor.BISuit.Service.Interface.IWeiXinServiceContract> channelFactory = new ChannelFactory<PrilaNor.BISuit.Service.Interface.IWeiXinServiceContract>(new BasicHttpBinding(), serviceURL))
                        {
                            PrilaNor.BISuit.Service.Interface.IWeiXinServiceContract serviceProxy = channelFactory.CreateChannel();
                            serviceProxy.Touch();
                            rtnServiceStatus = true;
                        }
                        break;
                    // Reached only by a numeric string outside the three defined values, since
                    // Enum.Parse accepts numbers. The result stays false, so the host is flagged
                    // with an empty message.
                    default: break;
                }

            }
            catch (Exception ex)
            {
                rtnServiceStatus = false;
                errMsg = ex.Message;
            }
            // A failed check marks the slave row as failed, storing the exception message and a
            // timestamp from clsDateTimeOpr.GetFullDateTime as its last dispatch time. The update
            // is keyed by ServiceID.
            if (!rtnServiceStatus)
            {
                //更新状态错误消息至数据库中
                dtBaseOpr dtCheck = new dtBaseOpr(new dtPLTServiceSlave(new typLoginUserInfo()), this._CurDataProvider);
                clsQuery mDtQuery = dtCheck.mCurDataInfo.GetQuerySet();
                mDtQuery.mUpdateSet.AddItem("IsFailed", 1);
                mDtQuery.mUpdateSet.AddItem("ErrMsg", errMsg);
                mDtQuery.mUpdateSet.AddItem("LastDispatchDateTime", clsDateTimeOpr.GetFullDateTime());
                mDtQuery.mWhereSet.AddItem("ServiceID", serviceID);
                dtCheck.Update(mDtQuery.ToString(enuQueryOperate.enuUpdate));

            }
            return rtnServiceStatus;
        }
        #endregion


        #region 检索满足前提条件

        /// <summary>
        /// 找出当前状态是否满足前提条件
        /// 如果不满足，有什么错误原因
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="errDesc"></param>
        /// <returns></returns>
        public int Check_ExecutionCase_PreCondition(string execCaseID ,string taskID,out string errDesc)
        {
            // A blank task ID or the literal NONE skips the database check and returns 1 with
            // GoAhead. Otherwise the check procedure runs for the PreCondition category, and its
            // result and description are returned unchanged.
            if (!string.IsNullOrWhiteSpace(taskID) && !string.Equals(taskID, "NONE"))
            {
                //'    procEXECConditionCheck    CaseID,  'PreCondition',
                //    procEXECConditionCheck,execTaskID- 判断步骤
                //    procEXECConditionCheck,taskID- 判断节点ID
                procEXECConditionCheck execProc = new procEXECConditionCheck(this._CurDataProvider);
                execProc.mExecCaseID = execCaseID;
                execProc.mTaskID = taskID;
                execProc.mConditionCategory = "PreCondition";
                execProc.ProcExecute();
                errDesc = execProc.mFinalDesc;
                return execProc.mFinalCheckResult;
            }
            else
            {
                errDesc = "GoAhead";
                return 1;
            }
        }

        #endregion

        #region 服务方法操作日志
        /// <summary>
        /// 纪录警告是否成功
        /// </summary>
        /// <param name="serviceCategory"></param>
        /// <param name="taskCategory"></param>
        /// <param name="action"></param>
        /// <param name="actionData"></param>
        /// <param name="resultMsg"></param>
        /// <param name="impactQty"></param>
        public void Record_SvcOpsWarning(string serviceCategory, string taskCategory, string execCaseId,string execTaskID,string taskID, string taskName, string action, string actionData, int dataVersion, string resultMsg, int impactQty)
            {
            // Same as the other overloads, but with the status fixed to Warning.
            this.Record_SvcOpsLog(serviceCategory, taskCategory, execCaseId,  execTaskID, taskID, taskName,  action, actionData, dataVersion, enuTaskStatusCategory.Warning.ToString(), resultMsg, impactQty);
        
       
        }


        /// <summary>
        /// 纪录操作是否成功
        /// </summary>
        /// <param name="isSuccessed"></param>
        /// <param name="serviceCategory"></param>
        /// <param name="taskCategory"></param>
        /// <param name="action"></param>
        /// <param name="actionData"></param>
        /// <param name="resultMsg"></param>
        /// <param name="impactQty"></param>
        public void Record_SvcOpsLog(string serviceCategory, string taskCategory, string execCaseId, string execTaskID, string taskID, string taskName, string action,string actionData, int dataVersion, bool isSuccessed, string resultMsg, int impactQty = 0)
        {
            // Maps the success flag to Completed or Failed before delegating.
            this.Record_SvcOpsLog(serviceCategory, taskCategory, execCaseId,  execTaskID, taskID, taskName, action,  actionData, dataVersion, isSuccessed ? enuTaskStatusCategory.Completed.ToString() : enuTaskStatusCategory.Failed.ToString(), resultMsg, impactQty);
        
        }

        /// <summary>
        /// Fills a log item from the given fields. Host information and the calling method are
        /// added later by the overload that takes the item.
        /// </summary>
        public void Record_SvcOpsLog(string serviceCategory, string taskCategory, string execCaseId, string execTaskID, string taskID, string taskName, string action,string actionData, int dataVersion, string taskStatus, string resultMsg, int impactQty = 0)
        {
            //1. 初始化操作日志
            dtLOGServiceOperation dtItem = new dtLOGServiceOperation(new typLoginUserInfo())
            {
                mServiceCategory = serviceCategory,
                mTaskCategory = taskCategory,
                mExecCaseID = execCaseId,
                mExecTaskID = execTaskID,
                mTaskID=taskID,
                mTaskName=taskName,
                mAction=action,
                mActionData =actionData,
                mDataVersion=dataVersion,
                mTaskStatus = taskStatus,
                mResultDescription = resultMsg,
                mImpactedRecords = impactQty
            };

            this.Record_SvcOpsLog(dtItem);
        
        }

        /// <summary>
        /// Used for schedule-level entries: only category, schedule ID, status and message are set,
        /// so the execution case and task fields keep the item's defaults.
        /// </summary>
        public void Record_SvcOpsLog(string serviceCategory, string taskCategory, string scheduleID, bool isSuccessed, string errMsg)
        {
            dtLOGServiceOperation dtItem = new dtLOGServiceOperation(new typLoginUserInfo())
            {
                mServiceCategory = serviceCategory.ToString(),
                mTaskCategory = taskCategory,
                mScheduleID = scheduleID,
                mTaskStatus = isSuccessed ? enuTaskStatusCategory.Completed.ToString() : enuTaskStatusCategory.Failed.ToString(),
                mResultDescription = errMsg
            };
            this.Record_SvcOpsLog(dtItem);
        
        }

        

        public void Record_SvcOpsLog(dtLOGServiceOperation dtItem)
        {
            //获得调用的方法名
            StackTrace stackTrace = new StackTrace();
            // The frames of this method and the overloads that lead here are skipped, so the
            // logged caller is the public logging caller; when that frame has no reflected type,
            // the last logging overload is used instead.
            int iFrame = 1;
            // The bound FrameCount - 1 keeps GetFrame in range. For example, when a task method
            // calls Record_SvcOpsWarning, frame 1 is the string-status overload and frame 2 is
            // Record_SvcOpsWarning. Both match and are skipped, so iFrame stops at 3, the task
            // method.
            while (iFrame < stackTrace.FrameCount - 1 && stackTrace.GetFrame(iFrame).GetMethod().DeclaringType == typeof(clsServiceBasicDataOpr)
                && stackTrace.GetFrame(iFrame).GetMethod().Name.StartsWith("Record_SvcOps"))
            {
                iFrame++;
            }
            MethodBase mBase = stackTrace.GetFrame(iFrame).GetMethod();
            if (mBase.ReflectedType == null)
            {
                mBase = stackTrace.GetFrame(iFrame - 1).GetMethod();
            }
            // Host name and addresses are looked up again on every log call, before the caller's
            // method and class names are stored.
            this.InitSvcOpsServerInfo(dtItem);
            dtItem.mDLLCallMethodName = mBase.Name;
            dtItem.mDLLCalssName = mBase.ReflectedType.Name;

            // Written through the log provider, which uses the log connection string rather than
            // the support one.
            _ObjLogProvider.RecordServiceOpeartionLog(dtItem);
        }

        private void InitSvcOpsServerInfo(dtLOGServiceOperation dtItem)
        {
            string hostName = Dns.GetHostName();

            // Resolves this machine's own host name, so the list holds the addresses that name
            // resolves to.
            IPAddress[] myIPs = Dns.GetHostAddresses(hostName);
            List<string> iIPAddress = new List<string>();
            foreach (IPAddress address in myIPs)
            {
                // The pattern keeps addresses made of four dot-separated digit groups, which
                // leaves IPv6 addresses out. The kept addresses are joined with semicolons.
                if (Regex.IsMatch(address.ToString(), @"^\d+.\d+.\d+.\d+$"))
                {
                    iIPAddress.Add(address.ToString());

                }
            }

            dtItem.mHostServerName = hostName;
            dtItem.mHostServerIP = string.Join(";", iIPAddress.ToArray());
        }


        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="taskCategory"></param>
        /// <param name="errMsg"></param>
        public void Record_SysOpsLog_Invoke(string taskCategory, string errMsg)
        {
            // Uses the fixed function name SlaveTaskInvoke and priority 1, with the task category
            // as the action and no case or task fields.
            this.Record_SysOpsLog("SlaveTaskInvoke", taskCategory, 1, string.Empty, errMsg, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="action"></param>
        /// <param name="priority"></param>
        /// <param name="msgCategory"></param>
        /// <param name="msgContent"></param>
        /// <param name="execCaseID"></param>
        public void Record_SysOpsLog(string funName, string action, int priority, string msgCategory, string msgContent, string execCaseID)
        {
            // Fills the case name, task ID and task name with empty strings.
            this.Record_SysOpsLog(funName, action, priority, msgCategory, msgContent, execCaseID, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="action"></param>
        /// <param name="priority"></param>
        /// <param name="msgCategory"></param>
        /// <param name="msgContent"></param>
        /// <param name="execCaseID"></param>
        /// <param name="execCaseName"></param>
        /// <param name="execTaskID"></param>
        /// <param name="execTaskName"></param>
        public void Record_SysOpsLog(string funName, string action, int priority, string msgCategory, string msgContent, string execCaseID, string execCaseName, string execTaskID, string execTaskName)
        {
            dtLOGSystemOperation dtItem = new dtLOGSystemOperation(new typLoginUserInfo())
            {
                //日志基础信息
                mFunctionName = funName,
                mAction = action,
                mPriority = priority,
                mMessageCategory = msgCategory,
                mMessageContent = msgContent,
                //操作对应的对象
                mExecCaseID = execCaseID,
                mExecCaseName = execCaseName,
                mExecTaskID = execTaskID,
                mExecTaskName = execTaskName

            };

            this.Record_SysOpsLog(dtItem);

        }

        public void Record_SysOpsLog(dtLOGSystemOperation dtItem)
        {

            //执行日志操作
            _ObjLogProvider.RecordSysLog(dtItem);
        }

        #endregion

        public string GetCurrentHostName()
        {
            string strActionRst = string.Empty;
            try
            {
                string hostName = Dns.GetHostName();


                //取得服务的相关信息

                HttpContext ctx = HttpContext.Current;
                // When there is a current HTTP request, the last URL segment is cut from the
                // absolute URI at the point where it ends in the path part, and any trailing slash
                // is trimmed. For example, a request path ending in /app/Svc.svc yields the
                // address ending in /app.
                if (ctx != null)
                {
                    string fileName = ctx.Request.Url.AbsolutePath;

                    if (ctx.Request.Url.Segments != null)
                    {
                        fileName = ctx.Request.Url.Segments[ctx.Request.Url.Segments.Length - 1];
                    }
                    // Removes the last path segment to leave the service base address.
                    strActionRst = ctx.Request.Url.AbsoluteUri.Remove(ctx.Request.Url.GetLeftPart(UriPartial.Path).Length - fileName.Length, fileName.Length);
                    if (strActionRst.EndsWith("/"))
                    {
                        strActionRst = strActionRst.TrimEnd('/');
                    }
                }
                // Without a request, or when nothing was derived from it, the configured local
                // service host name setting is used. Any exception is swallowed, and the value
                // reached so far, possibly empty, is returned.
                if (string.IsNullOrEmpty(strActionRst))
                {
                    strActionRst = ConfigurationManager.AppSettings[myConstDefine.con_OneBEsPlus_WebConfig_URL_LocalServiceHostName];
                }
            }
            catch
            {
            }
            return strActionRst;
        }

        public void RegisterHostService(string serviceCategory, string taskCategory, string hostName, string serviceURL, string invokeMethod)
        {
            // Registration is silently skipped unless the URL, task category and service category
            // are all non-empty. The host name and invoke method may be empty.
            if (!string.IsNullOrEmpty(serviceURL) && !string.IsNullOrEmpty(taskCategory)
                 && !string.IsNullOrEmpty(serviceCategory))
            {
                procPLTServiceSlaveRegister execProc = new procPLTServiceSlaveRegister(this._CurDataProvider)
                {
                    mServiceCategory = serviceCategory,
                    mTaskCategory = taskCategory,
                    mHostName = hostName,
                    mServiceURL = serviceURL,
                    mInvokeMethod = invokeMethod
                };
                execProc.ProcExecute();
            }
        }





    }
}
