/*
 * Describes how a source field maps to a destination field, with the source data format and the
 * destination database type, and keeps such mappings in a list. The set appends items in the order
 * given and answers lookups by source or destination name with a linear, culture-aware,
 * case-insensitive scan that stops at the first match.
 */
using System;
using System.Collections.Generic;


namespace PrilaNor.BISuit.BizLogic.ServiceManagement
{
    public class clsDBMappingStructure
    {
        public string mSrcFieldName { get; set; }
        public string mSrcDataFormat { get; set; }
        public string mDstFieldName { get; set; }
        public string mDstDBFieldType { get; set; }

        public clsDBMappingStructure(string srcFieldName, string srcDataFormat, string dstFieldName, string dstDBType)
        {
            this.mSrcFieldName = srcFieldName;
            this.mSrcDataFormat = srcDataFormat;
            this.mDstFieldName = dstFieldName;
            this.mDstDBFieldType = dstDBType;
        }
    }


    /// <summary>
    /// The one-record-per-destination rule in the comment below is kept by callers, not here: both
    /// Add methods append without checking, and ValidateDBMappingList skips repeated destination
    /// names before adding.
    /// </summary>
    public class clsDBMappingStructureSet
    {
        //one DstFieldName may have only one map records in the set
        public List<clsDBMappingStructure> mMappingSet;

        public clsDBMappingStructureSet()
        {
            mMappingSet = new List<clsDBMappingStructure>();
        }

        public void AddMappingItem(string srcFieldName, string srcDataFormat, string dstFieldName, string dstDBType)
        {
            mMappingSet.Add(new clsDBMappingStructure(srcFieldName, srcDataFormat, dstFieldName, dstDBType));
        }

        public void AddMappingItem(clsDBMappingStructure mpItem)
        {
            mMappingSet.Add(mpItem);
        }


        public bool IsExistForSrcField(string srcFieldName)
        {
            bool res = false;
            foreach (clsDBMappingStructure mpItem in mMappingSet)
            {
                // Names are compared ignoring case, so OrderID and orderid match; a null argument
                // matches an item whose name is also null.
                if (string.Equals(mpItem.mSrcFieldName, srcFieldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        public bool IsExistForDstField(string dstFieldName)
        {
            bool res = false;
            foreach (clsDBMappingStructure mpItem in mMappingSet)
            {
                if (string.Equals(mpItem.mDstFieldName, dstFieldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        public int Count()
        {
            return mMappingSet.Count;
        }

        /// <summary>
        /// One source field may feed several destinations, so when several items share a source
        /// name only the earliest added is returned; null means no match.
        /// </summary>
        public clsDBMappingStructure GetSrcField(string srcFldName)
        {
            foreach (clsDBMappingStructure fldItem in mMappingSet)
            {
                if (string.Equals(fldItem.mSrcFieldName, srcFldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return fldItem;
                }
            }
            return null;
        }

        public clsDBMappingStructure GetDstField(string dstFldName)
        {
            foreach (clsDBMappingStructure fldItem in mMappingSet)
            {
                if (string.Equals(fldItem.mDstFieldName, dstFldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return fldItem;
                }
            }
            return null;
        }
    }
}
