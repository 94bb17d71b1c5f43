using System;

namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// String helpers for values that come from the client.
    /// </summary>
    public class clsString
    {
        /// <summary>
        /// Null becomes empty and the surrounding blanks are cut off.
        /// </summary>
        public static string GetSafeString(string value)
        {
            return value == null ? string.Empty : value.Trim();
        }

        /// <summary>
        /// Drops new lines, carriage returns and tabs; null becomes empty.
        /// </summary>
        public static string CleanNewLineEnterTab(string value)
        {
            if (value == null) { return string.Empty; }
            return value.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
        }
    }
}
