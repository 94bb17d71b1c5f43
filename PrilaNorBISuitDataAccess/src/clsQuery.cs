using System;
using System.Collections.Generic;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Basic related information for SQL generatiing
    /// </summary>
    public class clsQueryBasicInfo
    {
        /// <summary>
        /// 定义SQL 语句前段界符
        /// </summary>
        public static string con_Left_Split_Bracket = "[";
        /// <summary>
        /// 定义SQL语句后段界符
        /// </summary>
        public static string con_Right_Split_Bracket = "]";
        /// <summary>
        /// 默认schema名称
        /// </summary>
        public static string con_Default_Schema = "dbo";
        /// <summary>
        /// 定义Like语句中的特殊字符
        /// </summary>
        public static string con_Search_Wildcard = "%";
    }
    /// <summary>
    /// Class for query generating
    /// </summary>
    public class clsQuery
    {
        /// <summary>
        /// Set of 'SELECT' part in the query
        /// </summary>
        public clsSelSet mSelectSet;
        /// <summary>
        /// Set of 'UPDATE' part in the query
        /// </summary>
        public clsUpdateSet mUpdateSet;
        /// <summary>
        /// Set of 'FROM' part in the query
        /// </summary>
        public clsTblSet mTableSet;
        /// <summary>
        /// Set of 'WHERE' part in the query
        /// </summary>
        public clsWhereSet mWhereSet;
        /// <summary>
        /// Set of 'GROUP BY' part in the query
        /// </summary>
        public clsGroupBySet mGroupBySet;
        /// <summary>
        /// Set of 'ORDER BY' part in the query
        /// </summary>
        public clsOrderBySet mOrderBySet;
        /// <summary>
        /// To setup the operation on this query
        /// </summary>
        public enuQueryOperate mQueryOperate;

        /// <summary>
        /// 暂时保存实时翻页信息，app.bux里面没有配置的，但是构建SQL过程中需要用
        /// </summary>
        public int mStartPage { get; set; }
        /// <summary>
        /// Page values are stored on the query, but ToString does not use them when building SQL.
        /// </summary>
        public int mPageSize { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public clsQuery(enuQueryOperate queryOperate)
            : this(0, false, true, queryOperate)
        {

        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public clsQuery()
            : this(0, false, true, enuQueryOperate.enuSelect)
        {

        }
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="topNum"></param>
        /// <param name="isDistinctQuery"></param>
        /// <param name="isAndWhereGroup"></param>
        public clsQuery(int topNum, bool isDistinctQuery, bool isAndWhereGroup, enuQueryOperate queryOprate)
        {
            // The update set gets the same operation as the query, so insert and update output
            // depends on the operation chosen here.
            this.mSelectSet = new clsSelSet(topNum, isDistinctQuery);
            this.mUpdateSet = new clsUpdateSet(queryOprate);
            this.mTableSet = new clsTblSet();
            this.mWhereSet = new clsWhereSet(isAndWhereGroup);
            this.mGroupBySet = new clsGroupBySet();
            this.mOrderBySet = new clsOrderBySet();
            this.mQueryOperate = queryOprate;
        }

        /// <summary>
        /// To generate sql statement base on query operation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses the operation chosen at construction, with the full select including Group By
            // and Order By.
            return ToString(this.mQueryOperate, false);
        }

        /// <summary>
        /// To generate sql statement base on query operation
        /// </summary>
        /// <param name="operate"></param>
        /// <returns></returns>
        public string ToString(enuQueryOperate operate)
        {
            return ToString(operate, false);
        }

        /// <summary>
        /// To generate sql statement base on query operation
        /// </summary>
        /// <returns></returns>
        public string ToString(enuQueryOperate operate, bool onlyCount)
        {
            string strRes = string.Empty;
            string strTmp = string.Empty;

            #region SQL Structure;
            switch (operate)
            {
                case enuQueryOperate.enuSelect:
                    // Links the order set before building, so the select list can add any order-by
                    // field that is not already selected.
                    mSelectSet.mRefOrderSet = mOrderBySet;
                    strRes = string.Format(" Select {0} " + Environment.NewLine, mSelectSet.ToString());
                    strRes += string.Format(" From {0} " + Environment.NewLine, mTableSet.ToString());
                    break;
                case enuQueryOperate.enuDelete:
                    strRes = " Delete ";
                    strRes += string.Format(" From {0} " + Environment.NewLine, mTableSet.ToString());
                    break;
                case enuQueryOperate.enuUpdate:
                    strRes = " Update " + mTableSet.ToString() + " Set " + Environment.NewLine;
                    strRes += this.mUpdateSet.ToString(enuQueryOperate.enuUpdate, false) + Environment.NewLine;
                    break;
                case enuQueryOperate.enuInsert:
                    strRes = " Insert Into " + mTableSet.ToString() + Environment.NewLine;
                    strRes += string.Format(" ({0}) ", this.mUpdateSet.ToString(enuQueryOperate.enuInsert, true)) + Environment.NewLine;
                    strRes += string.Format(" Values ") + Environment.NewLine;
                    strRes += string.Format(" ({0}) ", this.mUpdateSet.ToString(enuQueryOperate.enuInsert, false)) + Environment.NewLine;
                    break;
                default:
                    throw new Exception("Unsupported query operation");
            }

            #endregion
            #region WHERE Statement

            // The Where clause is added to every operation; without conditions, Delete and Update
            // affect every row.
            strTmp = mWhereSet.ToString();
            if (!String.IsNullOrEmpty(strTmp))
                strRes += string.Format(" Where {0} " + Environment.NewLine, strTmp);

            #endregion
            #region GroupBy, OrderBy
            // Order By is left out of counts because the count wraps the statement as a derived
            // table; Group By stays, so groups are counted.
            if (operate == enuQueryOperate.enuSelect)
            {
                strTmp = mGroupBySet.ToString();
                if (!String.IsNullOrEmpty(strTmp))
                    strRes += string.Format(" Group By {0} " + Environment.NewLine, strTmp);

                strTmp = mOrderBySet.ToString();
                if (!String.IsNullOrEmpty(strTmp) && !onlyCount)
                    strRes += string.Format(" Order By {0} " + Environment.NewLine, strTmp);
            }
            #endregion

            #region Operation - Select
            if (operate == enuQueryOperate.enuSelect && onlyCount)
            {
                // Example: for "Select [a] From t Where x=1" this gives Select Count(*) as iCount
                // from ( Select [a] From t Where x=1 ) as T.
                strRes = String.Format("Select Count(*) as iCount from ({0}) as T", strRes);
            } 
            #endregion

            return strRes;
        }
    }
    /// <summary>
    /// Operation class for Select set defined
    /// </summary>
    public class clsSelItem : clsQueryBasicInfo
    {
        /// <summary>
        /// Is function or not, if not, the field name is attached by default split bracket
        /// </summary>
        public bool mIsFunction;
        /// <summary>
        /// Constructor with only field name
        /// </summary>
        /// <param name="fldName"></param>
        public clsSelItem(string fldName)
            : this(fldName, string.Empty, false)
        {

        }

        /// <summary>
        /// Field name
        /// </summary>
        public string mFldName = string.Empty;
        /// <summary>
        /// Field alias name
        /// </summary>
        public string mFldAlais = string.Empty;

        /// <summary>
        /// Constructor with field name, field alias name and function indicator
        /// </summary>
        /// <param name="fldName"></param>
        /// <param name="aliasName"></param>
        /// <param name="isFunction"></param>
        public clsSelItem(string fldName, string aliasName, bool isFunction)
        {
            mFldName = fldName;
            mFldAlais = aliasName;
            mIsFunction = isFunction;
        }
        /// <summary>
        /// To generate SQL statement part from selecting set definition
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Non-function names are wrapped in brackets, e.g. "name" with alias "n" gives [name]
            // as n; function text is written as is.
            return string.Format("{0}{1}{2} {3}", mIsFunction ? "" : clsQueryBasicInfo.con_Left_Split_Bracket, mFldName, mIsFunction ? "" : clsQueryBasicInfo.con_Right_Split_Bracket, String.IsNullOrEmpty(mFldAlais) ? "" : " as " + mFldAlais);
        }
    }
    /// <summary>
    /// Operation class for Select set which has function to operate
    /// </summary>
    public class clsFunSelItem : clsSelItem
    {
        /// <summary>
        /// SQL Function name defined
        /// </summary>
        public enuSQLFun mFunName;

        /// <summary>
        /// Constructor with predefined function name, field name and function argument
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="fldName"></param>
        /// <param name="arg1"></param>
        public clsFunSelItem(enuSQLFun funName, string fldName, string arg1)
            : this(funName, fldName, string.Empty, arg1, string.Empty, true)
        {

        }
        /// <summary>
        /// Constructor with predefined function name, field name, field alias name and function argument
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="fldName"></param>
        /// <param name="aliasName"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="isStringFld"></param>
        public clsFunSelItem(enuSQLFun funName, string fldName, string aliasName, string arg1, string arg2, bool isStringFld)
            : this(funName, fldName, arg1, arg2, string.Empty, string.Empty, aliasName, isStringFld)
        {
        }

        /// <summary>
        /// Argument1 of function
        /// </summary>
        public string mArg1 = string.Empty;
        /// <summary>
        /// Argument2 of function
        /// </summary>
        public string mArg2 = string.Empty;
        /// <summary>
        /// Argument3 of function
        /// </summary>
        public string mArg3 = string.Empty;
        /// <summary>
        /// Field type, string or numeric
        /// </summary>
        public bool mIsStringFld = true;

        /// <summary>
        /// Table name for multiple tables to use
        /// </summary>
        public string mTableName = string.Empty;
        /// <summary>
        /// Field alias name
        /// </summary>
        public string mFldAlias = string.Empty;

        /// <summary>
        /// Constructor with unlimited custom parameters
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="fldName"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        /// <param name="tblAliasName"></param>
        /// <param name="aliasName"></param>
        /// <param name="isStringFld"></param>
        public clsFunSelItem(enuSQLFun funName, string fldName, string arg1, string arg2, string arg3, string tblAliasName, string aliasName, bool isStringFld)
            : base(fldName, string.Empty, false)
        {
            // The base is given no alias and isFunction false, so the field name is always
            // bracketed; the alias is kept here and written after the function call.
            mFunName = funName;
            mArg1 = arg1;
            mArg2 = arg2;
            mArg3 = arg3;
            mIsStringFld = isStringFld;

            mTableName = tblAliasName;
            mFldAlias = aliasName;
        }
        /// <summary>
        /// To get feild name for selecting item
        /// </summary>
        /// <returns></returns>
        private string GetFldName()
        {
            // The table alias is a prefix only and is not bracketed, e.g. t.[amount].
            if (!string.IsNullOrEmpty(mTableName))
                return string.Format("{0}.{1}", mTableName, base.ToString());
            else
                return base.ToString();
        }
        /// <summary>
        /// To get alias name for selecting item
        /// </summary>
        /// <returns></returns>
        private string GetAliasName()
        {
            if (!string.IsNullOrEmpty(mFldAlias))
                return string.Format(" as {0}", mFldAlias);
            else
                return string.Empty;
        }

        /// <summary>
        /// To generate SQL statement part
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string strRes = string.Empty;

            switch (mFunName)
            {
                case enuSQLFun.enuNone:
                    strRes = GetFldName() + GetAliasName();
                    break;
                case enuSQLFun.enuConvert:
                    // SQL Server argument order: the target type comes first and the style second,
                    // e.g. Convert(varchar,[d],112); without a style there is no third argument.
                    strRes = String.Format(" Convert({0},{1}{2}) {3} ", mArg1, GetFldName(), string.IsNullOrEmpty(mArg2) ? "" : "," + mArg2, GetAliasName());
                    break;
                case enuSQLFun.enuIsNull:
                    strRes = String.Format(" IsNull({0},{1}) {2} ", GetFldName(), mArg1, GetAliasName());
                    break;
                case enuSQLFun.enuCount:
                    strRes = String.Format(" Count({0}) {1} ", GetFldName(), GetAliasName());
                    break;
                case enuSQLFun.enuMin:
                    strRes = String.Format(" Min({0}) {1} ", GetFldName(), GetAliasName());
                    break;
                case enuSQLFun.enuMax:
                    strRes = String.Format(" Max({0}) {1} ", GetFldName(), GetAliasName());
                    break;
                case enuSQLFun.enuSum:
                    strRes = String.Format(" Sum({0}) {1} ", GetFldName(), GetAliasName());
                    break;
                default:
                    // An unrecognized function value throws when the SQL is built, not when the
                    // item is created.
                    throw new Exception("Unknow customer defined SQL function.");
            }


            return strRes;
        }
    }
    /// <summary>
    /// Operation class for Select set defined
    /// </summary>
    public class clsSelSet
    {
        /// <summary>
        /// Set by clsQuery.ToString before building a select; while it is null, order-by fields are
        /// not added.
        /// </summary>
        public clsOrderBySet mRefOrderSet; 

        #region 属性
        /// <summary>
        /// Num of 'TOP' function
        /// </summary>
        public int mTopNum { get; set; }
        /// <summary>
        /// Is distinguished or not
        /// </summary>
        public bool mIsDistinct { get; set; }
        /// <summary>
        /// Selecting items set
        /// </summary>
        public List<clsSelItem> mArrSelSet
        {
            get { return _lstSet; }
        }
        #endregion
        /// <summary>
        /// Default constructor
        /// </summary>
        public clsSelSet()
            : this(0, false)
        {

        }

        #region 变量
        /// <summary>
        /// The list is exposed directly through mArrSelSet, so outside changes show up in the
        /// generated SQL.
        /// </summary>
        private List<clsSelItem> _lstSet = new List<clsSelItem>();
        #endregion


        /// <summary>
        /// Constructor with TOP num and distinctive indicator
        /// </summary>
        /// <param name="topNum"></param>
        /// <param name="isDistinct"></param>
        public clsSelSet(int topNum, bool isDistinct)
        {
            mTopNum = topNum;
            mIsDistinct = isDistinct;
        }
        /// <summary>
        /// To attach selecting item to selecting items set
        /// </summary>
        /// <param name="item"></param>
        public void AddSelItem(clsSelItem item)
        {
            _lstSet.Add(item);
        }

        /// <summary>
        /// Add a selecting item by specified field name only
        /// </summary>
        /// <param name="fldName"></param>
        public void AddSelItem(string fldName)
        {
            _lstSet.Add(new clsSelItem(fldName));
        }
        /// <summary>
        /// Add a selecting item by specified field name and field alias name 
        /// </summary>
        /// <param name="fldName"></param>
        /// <param name="fldAlias"></param>
        public void AddSelItem(string fldName, string fldAlias)
        {
            AddSelItem(fldName, fldAlias, false);
        }
        /// <summary>
        /// Add a selecting item
        /// </summary>
        /// <param name="fldName"></param>
        /// <param name="fldAlias"></param>
        /// <param name="isFunction"></param>
        public void AddSelItem(string fldName, string fldAlias, bool isFunction)
        {
            _lstSet.Add(new clsSelItem(fldName, fldAlias, isFunction));
        }

        /// <summary>
        /// To check whether the field is existing in selecting item list.
        /// </summary>
        /// <param name="fldName"></param>
        /// <returns></returns>
        public bool ChkFldExist(string fldName)
        {
            bool bIsExist = false;
            if (!String.IsNullOrEmpty(fldName))
            {
                foreach (clsSelItem objSelItem in _lstSet)
                {
                    // The match is exact and case-sensitive on the raw field name, so a
                    // differently cased or aliased field counts as absent.
                    if (String.Equals(fldName, objSelItem.mFldName))
                    {
                        bIsExist = true;
                        break;
                    }
                }
            }

            return bIsExist;
        }
        /// <summary>
        /// To generate SQL statement part from selecting items set
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(false);
        }
        /// <summary>
        /// To generate SQL statement part from selecting items set
        /// </summary>
        /// <returns></returns>
        public string ToString(bool onlyCount)
        {
            string strRes = string.Empty;
            bool bFirst = true;

            //只输出统计信息
            if (onlyCount)
            {
                // Count-only mode ignores distinct, top and the selected items.
                strRes = "Count(*) as iCount";
            }
            else
            {
                //distinct
                if (mIsDistinct == true)
                    strRes += " distinct ";

                //top
                if (mTopNum > 0)
                    strRes += String.Format(" Top {0} ", mTopNum.ToString());

                //selecting item
                if (_lstSet.Count == 0)
                    strRes += " * ";
                else
                {
                    // Order-by fields are added to _lstSet itself, so each ToString call can make
                    // the stored select list grow.
                    if (mRefOrderSet != null && mRefOrderSet.mArrOrderBySet.Count > 0)
                    {
                        foreach (clsOrderByItem objOrderItem in mRefOrderSet.mArrOrderBySet)
                        {
                            if (!ChkFldExist(objOrderItem.mFldName))
                                AddSelItem(objOrderItem.mFldName);
                        }
                    }

                    foreach (clsSelItem objSelItem in _lstSet)
                    {
                        if (bFirst == false)
                            strRes += ",";
                        else
                            bFirst = false;

                        strRes += objSelItem.ToString();
                    }
                }
            }

            return strRes;
        }
    }
}
