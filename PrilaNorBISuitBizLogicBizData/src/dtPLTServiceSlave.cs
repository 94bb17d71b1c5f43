/*
 * Binds the table PLT.ServiceSlave to dtBizBase with ServiceID as key and twelve column names,
 * passing true as the flag after the key. It has no properties, so values are read and set through
 * the base by these names.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PLT.ServiceSlave, a host that serves a category of service tasks; the key is ServiceID.
	/// </summary>
	public class dtPLTServiceSlave : dtBizBase
	{
		public const string CurSysSchemanName = "PLT";
		public const string CurSysTableName = "ServiceSlave";

		public const string colServiceID = "ServiceID";
		public const string colServiceCategory = "ServiceCategory";
		/// <summary>
		/// TaskCategory is also a column name in PKG.TaskVw and PKG.TaskGeneratorVw.
		/// </summary>
		public const string colTaskCategory = "TaskCategory";
		public const string colHostName = "HostName";
		public const string colServiceURL = "ServiceURL";
		public const string colInvokeMethod = "InvokeMethod";
		public const string colEnvironmentType = "EnvironmentType";
		/// <summary>
		/// IsFailed, ErrMsg and LastDispatchDateTime are plain columns here; this class sets none
		/// of them itself.
		/// </summary>
		public const string colIsFailed = "IsFailed";
		public const string colErrMsg = "ErrMsg";
		public const string colLastDispatchDateTime = "LastDispatchDateTime";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		public dtPLTServiceSlave(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colServiceID, true,
				colServiceID, colServiceCategory, colTaskCategory, colHostName, colServiceURL, colInvokeMethod, colEnvironmentType, colIsFailed, colErrMsg, colLastDispatchDateTime, colIsEnabled, colIsDeleted)
		{
		}
	}
}
