using System;
using System.Collections;
namespace PrilaNor.BISuit.DataAccess{
	/// <summary>
	/// Helpers for formatting values in SQL.
	/// </summary>
    public class clsValueOpr
    {
        #region Vaild where value.
        /// <summary>
        /// Because the '''' was instance of the sql key words.
        /// </summary>
        /// <param name="fldValue">目标值</param>
        /// <returns>In SQL instance.</returns>
        public static string GetSafeDBValue(string fldValue)
        {
            if (!string.IsNullOrEmpty(fldValue))
                return fldValue.Replace("'", "''");
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Join the selected values to where snippet by 'OR',In condition, or by 'AND' of '<>',Not in condition!
        /// </summary>
        /// <param name="arrList"></param>
        /// <param name="fldName">目标字段</param>
        /// <param name="excludeEmpty">排除NULL值吗?另外，非字符串部分必须为数字数据。</param>
        /// <param name="isEqual">In / Not In / Not Like up / List singal item equals, List singal item not equals.</param>
        /// <param name="useInMetholdOpr">To join the condition should be string,and the condition maybe too long :</param>
        /// <returns></returns>
        public static string GetWhereInValuesFromArrayList(ArrayList arrList,string fldName
            ,bool excludeEmpty, bool isEqual, bool useInMetholdOpr)
        {
            string strRet = string.Empty;
            if (arrList != null && arrList.Count > 0)
            {
                if (!string.IsNullOrEmpty(fldName))
                {
                    foreach (Hashtable hs in arrList)
                    {
                        string val = hs[fldName] as string;
                        if (!string.IsNullOrEmpty(val) || !excludeEmpty)
                        {
                            if (useInMetholdOpr)
                            {
                                if (!string.IsNullOrEmpty(strRet))
                                    strRet += ",";

                                strRet += string.Format("'{0}'", GetSafeDBValue(val));
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strRet))
                                    strRet += (isEqual) ? " or " : " and ";

                                strRet += string.Format("IsNull({0},''){1}'{2}'"
                                    , fldName, ((isEqual) ? ("=") : ("<>")), GetSafeDBValue(val));
                            }
                        }
                    }
                    // With no value left, In matches no row and Not In every row.
                    if (string.IsNullOrEmpty(strRet))
                    {
                        strRet = (isEqual) ? "1=0" : "1=1";
                    }
                    else if (useInMetholdOpr)
                    {
                        strRet = String.Format("IsNull({0},'') {1} ({2})", fldName, (isEqual ? "IN" : "Not IN"), strRet);
                    }
                    else
                    {
                        strRet = String.Format("({0})", strRet);
                    }
                }
            }
            return strRet;
        }
    }
}
