/*
 * Lists the string identifiers used when scheduling work: resource categories, service host-group
 * names, and the service category values that label each kind of job. Every host-group value ends
 * in Service, while the category values are camel-case words such as "fetcherMsSql" and never end
 * that way. All values are matched exactly as text, so the case inside each word matters. They are
 * also compiled into callers as constants.
 */
namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// [公元函数] 1011 调度中定义的相关资源常量
    /// </summary>
    public class mySvcSetting
    {
        /// <summary>
        /// [微服务关键字] -- 在WinServiceGroup 的
        /// </summary>
        public const string con_Resource_Category_SQLFarmWorker = "SQLFarmWorker";
        /// <summary>
        /// The three resource categories sit apart from the service categories below, so a resource
        /// lookup uses one of these three strings.
        /// </summary>
        public const string con_Resource_Category_ServiceCategory = "ServiceCategory";
        public const string con_Resource_Category_Clean = "Clean";

        /// <summary>
        /// Windows 服务的标志（预留）
        /// </summary>
        public const string con_Service_Category_WinSvc_Scheduler = "winServiceSchedule";

        /// <summary>
        /// HostGroup服务标志
        /// </summary>
        public const string con_Service_HostGroup_ServerMonitor = "ServerMonitorService";

        //业务推动类型服务：FtecherBW FetcherSAP
        public const string con_Service_HostGroup_FetcherBW = "FetcherBWService";
        public const string con_Service_HostGroup_FetcherSAP = "FetcherSAPService";

        //各种源数据提取服务 Fetcher
        public const string con_Service_HostGroup_Fetcher = "FetcherService";  //此处个数特指Fetcher服务的SOA+DTO+BIZLogic
        public const string con_Service_HostGroup_Email = "EmailService";
        public const string con_Service_HostGroup_DBOperator = "DBOperatorService";  //系统类型的数据操作
        public const string con_Service_HostGroup_Generator = "GeneratorService";  //此处个数特指生成服务的SOA+DTO+BIZLogic
        public const string con_Service_HostGroup_Scheduler = "SchedulerService";
        public const string con_Service_HostGroup_SysMaintain = "SysMaintainService";

        /// <summary>
        /// Fetcher中的各种类型的描述 -- Scheduler服务
        /// </summary>
        ///              AT 具体的功能项 如下
        public const string con_Service_Category_CreateDBInstance = "createDBInstance";           //AT01
        /// <summary>
        /// These five creation steps, for database instance, linked server, table structure, script
        /// and pre-script, each get a separate value, so a job names exactly one of them.
        /// </summary>
        public const string con_Service_Category_CreateDBLinkedServer = "createDBLinkedServer";      //AT02
        public const string con_Service_Category_CreateTableStructure = "createTableStructure";     //AT03
        public const string con_Service_Category_CreateSQLScript = "createSQLScript";           //AT04
        public const string con_Service_Category_CreatePreSQLScript = "createPreSQLScript";        //AT05
        public const string con_Service_Category_SynchTaskValidationData = "synchTaskValidationData"; //AT06 --原来在OJ平台中的调用。

        /// <summary>
        /// Deploy, execute, delete and cancel of a package are four distinct categories, so a
        /// cancel request is a job of its own and not a flag on an execute job.
        /// </summary>
        public const string con_Service_Category_DeploySSISPackage = "deploySSISPackage";         //AT07
        public const string con_Service_Category_ExecuteSSISPackage = "executeSSISPackage";        //AT08
        public const string con_Service_Category_DeleteSSISPackage = "deleteSSISPackage";         //AT09
        public const string con_Service_Category_CancelSSISPackage = "cancelSSISPackage";         //AT10

        public const string con_Service_Category_GrantDBAccess = "grantDBAccess";             //AT11
        /// <summary>
        /// Fetch categories exist for each source type, and the case inside them varies, for
        /// example "fetcherBw" beside "fetcherSAP". Comparisons must use the exact value.
        /// </summary>
        public const string con_Service_Category_FetcherBw = "fetcherBw";                 //AT12
        public const string con_Service_Category_FetcherSAP = "fetcherSAP";                 //AT13

        public const string con_Service_Category_FetcherMsSql = "fetcherMsSql";              //AT14
        public const string con_Service_Category_FetcherOracle = "fetcherOracle";             //AT15
        public const string con_Service_Category_FetcherVertica = "fetcherVertica";            //AT16
        public const string con_Service_Category_FetcherMySQL = "fetcherMySQL";              //AT16.1
        public const string con_Service_Category_FetcherPostgreSQL = "fetcherPostgreSQL";        //AT16.2
        public const string con_Service_Category_FetcherExcel = "fetcherExcel";              //AT17
        public const string con_Service_Category_FetcherSharePoint = "fetcherSharePoint";       //AT18

        /// <summary>
        /// Dispatch categories mirror the fetch categories per target type. The duplex and
        /// document-library targets have values of their own.
        /// </summary>
        public const string con_Service_Category_DispatchToMsSQL = "dispatchToMsSql";            //AT19
        public const string con_Service_Category_DispatchToOracle = "dispatchToOracle";           //AT20
        public const string con_Service_Category_DispatchToVertica = "dispatchToVertica";          //AT21
        public const string con_Service_Category_DispatchToExcel = "dispatchToExcel";            //AT22
        public const string con_Service_Category_DispatchToFTP = "dispatchToFTP";              //AT23
        /// <summary>
        /// The value is "dipsatchToOneBE". A retyped "dispatchToOneBE" does not equal it, so code
        /// should compare against this constant.
        /// </summary>
        public const string con_Service_Category_DispatchToOneBE = "dipsatchToOneBE";             //AT24
        public const string con_Service_Category_DispatchToMSSQLDuplex = "dispatchToMsSqlDuplex";      //AT25
        public const string con_Service_Category_DispatchToSharePoint = "dispatchToSharePoint";      //AT61

        public const string con_Service_Category_TabularRefresh = "tabularRefresh";             //AT27
        /// <summary>
        /// The execute categories run a script against one database type each, and they are
        /// separate from the fetch and dispatch categories of the same type.
        /// </summary>
        public const string con_Service_Category_ExecuteMsSql = "executeMsSql";              //AT28
        public const string con_Service_Category_ExecuteOracle = "executeOracle";             //AT29
        public const string con_Service_Category_ExecuteMySQL = "executeMySQL";              //AT29_1
        public const string con_Service_Category_ExecuteVertica = "executeVertica";            //AT30

        /// <summary>
        /// The service-prefixed values start with lower-case "service", unlike the host-group
        /// names, which end in "Service".
        /// </summary>
        public const string con_Service_Category_ServiceGenerator = "serviceGenerator";           //AT31 -- 19~21
        public const string con_Service_Category_ServiceGeneratorCommon = "serviceGeneratorCommon"; //AT32 -- 15~18
        public const string con_Service_Category_ServiceEmail = "serviceEmail";              //AT33 -- 27
        public const string con_Service_Category_ServiceDataExport = "serviceDataExport";         //AT34 -- 22~?
        public const string con_Service_Category_ServicePublish = "servicePublish";             //AT35 -- ?~26
        public const string con_Service_Category_ServiceLauncher = "serviceLauncher";            //AT36 -- ?~14 COMM

        public const string con_Service_Category_TaskResultValidation = "taskResultValidation";      //AT37 数据一致性校验

        //SysMaintainService 系统维护相关功能项
        public const string con_Service_Category_SysMaintain_RemoveAllCompletedExecCase = "sysRemoveAllCompletedExecCase";//AT42
        public const string con_Service_Category_SysMaintain_RemoveSpecificExecCase = "sysRemoveSpecificExecCase";//AT43
        public const string con_Service_Category_SysMaintain_HardwareInfoRefresh = "sysHardwareInfoRefresh";//AT44
        public const string con_Service_Category_SysMaintain_ServiceAccountValidation = "sysServiceAccountValidation";//AT45
        /// <summary>
        /// All system-maintenance values start with "sys". This constant's name begins con_service_
        /// with a lower-case s, so a search for con_Service_ does not find it.
        /// </summary>
        public const string con_service_Category_SysMaintain_HoldingTaskMonitor = "sysHoldingTaskMonitor";//AT46

        //[2016-10-19 Add]
        //SSIS 日志回写专用的服务类型
        public const string con_Service_Category_SysSynchSSISOperationLogByOperationID = "sysSynchSSISOperationLogByOperationID";//AT47
        /// <summary>
        /// The two log-synchronisation categories differ only in the identifier the job works from:
        /// an operation ID or an exec task ID.
        /// </summary>
        public const string con_Service_Category_SysSynchSSISOperationLogByExecTaskID = "sysSynchSSISOperationLogByExecTaskID";//AT48
    }
}
