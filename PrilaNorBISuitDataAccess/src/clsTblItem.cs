using System;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides a table.
	/// <remarks>This is used for building sql query,and it show the item of the from cluase.</remarks>
	/// </summary>
	public class clsTblItem : clsQueryBasicInfo
	{
		#region fields that form the field item of the from clause.
		/// <summary>
		/// From cluase item : Schema Name for the target table for this alias.
		/// </summary>
		public string mSchemaName = string.Empty;

		/// <summary>
		/// From cluase item : Target table name for this alias.
		/// </summary>
		public string mTblName = string.Empty;

		/// <summary>
		/// From cluase item : The alias of the target table.
		/// </summary>
		public string mTblAlias = string.Empty;
			
		/// <summary>
		/// The table join mode with last table.(Eg. Left ./ Right ./ Outer .)
		/// Default : enuNone
		/// </summary>
		public enuSQLJoinType mTblJoinType;
		#endregion


		#region Function - Support functions.
		/// <summary>
		/// Returns the bracketed schema name, or the default schema when none is set.
		/// </summary>
		/// <returns></returns>
		public string GetSchemaName()
		{
			return string.Format("{0}{1}{2}",
				clsQueryBasicInfo.con_Left_Split_Bracket,
				(string.IsNullOrEmpty(this.mSchemaName)) ? (clsQueryBasicInfo.con_Default_Schema) : (this.mSchemaName),
				clsQueryBasicInfo.con_Right_Split_Bracket);
		}
		/// <summary>
		/// Returns the bracketed table name.
		/// </summary>
		/// <returns></returns>
		public string GetFormatTableName()
		{
			return string.Format("{0}{1}{2}",
				clsQueryBasicInfo.con_Left_Split_Bracket,
				this.mTblName.Trim(),
				clsQueryBasicInfo.con_Right_Split_Bracket);
			
		}
		#endregion

		#region ctors.
		/// <summary>
		/// Provides a table in the default schema.
		/// </summary>
		/// <param name="tblName">The name of the target table.</param>
        public clsTblItem(string tblName)
            : this(clsQueryBasicInfo.con_Default_Schema, tblName)
        {
        }

		/// <summary>
		/// Provides a table in the given schema.
		/// </summary>
		/// <param name="schName">The schema of the target table.</param>
		/// <param name="tblName">The name of the target table.</param>
		public clsTblItem(string schName,string tblName)
			: this(enuSQLJoinType.enuNone, schName,tblName, string.Empty)
		{
		}

		/// <summary>
		/// Provides a table alias in choicable join mode.
		/// </summary>
		/// <param name="joinMode">The mode of the table to join in the From clause.</param>
		/// <param name="tblName">The name of the target table.</param>
		/// <param name="tblAlias">The alias of the target table.</param>
		public clsTblItem(enuSQLJoinType joinMode,string tblName, string tblAlias)
			: this(joinMode, clsQueryBasicInfo.con_Default_Schema,tblName, tblAlias)
		{
		}
		/// <summary>
		/// With Schema
		/// </summary>
		/// <param name="joinMode"></param>
		/// <param name="schName"></param>
		/// <param name="tblName"></param>
		/// <param name="alias"></param>
		public clsTblItem(enuSQLJoinType joinMode,string schName,string tblName, string alias)
		{
			this.mSchemaName = schName;
			this.mTblName = tblName;
			this.mTblAlias = alias;
			this.mTblJoinType = joinMode;
		}
		#endregion

		#region public members
		/// <summary>
		/// Convert current table alias item to string.
		/// </summary>
		/// <returns>the alias item in SQL query string mode.</returns>
		public override string ToString()
		{
			return string.Format("{0}.{1}{2} ",
				GetSchemaName(),
				GetFormatTableName(),
				(string.IsNullOrEmpty(mTblAlias)?"":(" as " + mTblAlias)));
		}
		#endregion
	}
}
