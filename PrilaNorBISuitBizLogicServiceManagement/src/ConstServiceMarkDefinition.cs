/*
 * Defines the enumerations and constants the service layer uses to classify schedules, task
 * statuses, service kinds, task kinds, service call methods and resources. Several of these enums
 * travel as strings. Their names are written with ToString into database fields and procedure
 * parameters, and are read back with Enum.Parse, as the task status and service category are in
 * the basic data operation class. A renamed member therefore no longer matches rows or parameters
 * already stored under the old name.
 */
namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    public enum enuScheduleCategory
    {
        OneTime = 0,
        Recurring = 1,
        InTime = 2
    }

    /// <summary>
    /// TaskStatus values are saved as the member name and parsed back by
    /// Check_ExecTask_CurrentStatus. NotDefined is what that method returns when no status is
    /// found, and Processing is the only status Check_ExecTask_IsProcessing accepts.
    /// </summary>
    public enum enuTaskStatusCategory
    {
        NotStart,
        Ready,
        Processing,
        Pending,
        Ignore,
        Failed,
        ValidationFailed,
        Rejected,
        Cancelling,
        Cancelled,
        Warning,
        Completed,
        NotDefined
    }

    /// <summary>
    /// The member name is the service category string handed to the resource dispatcher and to
    /// slave registration. Validate_Slave_Service parses it back to pick which contract to ping, so
    /// each member needs a matching case there.
    /// </summary>
    public enum enuServiceCategory 
    {
        /// <summary>
        /// 需要先注册进入操作队列，然后等待执行完毕
        /// </summary>
        ScheduleService =0,
        /// <summary>
        ///  需要先注册进入操作队列，然后等待执行完毕
        /// </summary>
        DataFlowService = 1,
        /// <summary>
        /// 需要立即执行，并快速获得返回结果
        /// </summary>
        WeiXinService =2
    
    }

    /// <summary>
    /// RegisterSchedule is the task category under which Register_NextStepTask looks for a schedule
    /// host to hand the next step to.
    /// </summary>
    public enum enuTaskCategory_Schedule 
    {
        RegisterSchedule = 0, //执行任务的注册
        GetNextStep = 1,//继续下个步骤
        InitExecutionCase=2, //执行从数据库进行初始化
        RemoveSchedule = 3//执行任务的删除
    }

    public enum enuTaskCategory_DataFlow 
    {
        FetchDB=0,   //抓取数据库的数据
        FetchSharePoint=1,//抓取SharePoint的数据
        FetchSFTP=2, //FEtch SFTP文件数据
        FetchSAP=3,
        FetchBW=4,
        FetchFromVertica=5,
        FetchShareFolder=6,
        ExecSQL=7,//执行SQL脚本，如果有查询结果返回则捕获
        DispatchToDB=8,//分派数据到数据库
        DispatchToShareFolder=9,//分派数据到数据壳
        DispatchToSharePoint=10, //数据分派到SharePoint
        DispatchToSFTP=11,  //数据分派到SFTP
        DispatchToWX=12, //分派数据到微信
        DispatchToFileCopy=13, //分派文件到压缩文件夹
        GenerateFile=14, //产生外部文件
        GenerateExcel=15, //产生Excel文件
        ReviseParameter =16, //修改执行逻辑参数
        LogicCondition=17, //执行控制
        SendEmail=18, //发送邮件
        CreateWorkingDB=19,//建立专属工作数据库
        CreateDBLinkServer=20,//建立数据库链接
        CreateTable=21,//专属的执行生成预处理数据结果表
        CreateSQLScript=22,//动态产生SQL脚本
        CreateSysPreSQLScript=23,//动态产生通过系统样本表建立的SQL脚本 
        GrantAccess = 24, //给予其他数据库进行数据读取
        InvokeGenerateService = 25,//产生批量脚本
        InvokePublishService = 26, //发布数据库脚本
        InvoekSSISDeploy = 27, //发布SSIS package
        InvokeSSISExecution = 28,//执行SSIS package
        SyncTaskValidationData = 29,//Validator Migration after Task Migration
        LogicSwitch=30, //执行控制
        ApprovePickUpData=31,//审核抓取到本地的数据
        ApproveNode=32, //主动等待审批信息
        SYS_CaseClean=33//系统清理
    
    }

    public enum enuServiceMethodCategory {
        GET,
        POST,
        WCF
    }

    public enum enuTaskCategory_WX {
        Token_Get,
        Msg_Send,
        CheckInData_Get,
        Mem_Get,
        Mem_Create,
        Mem_Update,
        Mem_Remove,
        Mem_BatchRemove,
        Dept_Mem_Get,
        Dept_Mem_GetDetail,
        Dept_Get,
        Dept_Create,
        Dept_Update,
        Dept_Remove,
        Tag_Get,
        Tag_Create,
        Tag_Update,
        Tag_Remove,
        Tag_Mem_Get,
        Tag_Mem_Append,
        Tag_Mem_Remove
    };

    public enum enuSysTaskCategory
    {
        CleanCompletedExecutionCase //当案例运行时间超过1分钟仍然没有执行完成的话，批量删除所有的Completed的信息
    }

    /// <summary>
    /// ServiceCategory is the resource type name Get_Slave_Service passes to the dispatcher when it
    /// looks for a service host.
    /// </summary>
    public enum enuResourceCategory
    {
        /// <summary>
        /// API方式的，支持SharePoint的远程读取文件
        /// 根据给定的URL进行抓取
        /// </summary>
        SQLFarmWorker =0,
        /// <summary>
        /// 需要输入一个登陆账户，根据制定模式进行连接
        /// </summary>
        DataSourceAccount =1,
        /// <summary>
        ///数据库访问账户情况，是DataSourceAccount的扩展 
        /// 是前者的一个类别而已
        /// </summary>
        DatabaseAccount =2,
        /// <summary>
        /// 外部WCF服务,现在有点像微服务的概念了
        /// 可以根据需要动态挂载Service接受服务请求，
        /// 一旦挂载后，就有即时服务连接
        /// </summary>
        ServiceCategory=3
    }





    /// <summary>
    /// Because these are const, their values are copied into calling assemblies at compile time, so
    /// a change only reaches callers once they are rebuilt. CONST_BATCH_DispatchSize evaluates to
    /// 200000.
    /// </summary>
    public class ConstServiceMarkDefinition
    {
        public const string CONST_CustomizedParameter = "#";
        public const string CONST_Script_SubSet_Begin = "({";
        public const string CONST_Script_SubSetReplace = "(##SubQuery##)";
        public const string CONST_Script_SubSet_End = "})";
        public const int CONST_BATCH_DispatchSize = 200 * 1000;
    }
}
