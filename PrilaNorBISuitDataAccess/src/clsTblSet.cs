using System;
using System.Collections.Generic;
namespace PrilaNor.BISuit.DataAccess
{
	/// <summary>
	/// Provides a set of tables.
	/// <remarks>It used for building the SQL query string.</remarks>
	/// </summary>
	public class clsTblSet : clsQueryBasicInfo
	{
		#region Table item - List

		/// <summary>
		/// The tables of this set.
		/// </summary>
        public List<clsTblItem> mArrTableList { get { return this._lstSet; } }
		#endregion

		#region ctors.
		/// <summary>
		/// Provides a set of tables.
		/// </summary>
		public clsTblSet()
		{
		}
		#endregion

		#region Support functions.
		/// <summary>
		/// Increment a item to specifically table set.
		/// </summary>
		/// <param name="item"></param>
		public void AddTblItem(clsTblItem item)
		{
			this._lstSet.Add(item);
		}
		/// <summary>
		/// The list is created when the field is set up, so AddTblItem works straight after the
		/// parameterless constructor.
		/// </summary>
		private List<clsTblItem> _lstSet = new List<clsTblItem>();
		#endregion

		#region Function implements.
		/// <summary>
		/// Convert current table set to string.
		/// </summary>
		/// <returns>the from cluase item in SQL query string mode.</returns>
		public override string ToString()
		{
			string strRet = string.Empty;
			// Tables are joined with " , " in the order they were added. Empty entries are
			// skipped, and an empty set returns an empty string.
			foreach(clsTblItem item in this._lstSet)
			{
				// A null entry throws NullReferenceException here.
				string strTemp = item.ToString();
				if (!string.IsNullOrEmpty(strTemp))
				{
					if (!string.IsNullOrEmpty(strRet))
					{
						strRet += " , ";
					}
					strRet += strTemp;
				}
			}
			return strRet;
		}
		#endregion
	}
}
