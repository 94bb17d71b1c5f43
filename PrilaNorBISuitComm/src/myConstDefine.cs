/*
 * Gathers further configuration key names and literal values for the scheduling side of the suite.
 * They cover service ports and names, batch sizes, script markers, system field keys, monitoring
 * and upload-time settings for three sales data feeds, scheduler job categories and statuses,
 * e-mail request categories and data category keys. Most values are keys resolved against the
 * configuration file, and the trailing comments often record the value expected under the key.
 * Like the other constants, each value is compiled into its callers, so a changed value needs
 * those callers rebuilt.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// [原子函数33]1001  公元系统中个性化处理常量定义
    /// </summary>
    public class myConstDefine
    {
        /// <summary>
        /// [OneBEs+] -- WebConfig 中的Key常量定义
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_Connection_LogDB = "OneBEsLogDBConnection"; //DB服务类型终端的日志配置表，所用的Connection 常数定义

        /// <summary>
        /// This key's setting governs starting the schedule service. con_Web_Schedule_IsStart below
        /// is a different key, "NeedToStartScheduler", so the two resolve to separate entries.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_Service_Schedule_Start = "OneBEsPlus_Service_Schedule_Start";
        /// <summary>
        /// This key is separate from myWebConfig.con_BISuit_LocalServiceProviderMark, whose key
        /// carries the FE_BISuit_ prefix, so the two read different configuration entries.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_URL_LocalServiceProviderMark = "LocalServiceProviderMark";//OneBEsPlus_URL_LocalServiceProviderMark  修改为如下的值：2017-1-12 13:53:24
        public const string con_OneBEsPlus_WebConfig_URL_LocalServiceHostName = "LocalServiceHostName";

        /// <summary>
        /// The trailing comments mention another key name, but the lookup uses only the string
        /// value, "OneBEsSchedulerServicePort" here and "OneBEsSchedulerServiceName" below.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_SchedulerService_Port = "OneBEsSchedulerServicePort"; //OneBEsPlus_Port_SchedulerServiceHost
        public const string con_OneBEsPlus_WebConfig_SchedulerService_SvcName = "OneBEsSchedulerServiceName"; //OneBEsPlus_Port_SchedulerServiceHost

        public const string con_OneBEsPlus_WebConfig_ServerMonitorService_Port = "OneBEsServerMonitorServicePort";
        public const string con_OneBEsPlus_WebConfig_ServerMonitorService_SvcName = "OneBEsServerMonitorServiceName";

        /// <summary>
        /// Each of these two keys names a configured batch size for one operation. The number
        /// itself is kept in configuration, not here.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_BatchRowSize_SAP = "OneBEsPlus_Batch_SAPSize";
        public const string con_OneBEsPlus_WebConfig_BatchRowSize_Dispatch = "OneBEsPlus_Batch_DispatchSize";

        //[2016-12-19 Add]
        //OneBEsWinSvcPort：“9200”
        //OneBEsWinSvcServiceName：“OneBEsWinSvc”
        public const string con_OneBEsPlus_WebConfig_WinSvc_Port = "OneBEsWinSvcPort";
        /// <summary>
        /// Read together with the port key above, this gives the host port and service name. The
        /// comments above record the pair of values expected under these keys.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_WinSvc_ServiceName = "OneBEsWinSvcServiceName";

        /// <summary>
        /// The noted value "_GUID$" is the same text that myConstDB.con_CustScript_DBLinkMark holds
        /// as a constant.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_Mark_ForDBLinked = "OneBEsPlus_Mark_ForDBLinked";//OneBEsPlus_Mark_ForDBLinked   "_GUID$"
        public const string con_OneBEsPlus_WebConfig_Mark_CustomizedParameter = "OneBEsPlus_Mark_CustomizedParameter";//OneBEsPlus_Mark_CustomizedParameter  "*P*", 专用连接服务器标记
        /// <summary>
        /// There are three subset-marker keys, for begin, replace and end. The key prefixes differ
        /// in case, OneBesPlus against OneBEsPlus, and each lookup uses its string exactly as
        /// written.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_Mark_Script_SubSet_End = "OneBesPlus_Mark_Script_SubSet_End";
        public const string con_OneBEsPlus_WebConfig_Mark_Script_SubSetReplace = "OneBEsPlus_Mark_Script_SubSetReplace";
        public const string con_OneBEsPlus_WebConfig_Mark_Script_SubSet_Begin = "OneBEsPlus_Mark_Script_SubSet_Begin";

        /// <summary>
        /// [OneBEsPlus] -- 测试批次这个内字段的存储值
        /// </summary>
        //[2017-02-27 ADD]
        public const string con_OneBEsPlus_WebConfig_SysField_ExecCaseID = "OneBEsPlus_SysField_ExecCaseID";//OneBEsPlus_SysField_ExecCaseID  "MEU_AT_ExecCase"
        /// <summary>
        /// Like the exec-case key above, these keys name settings whose expected values, field
        /// names, are given in the trailing comments.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_SysField_ExecLoadDT = "OneBEsPlus_SysField_LoadDT";//OneBEsPlus_SysField_LoadDT         "MEU_AT_LoadDate"
        public const string con_OneBEsPlus_WebConfig_SysField_Version = "OneBEsPlus_SysField_Version";//OneBEsPlus_SysField_Version         "MEU_AT_Version"

        #region 数据监控邮件定制化参数

        //[2016-12-02 Update]

        #region  APJ Sales_Country_LOF 特有监控参数配置
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_SalesOrg = "APJCountryLOFSalesOrg";//APJ_Sales_Country_LOF 业务实体
        /// <summary>
        /// Each of the three feeds has the same three keys: business entity, function group code
        /// and tower code. Adding a feed means adding a matching trio with its own prefix.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_FunctionGroupCodeNew = "APJCountryLOFFunctionGroupCodeNew";//APJ_Sales_Country_LOF 功能项参数
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_TowerCode = "APJCountryLOFTowerCode";//APJ_Sales_Country_LOF TowerCode
        #endregion

        #region  APJ_Sales_Country_LOS 特有监控参数配置
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_SalesOrg = "APJCountryLOSSalesOrg";//APJ_Sales_Country_LOS 业务实体
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_FunctionGroupCodeNew = "APJCountryLOSFunctionGroupCodeNew";//APJ_Sales_Country_LOS 功能项参数
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_TowerCode = "APJCountryLOSTowerCode";//APJ_Sales_Country_LOS TowerCode
        #endregion

        #region  APJ_Sales_HUB_LOF 特有监控参数配置
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_SalesOrg = "APJHUBLOFSalesOrg";//APJ_Sales_HUB_LOF 业务实体
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_FunctionGroupCodeNew = "APJHUBLOFFunctionGroupCodeNew";//APJ_Sales_HUB_LOF 功能项参数
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_TowerCode = "APJHUBLOFTowerCode";//APJ_Sales_HUB_LOF TowerCode
        #endregion

        #region  ONE BE APJ数据质量超时邮件通知Web.Config中的但参数Key
        /// <summary>
        /// This key string is identical to clsConstSet.con_OneBE_RIT_DataValidationURL, so both
        /// constants read the same configuration entry.
        /// </summary>
        public const string con_RIT_Email_DataValidationReviewURL = "RIT_DataValidationReviewURLTemplate";//[20160928 Add] Data ReView URL
        #endregion

        #region 上传时间点相关参数[ 特定 ]  数据质量超时质量邮件通知上传邮件的判定条件
        /// <summary>
        /// APJ_Sales_Country_LOF 的Upload 时限的描述28/09/2016 06:10:00
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_UploadTimePoint = "APJCountryLOFUploadTimePoint"; //当蚂蚁并不是这个时间点之后时刻的意思。
        /// <summary>
        /// For each feed, the time-point key and its before-rule and after-rule keys work as a set.
        /// A timeout check needs all three values read from configuration.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_UploadTimePoint_BeforeRule = "APJCountryLOFUploadBeforeTimePointRule";  //转换为"是否是30天内此时约定的钟点-5分钟过去"的这个时刻。
        public const string con_OneBEsPlus_WebConfig_APJCountryLOF_UploadTimePoint_AfterRule = "APJCountryLOFUploadAfterTimePointRule";  //这个值是正的，表示已经过了多少分钟：类似三点15分过去了，还没有收到数据文件。

        /// <summary>
        /// APJ_Sales_Country_LOS 的Upload 时限的描述
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_UploadTimePoint = "APJCountryLOSUploadTimePoint"; //当蚂蚁并不是这个时间点之后时刻的意思。
        /// <summary>
        /// This is the same trio of time keys as above, for the second feed, with its own prefix.
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_UploadTimePoint_BeforeRule = "APJCountryLOSUploadBeforeTimePointRule";  //转换为"是否是30天内此时约定的钟点-5分钟过去"的这个时刻。
        public const string con_OneBEsPlus_WebConfig_APJCountryLOS_UploadTimePoint_AfterRule = "APJCountryLOSUploadAfterTimePointRule";  //这个值是正的，表示已经过了多少分钟：类似三点15分过去了，还没有收到数据文件。

        /// <summary>
        /// APJ_Sales_HUB_LOF 的Upload 时限的描述
        /// </summary>
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_UploadTimePoint = "APJHUBLOFUploadTimePoint"; //当蚂蚁并不是这个时间点之后时刻的意思。
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_UploadTimePoint_BeforeRule = "APJHUBLOFUploadBeforeTimePointRule";  //转换为"是否是30天内此时约定的钟点-5分钟过去"的这个时刻。
        public const string con_OneBEsPlus_WebConfig_APJHUBLOF_UploadTimePoint_AfterRule = "APJHUBLOFUploadAfterTimePointRule";  //这个值是正的，表示已经过了多少分钟：类似三点15分过去了，还没有收到数据文件。

        /// <summary>
        /// LOS/LOF 执行超时（Publish之前没有运行好的CaseLayer）
        /// APJ域数据完整性超时邮件通知的邮箱地址列表
        /// </summary>
        //[2017-02-09 Add]
        public const string con_OneBEsPlus_WebConfig_LOSLOFAdminEmail = "LOSLOFDomainAdminEmailAddressList";
        #endregion


        #endregion
        //[2017-03-11 Add]
        public const string con_OneBEsPlus_WebConfig_DeleteWorkingDBAfterDays = "DeleteWorkingDBAfterDays";//OneBEsPlus_DeleteWorkingDBAfterDays  10

        #region 远程调度服务常数定义
        //[2016-10-24 Add]
        public const string con_Web_Schedule_IsStart = "NeedToStartScheduler";

        /// <summary>
        /// Job categories are read under this key. The two values below are the only job categories
        /// defined here.
        /// </summary>
        public const string con_Web_Schedule_JobCategory_Key = "ServiceJobCategory";
        public const string con_Web_Schedule_JobCategory_RegularJob = "RegularJob";
        public const string con_Web_Schedule_JobCategory_PublishSeviceJob = "PublishServiceJob";

        //调度服务类型作业中的各种类型标记
        public const string con_Web_Schedule_Status_Ready = "ready";           //Ready	Bi28:140上线	
        /// <summary>
        /// Statuses are stored as lower-case single words such as "failedbyvalidation" and
        /// "waitforaduit". Stored and compared text must match these exactly, spelling included.
        /// </summary>
        public const string con_Web_Schedule_Status_NotStart = "notstart";       //NotStart	Default, Bi28:145, 141
        public const string con_Web_Schedule_Status_Processing = "processing";     //Processing	Bi28:143
        public const string con_Web_Schedule_Status_Pending = "pending";        //Pending
        public const string con_Web_Schedule_Status_Completed = "completed";      //Completed
        public const string con_Web_Schedule_Status_Failed = "failed";         //Failed    BI28:154
        public const string con_Web_Schedule_Status_FailedByDataValidation = "failedbyvalidation";//FailedByDataValidation
        public const string con_Web_Schedule_Status_Reject = "reject";         //Reject    BI28:153 ，
        public const string con_Web_Schedule_Status_Ignored = "ignored";        //Ignored
        public const string con_Web_Schedule_Status_Cancelled = "cancelled";      //Cancelled
        public const string con_Web_Schedule_Status_Cancelling = "cancelling";      //Cancelling

        /// <summary>
        /// The three wait states are separate values from "pending", so a test for a waiting job
        /// must list each of them.
        /// </summary>
        public const string con_Web_Schedule_Status_WaitForAduit = "waitforaduit";    //WaitForAduit
        public const string con_Web_Schedule_Status_WaitForUpload = "waitforupload";    //WaitForUpload
        public const string con_Web_Schedule_Status_WaitForPublish = "waitforpublish";  //WaitForPublish

        #endregion

        #region SPP服务关键字
        public const string con_Schedule_Caetgory_TouchRunKEY = "RIT_000000000000000_TouchRunCase";
        #endregion

        #region 用于ExecCase的参数集合的健名
        /// <summary>
        /// This is the key under which an exec case's parameter set holds the business date.
        /// </summary>
        public const string con_ExecCase_ParameterSet_BusinessDate = "BusinessDate";
        #endregion

        #region Email 服务中  ReqCategory 请求类别定义 -- 与代码中的保持一致：EmailNotificationHelper.cs

        /// <summary>
        /// The region title ties these values to the categories in another file. They are matched
        /// as text, so changing a value here alone breaks that match.
        /// </summary>
        public const string con_Service_Email_Category_ExecCaseCompleted = "execCaseCompleted";
        public const string con_Service_Email_Category_ExecCaseStatus = "execCaseStatus";
        public const string con_Service_Email_Category_TaskReject = "execTaskReject";
        public const string con_Service_Email_Category_TaskDataValidationFailed = "execTaskDataValidationFailed";
        public const string con_Service_Email_Category_TaskStatusChanged = "execTaskStatusChanged";
        public const string con_Service_Email_Category_TaskExecutionFailed = "execTaskExecutionFailed";
        public const string con_Service_Email_Category_TaskInformToUpload = "execTaskInformToUpload";
        public const string con_Service_Email_Category_TaskInformToAduit = "execTaskInformToAduit";
        public const string con_Service_Email_Category_PublishService = "publishService";

        #endregion


        #region 对OneBE系统的资源信息中关注的项目类别

        //[2016-12-20 Add]
        public const string con_OneBE_WebConfig_DataCategory_StringRelated = "OneBE_DataCategory_StringRelated";
        /// <summary>
        /// These four data-category keys name settings, one each for string, date, quantity and
        /// floating-point related data.
        /// </summary>
        public const string con_OneBE_WebConfig_DataCategory_DateRelated = "OneBE_DataCategory_DateRelated";
        public const string con_OneBE_WebConfig_DataCategory_QuantityRelated = "OneBE_DataCategory_QuantityRelated";
        public const string con_OneBE_WebConfig_DataCategory_FloatRelated = "OneBE_DataCategory_FloatRelated";

        #endregion
    }
}
