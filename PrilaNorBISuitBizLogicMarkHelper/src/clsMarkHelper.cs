/*
 * Fills "{{name|format}}" placeholders in a text from the columns of a DataRow.
 * PickUpFieldPlacerList scans the text into clsFieldPlaceHolder objects that carry a position and
 * length. ParseStringContentByDataFiled then gives each one its column's type and value and
 * splices the formatted text in, working front to back.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PrilaNor.BISuit.BizLogic.MarkHelper
{
    public class clsMarkHelper
    {
        /// <summary>
        /// Both markers are used in scanning and in the length arithmetic, so changing them changes
        /// which text counts as a placeholder in every call.
        /// </summary>
        public static string CONST_Mark_Filed_Start = "{{";
        public static string CONST_Mark_Filed_End = "}}";

        public static string ParseStringContentByDataFiled(string orgContent, DataRow dr, bool mustMatchAll)
        {
            string resultContent = orgContent;
            var fieldList = PickUpFieldPlacerList(orgContent, false);
            if (fieldList.Count > 0)
            {
                // Positions come from the unchanged text, and iOffset tracks how much earlier
                // replacements grew or shrank it. For example, in "A{{x}}B{{y}}" with x = "1", a
                // 5-character placeholder becomes 1 character, the offset is -4, and y moves from
                // 7 to 3.
                int iOffset = 0;
                foreach (var field in fieldList)
                {
                    // When mustMatchAll is false, a name with no matching column stays in the text
                    // as is and the offset does not change.
                    if (dr.Table.Columns.Contains(field.mFieldName))
                    {
                        // The type name, such as "Int32" or "DateTime", decides how
                        // clsFieldPlaceHolder.ToString formats the value.
                        field.mDataType = dr.Table.Columns[field.mFieldName].DataType.Name;
                        field.mDataValue = dr[field.mFieldName];
                        // Each placeholder is filled at its own position, so text that a value
                        // brings in is not taken for a later placeholder.
                        string strValue = field.ToString();
                        resultContent = resultContent.Remove(field.mPosition + iOffset, field.mLength).Insert(field.mPosition + iOffset, strValue);
                        iOffset += strValue.Length - field.mLength;
                    }
                    else if (mustMatchAll)
                    {
                        throw new Exception(string.Format("Part of the field placeholder can't be found in data :{0}", field.mFieldName));
                    }
                }
            }
            return resultContent;
        }

        public static List<clsFieldPlaceHolder> PickUpFieldPlacerList(string orgContent, bool checkOnlyContainSpaceHolder)
        {
            var list = new List<clsFieldPlaceHolder>();
            if (!string.IsNullOrWhiteSpace(orgContent))
            {
                int pos = 0;
                int endIndex = 0;
                string strPlaceHolderContent = string.Empty;

                do
                {
                    pos = orgContent.IndexOf(CONST_Mark_Filed_Start, pos);
                    if (pos > -1)
                    {
                        // The end marker is the first "}}" after the start. For example,
                        // "{{Amount|N2}}" at 0 gives length 13, field "Amount" and format "N2".
                        endIndex = orgContent.IndexOf(CONST_Mark_Filed_End, pos);
                        if (endIndex > pos)
                        {
                            var placeHolder = new clsFieldPlaceHolder();
                            placeHolder.mPosition = pos;
                            placeHolder.mLength = endIndex + CONST_Mark_Filed_End.Length - pos;
                            placeHolder.mOriPlaceHolder = orgContent.Substring(pos, endIndex - pos + CONST_Mark_Filed_End.Length);
                            strPlaceHolderContent = orgContent.Substring(
                                pos + CONST_Mark_Filed_Start.Length,
                                endIndex - pos - CONST_Mark_Filed_Start.Length);
                            // Parts after a second '|' are ignored. Empty content such as "{{}}"
                            // or "{{|}}" splits to nothing and throws.
                            string[] fieldContent = strPlaceHolderContent.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (fieldContent != null && fieldContent.Length > 0)
                            {
                                placeHolder.mFieldName = fieldContent[0];
                                if (fieldContent.Length > 1)
                                {
                                    placeHolder.mDataFormat = fieldContent[1];
                                }
                                list.Add(placeHolder);
                            }
                            else
                            {
                                throw new Exception(string.Format("Invalid field spaceholder {0} on {1}", strPlaceHolderContent, pos));
                            }
                            // Moving one past the start lets the next search find the following
                            // "{{".
                            pos++;
                        }
                        else
                        {
                            // A "{{" with no later "}}" throws instead of being skipped.
                            throw new Exception(string.Format("Incompleted filed placeholder on {0}", pos));
                        }
                    }
                }
                while (pos > -1);
            }

            // The text of every placeholder found is removed, and anything left other than
            // whitespace throws, so the content must consist of placeholders only.
            if (checkOnlyContainSpaceHolder)
            {
                foreach (var item in list)
                {
                    orgContent = orgContent.Replace(item.mOriPlaceHolder, string.Empty);
                }

                if (!string.IsNullOrWhiteSpace(orgContent))
                {
                    throw new Exception("The string content not only contains the SpaceHolder, also has :" + orgContent);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the column's value as unformatted text, or an empty string when the name is
        /// blank or is not a column.
        /// </summary>
        public static string PickUpFiledValue(string fieldName, DataRow dr)
        {
            if (!string.IsNullOrWhiteSpace(fieldName))
            {
                if (dr.Table.Columns.Contains(fieldName))
                {
                    return dr[fieldName].ToString();
                }
            }
            return string.Empty;
        }
    }
}
