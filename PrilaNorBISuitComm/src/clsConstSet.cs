/*
 * Collects the string constants shared across the suite: keys looked up in the web configuration
 * file, folder names for operation logs, and literal status, type, mode and category values that
 * are stored or compared as text. Every member is a const, so its value is copied into each
 * calling assembly at compile time, and changing a value here means rebuilding those callers.
 * mySessionConfig holds the single session key for the current user's information.
 */
using System.Linq;
using System.Threading.Tasks;

namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// 系统常数定义
    /// </summary>
    public class clsConstSet
    {
        #region  web.config 中的 key常数定义

        /// <summary>
        /// Like the other keys in this region, the value is the name a setting is looked up by, not
        /// the address itself, which lives in the configuration file under this name.
        /// </summary>
        public const string con_OneBE_Sys_MonitorEmailAddress = "SystemMonitorAddress"; //内部系统之间的数据交互信息，系统错误的发送地址

        //13.数据一致性Key
        public const string con_OneBE_RIT_DataValidationURL = "RIT_DataValidationReviewURLTemplate";  //数据一致性校验结果的查看WEB URL模版


        /// <summary>
        /// Each of these two values is the key of a connection entry and matches its constant name
        /// without the con_ prefix, for example "OneBE_DataQuery_MSSQLConnect".
        /// </summary>
        public const string con_OneBE_DataQuery_MSSQLConnect = "OneBE_DataQuery_MSSQLConnect"; //常规的DataQuery备用的MSSQL Server 的Connection Key
        public const string con_OneBE_DataQuery_VerticaConnect = "OneBE_DataQuery_VerticaConnect"; //常规的DataQuery备用的Vertica Server 的Connection Key

        /// <summary>
        /// These five keys name configured base addresses. Changing an address needs only a
        /// configuration change, while changing a key string here also means renaming the entry in
        /// the configuration file.
        /// </summary>
        public const string con_OneHPImageURL = "OneHPImageURL";
        public const string con_OneBE_SharePointDocDownloadURL = "OneBE_SharePointDocDownloadURL";
        public const string con_OneBE_ExtPortalCSCURL = "OneBE_ExtPortalCSCURL";
        public const string con_OneBE_IntPortalURL = "OneBE_IntPortalURL";
        public const string con_OneBE_AccessAuditURL = "OneBE_AccessAuditURL";

        //常规DataQuery及其导出的结果数据文件的URL链接模版 (已经在MyConfig中的OJ做处理。)
        public const string con_OneBE_DataQueryDownloadURL = "OneBE_DataQueryDownloadURL";

        /// <summary>
        /// The task data download, which includes the header row, and the raw data export use
        /// separate keys, so the two can be pointed at different addresses.
        /// </summary>
        public const string con_OneBE_ReportQueryTaskDownloadURL = "OneBE_ReportQueryTaskDownloadURL"; //抓取任务的数据（带表头）下载地址
        public const string con_OneBE_RawDataQueryTaskDownloadURL = "OneBE_RawDataQueryTaskDownloadURL";//抓取任务的原始数据导出的下载地址

        //关于邮件的发送
        //123.Email收件人组（一组Email：逗号隔开）：
        public const string con_OneBE_Email_ManagerList = "OneBEEmail_ManagerList";  //系统管理员
        /// <summary>
        /// The group comment above says each recipient key holds several addresses separated by
        /// commas, so a reader of the setting has to split the value into single addresses before
        /// sending.
        /// </summary>
        public const string con_OneBE_Email_AccessClaim_CCList = "OneBEEmail_AccessClaim_CCList"; //申请权限相关的邮件，抄送邮件
        public const string con_OneBE_Email_ChangeRequest_CCList = "OneBEEmail_ChangeRequest_CCList"; //申请报表修改相关的邮件，抄送邮件

        //[2016-11-15 Add]
        public const string con_OneBE_Email_HelpDesk_BizSupportList = "OneBEEmail_HelpDesk_BizSupportList"; //业务Helpdesk Email虚拟邮箱（groups.），以及抄送对象
        public const string con_OneBE_Email_HelpDesk_TechSupportList = "OneBEEmail_HelpDesk_TechSupportList"; //技术Helpdesk Email虚拟邮箱（groups.），以及抄送对象

        //[2017-06-20 Add]
        public const string con_OneBE_Email_WholeSysMonitorList = "OneBEEmail_WholeSysMonitorList"; //ALLMIS_Suite 全系统监控邮箱

        //[2017-07-17 End]
        //21.Email发件人Key：
        public const string con_OneBE_EmailSender_ChangeRequest = "OneBEEmail_SenderAddress_ChangeRequest"; //邮件发送地址（ChangeRequest）
        /// <summary>
        /// Each mail category has its own sender key. The lookup uses the value exactly as written,
        /// so the SysAlert key is "ONEBEEmail_SenderAddress_SysAlert", with its upper-case prefix.
        /// </summary>
        public const string con_OneBE_EmailSender_AccessRequest = "OneBEEmail_SenderAddress_AccessRequest"; //邮件发送地址（AccessRequest）
        public const string con_OneBE_EmailSender_SysAlert = "ONEBEEmail_SenderAddress_SysAlert"; //邮件发送地址（SysAlert）
        public const string con_OneBE_EmailSender_HelpDesk = "OneBEEmail_SenderAddress_HelpDesk"; //邮件发送地址（HelpDesk）
        public const string con_OneBE_EmailSender_DataQuery = "OneBEEmail_SenderAddress_DataQuery"; //邮件发送地址（DataQuery）

        //6181.InternalService 邮件点赞 URL
        public const string con_OneBE_EmailSender_VoteSupport = "OneBE_SupportVoteURL";

        //[2016-11-28 Add]
        public const string con_OneBE_EmailSender_TaskStatus = "OneBEEmail_TaskStatusAddress_RITMonitor"; //[RIT]邮件发送地址（TaskStatus）
        /// <summary>
        /// The five task-event sender keys share the _RITMonitor suffix, so each event kind can be
        /// configured with a different sender.
        /// </summary>
        public const string con_OneBE_EmailSender_TaskAudit = "OneBEEmail_TaskAuditAddress_RITMonitor"; //[RIT]邮件发送地址（TaskAudit）
        public const string con_OneBE_EmailSender_TaskUpload = "OneBEEmail_TaskUploadAddress_RITMonitor"; //[RIT]邮件发送地址（TaskUpload）
        public const string con_OneBE_EmailSender_TaskFailed = "OneBEEmail_TaskFailedAddress_RITMonitor"; //[RIT]邮件发送地址（TaskFailed）
        public const string con_OneBE_EmailSender_TaskReject = "OneBEEmail_TaskRejectAddress_RITMonitor"; //[RIT]邮件发送地址（TaskReject）
        public const string con_OneBE_EmailSender_DataValidationFailed = "OneBEEmail_DataValidationFailed_RITMonitor"; //[RIT]数据一致性校验失败事件的邮件发送地址

        //24.Access Related
        public const string con_OneBE_Access_AdminList = "OneBE_Access_AdminList";  //Web Admin role member alias list in MEU
        #endregion

        #region 关于日志调用时记录的操作类别的Folder名称 常数
        /// <summary>
        /// These values become folder names for logged operations, so they must stay valid path
        /// segments. Note that con_LogOpr_ReportView maps to the folder "ReportReview", not
        /// "ReportView".
        /// </summary>
        public const string con_LogOpr_Review = "Review";
        public const string con_LogOpr_Submit = "Submit";
        public const string con_LogOpr_Remove = "Remove";
        public const string con_LogOpr_Download = "Download";
        public const string con_LogOpr_Export = "Export";
        public const string con_LogOpr_PageLoad = "PageLoad";
        public const string con_LogOpr_ReportView = "ReportReview";
        #endregion

        #region 关于OneBEs 系统中的各种标记值
        #region 申请类Request的状态值
        //该状态值
        //[Access Claim]
        //[Report from publishing Plan]
        //[Change]
        public const string con_Request_Status_New = "01 New";
        /// <summary>
        /// The two-digit prefix makes an ordinal text sort follow the listed order: "01 New" sorts
        /// before "02 Processing" because '1' &lt; '2', and so on up to "06 Approved".
        /// </summary>
        public const string con_Request_Status_Processing = "02 Processing";
        public const string con_Request_Status_Closed = "03 Closed";
        public const string con_Request_Status_Cancelled = "04 Cancelled";
        public const string con_Request_Status_Rejected = "05 Rejected";
        public const string con_Request_Status_Approved = "06 Approved";
        #endregion

        #region Report 的发布方式设定值

        /// <summary>
        /// Publish modes are stored in lower case, so a case-sensitive comparison with
        /// "OnlineReport" does not match con_PublishMode_Online.
        /// </summary>
        public const string con_PublishMode_Online = "onlinereport";
        public const string con_PublishMode_Download = "downloadpage";
        public const string con_PublishMode_Website = "website";
        public const string con_PublishMode_Others = "others";
        #endregion
        #region 关于 报表、权限授权附件的文件类别
        public const string con_ReportFileType_Doc = "reportDoc";
        public const string con_ReportFileType_Report = "reportFile";
        /// <summary>
        /// This key and the three folder keys below name configured storage folders. The two
        /// file-type values above are different: they are stored as data.
        /// </summary>
        public const string con_ReportFileFolder ="OneBEReportFileFolder";//在Web.Config 中的KEY值
        
        public const string con_DataQueryFileFolder = "OneBEDataQueryFileFolder";//在Web.Config 中的KEY值
        public const string con_InternalExportFileFolder = "OneBEInternalExportFileFolder";//在Web.Config 中的KEY值
        public const string con_ChangeRquestFileFolder = "OneBEChangeRequestFileFolder";//在Web.Config 中的KEY值
        #endregion
        #region 关于权限授权的类别定义

        /// <summary>
        /// Grant types are stored as text. The parentMetrics and metrics grants carry the same
        /// description, so only the value tells them apart.
        /// </summary>
        public const string con_GrantAccessType_SysAdmin = "sysAdmin";//系统管理员
        public const string con_GrantAccessType_RptAdmin = "rptAdmin";//报表维护人
        public const string con_GrantAccessType_ByReport = "report";//按照Report授权
        public const string con_GrantAccessType_ByParentMetrics = "parentMetrics";//按照Metrics授权
        public const string con_GrantAccessType_ByMetrics = "metrics";//按照Metrics授权
        #endregion
       
        #region 关于"外部服务项"的定义
        public const string con_Service_Email = "OneBE_Service_Email";
        public const string con_Service_PeopleFinder = "OneBE_Service_PeopleFinder";
        public const string con_Service_ExcelGenerater = "OneBE_Service_ExcelGenerater";

        /// <summary>
        /// These keys name where the account name and password for the people lookup, and the
        /// share-folder impersonation account, are kept in configuration. This class holds only the
        /// key names.
        /// </summary>
        public const string con_Service_PeopleFinder_LoginName = "OneBE_Service_PeopleFinder_Account_LoginName";
        public const string con_Service_PeopleFinder_Password = "OneBE_Service_PeopleFinder_Account_Password";
        public const string con_Service_Security_ShareFolder_Impersonate_Account = "OneBE_Service_Security_ShareFolder_Impersonate_Account";
        public const string con_Service_Security_ShareFolder_Impersonate_Pwd = "OneBE_Service_Security_ShareFolder_Impersonate_Pwd";
        #endregion
        #endregion

        #region 关于报表的相关描述
        /// <summary>
        /// 报表的状态状态定义
        /// </summary>
        public const string con_ReportStatus_Active = "Active";
        /// <summary>
        /// Report status values are mixed case, and "Onhold" has a lower-case h, so comparisons
        /// should use these constants rather than retyped literals.
        /// </summary>
        public const string con_ReportStatus_Archive = "Archive";
        public const string con_ReportStatus_Inactive = "Inactive";
        public const string con_ReportStatus_OnHold = "Onhold";

        /// <summary>
        /// 报表的类型定义
        /// </summary>
        public const string con_ReportType_RawData = "RawData";
        /// <summary>
        /// The value "Tool" is singular, although the constant name ends in Tools.
        /// </summary>
        public const string con_ReportType_Report = "Report";
        public const string con_ReportType_Dashboard = "Dashboard";
        public const string con_ReportType_Task = "Task";
        public const string con_ReportType_Tools = "Tool";//toos为自定义的类型

        /// <summary>
        /// 报表的层级标记，给客户端调用的时候返回<hie>L1 Glance</hie>等
        /// </summary>
        public const string con_ReportLevel_L1Glance = "L1 Glance";
        /// <summary>
        /// The level labels start with L1 to L3, so a text sort puts them in level order: "L1
        /// Glance", "L2 Management", "L3 Operation".
        /// </summary>
        public const string con_ReportLevel_L2Mgn = "L2 Management";
        public const string con_ReportLevel_L3Opr = "L3 Operation";
        #endregion
        #region 关于支持的目标数据库类型
        public const string con_BizScope_EG = "EG";

        public const string con_BizScope_PPS = "PPS";

        public const string con_BizScope_Mix = "Mix";
        #endregion
        #region 关于支持的目标数据库类型
        public const string con_DataSource_MSSQL = "MSSqlServer";	//实际未自SQL Server中获取

        public const string con_DataSource_Oracle = "Oracle";		//实际未自Oracle中获取

        public const string con_DataSource_Vertica = "Vertica";		//实际未自Vertica中获取

        public const string con_DataSource_SharePoint07 = "SharePoint07";		//实际未自SharePaint07中获取

        /// <summary>
        /// The name of this constant writes Datasource with a lower-case s, so a search for
        /// con_DataSource_ does not find it.
        /// </summary>
        public const string con_Datasource_SharePoint10 = "SharePoint10";		//实际未自SharePaint10中获取

        public const string con_DataSource_SharePoint13 = "SharePoint13";		//实际未自SharePaint13中获取

        public const string con_DataSource_ShareFolder = "ShareFolder";		//实际未自共享文件夹中获取

        public const string con_DataSource_Website = "Website";		//实际未自WebSite中获取！！

        public const string con_DataSource_Excel = "Excel";		//实际未自Excel文件中获取

        public const string con_DataSource_FlatFile = "FlatFile";		//实际未自共享文件夹中获取（FlatFile文件）

        public const string con_DataSource_SAP = "SAP";		//实际未自SAP中获取！！

        public const string con_DataSource_BW = "BW";		//实际未自BW中获取！！

        public const string con_Location_Local = "Local";   //放置在本地，为外部数据源存放的位置！

        public const string con_Location_Remote = "Remote"; //放置在远端！

        /// <summary>
        /// The two account-purpose values contain a space, for example "For DirectSearch", and must
        /// be matched with that space included.
        /// </summary>
        public const string con_DataSourceAccount_Purpose_ForDataQuery = "For DataQuery";

        public const string con_DataSourceAccount_Purpose_ForDirectSearch = "For DirectSearch";

        #endregion

        #region DataQuery相关

        /// <summary>
        /// Unlike the request statuses, data query statuses have no numeric prefix, so sorting them
        /// as text does not follow their progress.
        /// </summary>
        public const string con_DataQueryStatus_Processing = "Processing";
        public const string con_DataQueryStatus_Completed = "Completed";
        public const string con_DataQueryStatus_Failed = "Failed";
        public const string con_DataQueryStatus_Cancelled = "Cancelled";
        #endregion

        #region Change Request相关

        /// <summary>
        /// Both "0 NewRequest" and "0 Clarify" start with 0. Sorting by text puts "0 Clarify" first
        /// because 'C' &lt; 'N', so those two are ordered alphabetically, not by workflow. The rest
        /// follow their digits from 1 to 8.
        /// </summary>
        public const string con_ChangeRequest_NewRequest = "0 NewRequest";//新申请
        public const string con_ChangeRequest_Clarify = "0 Clarify";//需要求证
        public const string con_ChangeRequest_Approved = "1 Approved";//已批准
        public const string con_ChangeRequest_Developing = "2 Developing";//开发中
        public const string con_ChangeRequest_UAT = "3 UAT";//上传UAT，等待验收
        public const string con_ChangeRequest_MTP = "4 MTP";//上传MTP，等待截止日期
        public const string con_ChangeRequest_Closed = "5 Closed";//已完成
        public const string con_ChangeRequest_Rejected = "6 Rejected";//被拒绝
        public const string con_ChangeRequest_Cancelled = "7 Cancelled";//被申请者取消
        public const string con_ChangeRequest_Pending = "8 Pending";//流程挂起，等待重启
        #endregion

        #region SR新申请（ChangeRequest）相关常数
        /// <summary>
        /// The ad-hoc value "Ad-hocRequest" contains a hyphen, unlike the two PascalCase values
        /// above it.
        /// </summary>
        public const string con_ChangeRequestCategory_NewReport = "NewReport";
        public const string con_ChangeRequestCategory_ExistingReport = "ExistingReport";
        public const string con_ChangeRequestCategory_Adhoc = "Ad-hocRequest";
        #endregion

        #region Help Desk相关常数
        /// <summary>
        /// Help desk categories are display text containing spaces, and they are compared exactly
        /// as written.
        /// </summary>
        public const string con_HelpDesk_TechnicalRelated = "Technical Related";
        public const string con_HelpDesk_BusinessRelated = "Business Related";
        public const string con_HelpDesk_Others = "Others";
        #endregion

    }

    /// <summary>
    /// [公元函数] 0800  用户系统配置相关的全局常量定义
    /// </summary>
    public class mySessionConfig
    {
        /// <summary>
        /// This is the key under which the current user's information is kept in the session. Every
        /// code path that reads or writes that entry must use this same string.
        /// </summary>
        public const string con_FE_Session_CurUserInfor = "FE_CurUserInformation";
    }
}
