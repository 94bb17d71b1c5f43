using System;
using System.Collections;
using System.Data;

namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// Helpers for the Hashtable rows and ArrayList sets that the business classes pass around.
    /// </summary>
    public class clsArrayOpr
    {
        /// <summary>
        /// One Hashtable a row, column name to value, DBNull as null; no table gives an empty list.
        /// </summary>
        public static ArrayList ConvertTableToArrayList(DataTable table)
        {
            ArrayList arrRet = new ArrayList();
            if (table == null) { return arrRet; }
            foreach (DataRow dr in table.Rows)
            {
                Hashtable htRow = new Hashtable();
                foreach (DataColumn col in table.Columns)
                {
                    htRow[col.ColumnName] = dr[col] == DBNull.Value ? null : dr[col];
                }
                arrRet.Add(htRow);
            }
            return arrRet;
        }

        /// <summary>
        /// The value of a key as text; a missing row, key or value gives an empty string.
        /// </summary>
        public static string GetHashTableString(Hashtable ht, string key)
        {
            if (ht == null || key == null || ht[key] == null) { return string.Empty; }
            return ht[key].ToString();
        }

        /// <summary>
        /// The value of a key as a number; a missing or empty value gives 0, a flag 1 or 0.
        /// </summary>
        public static int GetHashTableInt(Hashtable ht, string key)
        {
            string value = GetHashTableString(ht, key);
            if (string.IsNullOrEmpty(value)) { return 0; }
            if (ht[key] is bool) { return (bool)ht[key] ? 1 : 0; }
            return Convert.ToInt32(Convert.ToDecimal(value));
        }

        /// <summary>
        /// The value of the key in the first row of the list that holds it, as text.
        /// </summary>
        public static string GetValue(ArrayList rows, string key)
        {
            if (rows != null)
            {
                foreach (object row in rows)
                {
                    Hashtable ht = row as Hashtable;
                    if (ht != null && ht.ContainsKey(key))
                    {
                        return GetHashTableString(ht, key);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the key of the row, adding it when it is not there.
        /// </summary>
        public static void UpdateKeyValue(Hashtable ht, string key, object value)
        {
            if (ht != null) { ht[key] = value; }
        }

        /// <summary>
        /// Sets the key in every row of the list.
        /// </summary>
        public static void UpdateKeyValue(ArrayList rows, string key, object value)
        {
            if (rows == null) { return; }
            foreach (object row in rows)
            {
                UpdateKeyValue(row as Hashtable, key, value);
            }
        }
    }
}
