namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// [公元函数] 用户系统配置相关的全局常量定义
    /// </summary>
    public class myWebConfig
    {
        /// <summary>
        /// V1.2 -- Window.config 中相关的常量Key
        /// </summary>
        public const string con_BISuit_SupportDB_ConnectionSet = "FE_BISuit_SupportDBConnectionSet";  //FE_BISuit_SupportDBConnectionSet

        public const string con_BISuit_LogDB_ConnectionSet = "FE_BISuit_LogDBConnectionSet";  //FE_BISuit_LogDBConnectionSet

        public const string con_BISuit_LocalServiceProviderMark = "FE_BISuit_LocalServiceProviderMark";  //FE_BISuit_LocalServiceProviderMark

        /// <summary>
        /// The configured value is expected to be 'debug' or 'release'.
        /// </summary>
        public const string con_BISuit_Sys_DebugMode = "FE_BISuit_SysDebugMode";//FE_BISuit_SysDebugMode   mode 为   'debug' OR 'release'

        public const string con_BISuit_Default_Lang = "FE_BISuit_DefaultLanguage";//FE_BISuit_DefaultLanguage  整体的Default Language
    }
}
