using System;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides a sum by item.
	/// <remarks>This is used for building sql query,and it show the item of the Group cluase.</remarks>
	/// </summary>
	public class clsGroupByItem : clsQueryBasicInfo{
		#region fields that form the field item of the Group clause.
		/// <summary>
		/// Group cluase item : Alias of the table the field belongs to.
		/// </summary>
		public string mTblAlias{get;set;}

		/// <summary>
		/// Group cluase item : Name of the field.
		/// </summary>
		public string mFldName{get;set;}
		#endregion

		#region ctors.
		/// <summary>
		/// Provides a sum by item.
		/// </summary>
		/// <param name="fldName">The name of the filed that must be included in GroupBy Clause.</param>
		public clsGroupByItem(string fldName)
            : this(string.Empty,fldName)
		{
		}
		/// <summary>
		/// Provides a sum by item.
		/// </summary>
		/// <param name="tblAlias">The search result prument which table to sum by.</param>
		/// <param name="fldName">The name of the filed that must be included in GroupBy Clause.</param>
		public clsGroupByItem(string tblAlias,string fldName)
		{
			this.mTblAlias = tblAlias;
			this.mFldName = fldName;
		}
		#endregion

		#region public members
		/// <summary>
		/// Convert current table alias item to string.
		/// </summary>
		/// <returns>the alias item in SQL query string mode.</returns>
		public override string ToString()
		{
			// Alias and field are padded with a space on each side. A null or empty alias drops
			// the "." so the field stays unqualified, e.g. ("t","Id") gives " t.Id " and ("","Id")
			// gives " Id ". Unlike clsOrderByItem, the field name is not wrapped in brackets.
			return string.Format(" {0}{1} ",
				(string.IsNullOrEmpty(mTblAlias)?"": this.mTblAlias + "."),
				this.mFldName);
		}
		#endregion
	}
}
