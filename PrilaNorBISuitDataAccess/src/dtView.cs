/*
 * Entity read from a database view: the parameterless GetQuerySet selects from mViewName, while
 * the inherited GetQuerySet(operate) still names mTableName.
 */
using System.Data;
using System.Collections;

namespace PrilaNor.BISuit.DataAccess
{
    public class dtView : dtBase
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public string mViewName = string.Empty;

        public dtView(typLoginUserInfo userInfo)
            : base(userInfo)
        {
          
        }
         #region instance functions

        public override clsQuery GetQuerySet()
        {
            clsQuery objQuery = new clsQuery(enuQueryOperate.enuSelect);
            objQuery.mTableSet.AddTblItem(new clsTblItem(mSchemaName, mViewName));
            return objQuery;
        }

        public virtual bool InitiateByHashtable(Hashtable htRow)
        {
            return false;
        }

        /// <summary>
        /// Declared virtual rather than override, so it hides dtBase.InitiateByDataRow; calls
        /// through a dtBase reference, as dtBaseOpr makes, reach the base method and its overrides,
        /// never this one.
        /// </summary>
        public virtual bool InitiateByDataRow(DataRow dr)
        {
            return false;
        }

        #endregion
    }
}
