using System;
using System.Collections;
using System.Collections.Generic;
namespace PrilaNor.BISuit.DataAccess
{
	/// <summary>
	/// Provides a where item set.
	/// <remarks>Database operate was specified what limitation we want necessary.</remarks>
	/// </summary>
	public class clsWhereSet
	{
		#region fundemental properties.
		/// <summary>
		/// The where items of this set.
		/// </summary>
        public List<clsWhereItem> mArrWhereList { get { return this._lstSet; } }

        public List<clsWhereSet> mArrWhereSet { get { return this._lstSubGroup; } }
		#endregion

		#region ctors.
		/// <summary>
		/// Whether use 'AND' to joined the verifications set.
		/// </summary>
		/// <param name="isAndSet">Specufied whether use 'AND' to joined the verifications set.</param>
		public clsWhereSet(bool isAndSet)
		{
			this.mIsAndSet = isAndSet;
		}
		#endregion

		#region Item - Support functions.
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="item">Specufied verification item.</param>
		public void AddItem(clsWhereItem item)
		{
			this._lstSet.Add(item);
		}
        /// <summary>
        /// Add a limitation verification to joined the operator action.
        /// </summary>
        /// <param name="subSet">Specufied verification sub set.</param>
        public void AddItem(clsWhereSet subSet)
        {
            this._lstSubGroup.Add(subSet);
        }
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : fldName = 'fldValue'.</param>
		/// <param name="fldValue">Specufied verification : fldName = 'fldValue'.</param>
		public void AddItem(string fldName, string fldValue)
		{
			this.AddItem(new clsWhereItem(fldName, fldValue));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : fldName = fldValue.</param>
		/// <param name="fldValue">Specufied verification : fldName = fldValue.</param>
		public void AddItem(string fldName, int fldValue)
		{
			this.AddItem(new clsWhereItem(fldName, fldValue));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : fldName = 'fldValue'.</param>
		/// <param name="fldValue">Specufied verification : fldName = 'fldValue'.</param>
		public void AddItem(string fldName, float fldValue)
		{
			this.AddItem(new clsWhereItem(fldName, fldValue));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName = fldValue.</param>
		/// <param name="fldValue">Specufied verification : FldName = fldValue.</param>
		/// <param name="defNullValue">Default value when the value is with null.</param>
		public void AddItem(string fldName, float defNullValue, float fldValue)
		{
			this.AddItem(new clsWhereItem(fldName, defNullValue, fldValue));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName = fldValue.</param>
		/// <param name="fldValue">Specufied verification : FldName = fldValue.</param>
		/// <param name="defNullValue">Default value when the value is with null.</param>
		/// <param name="opr">Compare reasult type.</param>
		public void AddItem(string fldName, string defNullValue, enuSQLCompare opr, string fldValue)
		{
			this.AddItem(new clsWhereItem(fldName, defNullValue, opr, fldValue));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName = fldValue</param>
		/// <param name="fldValue">Specufied verification : FldName = fldValue</param>
		/// <param name="isString">fldValue It is a string?</param>
		public void AddItem(string fldName, string fldValue, bool isString)
		{
			this.AddItem(new clsWhereItem(fldName, fldValue, isString));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName Like fldValue%</param>
		/// <param name="opr">Compare reasult type.</param>
		public void AddItem(string fldName, enuSQLCompare opr, bool isStringVal)
		{
			this.AddItem(new clsWhereItem(opr, false, fldName, string.Empty, isStringVal));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName Like fldValue%</param>
		/// <param name="opr">Compare reasult type.</param>
		/// <param name="fldValue">Specufied verification : FldName Like fldValue%</param>
		public void AddItem(string fldName, enuSQLCompare opr, string fldValue)
		{
			this.AddItem(new clsWhereItem(opr, false, fldName, fldValue, true));
		}
		/// <summary>
		/// Add a limitation verification to joined the operator action.
		/// </summary>
		/// <param name="fldName">Specufied verification : FldName Small fldValue.</param>
		/// <param name="opr">Compare reasult type.</param>
		/// <param name="fldValue">Specufied verification : FldName Small fldValue.</param>
		public void AddItem(string fldName, enuSQLCompare opr, double fldValue)
		{
			this.AddItem(new clsWhereItem(opr, false, fldName, fldValue.ToString(System.Globalization.CultureInfo.InvariantCulture), false));
		}
        /// <summary>
        /// Add a limitation verification to joined the operator action.
        /// </summary>
        /// <param name="arrValue">Items use to '=' compare.</param>
        /// <param name="fldName">Target feild to verification.</param>
        /// <param name="isEqual">Whether the values are compared by 'IN' (true) or 'NOT IN' (false).</param>
        public void AddItem(ArrayList arrValue, string fldName, bool isEqual)
        {
            this.AddItem(new clsWhereItem(arrValue, fldName, isEqual));
        }
		#endregion

		#region Function implements.
		private List<clsWhereItem> _lstSet = new List<clsWhereItem>();

        private List<clsWhereSet> _lstSubGroup = new List<clsWhereSet>();
		/// <summary>
		/// Whether use 'AND' to joined all the fields veirfication command.
		/// </summary>
		public bool mIsAndSet = true;

		/// <summary>
		/// Convert current where item set to string.
		/// <remarks>All the item was couded as "And" or "OR" in the set.</remarks>
		/// </summary>
		/// <returns>the profile for Where on SQL query string mode.</returns>
		public override string ToString()
		{
			string strRet = string.Empty;
			foreach (clsWhereItem item in this._lstSet)
			{
				string strTemp = item.ToString();
				if (!string.IsNullOrEmpty(strTemp))
				{
					if (!string.IsNullOrEmpty(strRet))
					{
                        strRet += this._GetOprString();
					}
					strRet += strTemp;
				}
			}
            foreach (clsWhereSet set in this._lstSubGroup)
            {
                string strTemp = set.ToString();
                if (!string.IsNullOrEmpty(strTemp))
                {
                    if (!string.IsNullOrEmpty(strRet))
                    {
                        strRet += this._GetOprString();
                    }
                    strRet += string.Format(" ({0}) ", strTemp);
                }
            }
			return strRet;
		}
		/// <summary>
		///  Returns the operator joining the items: AND / OR.
		/// </summary>
		/// <returns></returns>
        private string _GetOprString()
        {
            return (!this.mIsAndSet) ? " OR " : " AND ";
        }
		#endregion
	}
}
