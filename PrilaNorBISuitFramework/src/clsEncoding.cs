using System;
using System.Text;

namespace PrilaNor.BISuit.Framework
{
    public class clsEncoding
    {
        /// <summary>
        /// A text value read through a client whose character set is not UTF-8, as UTF-8 text:
        /// raw bytes are decoded as UTF-8, text is taken back to the bytes the client read and
        /// decoded again. Null stays DBNull for the data row it goes into.
        /// </summary>
        public static object GetUTF8String(object value)
        {
            if (value == null || value == DBNull.Value) { return DBNull.Value; }
            byte[] bytes = value as byte[];
            if (bytes == null)
            {
                bytes = Encoding.Default.GetBytes(value.ToString());
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
