/*
 * Describes the ParameterSet table to dtBizBase: schema, table name, ParameterID as key and twelve
 * columns, passed to the base constructor in declaration order.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.BizData
{
	/// <summary>
	/// Record for one row of PKG.ParameterSet, a customized parameter (#Name#) of a package; the key is ParameterID.
	/// </summary>
	public class dtPKGParameterSet : dtBizBase
	{
		public const string CurSysSchemanName = "PKG";
		public const string CurSysTableName = "ParameterSet";

		public const string colParameterID = "ParameterID";
		public const string colPackageID = "PackageID";
		/// <summary>
		/// TaskGroupIDs is plural and exists here only as a column name; this class neither parses
		/// nor checks its contents.
		/// </summary>
		public const string colTaskGroupIDs = "TaskGroupIDs";
		public const string colParamName = "ParamName";
		public const string colParamCategory = "ParamCategory";
		public const string colParamValue = "ParamValue";
		public const string colIsBizDate = "IsBizDate";
		public const string colIsDatabase = "IsDatabase";
		public const string colDatabaseID = "DatabaseID";
		public const string colDescription = "Description";
		public const string colIsEnabled = "IsEnabled";
		public const string colIsDeleted = "IsDeleted";

		/// <summary>
		/// Passes true, as the table classes do, with the key listed again as the first column.
		/// </summary>
		public dtPKGParameterSet(typLoginUserInfo userInfo)
			: base(userInfo, CurSysSchemanName, CurSysTableName, colParameterID, true,
				colParameterID, colPackageID, colTaskGroupIDs, colParamName, colParamCategory, colParamValue, colIsBizDate, colIsDatabase, colDatabaseID, colDescription, colIsEnabled, colIsDeleted)
		{
		}
	}
}
