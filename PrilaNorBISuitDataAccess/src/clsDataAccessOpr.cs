using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Base class for operating database
    /// </summary>
    public class clsDataAccessOpr : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Transaction indicator
        /// </summary>
        public bool mIsBeginTransaction { get; set; }
        /// <summary>
        /// Database transaction instance
        /// </summary>
        public IDbTransaction mTransaction { get; set; }

        /// <summary>
        /// Data source type
        /// </summary>
        private enuDataSourceCategory _dataSource;
        /// <summary>
        /// DB connection string
        /// </summary>
        protected string _connString = "";
        /// <summary>
        /// DB connection instance
        /// </summary>
        protected IDbConnection _conn;

        /// <summary>
        /// Initial instance by specified data source type and connection string
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="connectionString"></param>
        public clsDataAccessOpr(enuDataSourceCategory dataSource, string connectionString)
        {
            // The category is kept so GetQuerySchemaStructureList can tell each schema row which
            // source type it came from.
            _dataSource = dataSource;
            _connString = connectionString;

            // No transaction is active at construction; the flag must be kept in step with
            // mTransaction by the subclasses' transaction methods.
            mIsBeginTransaction = false;

            #region validate data connection
            // A null or empty connection string fails at once; the connection itself is not opened
            // here.
            if (String.IsNullOrEmpty(_connString))
                throw new Exception("Invalid the connection string.");
            #endregion
        }

        #region SQL Close/Open/Transaction
        /// <summary>
        /// Open DB connection
        /// </summary>
        /// <returns></returns>
        public virtual bool OpenConn()
        {
            // The base class opens nothing and always reports success; a provider subclass must
            // override it to create and open _conn.
            return true;
        }
        /// <summary>
        /// Close DB connection
        /// </summary>
        /// <returns></returns>
        public virtual bool CloseConn()
        {
            // Always succeeds without closing; Dispose closes _conn directly, so it does not
            // depend on this override.
            return true;
        }
        #endregion
        #region SQL Query
        #region SQL Scalar
        /// <summary>
        /// To execute scalar function/command
        /// </summary>
        /// <param name="objQuery"></param>
        /// <returns></returns>
        public object ExecuteScalar(clsQuery objQuery)
        {
            // Fails when _conn is still null; the base never assigns _conn, so this works only
            // after a subclass has created the connection.
            if (_conn != null && objQuery != null)
                return this.ExecuteScalar(objQuery.ToString());
            else
                throw new Exception("The data connection or query condition has not be setup.");
        }
        /// <summary>
        /// To execute scalar function/command
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual object ExecuteScalar(string strSQL)
        {
            // The base returns null, so a caller cannot tell an unimplemented provider from a
            // query that yielded no value.
            return null;
        }
        /// <summary>
        /// To execute scalar function/command
        /// </summary>
        /// <returns></returns>
        public virtual object ExecuteScalar(IDbCommand cmd)
        {
            return null;
        }
        #endregion
        #region SQL NonQuery
        /// <summary>
        /// To execute non-query function/command
        /// </summary>
        /// <param name="objQuery"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(clsQuery objQuery)
        {
            // Same precondition as ExecuteScalar: _conn must be set and the query non-null, or a
            // plain Exception is thrown.
            if (_conn != null && objQuery != null)
                return this.ExecuteNonQuery(objQuery.ToString());
            else
                throw new Exception("The data connection or query condition has not be setup.");
        }
        /// <summary>
        /// To execute non-query function/command
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual int ExecuteNonQuery(string strSQL)
        {

            // The base reports 0 affected rows without running anything.
            return 0;
        }
        /// <summary>
        /// To execute non-query function/command in sync
        /// </summary>
        /// <param name="arrSQLScript"></param>
        /// <returns></returns>
        public virtual int ExecuteNonQuery(string[] arrSQLScript)
        {

            // The base runs none of the scripts and returns 0.
            return 0;
        }
        /// <summary>
        /// To execute non-query function/command
        /// </summary>
        /// <returns></returns>
        public virtual int ExecuteNonQuery(IDbCommand cmd)
        {

            return 0;
        }
        #endregion
        #region SQL Count

        /// <summary>
        /// Wraps the select in a Count(*) subquery, without Group By and Order By, before passing
        /// it to the string overload.
        /// </summary>
        public int ExecuteCount(clsQuery objQuery)
        {
            // Checks the query first, so a null query throws even when a connection exists.
            if (objQuery == null || _conn == null)
                throw new Exception("Invalid data query or data connection.");
            else
                return this.ExecuteCount(objQuery.ToString(enuQueryOperate.enuSelect, true));
        }
        /// <summary>
        /// To execute a command and return counter
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual int ExecuteCount(string strSQL)
        {
            // Base result is 0, the same as a real count of zero rows.
            return 0;
        }
        /// <summary>
        /// To execute a command and return counter
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public virtual int ExecuteCount(IDbCommand cmd)
        {
            return 0;
        }
        #endregion
        #region SQL Reader
        /// <summary>
        /// To execute query command and return data reader
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public virtual IDataReader ExecuteReader(string strSQL)
        {
            // The base returns null, and callers such as GetQuerySchemaStructureList treat a null
            // reader as no result.
            return null;
        }
        /// <summary>
        /// To execute query command and return data reader
        /// </summary>
        /// <returns></returns>
        public virtual IDataReader ExecuteReader(IDbCommand cmd)
        {
            return null;
        }
        /// <summary>
        /// To execute query command and return data reader
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="bhf"></param>
        /// <returns></returns>
        public virtual IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            // CommandBehavior.SchemaOnly callers expect column metadata only; the base still
            // returns null.
            return null;
        }
        /// <summary>
        /// To execute query command and return data reader
        /// </summary>
        /// <param name="bhf"></param>
        /// <returns></returns>
        public virtual IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            return null;
        }
        #endregion
        #region SQL Table
        #region SQL execute table without range

        /// <summary>
        /// No rows are loaded by the base class; providers must override it.
        /// </summary>
        public virtual DataTable ExecuteTable(string strSQL)
        {
            return null;
        }

        public virtual DataTable ExecuteTable(IDbCommand cmd)
        {
            return null;
        }
        #endregion
        /// <summary>
        /// The base does not build SQL from the query object and returns null.
        /// </summary>
        public virtual System.Data.DataTable ExecuteTable(clsQuery objQuery)
        {
            return null;
        }
        #region SQL execute table with range
        /// <summary>
        /// iStart and iMaxRecord select a window of rows; the base ignores them and returns null.
        /// </summary>
        public virtual DataTable ExecuteTable(string strSQL, int iStart, int iMaxRecord)
        {
            return null;
        }
        public virtual DataTable ExecuteTable(IDbCommand cmd, int iStart, int iMaxRecord)
        {
            return null;
        }
        #endregion
        /// <summary>
        /// Fill the specified table in existing dataset
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="strSQL"></param>
        /// <param name="tblName"></param>
        /// <returns></returns>
        public virtual void FillTableInDataSet(DataSet ds, string strSQL, string tblName)
        {

        }

        /// <summary>
        /// Fill the specified table in existing dataset
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="cmd"></param>
        /// <param name="tblName"></param>
        /// <returns></returns>
        public virtual void FillTableInDataSet(DataSet ds, IDbCommand cmd, string tblName)
        {

        }
        #endregion
        #endregion
        #region SQL Bulk Copy
        #region Bulk Copy By DataTable
        /// <summary>
        /// Transfer data from one table to another by specified dataset
        /// </summary>
        /// <param name="tblResult"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(DataTable tblResult)
        {
            // Returns false for every bulk copy overload in the base, so a false result can also
            // mean the provider has no implementation.
            return false;
        }
        /// <summary>
        /// Transfer data from one table to another by specified dataset
        /// </summary>
        /// <param name="tblResult"></param>
        /// <param name="dicColumnMapping"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(DataTable tblResult, Dictionary<string, string> dicColumnMapping)
        {
            // The mapping dictionary pairs source column names with destination column names.
            return false;
        }
        /// <summary>
        /// Transfer data from one table to another by specified dataset
        /// 传入参数：数据集、列映射集、批大小、超时数
        /// </summary>
        /// <param name="tblResult"></param>
        /// <param name="dicColumnMapping"></param>
        /// <param name="batchSize"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(DataTable tblResult, Dictionary<string, string> dicColumnMapping, int batchSize, int timeout)
        {
            // batchSize and timeout are passed to the provider implementation; the base uses
            // neither.
            return false;
        }
        #endregion       

        #region Bulk Copy By DataReader
        /// <summary>
        /// Transfer data from one table to another in the same database by specified datareader
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="destTableName"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(IDataReader reader, string destTableName)
        {
            // The destination table is in the same database as the reader's source.
            return false;
        }
        /// <summary>
        /// Transfer data from one table to another in the same database by specified datareader
        /// 传入参数：数据读取者、表名、列映射集合
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="destTableName"></param>
        /// <param name="dicColumnMapping"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(IDataReader reader, string destTableName, Dictionary<string, string> dicColumnMapping)
        {
            return false;
        }
        /// <summary>
        /// Transfer data from one table to another in the same database by specified datareader
        /// 传入参数：数据读取者、表名、列映射集合、批大小、超时数
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="destTableName"></param>
        /// <param name="dicColumnMapping"></param>
        /// <param name="batchSize"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public virtual bool BulkCopy(IDataReader reader, string destTableName, Dictionary<string, string> dicColumnMapping, int batchSize, int timeout)
        {
            return false;
        }
        #endregion
        #endregion


        #region SQL Transaction
        /// <summary>
        /// To begin query transaction
        /// </summary>
        public virtual void TransactionBegin()
        {

        }
        /// <summary>
        /// To end query transaction with committing status
        /// </summary>
        public virtual void TransactionCommit()
        {

        }
        /// <summary>
        /// To end query transaction with rollback status
        /// </summary>
        public virtual void TransactionRollBack()
        {

        }
        #endregion
        #region SQL Structure
        /// <summary>
        /// Runs the script with SchemaOnly, so no data rows are returned; each column becomes an
        /// item retyped for the target source category.
        /// </summary>
        public List<typTableSchemaItem> GetQuerySchemaStructureList(string queryScript, enuDataSourceCategory dstDataSourceCategory)
        {
            List<typTableSchemaItem> arrSchemaList = new List<typTableSchemaItem>();
            // An empty or null script returns an empty list without touching the connection.
            if (!String.IsNullOrEmpty(queryScript))
            {
                bool needClose = (_conn != null && _conn.State != ConnectionState.Open);
                //执行cmd查找结构信息
                IDataReader rdr = this.ExecuteReader(queryScript, CommandBehavior.SchemaOnly);
                // A null reader, as from the base ExecuteReader, also gives an empty list.
                if (rdr != null)
                {
                    // The reader is closed before the columns are read, and the connection too if
                    // the reader opened it.
                    DataTable tblSchema = rdr.GetSchemaTable();
                    rdr.Close();
                    if (needClose)
                    {
                        _conn.Close();
                    }
                    foreach (DataRow row in tblSchema.Rows)
                    {
                        // Each row of GetSchemaTable describes one result column, read using this
                        // instance's source category.
                        typTableSchemaItem objNewItem = new typTableSchemaItem(row, this._dataSource);
                        objNewItem.SetTargetDataSourceFieldType(dstDataSourceCategory);
                        arrSchemaList.Add(objNewItem);
                    }
                }
            }

            // The result is sorted by column name, not by column position in the query.
            return arrSchemaList.OrderBy(s => s.ColumnName).ToList();
        }
        /// <summary>
        /// To get data table schema structure
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public virtual List<typTableSchemaItem> PickUpDataTableSchemaList(string tableName)
        {
            // Every schema method here throws in the base, so a provider must override any that
            // callers use.
            throw new Exception("No implemented");
        }
        /// <summary>
        /// To get data query schema structure
        /// </summary>
        /// <param name="dataQuery"></param>
        /// <returns></returns>
        public virtual List<typTableSchemaItem> PickupDataQuerySchemaList(string dataQuery)
        {
            throw new Exception("No implemented");
        }
        /// <summary>
        /// To get data table schema
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public virtual DataTable PickupDataTableSchema(string schemaName, string tableName)
        {
            throw new Exception("No implemented");
        }
        /// <summary>
        /// To get data query schema 
        /// </summary>
        /// <param name="queryScript"></param>
        /// <returns></returns>
        public virtual DataTable PickupDataQuerySchema(string queryScript)
        {
            throw new Exception("No implemented");
        }        
        #endregion
        #region DISPOSE
        /// <summary>
        /// Do not make this method virtual.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.            
            if (_conn != null && _conn.State == ConnectionState.Open)
                _conn.Close();

            // Closes first if the connection is open, then disposes it and clears the field, so a
            // second Dispose does nothing.
            if (_conn != null)
                _conn.Dispose();
            _conn = null;
        }
        #endregion
        #region write Record Log
        /// <summary>
        /// 客户化记录SQL语句功能
        /// </summary>
        /// <param name="strSQL"></param>
        public void RecordLog(string strSQL)
        {

        }
        #endregion
    }
}
