using System;
using System.Collections.Generic;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides a set of group by items.
	/// </summary>
	public class clsGroupBySet
    {
        public List<clsGroupByItem> mArrGroupByList { get { return this._lstSet; } }
		private List<clsGroupByItem> _lstSet = new List<clsGroupByItem>();
		
		/// <summary>
		/// Initialize a instance of the clsGroupBySet.
		/// </summary>
		public clsGroupBySet()
		{
		}
		
		/// <summary>
		/// Increment a item to specifically verification set.
		/// </summary>
		/// <param name="item">verification set.</param>
		public void AddGroupBy(clsGroupByItem item)
		{
			_lstSet.Add(item);
		}
		
		/// <summary>
		/// Convert current verification set to string.
		/// </summary>
		/// <returns>the GroupBy item list in SQL query string mode.</returns>
		public override string ToString()
		{
			string strRet = string.Empty;
			foreach(clsGroupByItem item in this._lstSet)
			{
				string strTemp = item.ToString();
				if (!string.IsNullOrEmpty(strTemp))
				{
					if (!string.IsNullOrEmpty(strRet))
						strRet += ",";
					strRet += strTemp;
				}
			}
			return strRet;
		}
	}
}
