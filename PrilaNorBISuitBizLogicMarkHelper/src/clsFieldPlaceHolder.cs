/*
 * Turns one placeholder's raw value into text for substitution, picking date, number or plain
 * formatting from the type name in mDataType and applying mDataFormat as a composite format item.
 * The parser fills in the name, format, position and length. The data type and value are set
 * later, just before ToString is called.
 */
using System;

namespace PrilaNor.BISuit.BizLogic.MarkHelper
{
    public class clsFieldPlaceHolder
    {
        public string mOriPlaceHolder { get; set; }
        public string mFieldName { get; set; }
        public string mDataFormat { get; set; }
        public string mDataType { get; set; }
        public object mDataValue { get; set; }
        public int mPosition { get; set; }
        public int mLength { get; set; }

        public override string ToString()
        {
            // Null and DBNull both give an empty string, and mDataType is only read when a value
            // is present.
            if (this.mDataValue != null && this.mDataValue != System.DBNull.Value)
            {
                if (IsDateTime())
                {
                    // A time span without a format keeps its own text, not a date of today.
                    if (this.mDataValue is TimeSpan && string.IsNullOrWhiteSpace(this.mDataFormat))
                        return this.mDataValue.ToString();

                    DateTime dtResult = DateTime.MinValue;
                    // The value goes through its own string form and is parsed back, so a value
                    // that will not parse, or that parses to DateTime.MinValue, ends up as an
                    // empty string below.
                    if (!DateTime.TryParse(this.mDataValue.ToString(), out dtResult))
                    {
                        dtResult = DateTime.MinValue;
                    }

                    if (dtResult.Equals(DateTime.MinValue))
                        return string.Empty;

                    // The format is spliced into a format item, so "yyyy-MM-dd" becomes
                    // "{0:yyyy-MM-dd}".
                    if (!string.IsNullOrWhiteSpace(this.mDataFormat))
                        return string.Format("{0:" + this.mDataFormat + "}", dtResult);

                    return dtResult.ToString();
                }
                else if (IsDecimal())
                {
                    double dblResult = 0;
                    // Text that does not parse as a double shows as 0, formatted like any other
                    // number.
                    if (!double.TryParse(this.mDataValue.ToString(), out dblResult))
                    {
                        dblResult = 0;
                    }
                    if (!string.IsNullOrWhiteSpace(this.mDataFormat))
                        return string.Format("{0:" + this.mDataFormat + "}", dblResult);

                    return dblResult.ToString();
                }
                else if (IsInt())
                {
                    long lngResult = 0;
                    // Values outside the long range, or with a fractional part, fail to parse and
                    // become 0.
                    if (!long.TryParse(this.mDataValue.ToString(), out lngResult))
                    {
                        lngResult = 0;
                    }
                    if (!string.IsNullOrWhiteSpace(this.mDataFormat))
                        return string.Format("{0:" + this.mDataFormat + "}", lngResult);

                    return lngResult.ToString();
                }
                else
                {
                    return this.mDataValue.ToString();
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// ToString checks this first, so a type name holding "Date" or "Time", such as "DateTime"
        /// or "TimeSpan", takes the date branch before the number checks. Matching is by substring
        /// and ignores case.
        /// </summary>
        public bool IsDateTime()
        {
            return this.mDataType.IndexOf("Date", StringComparison.CurrentCultureIgnoreCase) > -1
                || this.mDataType.IndexOf("Time", StringComparison.CurrentCultureIgnoreCase) > -1;
        }

        public bool IsDecimal()
        {
            return this.mDataType.IndexOf("Decimal", StringComparison.CurrentCultureIgnoreCase) > -1
                || this.mDataType.IndexOf("double", StringComparison.CurrentCultureIgnoreCase) > -1;
        }

        public bool IsInt()
        {
            return this.mDataType.IndexOf("Int", StringComparison.CurrentCultureIgnoreCase) > -1;
        }
    }
}
