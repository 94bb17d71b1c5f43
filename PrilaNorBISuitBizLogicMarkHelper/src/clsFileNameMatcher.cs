/*
 * Decides whether a file name falls under a list of name.extension patterns. The constructor
 * splits the filter string on ';', ',' or '|' and rejects any entry whose first dot is missing or
 * sits at either end. It marks the matcher as accepting all files when the string is blank or
 * "*.*" appears. IsScope then tries each pattern in turn against the parts of the file name before
 * and after its last dot.
 */
using System;
using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.BizLogic.MarkHelper
{
    public class clsFileNameMatcher
    {
        private string[] _arrFilters;
        private bool _isAllFiles;
        private string _filter = string.Empty;

        public clsFileNameMatcher(string filters)
        {
            filters = clsString.CleanNewLineEnterTab(filters);
            _isAllFiles = false;
            _filter = filters;
            if (!string.IsNullOrWhiteSpace(filters))
            {
                _arrFilters = filters.Split(new[] { ';', ',', '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < _arrFilters.Length; i++)
                {
                    string strFilter = _arrFilters[i];
                    int iDotPos = strFilter.IndexOf('.');

                    // A pattern such as ".txt" or "report." is rejected here with a clsException.
                    if (iDotPos == -1 || iDotPos == 0 || iDotPos == strFilter.Length - 1)
                        throw new clsException("FileNameMatcher", strFilter, "Invalid file name filter");

                    // Once "*.*" is seen the loop stops, so entries after it are not validated.
                    if (string.Equals(strFilter, "*.*"))
                    {
                        _isAllFiles = true;
                        break;
                    }
                }

            }
            else
            {
                _isAllFiles = true;
            }
        }

        public bool IsScope(string fileName)
        {
            if (this._isAllFiles)
                return true;

            // The extension is taken after the last dot, so "a.b.txt" has name "a.b" and extension
            // "txt". Names with no dot, or with a dot at either end, never match.
            int iDotPos = fileName.LastIndexOf('.');

            if (iDotPos < 0 || iDotPos == 0 || iDotPos == fileName.Length - 1)
                return false;

            foreach (string strFilter in _arrFilters)
            {
                // Only the first two dot-separated parts of a pattern are used: the name part and
                // the extension part.
                string[] arrCriterias = strFilter.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                string strExtName = fileName.Substring(iDotPos + 1);

                string strPreName = fileName.Substring(0, iDotPos);

                bool filterPreOk = false;
                bool filterExtOk = false;

                if (arrCriterias[0] == "*")
                {
                    filterPreOk = true;
                }

                if (arrCriterias[1] == "*")
                {
                    filterExtOk = true;
                }

                if (!filterExtOk && string.Equals(strExtName, arrCriterias[1], StringComparison.CurrentCultureIgnoreCase))
                {
                    filterExtOk = true;
                }

                if (!filterPreOk && string.Equals(strPreName, arrCriterias[0], StringComparison.CurrentCultureIgnoreCase))
                {
                    filterPreOk = true;
                }

                // When the name part is neither "*" nor an exact match, a leading and/or trailing
                // "*" turns it into a contains, ends-with or starts-with test. A "*" in the middle
                // is only compared literally by the exact match above.
                if (!filterPreOk)
                {
                    if (arrCriterias[0].Substring(0, 1) == "*" && arrCriterias[0].Substring(arrCriterias[0].Length - 1) == "*")
                    {
                        string strFind = arrCriterias[0].Substring(1, arrCriterias[0].Length - 2);
                        //*test*
                        if (strPreName.IndexOf(strFind, StringComparison.CurrentCultureIgnoreCase) > -1)
                        {
                            filterPreOk = true;
                        }
                    }
                    else if (arrCriterias[0].Substring(0, 1) == "*" && arrCriterias[0].Substring(arrCriterias[0].Length - 1) != "*")
                    {
                        string strFind = arrCriterias[0].Substring(1);

                        //*test
                        if (strPreName.EndsWith(strFind, StringComparison.CurrentCultureIgnoreCase))
                        {
                            filterPreOk = true;
                        }
                    }
                    else if (arrCriterias[0].Substring(0, 1) != "*" && arrCriterias[0].Substring(arrCriterias[0].Length - 1) == "*")
                    {
                        string strFind = arrCriterias[0].Substring(0, arrCriterias[0].Length - 1);

                        //test*
                        if (strPreName.StartsWith(strFind, StringComparison.CurrentCultureIgnoreCase))
                        {
                            filterPreOk = true;
                        }

                    }
                }


                // One pattern that matches both parts is enough. For example, "report_2.txt"
                // checked against "report*.TXT" has extension "txt", which equals "TXT" ignoring
                // case, and "report_2" starts with "report", so the result is true.
                if (filterPreOk && filterExtOk)
                    return true;
            }

            return false;
        }
    }
}
