/*
 * Renders one ORDER BY term as SQL text: an optional table alias and dot, the bracketed field
 * name, then DESC when descending. The shorter constructors pass an empty alias and ascending
 * order on to the full one.
 */
using System;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Provides an order by item.
	/// </summary>
    public class clsOrderByItem : clsQueryBasicInfo
    {
        public string mFldName { get; set; }

        public bool mIsDesc { get; set; }

        public string mTblAlias { get; set; }

        /// <summary>
        /// Brackets the name only when it has no '[', so Price becomes [Price] and [Price] stays as
        /// is.
        /// </summary>
        public string mFldName_Safty()
        {
            if (!string.IsNullOrEmpty(this.mFldName) && this.mFldName.IndexOf("[") == -1)
                return string.Format("[{0}]",this.mFldName);
            return this.mFldName;
        }

        public clsOrderByItem(string fldName)
            : this(string.Empty,fldName,false)
        {
        }
        public clsOrderByItem(string fldName, bool isDesc)
            : this(string.Empty,fldName, isDesc)
        {
        }
        public clsOrderByItem(string tblAlias,string fldName, bool isDesc)
        {
			this.mTblAlias = tblAlias;
            this.mFldName = fldName;
            this.mIsDesc = isDesc;
        }

        /// <summary>
        /// Alias p, field Price, descending gives " p.[Price]  DESC".
        /// </summary>
        public override string ToString()
        {
            return 
				string.Format(" {0}{1} {2}",
				(string.IsNullOrEmpty(mTblAlias)?"":this.mTblAlias + "."),
                this.mFldName_Safty()
                , (this.mIsDesc) ? (" DESC") : (""));
        }
    }
}
