/*
 * Runs SQL against one SQL Server connection that all members of an instance share, as a concrete
 * clsDataAccessOpr. The string overloads wrap the text in a new SqlCommand and pass it to the
 * command overloads. Most command overloads attach the shared connection when the command has
 * none, enlist it in an open transaction, pass the text to RecordLog, set the timeout to 0 and run
 * it. Execution calls open the shared connection only when it is closed and close only a
 * connection they opened. TransactionBegin and ExecuteReader open it and leave it open, so later
 * calls run on that open connection until the transaction ends or the caller closes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// MS SQL Server Data Access Operator, DB Operator for MS SqlServer
    /// </summary>
    public class clsMSSqlAccessOpr : clsDataAccessOpr
    {

        /// <summary>
        /// The base receives the caller's string unchanged, while _connString and _conn get the
        /// rebuilt one; a malformed string makes SqlConnectionStringBuilder throw before any
        /// connection exists.
        /// </summary>
        public clsMSSqlAccessOpr(string connectionString)
            : base(enuDataSourceCategory.MSSqlServer, connectionString)
        {
            SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder(connectionString);
            // With pooling off, each Close ends the physical connection instead of returning it to
            // a pool, so every open performs a fresh login.
            connBuilder.Pooling = false;
            connBuilder.MaxPoolSize = 3;
            _connString = connBuilder.ToString();

            // _conn is created closed here and opened lazily by the calls below.
            _conn = new SqlConnection(_connString);
        }

        #region ExcuteScalar

        /// <summary>
        /// from command string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override object ExecuteScalar(string strSQL)
        {
            // The new command has no connection, so the overload below attaches _conn to it.
            return ExecuteScalar(new SqlCommand(strSQL));
        }

        /// <summary>
        ///  from command
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override object ExecuteScalar(IDbCommand cmd)
        {
            // Returns the first column of the first row, or null when the query yields no rows.
            // Unlike the ExecuteNonQuery and ExecuteCount overloads, this one does not dispose the
            // command, so a caller-built command can be run again.
            if (cmd == null)
            {
                throw new Exception("Invalid database command.");
            }

            bool successOpen = false;
            object objScalar = null;

            try
            {
                // A connection the caller already set is kept, so such a command runs there
                // instead of on _conn.
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                }

                // SqlClient rejects a command on a connection with a pending local transaction
                // unless its Transaction is set, so each command is given the open one.
                if (mIsBeginTransaction)
                {
                    cmd.Transaction = mTransaction;
                }

                // successOpen records that this call opened the connection, so the finally block
                // closes only that, leaving a connection held open by TransactionBegin or
                // ExecuteReader untouched.
                if (cmd.Connection.State != ConnectionState.Open)
                {
                    successOpen = true;
                    cmd.Connection.Open();
                }

                RecordLog(cmd.CommandText);

                // A timeout of 0 lets the command run without a time limit.
                cmd.CommandTimeout = 0;
                objScalar = cmd.ExecuteScalar();
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (successOpen)
                {
                    cmd.Connection.Close();
                }
            }

            return objScalar;
        }

        #endregion

        #region ExecuteNonQuery

        /// <summary>
        /// from command string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(string strSQL)
        {
            return ExecuteNonQuery(new SqlCommand(strSQL));
        }

        /// <summary>
        /// from command
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(IDbCommand cmd)
        {
            // Returns the row count SQL Server reports for the command, and disposes the command
            // afterwards whether it succeeded or failed, so a passed-in command must not be
            // reused.
            if (cmd == null)
            {
                throw new Exception("Invalid data command.");
            }

            bool successOpen = false;
            int affectedRows = 0;

            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                }

                if (mIsBeginTransaction)
                {
                    cmd.Transaction = mTransaction;
                }

                if (cmd.Connection.State != ConnectionState.Open)
                {
                    successOpen = true;
                    cmd.Connection.Open();
                }

                RecordLog(cmd.CommandText);

                cmd.CommandTimeout = 0;
                affectedRows = cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (successOpen)
                {
                    cmd.Connection.Close();
                }
                cmd.Dispose();
            }

            return affectedRows;
        }

        /// <summary>
        /// from command string array， auto commit
        /// </summary>
        /// <param name="arrSQLScript"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(string[] arrSQLScript)
        {
            // Runs each non-blank script in order on _conn and returns how many scripts ran, not
            // how many rows they touched: for {"A", " ", "B"} the blank entry is skipped and the
            // result is 2.
            IDbCommand cmd = null;

            bool successOpen = false;
            int affectedRows = 0;

            try
            {
                // The connection is opened once for the whole array instead of once per script.
                if (_conn.State != ConnectionState.Open)
                {
                    successOpen = true;
                    _conn.Open();
                }

                foreach (string script in arrSQLScript)
                {
                    if (!string.IsNullOrWhiteSpace(script))
                    {
                        cmd = new SqlCommand(script);
                        cmd.Connection = _conn;

                        if (mIsBeginTransaction)
                        {
                            cmd.Transaction = mTransaction;
                        }
                        cmd.CommandTimeout = 0;

                        RecordLog(script);

                        // Without an open transaction each script commits on its own, so when a
                        // later script throws, the earlier ones stay applied; inside a transaction
                        // a rollback can undo them all.
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                        affectedRows++;
                    }
                }
            }
            catch (Exception err)
            {
                // cmd still holds the script that threw; commands that completed were already
                // disposed inside the loop.
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                throw err;
            }
            finally
            {
                if (successOpen)
                {
                    _conn.Close();
                }
            }

            return affectedRows;
        }

        #endregion

        #region ExcuteCount

        /// <summary>
        /// string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override int ExecuteCount(string strSQL)
        {
            return ExecuteCount(new SqlCommand(strSQL));
        }

        /// <summary>
        /// from command ExecuteNonQuery
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override int ExecuteCount(IDbCommand cmd)
        {
            // Reads the first value of the query's result as an int, so the query is expected to
            // select a single count.
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid data command or connection.");
            }

            bool successOpen = false;
            object countScalar = null;
            int rowCount = 0;

            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                }

                if (mIsBeginTransaction)
                {
                    cmd.Transaction = mTransaction;
                }

                if (cmd.Connection.State != ConnectionState.Open)
                {
                    successOpen = true;
                    cmd.Connection.Open();
                }


                RecordLog(cmd.CommandText);

                cmd.CommandTimeout = 0;
                countScalar = cmd.ExecuteScalar();

                // A NULL or missing result counts as 0; any other value goes through
                // Convert.ToInt32, which throws for text that is not a number and for values
                // beyond the int range.
                if (countScalar != DBNull.Value && countScalar != null)
                {
                    rowCount = Convert.ToInt32(countScalar);
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (successOpen)
                {
                    cmd.Connection.Close();
                }
                cmd.Dispose();
            }

            return rowCount;
        }

        #endregion

        #region ExecuteTable

        /// <summary>
        /// from command string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(string strSQL)
        {
            return ExecuteTable(new SqlCommand(strSQL));
        }

        /// <summary>
        /// from command
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(IDbCommand cmd)
        {
            // -1 for both range values makes the range overload fill every row.
            return ExecuteTable(cmd, -1, -1);
        }

        /// <summary>
        /// from clsQuery directly
        /// </summary>
        /// <param name="objQuery"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(clsQuery objQuery)
        {
            // clsQuery supplies the SQL text through ToString together with its page index and
            // page size; a page size below 1 returns all rows.
            return ExecuteTable(new SqlCommand(objQuery.ToString()), objQuery.mStartPage, objQuery.mPageSize);
        }

        /// <summary>
        /// from command string, filled with the range
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="iStart"></param>
        /// <param name="iMaxRecord"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(string strSQL, int iStart, int iMaxRecord)
        {
            return ExecuteTable(new SqlCommand(strSQL), iStart, iMaxRecord);
        }

        /// <summary>
        /// from command, filled with the range
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="iStart"></param>
        /// <param name="iMaxRecord"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(IDbCommand cmd, int iStart, int iMaxRecord)
        {
            // Fills a new DataSet through SqlDataAdapter and returns its table named tblDefault.
            // The adapter opens a closed connection itself and closes it again afterwards, which
            // is why no open or close is written here; an already open connection is left open.
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid data command or connection.");
            }

            DataTable retTable = null;

            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                }

                if (mIsBeginTransaction)
                {
                    cmd.Transaction = mTransaction;
                }

                cmd.CommandTimeout = 0;
                RecordLog(cmd.CommandText);

                DataSet resultDS = new DataSet();
                SqlDataAdapter myAdapter = new SqlDataAdapter(cmd as SqlCommand);
                // iStart is a page index, not a row index: iStart = 2 with iMaxRecord = 50 skips 2
                // * 50 = 100 rows and returns up to the next 50.
                if (iMaxRecord < 1)
                {
                    // returns all the data
                    myAdapter.Fill(resultDS, "tblDefault");
                }
                else
                {
                    // returns the range of data , from start index to maximum record number
                    myAdapter.Fill(resultDS, iStart * iMaxRecord, iMaxRecord, "tblDefault");
                }
                // When the query returns several result sets, only the first lands in tblDefault;
                // the adapter names the rest tblDefault1, tblDefault2 and so on.
                retTable = resultDS.Tables["tblDefault"];
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                cmd.Dispose();
            }

            return retTable;
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// from command string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(string strSQL)
        {
            return ExecuteReader(new SqlCommand(strSQL), CommandBehavior.Default);
        }

        /// <summary>
        /// from command
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(IDbCommand cmd)
        {
            // Runs the command as it stands: it gets neither _conn, the transaction nor a timeout,
            // so the caller must already have set and opened its connection.
            return cmd.ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// from command string with CommandBehavior
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="bhf"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            return ExecuteReader(new SqlCommand(strSQL), bhf);
        }

        /// <summary>
        /// from command with CommandBehavior
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="bhf"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            // The shared connection is opened and left open because the reader needs it until it
            // is closed; the caller closes it afterwards, or passes
            // CommandBehavior.CloseConnection so that closing the reader closes _conn.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }

            // This replaces any connection the caller set; inside an open transaction the command
            // is enlisted in it.
            cmd.Connection = _conn;
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }
            cmd.CommandTimeout = 0;
            return cmd.ExecuteReader(bhf);
        }

        #endregion

        #region Fill table in Dataset

        /// <summary>
        /// from command string
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="tblName"></param>
        /// <param name="ds"></param>
        public override void FillTableInDataSet(DataSet ds, string strSQL, string tblName)
        {
            FillTableInDataSet(ds, new SqlCommand(strSQL), tblName);
        }

        /// <summary>
        /// from command with table name
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="cmd"></param>
        /// <param name="tblName"></param>
        public override void FillTableInDataSet(DataSet ds, IDbCommand cmd, string tblName)
        {
            // Fills the table named tblName in the caller's DataSet; when that table already
            // exists, the rows are added to it (merged on its primary key, if it has one) rather
            // than replacing it.
            if (ds == null || cmd == null)
            {
                throw new Exception("Invalid dataset or data command.");
            }
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                }

                if (mIsBeginTransaction)
                {
                    cmd.Transaction = mTransaction;
                }

                cmd.CommandTimeout = 0;
                RecordLog(cmd.CommandText);

                SqlDataAdapter myAdapter = new SqlDataAdapter(cmd as SqlCommand);
                myAdapter.Fill(ds, tblName);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        #endregion

        #region ExcuteBulkCopy

        public override bool BulkCopy(DataTable tblResult)
        {
            // An empty mapping makes SqlBulkCopy match source and destination columns by position.
            return BulkCopy(tblResult, new Dictionary<string, string>());
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tblResult"></param>
        /// <param name="dicColumnMapping">Dictionary[SourceColumnName, targetColumnName]</param>
        /// <returns></returns>
        public override bool BulkCopy(DataTable tblResult, Dictionary<string, string> dicColumnMapping)
        {
            // Defaults: batches of 100000 rows and a timeout of 99999 seconds.
            return BulkCopy(tblResult, dicColumnMapping, 100000, 99999);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tblResult"></param>
        /// <param name="dicColumnMapping">Dictionary[SourceColumnName, targetColumnName]</param>
        /// <returns></returns>
        public override bool BulkCopy(DataTable tblResult, Dictionary<string, string> dicColumnMapping, int batchSize, int timeout)
        {
            bool ret = false;
            bool isTemplOpen = false;

            // A null or empty table returns false without contacting the server; true means
            // WriteToServer finished.
            if (tblResult != null && tblResult.Rows.Count > 0)
            {
                if (_conn != null && _conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                    isTemplOpen = true;
                }

                try
                {
                    // Between TransactionBegin and its end the copy takes part in the transaction.
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(_conn as SqlConnection, SqlBulkCopyOptions.Default, mIsBeginTransaction ? mTransaction as SqlTransaction : null))
                    {
                        // Each pair maps a source column name to a destination column name; once
                        // any mapping is added, only the mapped columns are copied.
                        foreach (string key in dicColumnMapping.Keys)
                        {
                            string destColName = dicColumnMapping[key];
                            bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(key, destColName));
                        }
                        // BatchSize sends rows to the server in groups of that many;
                        // BulkCopyTimeout counts seconds for the whole operation.
                        bulkCopy.BatchSize = batchSize;
                        bulkCopy.BulkCopyTimeout = timeout;
                        // The destination is the DataTable's TableName, so the table must carry
                        // the target table's name, e.g. dbo.Sales, for the copy to find it.
                        bulkCopy.DestinationTableName = tblResult.TableName;

                        bulkCopy.WriteToServer(tblResult);

                        ret = true;
                    }
                }
                finally
                {
                    // The connection is closed only if this method opened it, also when the copy
                    // fails.
                    if (isTemplOpen)
                    {
                        _conn.Close();
                    }
                }
            }
            return ret;
        }

        public override bool BulkCopy(IDataReader reader, string destTableName)
        {
            // An empty mapping copies columns by position.
            return BulkCopy(reader, destTableName, new Dictionary<string, string>());
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="destTableName"></param>
        /// <param name="dicColumnMapping">Dictionary[SourceColumnName, targetColumnName]</param>
        /// <returns></returns>
        public override bool BulkCopy(IDataReader reader, string destTableName, Dictionary<string, string> dicColumnMapping)
        {
            // Same defaults as the DataTable overloads: 100000-row batches and a 99999-second
            // timeout.
            return BulkCopy(reader, destTableName, dicColumnMapping, 100000, 99999);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="destTableName"></param>
        /// <param name="dicColumnMapping">Dictionary[SourceColumnName, targetColumnName]</param>
        /// <param name="batchSize"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public override bool BulkCopy(IDataReader reader, string destTableName, Dictionary<string, string> dicColumnMapping, int batchSize, int timeout)
        {
            bool ret = false;
            // Unlike the DataTable overloads, which return false for an empty source, this one
            // throws when the reader is null or the destination name is empty; a reader with no
            // rows still returns true.
            if (reader != null && !string.IsNullOrEmpty(destTableName))
            {
                // The copy runs on a connection of its own, so the reader may come from ExecuteReader
                // on this instance; between TransactionBegin and its end it runs on the shared
                // connection, in the transaction.
                using (SqlBulkCopy bulkCopy = mIsBeginTransaction ? new SqlBulkCopy(_conn as SqlConnection, SqlBulkCopyOptions.Default, mTransaction as SqlTransaction) : new SqlBulkCopy(_connString))
                {
                    foreach (string key in dicColumnMapping.Keys)
                    {
                        string destColName = dicColumnMapping[key];
                        bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(key, destColName));
                    }
                    bulkCopy.BatchSize = batchSize;
                    bulkCopy.BulkCopyTimeout = timeout;
                    bulkCopy.DestinationTableName = destTableName;

                    // WriteToServer consumes the reader's rows, so they cannot be read from it
                    // again afterwards.
                    bulkCopy.WriteToServer(reader);

                    ret = true;
                }
            }
            else
            {
                throw new Exception("Invalid source reader or empty destination table name");
            }

            return ret;
        }



        #endregion

        #region Transaction Control

        /// <summary>
        /// transaction start
        /// </summary>
        public override void TransactionBegin()
        {
            // A second call while a transaction is open does nothing, so transactions do not nest;
            // the connection is opened if needed and stays open after the transaction ends.
            if (!mIsBeginTransaction)
            {
                mIsBeginTransaction = true;
                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                mTransaction = _conn.BeginTransaction();
            }
        }

        /// <summary>
        /// transaction commit
        /// </summary>
        public override void TransactionCommit()
        {
            // Without an open transaction this does nothing. Neither commit nor rollback closes
            // _conn, which TransactionBegin opened.
            if (mIsBeginTransaction)
            {
                mTransaction.Commit();
                mTransaction.Dispose();
                mIsBeginTransaction = false;
            }
        }

        /// <summary>
        /// transaction rollback
        /// </summary>
        public override void TransactionRollBack()
        {
            if (mIsBeginTransaction)
            {
                mTransaction.Rollback();
                mTransaction.Dispose();
                mIsBeginTransaction = false;
            }
        }

        #endregion


        #region PickupDBSchema 

        /// <summary>
        /// pickup table schema
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataTable PickupDataTableSchema(string schemaName, string tableName)
        {
            // Lists one row per column of schemaName.tableName, in column order, from the SQL
            // Server catalog views: name, ordinal, type, size, precision, scale, default,
            // nullability and extended property value. ColumnDefaultValue drops the first and last
            // character of the stored default text, so (0) becomes 0 and ((0)) becomes (0).
            // IsAutoIncrement is 1 when the column status equals 128, and IsIdentity is 1 when the
            // column belongs to the table's primary-key index.
            string script = @"SELECT          
                    syscolumns.name AS ColumnName ,
                    syscolumns.colorder as ColumnOrdinal,
                    systypes.name AS DataTypeName ,
                    syscolumns.length AS ColumnSize,
                    ISNULL(COLUMNPROPERTY(syscolumns.id, syscolumns.name, 'PRECISION'), 0) AS NumericPrecision ,
                    ISNULL(COLUMNPROPERTY(syscolumns.id, syscolumns.name, 'Scale'), 0) AS NumericScale ,
                    --CAST(ISNULL(syscomments.text, '') as NVARCHAR(200)) AS ColumnDefaultValue ,
                    CASE WHEN syscomments.text is NOT NULL
	                    then substring(syscomments.text,2,len(syscomments.text)-2)
	                    ELSE '' END AS ColumnDefaultValue,
                    syscolumns.isnullable AS AllowDBNull ,
                    CASE syscolumns.status WHEN 128 THEN 1 ELSE 0 END AS IsAutoIncrement,
                    CASE WHEN EXISTS ( SELECT 1
                    FROM      sysobjects
                              INNER JOIN sysindexes ON sysindexes.name = sysobjects.name
                              INNER JOIN sysindexkeys ON sysindexes.id = sysindexkeys.id
                                                AND sysindexes.indid = sysindexkeys.indid
                    WHERE     xtype = 'PK'
                              AND parent_obj = syscolumns.id AND sysindexkeys.colid = syscolumns.colid )
                                THEN 1 ELSE 0 END  AS IsIdentity,
                    ISNULL(extended_properties.[value], '') AS ColumnComments
                    FROM    syscolumns
	                    INNER JOIN systypes ON ( syscolumns.xtype = systypes.xtype
							                     AND systypes.name <> '_default_'
							                     AND systypes.name <> 'sysname')
	                    left join syscomments  on syscolumns.cdefault = syscomments.id 
	                    LEFT OUTER JOIN sys.extended_properties ON ( sys.extended_properties.major_id = syscolumns.id
					                       AND minor_id = syscolumns.colid)
                    WHERE   syscolumns.id = ( 
			                    select sys.objects.object_id
			                    from sys.objects inner join sys.schemas on sys.objects.schema_id=sys.schemas.schema_id
			                    where sys.schemas.name=@schemaName and sys.objects.name=@tableName)
                    ORDER BY syscolumns.colorder;";

            SqlCommand cmd = new SqlCommand(script);
            // Null names become empty strings, which match no object, so the subquery yields NULL
            // and the result has no rows.
            cmd.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
            cmd.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);

            return this.ExecuteTable(cmd);
        }

        /// <summary>
        /// pickup query schema table
        /// </summary>
        /// <param name="queryScript"></param>
        /// <returns></returns>
        public override DataTable PickupDataQuerySchema(string queryScript)
        {
            // Returns the column metadata of queryScript without fetching its rows, by running it
            // with CommandBehavior.SchemaOnly; blank input returns null.
            if (!string.IsNullOrWhiteSpace(queryScript))
            {
                // This is read before ExecuteReader opens _conn, so it tells whether this call is
                // the one that opened it.
                bool successOpen = (_conn.State != ConnectionState.Open);
                SqlDataReader rdr = (SqlDataReader)this.ExecuteReader(queryScript, CommandBehavior.SchemaOnly);
                if (rdr != null)
                {
                    // The reader is closed, and the shared connection too if this call opened it.
                    DataTable tblSchema = rdr.GetSchemaTable();
                    rdr.Close();
                    if (successOpen)
                    {
                        _conn.Close();
                    }
                    return tblSchema;
                }
                else
                {
                    throw new Exception("data query connection failed");
                }
            }
            return null;
        }

        #endregion
    }


}
