using System;

namespace PrilaNor.BISuit.Framework
{
    public class clsDateTimeOpr
    {
        /// <summary>
        /// The current time as it is written into the repository: yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public static string GetFullDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Today as yyyy-MM-dd.
        /// </summary>
        public static string GetDateYMD()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// A date value read from the database, or its text, in the given format; null, DBNull
        /// and text that is no date give an empty string.
        /// </summary>
        public static string FormatDateObject(object value, string format)
        {
            if (value == null || value == DBNull.Value) { return string.Empty; }
            DateTime dt;
            if (value is DateTime)
            {
                dt = (DateTime)value;
            }
            else if (!DateTime.TryParse(value.ToString(), out dt))
            {
                return string.Empty;
            }
            return dt.ToString(format);
        }
    }
}
