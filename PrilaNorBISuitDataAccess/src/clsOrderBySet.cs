using System;
using System.Collections.Generic;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides a set of order by items.
	/// </summary>
    public class clsOrderBySet
    {
        /// <summary>
        /// This returns the live list, so changes made through it show up in ToString.
        /// </summary>
        public List<clsOrderByItem> mArrOrderBySet { get { return this._lstSet; } }
		private List<clsOrderByItem> _lstSet = new List<clsOrderByItem>();
		
		/// <summary>
		/// Initialize a instance of the clsOrderBySet.
		/// </summary>
		public clsOrderBySet()
		{
		}
		
		/// <summary>
		/// Increment a item to specifically verification set.
		/// </summary>
		/// <param name="item">verification set.</param>
		public void AddOrderBy(clsOrderByItem item)
		{
			this._lstSet.Add(item);
		}
		/// <summary>
		/// Increment a item to specifically verification set.
		/// </summary>
		/// <param name="fldName">Field to order by.</param>
		public void AddOrderBy(string fldName)
		{
			this._lstSet.Add(new clsOrderByItem(fldName));
		}
		/// <summary>
		/// Increment a item to specifically verification set.
		/// </summary>
		/// <param name="fldName">Field to order by.</param>
		/// <param name="isDesc">Order descending?</param>
		public void AddOrderBy(string fldName,bool isDesc)
		{
			this._lstSet.Add(new clsOrderByItem(fldName,isDesc));
		}
		
		/// <summary>
		/// Convert current verification set to string.
		/// </summary>
		/// <returns>the OrderBy item list in SQL query string mode.</returns>
		public override string ToString()
		{
			string strRet = string.Empty;
			// A null entry throws NullReferenceException here.
			foreach(clsOrderByItem item in this._lstSet)
			{
				string strTemp = item.ToString();
				// Entries whose text is empty are skipped, so no doubled or leading comma appears.
				if (!string.IsNullOrEmpty(strTemp))
				{
					// Only a bare comma goes between entries, because each item's text already
					// carries its own leading space. An empty set yields an empty string.
					if (!string.IsNullOrEmpty(strRet))
						strRet += ",";
					strRet += strTemp;
				}
			}
			return strRet;
		}
	}
}
