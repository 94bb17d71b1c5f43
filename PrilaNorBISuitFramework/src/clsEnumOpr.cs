using System;
using System.Collections;

namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// Turns an enum into the pick list the pages show: a JSON array of {id, text}.
    /// </summary>
    public class clsEnumOpr
    {
        public enum enuEnumOutCategory
        {
            /// <summary>id and text are both the member's name</summary>
            NameOnly = 0,
            /// <summary>id is the member's number, text its name</summary>
            FullEnum = 1
        }

        public static string GetEnumValueList<T>()
        {
            return GetEnumValueList<T>(enuEnumOutCategory.NameOnly);
        }

        public static string GetEnumValueList<T>(enuEnumOutCategory category)
        {
            ArrayList arrList = new ArrayList();
            foreach (object value in Enum.GetValues(typeof(T)))
            {
                Hashtable htItem = new Hashtable();
                htItem["id"] = category == enuEnumOutCategory.FullEnum ? (object)Convert.ToInt32(value) : value.ToString();
                htItem["text"] = value.ToString();
                arrList.Add(htItem);
            }
            return clsJSON.Encode(arrList);
        }
    }
}
