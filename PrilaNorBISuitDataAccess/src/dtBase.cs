/*
 * Base entity for the ORM layer. A subclass describes one table row, names its schema, table and
 * key field, and overrides the initialise and ID methods that dtBaseOpr calls to build insert,
 * update and delete statements. The three SYS_ columns carry an optimistic lock that dtBaseOpr
 * maintains. The virtual defaults here leave that lock switched on and make every initialise
 * method report failure.
 */
using System;
using System.Collections;
using System.Data;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// one db entity,position is useful to orm design.
    /// </summary>
    
    public class dtBase
    {
        public const string colSYS_UpdatedTime = "SYS_UpdatedTime";
        public const string colSYS_UpdatedBy = "SYS_UpdatedBy";
        public const string colSYS_UpdatedKey = "SYS_UpdatedKey";

        /// <summary>
        /// Filled in by dtBaseOpr on insert and update. mSYS_UpdatedKey is the row version that
        /// update and delete match in their WHERE clause, so a row changed by another writer in the
        /// meantime is not touched.
        /// </summary>
        public string mSYS_UpdatedTime { get; set; }
        public string mSYS_UpdatedBy { get; set; }
        public string mSYS_UpdatedKey { get; set; }
        public string mSchemaName = string.Empty;

        public string mTableName = string.Empty;
        public string mTableKeyField = string.Empty;        // 用做主键的字段       
        
        public bool IsCurRecordChanged;                     // 当前记录是否被改动
        public bool IsNewRecord;                            // 当前记录是否为新记录
        /// <summary>
        /// Supplies the user ID written to SYS_UpdatedBy, and is passed on to every instance that
        /// dtBaseOpr creates from this entity's type.
        /// </summary>
        public typLoginUserInfo mCurrUserInfo;

        public dtBase(typLoginUserInfo userInfo)
        {
            mCurrUserInfo = userInfo;
        }

        public virtual bool Clean()
        {
            return true;
        }

        public virtual string Validate()
        {
            return String.Empty;
        }

        public virtual bool New()
        {
            return false;
        }

        public string GetNewGUID()
        {
            return PrilaNor.BISuit.Framework.clsGUIDOpr.GetGUID();
        }

        /// <summary>
        /// 获得当前的ID
        /// </summary>       
        public virtual string GetCurrentID()
        {
            return string.Empty;        // 子类中继续          
        }

        /// <summary>
        /// 返回父层节点ID，预留树状结构
        /// </summary>
        /// <returns></returns>
        public virtual string GetParentID()
        {
            return string.Empty;
        }

        public virtual clsQuery GetQuerySet()
        {
            return GetQuerySet(enuQueryOperate.enuSelect);
        }

        /// <summary>
        /// Builds a query for the given operation that names only the schema and table; columns,
        /// values and conditions are added by overrides or by dtBaseOpr.
        /// </summary>
        public virtual clsQuery GetQuerySet(enuQueryOperate operate)
        {
            clsQuery objRet = new clsQuery(operate);

            objRet.mTableSet.AddTblItem(new clsTblItem(mSchemaName, mTableName));
            return objRet;
        }

        public virtual bool InitiateByHashtable(Hashtable htRow, enuQueryOperate opr, bool createNewID)
        {
            return false;
        }

        public virtual bool InitiateByDataRow(DataRow dr)
        {
            return false;
        }

        /// <summary>
        /// Returning true makes dtBaseOpr stamp and check the SYS_ columns, so a table that lacks
        /// those columns has to override this to return false.
        /// </summary>
        public virtual bool NeedToControlSynchLock()
        {
            return true;
        }

        public virtual bool IsTreeStructure()
        {
            return false;
        }

        public virtual void InitDataBy(dtBase dataItem) { }
    }
}
