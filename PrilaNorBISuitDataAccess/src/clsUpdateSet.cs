/*
 * Collects field and value pairs for an INSERT or UPDATE statement and renders them as SQL
 * fragments. Every AddItem overload ends in a clsUpdateItem appended in call order. RemoveItem
 * drops one entry by name. ToString(operate, forFieldList) builds the INSERT column list, the
 * INSERT values list or the UPDATE SET assignments. The operation rendered comes from that
 * argument rather than from mQueryOperate, and the parameterless ToString throws.
 */
using System;
using System.Collections.Generic;
namespace PrilaNor.BISuit.DataAccess
{
	/// <summary>
	/// Provides the update list.
	/// <remarks>Database operate will generated from the update list.</remarks>
	/// </summary>
    public class clsUpdateSet
    {
        public List<clsUpdateItem> mArrUpdateList { get { return this._lstSet; } }
        private List<clsUpdateItem> _lstSet = new List<clsUpdateItem>();

        public enuQueryOperate mQueryOperate = enuQueryOperate.enuUpdate;

        public clsUpdateSet(enuQueryOperate operate)
        {
            this.mQueryOperate = operate;
        }

        public void AddItem(clsUpdateItem item)
        {
            this._lstSet.Add(item);
        }
        public void AddItem(string fldName, string fldValue)
        {
            this.AddItem(fldName, fldValue, true);
        }
        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always '.', for example
        /// 1.5 becomes "1.5", and marks the value as non-string so it is written without quotes.
        /// </summary>
        public void AddItem(string fldName, double fldValue)
        {
            this.AddItem(fldName, fldValue.ToString(System.Globalization.CultureInfo.InvariantCulture), false);
        }
        public void AddItem(string fldName, string fldValue, bool isString)
        {
            this.AddItem(fldName, fldValue, isString, false);
        }
        public void AddItem(string fldName, string fldValue, bool isString, bool isComputedField)
        {
            this.AddItem(new clsUpdateItem(fldName, fldValue, isString, isComputedField));
        }
        /// <summary>
        /// The clsUpdateItem byte constructor turns the data into a 0x hex literal, or null when
        /// the data is null.
        /// </summary>
        public void AddItem(string fldName, byte[] fldValue)
        {
            this.AddItem(new clsUpdateItem(fldName, fldValue));
        }

        /// <summary>
        /// Removes only the first entry whose name matches exactly, with case counting. A null or
        /// empty name, or no match, leaves the list unchanged.
        /// </summary>
        public void RemoveItem(string fldName)
        {
            clsUpdateItem targetObj = null;
            if (string.IsNullOrEmpty(fldName))
                return;
            foreach (clsUpdateItem item in this._lstSet)
            {
                if (string.Equals(item.mFldName, fldName))
                {
                    targetObj = item;
                    break;
                }
            }
            this._lstSet.Remove(targetObj);
        }

        /// <summary>
        /// Convert update list to string.
        /// When with redundancy char,Like(',') return the fld list safed.
        /// </summary>
        /// <returns>the list in SQL query string mode.</returns>
        public string ToString(enuQueryOperate operate, bool forFieldList)
        {
            string strSql = string.Empty;
            switch (operate)
            {
                case enuQueryOperate.enuInsert:
                    foreach (clsUpdateItem item in this._lstSet)
                    {
                        // INSERT is rendered twice, once for the columns and once for the values.
                        // Both passes skip unnamed items in the same order, so columns and values
                        // line up by position.
                        if (forFieldList)
                        {
                            if (!string.IsNullOrEmpty(item.mFldName))
                            {
                                if (!string.IsNullOrEmpty(strSql))
                                    strSql += ",";
                                //Safty : [OperateDate]
                                strSql += item.GetFldName_Safty();
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.mFldName))
                            {
                                if (!string.IsNullOrEmpty(strSql))
                                    strSql += ",";
                                // Null or empty values become NULL. String values are wrapped as
                                // N'...' with quotes doubled, so O'Brien becomes N'O''Brien'.
                                // Other values are written raw.
                                strSql += (string.IsNullOrEmpty(item.mFldValue))
                                    ? " NULL "
                                    : ((item.mIsString) ? ("N'" + clsValueOpr.GetSafeDBValue(item.mFldValue) + "'") : item.mFldValue);
                            }
                        }
                    }
                    break;
                case enuQueryOperate.enuUpdate:
                    foreach (clsUpdateItem item in this._lstSet)
                    {
                        if (!string.IsNullOrEmpty(item.mFldName))
                        {
                            // The comma is added before the computed check, so computed items are
                            // also emitted.
                            if (!string.IsNullOrEmpty(strSql))
                                strSql += ",";

                            if (!item.mIsComputedField)
                            {
                                strSql += string.Format(" {0}={1} ",
                                    item.GetFldName_Safty(),
                                    (string.IsNullOrEmpty(item.mFldValue))
                                        ? " NULL "
                                        : ((item.mIsString) ? ("N'" + clsValueOpr.GetSafeDBValue(item.mFldValue) + "'") : item.mFldValue)
                                    );
                            }
                            else
                            {
                                // A computed item's value is inserted as written, with no quoting
                                // and no NULL substitution. For example, Total with Qty*Price
                                // gives " [Total]=Qty*Price".
                                strSql += string.Format(" {0}={1}",
                                    item.GetFldName_Safty(),
                                    item.mFldValue);
                            }
                        }
                    }
                    break;
                // Any operation other than insert or update throws.
                default:
                    throw new Exception("UnSupported query operation.");
            }

            return strSql;
        }
        /// <summary>
        /// Callers must use the two-argument overload instead.
        /// </summary>
        public override string ToString()
        {
            throw new Exception("This function has been disabled.");
        }
    }
}
