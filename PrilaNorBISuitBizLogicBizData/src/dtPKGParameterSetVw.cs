/*
 * Describes the parameter view to dtBizBase: it repeats every column of dtPKGParameterSet and adds
 * the names of the linked database and data source plus their enabled and deleted flags. No typed
 * properties are declared, so callers work with the column constants.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Row of the view PKG.ParameterSetVw: a parameter of a package with its database and data source (if any).
	/// </summary>
	public class dtPKGParameterSetVw : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "ParameterSetVw";

		/// <summary>
		/// These names duplicate the constants in dtPKGParameterSet as separate declarations; a
		/// renamed column must be changed in both classes.
		/// </summary>
		public const string colParameterID = "ParameterID";
		public const string colPackageID = "PackageID";
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colParamName = "ParamName";
		public const string colParamCategory = "ParamCategory";
		public const string colParamValue = "ParamValue";
		public const string colIsBizDate = "IsBizDate";
		public const string colIsDatabase = "IsDatabase";
		public const string colDatabaseID = "DatabaseID";
		public const string colDatabaseName = "DatabaseName";
		public const string colDataSourceID = "DataSourceID";
		public const string colDSName = "DSName";
		public const string colDataSourceCategory = "DataSourceCategory";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";
		/// <summary>
		/// The view carries deleted and enabled flags for the parameter, its database and its data
		/// source separately, three pairs in all.
		/// </summary>
		public const string colIsDeletedDatabase = "IsDeletedDatabase";
		public const string colIsEnabledDatabase = "IsEnabledDatabase";
		public const string colIsDeletedDataSource = "IsDeletedDataSource";
		public const string colIsEnabledDataSource = "IsEnabledDataSource";

		/// <summary>
		/// Passes false, like the other view classes, and lists twenty columns.
		/// </summary>
		public dtPKGParameterSetVw(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colParameterID, false,
				colParameterID, colPackageID, colTaskGroupIDs, colParamName, colParamCategory, colParamValue, colIsBizDate, colIsDatabase, colDatabaseID, colDatabaseName, colDataSourceID, colDSName, colDataSourceCategory, colDescription, colIsEnabled, colIsDeleted, colIsDeletedDatabase, colIsEnabledDatabase, colIsDeletedDataSource, colIsEnabledDataSource)
		{
		}
	}
}
