/*
 * Carries out reads and writes for one entity type: mCurDataInfo serves as prototype and scratch
 * record, and mDataAccessProvider runs the SQL. Searches return a DataTable, a list of Hashtables
 * keyed by column name, or fresh entities created by reflection from the prototype's runtime type.
 * Writes build a clsQuery from an entity, add the key condition and, when the entity asks for it,
 * the SYS_UpdatedKey optimistic lock, then execute the generated text. FulfillUserOperate applies
 * rows edited on a client, each tagged with a _state value, as inserts, updates or deletes,
 * optionally inside one provider transaction, and reports the keys and new lock values it wrote.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// dbentity manipluate cat
    /// </summary>
    public class dtBaseOpr : IDisposable
    {
        /// <summary>
        /// Prototype entity. Its runtime type and user info are used to create result instances,
        /// and its table and key field shape the queries. FulfillUserOperate loads each client row
        /// into this same instance, so its contents are overwritten on every row.
        /// </summary>
        public dtBase mCurDataInfo { get; set; }
        public clsDataAccessOpr mDataAccessProvider { get; set; }

        public dtBaseOpr(dtBase dt, clsDataAccessOpr dataAccessProvider)
        {
            mCurDataInfo = dt;
            mDataAccessProvider = dataAccessProvider;
        }

        #region Search dataitem library
        /// <summary>
        /// 遍历一个表中满足指定条件的记录集
        /// </summary>
        public DataTable SearchIntoDataTable(clsQuery objQuery)
        {
            // With the Vertica provider, a clsQuery's mStartPage and mPageSize page the result,
            // while the SQL-string searches return every row.
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query condition or data connection."); }            
            return this.mDataAccessProvider.ExecuteTable(objQuery);
        }

        /// <summary>
        /// 遍历一个指定的数据集
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual DataTable SearchIntoDataTable(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null ) { throw new Exception("Invalid sql script or data connection."); }
            return mDataAccessProvider.ExecuteTable(strSQL);
        }

        /// <summary>
        /// 遍历一个表中某个字段满足指定条件的记录的结果集
        /// </summary>
        public List<dtBase> SearchIntoList(clsQuery objQuery)
        {
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query condition or data connection."); }

            DataTable dtTemp = mDataAccessProvider.ExecuteTable(objQuery);
            return ConvertTableToDtBaseList(dtTemp);
        }

        /// <summary>
        /// 遍历一个指定的数据集
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public List<dtBase> SearchIntoList(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null) { throw new Exception("Invalid sql script or data connection."); }

            DataTable dtTemp = mDataAccessProvider.ExecuteTable(strSQL);
            return ConvertTableToDtBaseList(dtTemp);
        }

        /// <summary>
        /// 返回一个某个字段满足条件的记录对象
        /// </summary>
        public dtBase Search(clsQuery objQuery)
        {
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query condition or data connection."); }

            // Always returns an instance: with no rows it is a blank entity after Clean, unlike
            // Search(string), which returns null.
            DataTable dtTemp = mDataAccessProvider.ExecuteTable(objQuery);
            return ConvertTableToDtBase(dtTemp);
        }

        /// <summary>
        /// 根据指定的数据集，获得一个相应的记录对象
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public dtBase Search(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null) { throw new Exception("Invalid sql script or data connection."); }

            DataTable dtTemp = mDataAccessProvider.ExecuteTable(strSQL);
            // An empty or null result gives null here, so callers of SearchByID must check for it.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                return ConvertTableToDtBase(dtTemp);
            }
            return null;
        }

        /// <summary>
        /// 根据指定的记录ID获得某个相应记录
        /// </summary>
        /// <param name="recID"></param>
        /// <returns></returns>
        public dtBase SearchByID(string recID)
        {
            // Goes through Search(string), so an unknown recID gives null rather than a blank
            // entity.
            clsQuery objQuery = mCurDataInfo.GetQuerySet();
            objQuery.mWhereSet.AddItem(new clsWhereItem(mCurDataInfo.mTableKeyField, recID));
            return this.Search(objQuery.ToString());            
        }

        /// <summary>
        /// 搜索记录ID对应的字段值，并放入字段的Hastable
        /// </summary>
        /// <param name="recID"></param>
        /// <returns></returns>
        public Hashtable SearchByIDIntoHashTable(string recID)
        {
            clsQuery objQuery = mCurDataInfo.GetQuerySet();
            objQuery.mWhereSet.AddItem(new clsWhereItem(mCurDataInfo.mTableKeyField, recID));

            // Returns the first matching row as a Hashtable of column name to value, with DBNull
            // turned into null, or null when no row matches.
            ArrayList arrRes = SearchIntoArrayList(objQuery.ToString());
            if (arrRes.Count > 0)
            {
                return arrRes[0] as Hashtable;
            }

            return null;
        }

        /// <summary>
        /// 查询如count(*),获得统计数据一个标量的结果
        /// </summary>
        public object SearchScalar(clsQuery objQuery)
        {
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query object or data connection"); }
            
            return mDataAccessProvider.ExecuteScalar(objQuery);
        }

        /// <summary>
        /// 查询当前table里面的全部结果集
        /// </summary>
        /// <returns></returns>
        public ArrayList SearchIntoArrayList()
        {
            // Selects every row of the entity's table, with no condition.
            clsQuery objQuery = mCurDataInfo.GetQuerySet();
            return this.SearchIntoArrayList(objQuery);
        }
        
        /// <summary>
        /// 根据用户指定的结果集返回查询结果记录数集合
        /// </summary>
        /// <param name="objQuery"></param>
        /// <returns></returns>
        public ArrayList SearchIntoArrayList(clsQuery objQuery)
        {
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query object or data connection."); }
            DataTable dtTemp = mDataAccessProvider.ExecuteTable(objQuery);
            return ConvertTableToArrayList(dtTemp);
        }

        /// <summary>
        /// 根据指定的数据集，返回一个数据记录集合
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public ArrayList SearchIntoArrayList(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null) { throw new Exception("Invalid sql script or data connection."); }

            DataTable dtTemp = mDataAccessProvider.ExecuteTable(strSQL);
            return ConvertTableToArrayList(dtTemp);
        }

        /// <summary>
        /// 根据指定的ID判断记录是否存在，如果存在则返回为真，否则为假
        /// </summary>
        /// <param name="recID"></param>
        /// <returns></returns>
        public bool IsExist(string recID)
        {
            // A blank or whitespace recID throws instead of returning false. The record exists
            // when the provider's count for the key condition is above zero.
            if (string.IsNullOrWhiteSpace(recID) || mDataAccessProvider == null) { throw new Exception("Invalid record ID or data connection"); }

            clsQuery objQuery = mCurDataInfo.GetQuerySet();
            objQuery.mWhereSet.AddItem(mCurDataInfo.mTableKeyField, recID);
            if (mDataAccessProvider.ExecuteCount(objQuery) > 0)
            { return true; }
            return false;
        }

        #endregion

        #region manipulate dataitem method
        /// <summary>
        /// 根据指定的dtBase对象实例及自动生成的update/ delete语句更改库中相应记录的值
        /// </summary>
        public virtual int Update(dtBase dt)
        {
            if (dt == null || mDataAccessProvider == null) { throw new Exception("Invalid record set or data connection."); }

            // Builds an UPDATE whose WHERE clause is the key field equal to GetCurrentID(), and
            // takes the key field out of the update set so the key is not among the columns being
            // set.
            clsQuery objQuery = dt.GetQuerySet(enuQueryOperate.enuUpdate);
            objQuery.mWhereSet.AddItem(dt.mTableKeyField, dt.GetCurrentID());
            objQuery.mUpdateSet.RemoveItem(dt.mTableKeyField);

            if (dt.NeedToControlSynchLock())
            {
                // The current version key goes into the WHERE clause before it is replaced below.
                // The string already passed stays in the query, so the statement matches the old
                // version and sets the new one. If another writer changed the row, its key
                // differs, zero rows are updated and the call returns 0.
                objQuery.mWhereSet.AddItem(dtBase.colSYS_UpdatedKey, dt.mSYS_UpdatedKey);
                // These stamps are written to the entity before the statement runs, so they stay
                // on it even when no row matches or execution throws. mCurrUserInfo must not be
                // null here.
                dt.mSYS_UpdatedBy = dt.mCurrUserInfo.mUserID;
                dt.mSYS_UpdatedKey = dt.GetNewGUID();
                dt.mSYS_UpdatedTime = clsDateTimeOpr.GetFullDateTime();
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedBy, dt.mSYS_UpdatedBy);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedTime, dt.mSYS_UpdatedTime);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedKey, dt.mSYS_UpdatedKey);
            }
                        
            return Update(objQuery.ToString(enuQueryOperate.enuUpdate));
        }

        public virtual int Update(clsQuery query)
        {
            // Conditions that came out empty (an empty list of IDs) would update every row.
            if (string.IsNullOrEmpty(query.mWhereSet.ToString())) { throw new Exception("Invalid query condition: no record is named."); }
            return Update(query.ToString(enuQueryOperate.enuUpdate));
        }

        public virtual int Update(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null) { throw new Exception("Invalid sql script or data connection"); }
            // Runs the text as given and returns the provider's affected-row count.
            return mDataAccessProvider.ExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// 根据指定的dtBase对象实例及自动生成的insert语句插入一条相应的记录至数据库中
        /// </summary>
        public int Insert(dtBase dt, out string recordID)
        {
            if (dt == null || mDataAccessProvider == null) { throw new Exception("Invalid record set or data connection."); }

            // When the lock is on, the user, the time and a fresh version key are added as extra
            // columns, so a new row starts with a version that later updates and deletes must
            // match.
            clsQuery objQuery = dt.GetQuerySet(enuQueryOperate.enuInsert);
            if (dt.NeedToControlSynchLock())
            {
                dt.mSYS_UpdatedBy = dt.mCurrUserInfo.mUserID;
                dt.mSYS_UpdatedKey = dt.GetNewGUID();
                dt.mSYS_UpdatedTime = clsDateTimeOpr.GetFullDateTime();
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedBy, dt.mSYS_UpdatedBy);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedTime, dt.mSYS_UpdatedTime);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedKey, dt.mSYS_UpdatedKey);
            }
            // The ID is read from the entity before the statement runs, not returned by the
            // database, so it is only meaningful if the entity already holds its key.
            recordID = dt.GetCurrentID();

            return Insert(objQuery.ToString(enuQueryOperate.enuInsert));
        }

        /// <summary>
        /// record was insert into database and current record id not returned
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int Insert(dtBase dt)
        {
            if (dt == null || mDataAccessProvider == null) { throw new Exception("Invalid record set or data connection."); }

            clsQuery objQuery = dt.GetQuerySet(enuQueryOperate.enuInsert);
            if (dt.NeedToControlSynchLock())
            {
                dt.mSYS_UpdatedBy = dt.mCurrUserInfo.mUserID;
                dt.mSYS_UpdatedKey = dt.GetNewGUID();
                dt.mSYS_UpdatedTime = clsDateTimeOpr.GetFullDateTime();
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedBy, dt.mSYS_UpdatedBy);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedTime, dt.mSYS_UpdatedTime);
                objQuery.mUpdateSet.AddItem(dtBase.colSYS_UpdatedKey, dt.mSYS_UpdatedKey);
            }
            
            return Insert(objQuery.ToString(enuQueryOperate.enuInsert));
        }

        public int Insert(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null) { throw new Exception("Invalid sql script or data connection"); }
            return mDataAccessProvider.ExecuteNonQuery(strSQL);
        }

        public int Delete(clsQuery objQuery)
        {
            if (objQuery == null || mDataAccessProvider == null) { throw new Exception("Invalid query condition or data connection."); }
            // Conditions that came out empty (an empty list of IDs) would delete every row.
            if (string.IsNullOrEmpty(objQuery.mWhereSet.ToString())) { throw new Exception("Invalid query condition: no record is named."); }
            return this.Delete(objQuery.ToString(enuQueryOperate.enuDelete));
        }

        /// <summary>
        /// 删除指定的记录
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public int Delete(string strSQL)
        {
            if (string.IsNullOrEmpty(strSQL) || mDataAccessProvider == null ) { throw new Exception("Invalid sql script or data connection."); }
            return mDataAccessProvider.ExecuteNonQuery(strSQL);
        }

        public int DeleteByID(string recID)
        {
            if (string.IsNullOrEmpty(recID) || mDataAccessProvider == null) { throw new Exception("Invalid record ID or data connection"); }

            // Deletes the row whose key equals recID with no version check, even for entities that
            // use the lock.
            clsQuery objQuery = mCurDataInfo.GetQuerySet(enuQueryOperate.enuDelete);
            objQuery.mWhereSet.AddItem(mCurDataInfo.mTableKeyField, recID);

            return Delete(objQuery.ToString());
        }

        /// <summary>
        /// 从库中删除和该dtBase 对象相关的记录
        /// </summary>
        public int Delete(dtBase dt)
        {
            // A null entity deletes nothing and returns 0 instead of throwing, unlike the other
            // write methods.
            if (dt == null ) {return 0;}

            clsQuery objQuery = dt.GetQuerySet(enuQueryOperate.enuDelete);
            objQuery.mWhereSet.AddItem(dt.mTableKeyField, dt.GetCurrentID());
            // With the lock on, the delete must also match the version key, so a row changed since
            // it was read stays in place and 0 is returned. Going through Delete(clsQuery) also
            // applies its empty-condition check.
            if (dt.NeedToControlSynchLock())
            {
                objQuery.mWhereSet.AddItem(dtBase.colSYS_UpdatedKey, dt.mSYS_UpdatedKey);
            }

            return Delete(objQuery);
        }
        #endregion

        #region get field value from data result

        /// <summary>
        /// 取DataRow中的字符型数据
        /// </summary>
        public string GetDataRow_Str(DataRow dr, string fldName)
        {
            string retVal = String.Empty;

            if (dr == null || String.IsNullOrEmpty(fldName)) { throw new Exception("Invalid dataraw or fldname, can't extract the specific field's value."); }
            try
            {
                // DBNull becomes an empty string; a column name that is not in the row makes the
                // DataRow indexer throw.
                retVal = dr[fldName] == System.DBNull.Value ? String.Empty : Convert.ToString(dr[fldName]);
            }
            catch (Exception objEx)
            {
                throw objEx;
            }

            return retVal;
        }

        /// <summary>
        /// 取DataRow中的整型数据
        /// </summary>      
        public Int32 GetDataRow_Int(DataRow dr, string fldName)
        {
            Int32 retVal = 0;

            if (dr == null || String.IsNullOrEmpty(fldName)) { throw new Exception("Invalid dataraw or fldname, can't extract the specific field's value."); }
            try
            {
                // DBNull becomes 0. Convert.ToInt32 parses text such as "12" and rounds fractional
                // numbers to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4. Text that
                // is not a number throws FormatException.
                retVal = dr[fldName] == System.DBNull.Value ? 0 : Convert.ToInt32(dr[fldName]);
            }
            catch (Exception objEx)
            {
                throw objEx;
            }

            return retVal;
        }

        /// <summary>
        /// 取DataRow中的float型数据
        /// </summary>      
        public double GetDataRow_Float(DataRow dr, string fldName)
        {
            double retVal = 0.0;

            if (dr == null || String.IsNullOrEmpty(fldName)) { throw new Exception("Invalid dataraw or fldname, can't extract the specific field's value."); }
            try
            {
                retVal = dr[fldName] == DBNull.Value ? 0.0 : Convert.ToDouble(dr[fldName]);
            }
            catch (Exception objEx)
            {
                throw objEx;
            }

            return retVal;
        }
        #endregion

        #region 数据集转换方法

        /// <summary>
        /// 将DataTable转化成ArrayList
        /// </summary>
        /// <param name="tblRet"></param>
        /// <returns></returns>
        public ArrayList ConvertTableToArrayList(DataTable tblRet)
        {
            // tblRet must not be null. Each row becomes a Hashtable from column name to value,
            // kept in row order, and an empty table gives an empty list.
            ArrayList arrList = new ArrayList();

            for (int i = 0; i < tblRet.Rows.Count; i++)
            {
                DataRow drTemp = tblRet.Rows[i];
                Hashtable htValues = new Hashtable();
                for (int k = 0; k < tblRet.Columns.Count; k++)
                {
                    object oTemp = drTemp[k];
                    // Storing null instead of DBNull lets GetArrayListVal detect a missing value
                    // with a plain null check and return an empty string for it.
                    if (oTemp.GetType() == typeof(DBNull)) { oTemp = null; }

                    htValues[tblRet.Columns[k].ColumnName] = oTemp;
                }
                arrList.Add(htValues);
            }
            return arrList;
        }

        /// <summary>
        /// 將DataTable转化成dtBase
        /// </summary>
        /// <param name="tblRet"></param>
        /// <returns></returns>
        public dtBase ConvertTableToDtBase(DataTable tblRet)
        {
            // Creates a new instance of the prototype's runtime type through its constructor that
            // takes typLoginUserInfo, and Activator throws if the subclass has no such public
            // constructor. Clean runs first, so a blank instance comes back when the table is null
            // or empty, and only the first row is loaded when there are several.
            dtBase dataItem = Activator.CreateInstance(this.mCurDataInfo.GetType(), this.mCurDataInfo.mCurrUserInfo) as dtBase;
            dataItem.Clean();
            if (tblRet != null && tblRet.Rows.Count>0)
            {                                
                dataItem.InitiateByDataRow(tblRet.Rows[0]);
            }
            return dataItem;
        }

        /// <summary>
        /// 将tblRet中的数据转成dtBase集合
        /// </summary>
        /// <param name="tblRet"></param>
        /// <returns></returns>
        public List<dtBase> ConvertTableToDtBaseList(DataTable tblRet)
        {
            List<dtBase> dataItems = new List<dtBase>();

            if (tblRet != null && tblRet.Rows.Count > 0)            
            {
                foreach (DataRow dr in tblRet.Rows)
                {
                    // One new instance per row, loaded by InitiateByDataRow. Its result is not
                    // checked, and unlike ConvertTableToDtBase, Clean is not called first. A null
                    // or empty table gives an empty list.
                    dtBase dataItem = Activator.CreateInstance(this.mCurDataInfo.GetType(), this.mCurDataInfo.mCurrUserInfo) as dtBase;
                    dataItem.InitiateByDataRow(dr);
                    dataItems.Add(dataItem);
                }
            }
            return dataItems;
        }
        #endregion

        #region batch action update/insert/delete

        /// <summary>
        /// 呈交用户操作
        /// </summary>
        /// <param name="arr">客户端可编辑集合</param>
        /// <param name="startTransaction">是否启用事务</param>
        /// <returns></returns>
        public bool FulfillUserOperate(ArrayList arr, bool startTransaction)
        {
            return this.FulfillUserOperate(arr,null, startTransaction);
        }

        /// <summary>
        /// 呈交用户操作
        /// </summary>
        /// <param name="arr">客户端可编辑集合</param>
        /// <param name="impactedIDs">批量操作涉及的ID</param>
        /// <param name="startTransaction">是否启用事务</param>
        /// <returns></returns>
        public bool FulfillUserOperate(ArrayList arr,ArrayList impactedIDs, bool startTransaction)
        {
            // Starts as true, so an empty arr commits an empty transaction and returns true.
            bool blnRetSuccess = true;
            try
            {
                if (startTransaction)
                {
                    this.mDataAccessProvider.TransactionBegin();
                }
                // Every element of arr must be a Hashtable; the foreach cast throws for anything
                // else, and that exception reaches the catch below.
                foreach (Hashtable row in arr)
                {
                    blnRetSuccess = FulfillUserOperate(row, impactedIDs);
                    // The first row that fails stops the batch. With a transaction, all earlier
                    // rows are rolled back. Without one, they stay written and false is returned,
                    // and impactedIDs keeps the entries for those earlier rows.
                    if (!blnRetSuccess)
                    {
                        if (startTransaction)
                        {
                            this.mDataAccessProvider.TransactionRollBack();
                        }
                        break;
                    }
                }
                if (blnRetSuccess && startTransaction)
                {
                    this.mDataAccessProvider.TransactionCommit();
                }
            }
            catch (Exception ex)
            {
                // On an exception, impactedIDs is emptied and the transaction rolled back before
                // the exception is passed on, so callers see no keys for a batch that was undone.
                if (impactedIDs != null) { impactedIDs.Clear(); }
                if (startTransaction)
                {
                    this.mDataAccessProvider.TransactionRollBack();
                }
                throw ex;
            }
            return blnRetSuccess;
        }

        /// <summary>
        /// act on user operate, improtant method
        /// </summary>
        /// <param name="row"></param>
        /// <param name="impactedIDs"></param>
        /// <returns></returns>
        public bool FulfillUserOperate(Hashtable row, ArrayList impactedIDs)
        {
            string state = string.Empty;
            string id = string.Empty;
            bool blnSuccess = false;

            // Comparisons of _state below are exact and case-sensitive. The row's key is read
            // under the entity's key field name, and a missing or null value counts as empty.
            state = GetArrayListVal(row, "_state");
            id = GetArrayListVal(row, mCurDataInfo.mTableKeyField);

            // Clears what the previous row left in the shared prototype before it is loaded again.
            this.mCurDataInfo.Clean();
            // A removed row without a key was never saved, so there is nothing to write.
            if (string.IsNullOrEmpty(id) && (string.Equals(state, "removed") || string.Equals(state, "deleted")))
            {
                blnSuccess = true;
            }
            else if (string.Equals(state, "added") 
                || string.IsNullOrEmpty(state) 
                || string.IsNullOrEmpty(id)
                )
            {
                // This branch takes rows marked added, rows with no state and rows with no key. A
                // row without a key is inserted with a new ID, so even a modified row with an
                // empty key becomes an insert. A row with a key is updated, so an added row that
                // already carries key A1 becomes an UPDATE of A1.
                if (string.IsNullOrEmpty(id))
                {
                    blnSuccess = this.mCurDataInfo.InitiateByHashtable(row, enuQueryOperate.enuInsert, true);

                    if (blnSuccess)
                    {
                        // Insert returns the affected-row count, so success means at least one row
                        // was written.
                        blnSuccess = this.Insert(mCurDataInfo) > 0;
                        if (blnSuccess&& impactedIDs!=null)
                        {
                            // Each impactedIDs entry maps the key field to the record's ID and,
                            // with the lock on, SYS_UpdatedKey to the new version, so the client
                            // can refresh its copy before editing again.
                            Hashtable htRow = new Hashtable();
                            htRow[mCurDataInfo.mTableKeyField] = mCurDataInfo.GetCurrentID();
                            if (this.mCurDataInfo.NeedToControlSynchLock())
                            {
                                htRow[dtBase.colSYS_UpdatedKey] = mCurDataInfo.mSYS_UpdatedKey;
                            }
                            impactedIDs.Add(htRow);
                        }
                    }                    
                }
                else
                {
                    blnSuccess = this.mCurDataInfo.InitiateByHashtable(row, enuQueryOperate.enuUpdate, false);
                    if( blnSuccess)
                    {                        
                        blnSuccess = this.Update(this.mCurDataInfo) > 0;
                        if (blnSuccess && impactedIDs != null)
                        {
                            Hashtable htRow = new Hashtable();                           
                            htRow[mCurDataInfo.mTableKeyField] = mCurDataInfo.GetCurrentID();
                            if (this.mCurDataInfo.NeedToControlSynchLock())
                            {
                                htRow[dtBase.colSYS_UpdatedKey] = mCurDataInfo.mSYS_UpdatedKey;
                            }
                            impactedIDs.Add(htRow);
                        }
                    }
                }                
            }
            else if ( string.Equals(state, "removed") || string.Equals(state, "deleted") )
            {
                // A removed row that has a key is loaded for delete and is removed only if its
                // version key still matches; a stale key affects 0 rows and gives false.
                blnSuccess = this.mCurDataInfo.InitiateByHashtable(row, enuQueryOperate.enuDelete, false);
                if (blnSuccess)
                {
                    blnSuccess = this.Delete(this.mCurDataInfo) > 0;
                    if (blnSuccess && impactedIDs != null)
                    {
                        Hashtable htRow = new Hashtable();
                        // For tree entities the parent's ID is reported instead of the deleted
                        // row's own ID.
                        if (mCurDataInfo.IsTreeStructure())
                        {
                            htRow[mCurDataInfo.mTableKeyField] = mCurDataInfo.GetParentID();
                        }
                        else
                        {
                            htRow[mCurDataInfo.mTableKeyField] = mCurDataInfo.GetCurrentID();
                        }
                        if (this.mCurDataInfo.NeedToControlSynchLock())
                        {
                            htRow[dtBase.colSYS_UpdatedKey] = mCurDataInfo.mSYS_UpdatedKey;
                        }
                        impactedIDs.Add(htRow);
                    }
                }
            }
            else if (string.Equals(state, "modified") || string.IsNullOrEmpty(state))
            {
                // Rows marked modified that carry a key are updated here, under the same version
                // check as the update above.
                blnSuccess = this.mCurDataInfo.InitiateByHashtable(row, enuQueryOperate.enuUpdate, false);
                if (blnSuccess)
                {
                    blnSuccess = this.Update(this.mCurDataInfo) > 0;
                    if (blnSuccess && impactedIDs != null)
                    {
                        Hashtable htRow = new Hashtable();
                        htRow[mCurDataInfo.mTableKeyField] = mCurDataInfo.GetCurrentID();
                        if (this.mCurDataInfo.NeedToControlSynchLock())
                        {
                            htRow[dtBase.colSYS_UpdatedKey] = mCurDataInfo.mSYS_UpdatedKey;
                        }
                        impactedIDs.Add(htRow);
                    }
                }
            }
            // Any other state on a row with a key, such as unchanged, matches no branch and
            // returns false, which stops the batch overload.
            return blnSuccess;
        }

        /// <summary>
        /// 检查变量并返回一个字符串型数据
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        public static string GetArrayListVal(Hashtable ht, string fldName)
        {
            // Returns the value's text, so 5 gives "5"; a null table, an empty name, an absent key
            // or a null value all give an empty string.
            if (ht == null || string.IsNullOrEmpty(fldName)) { return string.Empty; }

            if (ht[fldName] == null) { return string.Empty; }
            else { return ht[fldName].ToString(); }
        }

        /// <summary>
        /// 检查变量并返回一个整型型数据
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        public static int GetArrayListInt(Hashtable ht, string fldName)
        {
            if (ht == null || string.IsNullOrEmpty(fldName)) { return 0; }

            if (ht[fldName] == null)
            {
                return 0;
            }
            else
            {
                // A present value goes through Convert.ToInt32, so an empty string throws
                // FormatException and DBNull throws InvalidCastException instead of giving 0.
                return Convert.ToInt32(ht[fldName]);
            }
        }

        /// <summary>
        /// 检查变量并返回一个浮点型数据
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="fldName"></param>
        /// <returns></returns>
        public static double GetArrayListDou(Hashtable ht, string fldName)
        {
            if (ht == null || string.IsNullOrEmpty(fldName)) { return 0.0; }

            if (ht[fldName] == null)
            {
                return 0.0;
            }
            else
            {
                return Convert.ToDouble(ht[fldName]);
            }
        }
        #endregion

        public void Dispose()
        {
            // Only drops the reference to the prototype; the data-access provider and its
            // connection are not touched.
            mCurDataInfo = null;
        }
    }
}
