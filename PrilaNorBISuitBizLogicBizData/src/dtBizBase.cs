using System;
using System.Collections;
using System.Data;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.BizLogic.BizData
{
    /// <summary>
    /// Record of one table or view of the repository whose columns are kept by name. A column is
    /// flagged as changed when it is set, and only flagged columns go into an insert or update,
    /// as in the LOG records. The subclasses name the table, its key and its columns, and give
    /// typed m* properties over GetValue/SetValue.
    /// </summary>
    public class dtBizBase : dtBase
    {
        private readonly string[] _columns;
        private readonly bool _synchLock;
        private readonly Hashtable _values = new Hashtable();
        private readonly Hashtable _changed = new Hashtable();

        /// <param name="synchLock">the table has the SYS_Updated* columns and updates check SYS_UpdatedKey</param>
        /// <param name="columns">the columns that a row brings in and an insert or update may write</param>
        public dtBizBase(typLoginUserInfo userInfo, string schemaName, string tableName, string keyField, bool synchLock, params string[] columns)
            : base(userInfo)
        {
            mSchemaName = schemaName;
            mTableName = tableName;
            mTableKeyField = keyField;
            _synchLock = synchLock;
            _columns = columns;
        }

        public object GetValue(string column)
        {
            return _values[column];
        }

        public string GetString(string column)
        {
            object value = _values[column];
            return value == null ? string.Empty : (value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString());
        }

        public int GetInt(string column)
        {
            return clsArrayOpr.GetHashTableInt(_values, column);
        }

        public void SetValue(string column, object value)
        {
            _values[column] = value == DBNull.Value ? null : value;
            _changed[column] = true;
            IsCurRecordChanged = true;
        }

        public bool IsChangedOn(string column)
        {
            return _changed.ContainsKey(column);
        }

        public override string GetCurrentID()
        {
            return GetString(mTableKeyField);
        }

        public override bool New()
        {
            bool bRet = base.New();
            Clean();
            SetValue(mTableKeyField, GetNewGUID());
            IsNewRecord = true;
            return bRet;
        }

        public override bool Clean()
        {
            _values.Clear();
            _changed.Clear();
            mSYS_UpdatedKey = null;
            IsNewRecord = false;
            IsCurRecordChanged = false;
            return base.Clean();
        }

        public override bool NeedToControlSynchLock()
        {
            return _synchLock;
        }

        /// <summary>
        /// A delete reads only the key and SYS_UpdatedKey. A row without a key is a new record and
        /// gets a GUID.
        /// </summary>
        public override bool InitiateByHashtable(Hashtable htRow, enuQueryOperate opr, bool createNewID)
        {
            if (htRow == null)
            {
                throw new Exception("Invalid data raw.");
            }
            foreach (string column in _columns)
            {
                if (htRow.ContainsKey(column) && (opr != enuQueryOperate.enuDelete || column == mTableKeyField))
                {
                    SetValue(column, htRow[column]);
                }
            }
            if (htRow.ContainsKey(colSYS_UpdatedKey))
            {
                mSYS_UpdatedKey = htRow[colSYS_UpdatedKey] == null ? null : htRow[colSYS_UpdatedKey].ToString();
            }
            IsNewRecord = string.IsNullOrEmpty(GetCurrentID());
            if (IsNewRecord)
            {
                SetValue(mTableKeyField, GetNewGUID());
            }
            return true;
        }

        public override bool InitiateByDataRow(DataRow dr)
        {
            if (dr == null)
            {
                throw new Exception("Invalid data raw.");
            }
            foreach (DataColumn col in dr.Table.Columns)
            {
                SetValue(col.ColumnName, dr[col]);
            }
            if (dr.Table.Columns.Contains(colSYS_UpdatedKey))
            {
                mSYS_UpdatedKey = GetString(colSYS_UpdatedKey);
            }
            return true;
        }

        /// <summary>
        /// Insert and update write the changed columns of the table; the SYS_Updated* columns are
        /// added by dtBaseOpr.
        /// </summary>
        public override clsQuery GetQuerySet(enuQueryOperate operate)
        {
            clsQuery objQuery = base.GetQuerySet(operate);
            if (operate == enuQueryOperate.enuInsert || operate == enuQueryOperate.enuUpdate)
            {
                foreach (string column in _columns)
                {
                    if (!IsChangedOn(column)) { continue; }
                    object value = _values[column];
                    if (value is bool)
                    {
                        objQuery.mUpdateSet.AddItem(column, (bool)value ? 1 : 0);
                    }
                    else if (value is int || value is long || value is short || value is byte || value is double || value is decimal || value is float)
                    {
                        objQuery.mUpdateSet.AddItem(column, Convert.ToDouble(value));
                    }
                    else if (value is byte[])
                    {
                        objQuery.mUpdateSet.AddItem(column, (byte[])value);
                    }
                    else
                    {
                        objQuery.mUpdateSet.AddItem(column, value == null ? null : GetString(column));
                    }
                }
            }
            return objQuery;
        }

        public override void InitDataBy(dtBase dataItem)
        {
            base.InitDataBy(dataItem);
            dtBizBase conv = dataItem as dtBizBase;
            foreach (string column in _columns)
            {
                if (column != mTableKeyField && conv.IsChangedOn(column))
                {
                    SetValue(column, conv.GetValue(column));
                }
            }
        }
    }
}
