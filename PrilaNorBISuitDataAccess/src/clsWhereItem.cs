using System;
using System.Collections;
namespace PrilaNor.BISuit.DataAccess
{
	/// <summary>
	/// Provides a where item.
	/// <remarks>Every item indication one part of the where cluase.</remarks>
	/// </summary>
	public class clsWhereItem : clsQueryBasicInfo
	{
		#region fields that form the where clause.
		/// <summary>
		/// The field name of the limitation item.(Eg. "ComName" in "[ComName] Like 'abc%'").
		/// </summary>
		public string mFldName = string.Empty;
		/// <summary>
		/// The table alias of the limitation item.(Eg. "ProductInfo" in "Select * from [ProductInfo] as pinfo where pinfo.[Cname]='Value' ").
		/// </summary>
		public string mTblAlias = string.Empty;
		/// <summary>
		/// The operator to compare the data.(Eg. Like in "[ComName] Like 'abc%'")
		/// </summary>
		public enuSQLCompare _CompareOpr;
		/// <summary>
		/// Main comparation target.(Eg. "abc%" in "[ComName] Like 'abc%'").
		/// </summary>
		public string mFldValue = string.Empty;

		/// <summary>
		/// Default value used when the field is null.
		/// </summary>
		public string mDefNullValue = "0";

		/// <summary>
		/// If the limtiation item is specified by a table,this is the table alias.(Eg. "tblxx" in "[UserName] = a.[ComName]")
		/// </summary>
		public string mFldValueTblAlias = string.Empty;

		/// <summary>
		/// NOT type of the target..(Eg.Not 'abc%' --> True / Like 'abc%' --> False).
		/// </summary>
		public bool mIsNot;
		#endregion

		#region mSecFldValue : Value only for between operation.
		/// <summary>
		/// Value only for between operation.(Eg. '10' in Between 5 AND '10').
		/// </summary>
		public string mSecFldValue = string.Empty;

		/// <summary>
		/// Alias name of table for value.(Eg. tblxx in '' Between 5 and tblxx.[ID]).
		/// </summary>
		public string mSecFldValueTblAlias = string.Empty;
		#endregion

		#region is 
		/// <summary>
		/// Is this a function (CompareChar) / or just a value (CompareValue).
		/// </summary>
		public bool mIsFunValue = true;

		/// <summary>
		/// Is the compared value a string.
		/// </summary>
		public bool mIsStringValue = true;
		#endregion

		#region ctor.
        /// <summary>
        /// Return was a instance of a string search.
        /// </summary>
        /// <param name="fldName">Field name with a string search type.</param>
        /// <param name="fldValue">Field value for the search.</param>
        /// <param name="isString">Is it a string opr ?</param>
        /// <returns>new instance of a string search.</returns>
        public clsWhereItem(string fldName, string fldValue,bool isString)
            : this(enuSQLCompare.enuEqual, false, string.Empty, fldName, fldValue, true, string.Empty, string.Empty, string.Empty, isString,isString?"":"0")
        {
        }
		/// <summary>
		/// Return was a instance of a string search.
		/// </summary>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <returns>new instance of a string search.</returns>
		public clsWhereItem(string fldName, string fldValue)
			:this(enuSQLCompare.enuEqual, false, string.Empty, fldName, fldValue, true, string.Empty, string.Empty, string.Empty, true,"")
		{
		}

		/// <summary>
		/// Return was a instance of a number seach.
		/// </summary>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <returns>new instance of a number seach.</returns>
		public clsWhereItem(string fldName, int fldValue)
			:this(enuSQLCompare.enuEqual, false, string.Empty, fldName, fldValue.ToString(), true, string.Empty, string.Empty, string.Empty, false,"0")
		{
		}

		/// <summary>
		/// Return was a instance of float search.
		/// </summary>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <returns>new instance of a number seach.</returns>
		public clsWhereItem(string fldName, float fldValue)
			:this(enuSQLCompare.enuEqual, false, string.Empty, fldName, fldValue.ToString(System.Globalization.CultureInfo.InvariantCulture), true, string.Empty, string.Empty, string.Empty, false, "0")
		{
		}

		/// <summary>
		/// Return was a instance of a number seach.
		/// </summary>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <param name="defNullValue">Default value when the value is with null.</param>
		/// <returns>new instance of a number seach.</returns>
		public clsWhereItem(string fldName, float defNullValue, float fldValue)
			:this(enuSQLCompare.enuEqual, false, string.Empty, fldName, fldValue.ToString(System.Globalization.CultureInfo.InvariantCulture), true, string.Empty, string.Empty, string.Empty, false,defNullValue.ToString(System.Globalization.CultureInfo.InvariantCulture))
		{
		}

		/// <summary>
		/// Return was a instance of a number seach.
		/// </summary>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="defNullValue">Default value when the value is with null.</param>
		/// <param name="compareOpr">The compare type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <returns>new instance of a number seach.</returns>
		public clsWhereItem(string fldName, string defNullValue,enuSQLCompare compareOpr ,string fldValue)
			:this(compareOpr, false, string.Empty, fldName, fldValue, true, string.Empty, string.Empty, string.Empty, true,defNullValue)
		{
		}
		
		/// <summary>
		/// Provides a where item.
		/// </summary>
		/// <param name="compareOpr">Compare operation.</param>
		/// <param name="isNot">Using not in condition?</param>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <param name="isStringVal">If target fldValue was a value.(Eg. abc in name = 'abc')</param>
		public clsWhereItem(enuSQLCompare compareOpr, bool isNot, string fldName, string fldValue,bool isStringVal)
			:this(compareOpr, isNot, string.Empty, fldName, fldValue, true, string.Empty, string.Empty, string.Empty, isStringVal,isStringVal?"":"0")
		{
		}


		/// <summary>
		/// Provides a where item.
		/// </summary>
		/// <param name="compareOpr">Comparation operation.</param>
		/// <param name="isNot">Using not in condition?</param>
		/// <param name="tblAlias">The table name for the limitation.</param>
		/// <param name="fldName">Field name with a string search type.</param>
		/// <param name="fldValue">Field value for the search.</param>
		/// <param name="isFunValue">Fld value is a function?(Eg. Like 'abc' )</param>
		/// <param name="fldValueTblAlias">valueTableAlias when isFunValue is False.</param>
		/// <param name="secFldValue">When Between operation : Seconf fld value.(Eg. between 2 and '10')</param>
		/// <param name="secFldValueTblAlias">When Between operation : Seconf fld table alias value.(Eg. between 2 and tblx.Y)</param>
		/// <param name="isStringVal">If main fldValue was a string.(Eg. abc in name = 'abc')</param>
		/// <param name="defNullValue">Default value when the value is with null.</param>
		public clsWhereItem(enuSQLCompare compareOpr, bool isNot,
			string tblAlias, string fldName, string fldValue, bool isFunValue, string fldValueTblAlias,
			string secFldValue, string secFldValueTblAlias, bool isStringVal,string defNullValue)
		{
			this._CompareOpr = compareOpr;
			this.mIsNot = isNot;
			this.mTblAlias = tblAlias;
			this.mFldName = fldName;
			this.mFldValue = fldValue;
			this.mFldValueTblAlias = fldValueTblAlias;
			this.mSecFldValue = secFldValue;
			this.mSecFldValueTblAlias = secFldValueTblAlias;
			this.mIsFunValue = isFunValue;
			this.mIsStringValue = isStringVal;
			this.mDefNullValue = defNullValue;
		}
		#endregion

		#region mArrValue : Limitation on several options.
		public ArrayList mArrValue;

		/// <summary>
		/// Using to joined the where cluase,Some values are avaliable to compare in collections.
		/// </summary>
		/// <param name="arrValue">Values to compare in collections.</param>
		/// <param name="fldName">Target Field name.</param>
		/// <param name="isEqual">The array only was several 'OR' condition.</param>
		public clsWhereItem(ArrayList arrValue, string fldName, bool isEqual)
		{
			this._CompareOpr = enuSQLCompare.enuIn;
			this.mFldName = fldName;
			this.mIsNot = !isEqual;
			this.mArrValue = arrValue;
		}
		#endregion


		#region	public members
		
		/// <summary>
		/// Convert current where item to string.
		/// </summary>
		/// <returns>the Where item in SQL query string mode.</returns>
		public override string ToString()
		{
            return this.ToString(enuDataSourceCategory.MSSqlServer);
		}
        /// <summary>
        /// Convert current where item to string.
        /// </summary>
        /// <returns>the Where item in SQL query string mode.</returns>
        public string ToString(enuDataSourceCategory dataSource)
        {
            string strRet = string.Empty;

            if (this.mArrValue != null && this.mArrValue.Count > 0)
            {
                if (_CompareOpr == enuSQLCompare.enuIn)
                {
                    strRet = clsValueOpr.GetWhereInValuesFromArrayList(
                        mArrValue, mFldName, true, !mIsNot, (mArrValue.Count < 100));
                }
                else
                {
                    throw new Exception("Hasn't supported function.");
                }
                return strRet;
            }
            switch (_CompareOpr)
            {
                case enuSQLCompare.enuBig:		//>
                case enuSQLCompare.enuEqual:	//=
                case enuSQLCompare.enuNotBig:	//<=
                case enuSQLCompare.enuNotEqual:	//<>
                case enuSQLCompare.enuNotSmall://>=
                case enuSQLCompare.enuSmall:	//<
                    strRet = string.Format(" IsNull({0},{1}) {2} {3} ",
                        this._GetFldName(dataSource),
                        this._GetIsNullDefValue(),
                        _GetCompareChar(_CompareOpr, dataSource),
                        _GetCompareValueFormat(dataSource));
                    break;
                case enuSQLCompare.enuLikeAll:	//Like
                    if (!string.IsNullOrEmpty(mFldValue))
                    {
                        strRet = string.Format(" {0} {1} '{3}{2}{3}' ",
                            this._GetFldName(dataSource),
                            _GetCompareChar(_CompareOpr, dataSource),
                            clsValueOpr.GetSafeDBValue(mFldValue),
                            clsQueryBasicInfo.con_Search_Wildcard);
                    }
                    break;
                case enuSQLCompare.enuLikeLeft:	//Like
                    if (!string.IsNullOrEmpty(mFldValue))
                    {
                        strRet = string.Format(" {0} {1} '{3}{2}' ",
                            this._GetFldName(dataSource),
                            _GetCompareChar(_CompareOpr, dataSource),
                            clsValueOpr.GetSafeDBValue(mFldValue),
                            clsQueryBasicInfo.con_Search_Wildcard);
                    }
                    break;
                case enuSQLCompare.enuLikeRight:	//Like
                    if (!string.IsNullOrEmpty(mFldValue))
                    {
                        strRet = string.Format(" {0} {1} '{2}{3}' ",
                            this._GetFldName(dataSource),
                            _GetCompareChar(_CompareOpr, dataSource),
                            clsValueOpr.GetSafeDBValue(mFldValue),
                            clsQueryBasicInfo.con_Search_Wildcard);
                    }
                    break;
                case enuSQLCompare.enuIsNull:
                    strRet = string.Format(" {0} {1}", this._GetFldName(dataSource), _GetCompareChar(enuSQLCompare.enuIsNull, dataSource));
                    break;
                case enuSQLCompare.enuIsNotNull:
                    strRet = string.Format(" {0} {1}", this._GetFldName(dataSource), _GetCompareChar(enuSQLCompare.enuIsNotNull, dataSource));
                    break;
                case enuSQLCompare.enuBetween:
                    strRet = string.Format(" {0} Between {1} And {2} ", this._GetFldName(dataSource), _GetCompareValueFormat(dataSource), _GetSecCompareValueFormat(dataSource));
                    break;
                case enuSQLCompare.enuIn:
                    strRet = string.Format(" {0} in ({1})", this._GetFldName(dataSource), clsValueOpr.GetSafeDBValue(mFldValue));
                    break;
                case enuSQLCompare.enuInSubQuery:
                    strRet = string.Format(" {0} in ({1})", this._GetFldName(dataSource), mFldValue);
                    break;
                default:
                    throw new Exception("Hasn't supported function.");
            }
            return strRet;
        }
        #endregion

		#region private members.
		private string  _GetNotString()
		{
			return ((this.mIsNot)?" Not " : "");
		}
		// Compare opr : Special chars list.
        private string _GetIsNullDefValue()
        {
            return ((!this.mIsStringValue) 
                ? (this.mDefNullValue.ToString()) 
                : (string.IsNullOrEmpty(this.mDefNullValue)
                ? " '' " 
                : "'" + clsValueOpr.GetSafeDBValue(this.mDefNullValue) + "'"));
		}
        private string _GetCompareChar(enuSQLCompare oprItem, enuDataSourceCategory dataSource)
        {
            string retVal = string.Empty;
            
            switch (oprItem)
            {
                case enuSQLCompare.enuEqual:
                    retVal = (this.mIsNot) ? " <> " : " = ";
                    break;
                case enuSQLCompare.enuBig:
                    retVal = (this.mIsNot) ? " <= " : " > ";
                    break;
                case enuSQLCompare.enuSmall:
                    retVal = (this.mIsNot) ? " >= " : " < ";
                    break;
                case enuSQLCompare.enuNotBig:
                    retVal = (this.mIsNot) ? " > " : " <= ";
                    break;
                case enuSQLCompare.enuNotEqual:
                    retVal = (this.mIsNot) ? " = " : " <> ";
                    break;
                case enuSQLCompare.enuNotSmall:
                    retVal = (this.mIsNot) ? " < " : " >= ";
                    break;
                case enuSQLCompare.enuLikeLeft:
                case enuSQLCompare.enuLikeRight:
                case enuSQLCompare.enuLikeAll:
                    retVal = (this.mIsNot) ? " Not Like " : " Like ";
                    break;
                case enuSQLCompare.enuIsNull:
                    retVal = (this.mIsNot) ? " Is Not Null" : "Is Null";
                    break;
                case enuSQLCompare.enuIsNotNull:
                    retVal = "Is Not NULL";
                    break;
                default:
                    throw new Exception("Unknow SQL Compare Operation.");
            }
            return retVal;
        }

        private string _GetFldName(enuDataSourceCategory dataSource)
        {
            return string.Format(this.mFldName.IndexOf("(") == -1 ? "{0}[{1}]" : "{0}{1}"
                , ((string.IsNullOrEmpty(this.mTblAlias))
                ? ("")
                : (this.mTblAlias + "."))
                , this.mFldName);
        }
        private string _GetCompareValueFormat(enuDataSourceCategory dataSource)
        {
            if (this.mIsFunValue)
            {
                return (!this.mIsStringValue)
                    ? (this.mFldValue)
                    : (string.Format("'{0}'",clsValueOpr.GetSafeDBValue(this.mFldValue)));
            }
            // With value table alias.
            return string.Format("{0}{1}"
                , (string.IsNullOrEmpty(this.mFldValueTblAlias))
                ? ("")
                : (this.mFldValueTblAlias + ".")
                , clsValueOpr.GetSafeDBValue(this.mFldValue));
        }
        private string _GetSecCompareValueFormat(enuDataSourceCategory dataSource)
        {
            if (this.mIsFunValue)
            {
                return (!this.mIsStringValue)
                    ? (this.mSecFldValue)
                    : (string.Format("'{0}'", clsValueOpr.GetSafeDBValue(this.mSecFldValue)));
            }
            // With value table alias.
            return string.Format("{0}{1}"
                , (string.IsNullOrEmpty(this.mSecFldValueTblAlias))
                ? ("")
                : (this.mSecFldValueTblAlias + ".")
                , clsValueOpr.GetSafeDBValue(this.mSecFldValue));
        }
		#endregion
	}
}
