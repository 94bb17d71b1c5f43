/*
 * Runs SQL against MySQL through one MySqlConnection built from the connection string and shared
 * by every method of the instance. Each command is enlisted in the inherited transaction while
 * mIsBeginTransaction is set. String overloads wrap the text in a MySqlCommand and pass it to the
 * IDbCommand overloads, which do the work. Scalar and non-query calls open a closed connection and
 * close it again, readers leave it open for the caller, and table fills let the adapter manage it.
 * Column metadata comes from information_schema.columns for a named table or from a SchemaOnly
 * reader for any query.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace PrilaNor.BISuit.DataAccess
{
    public class clsMySQLAccessOpr : clsDataAccessOpr
    {
        public clsMySQLAccessOpr(string connectionString) : base(enuDataSourceCategory.MySQL, connectionString)
        {
            // The connection is created closed; methods open it on demand, and the same object is
            // reused for every call on this instance.
            _conn = new MySqlConnection(_connString);
        }

        #region 資料操作 -- select

        #region ExecuteTable
        public override DataTable ExecuteTable(string strSQL)
        {
            // -1 for both paging arguments means fetch all rows.
            return ExecuteTable(strSQL, -1, -1);
        }
        public override DataTable ExecuteTable(IDbCommand cmd)
        {
            return ExecuteTable(cmd, -1, -1);
        }
        public override DataTable ExecuteTable(clsQuery objQuery)
        {
            // clsQuery supplies the SQL text through ToString and the page index and size through
            // mStartPage and mPageSize.
            return ExecuteTable(new MySqlCommand(objQuery.ToString()), objQuery.mStartPage, objQuery.mPageSize);
        }
        public override DataTable ExecuteTable(string strSQL, int iStart, int iMaxRecord)
        {
            return ExecuteTable(new MySqlCommand(strSQL), iStart, iMaxRecord);
        }
        public override DataTable ExecuteTable(IDbCommand cmd, int iStart, int iMaxRecord)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid data command or connection.");
            }

            // A command that already carries a connection keeps it; only unbound commands are
            // pointed at the shared one.
            if (cmd.Connection == null)
            {
                cmd.Connection = _conn;
            }

            // Attaching mTransaction makes the command run as part of the open transaction.
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }

            cmd.CommandTimeout = 0; //不設定EXE執行時間上限

            DataSet objDataSet = new DataSet();
            MySqlDataAdapter objDataAdapter = new MySqlDataAdapter(cmd as MySqlCommand);

            // There is no open call here because the data adapter opens a closed connection for
            // the fill and closes it again; iMaxRecord below 1 fetches every row.
            if (iMaxRecord < 1)
            {
                objDataAdapter.Fill(objDataSet, "tblDefault");
            }
            else
            {
                // iStart is a zero-based page index: iStart 2 with iMaxRecord 50 skips 100 rows
                // and keeps rows 101 to 150.
                objDataAdapter.Fill(objDataSet, iStart * iMaxRecord, iMaxRecord, "tblDefault");
            }

            // The rows land in a table named tblDefault, and that table is what the caller gets
            // back.
            return objDataSet.Tables["tblDefault"];
        }

        #endregion
        #region ExecuteReader
        public override IDataReader ExecuteReader(string strSQL)
        {
            return ExecuteReader(new MySqlCommand(strSQL));
        }
        public override IDataReader ExecuteReader(IDbCommand cmd)
        {
            return ExecuteReader(cmd, CommandBehavior.Default);
        }
        public override IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            return ExecuteReader(new MySqlCommand(strSQL), bhf);
        }
        public override IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            // The connection is opened if needed and not closed here, because the returned reader
            // still reads through it; closing falls to the caller.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            // Unlike the other execute methods, this always replaces any connection already on the
            // command with the shared one.
            cmd.Connection = _conn;
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }
            cmd.CommandTimeout = 0;
            return cmd.ExecuteReader(bhf);
        }
        #endregion
        #region ExecuteScalar
        public override object ExecuteScalar(string strSQL)
        {
            return ExecuteScalar(new MySqlCommand(strSQL));
        }
        public override object ExecuteScalar(IDbCommand cmd)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid command or connection");
            }
            // Tracks whether this call opened the connection, so a connection that was already
            // open, such as one held for a transaction, is left open.
            bool blnNeedClose = false;
            object objResult = null;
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
                    blnNeedClose = true;
                    cmd.Connection.Open();
                }

                cmd.CommandTimeout = 0;
                objResult = cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing in finally returns the connection to its earlier closed state even when
                // the query throws.
                if (blnNeedClose)
                {
                    cmd.Connection.Close();
                }
            }
            return objResult;
        }
        #endregion

        #endregion

        #region 資料操作 -- insert/update/delect

        #region ExecuteNonQuery
        public override int ExecuteNonQuery(string strSQL)
        {
            return ExecuteNonQuery(new MySqlCommand(strSQL));
        }
        public override int ExecuteNonQuery(IDbCommand cmd)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid command or connection.");
            }
            bool blnNeedClose = false;
            int intResult = 0;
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
                    blnNeedClose = true;
                    cmd.Connection.Open();
                }

                cmd.CommandTimeout = 0;
                intResult = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (blnNeedClose)
                {
                    cmd.Connection.Close();
                }
                // Unlike ExecuteScalar, this disposes the command whether or not it succeeded, so
                // a caller's command cannot be run again afterwards.
                cmd.Dispose();
            }
            return intResult;
        }
        #endregion
        #region ExecuteNonQuery
        /// <summary>
        /// Runs each non-blank script in order on the shared connection and returns how many were
        /// executed, not how many rows changed: {"UPDATE ...", "  ", "DELETE ..."} returns 2.
        /// </summary>
        public override int ExecuteNonQuery(string[] arrSQLScript)
        {
            IDbCommand objDbCommand = null;
            bool blnNeedClose = false;
            int intResult = 0;
            try
            {
                // The connection is opened once for the whole batch and closed at the end only if
                // it was closed before.
                if (_conn.State != ConnectionState.Open)
                {
                    blnNeedClose = true;
                    _conn.Open();
                }

                foreach (string strSQL in arrSQLScript)
                {
                    if (!string.IsNullOrWhiteSpace(strSQL))
                    {
                        objDbCommand = new MySqlCommand(strSQL);
                        objDbCommand.Connection = _conn;

                        if (mIsBeginTransaction)
                        {
                            objDbCommand.Transaction = mTransaction;
                        }
                        objDbCommand.CommandTimeout = 0;
                        // RecordLog runs before execution, so it is also called for a statement
                        // that then fails.
                        RecordLog(strSQL);
                        objDbCommand.ExecuteNonQuery();
                        objDbCommand.Dispose();
                        intResult++; //每發生一次送出新SQL致使資料庫資料有異動，就讓intResult值加1
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, statements already run stay applied unless the batch is inside a
                // transaction that the caller rolls back, and the count so far is not returned.
                if (objDbCommand != null)
                {
                    objDbCommand.Dispose();
                }
                throw ex;
            }
            finally
            {
                if (blnNeedClose)
                {
                    _conn.Close();
                }
            }
            return intResult;
        }
        #endregion

        #endregion

        #region 數據表定義 -- information_schema.columns
         public override DataTable PickupDataTableSchema(string schemaName, string tableName)
        {
            // Maps information_schema.columns to the column names the other schema readers also
            // return; IS_NULLABLE becomes 1 or 0, and rows are ordered by column position.
            string strSql = @"
                Select 
                `COLUMN_NAME` as ColumnName
                ,`ORDINAL_POSITION` as ColumnOrdinal
                ,`COLUMN_DEFAULT` as ColumnDefaultValue
                ,IF(`IS_NULLABLE`='YES',1,0) as AllowDBNull
                ,`DATA_TYPE` as DataTypeName
                ,`CHARACTER_MAXIMUM_LENGTH` as ColumnSize
                ,`NUMERIC_PRECISION` as NumericPrecision
                ,`NUMERIC_SCALE` as NumericScale
                ,`COLUMN_COMMENT` as FieldComments
                from information_schema.columns 
                where table_schema = @schemaName  and table_name = @tableName
                order by ORDINAL_POSITION;
                ";
            MySqlCommand cmd = new MySqlCommand(strSql);
            cmd.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
            cmd.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);
            // ExecuteTable without paging returns every column row; the adapter opens and closes
            // the connection if it was closed.
            return ExecuteTable(cmd);
        }

        #endregion

        #region 數據查詢定義

        /// <summary>
        /// 取得數據綱要
        /// </summary>
        /// <param name="queryScript"></param>
        /// <returns></returns>
        public override DataTable PickupDataQuerySchema(string queryScript)
        {
            if (!string.IsNullOrWhiteSpace(queryScript))
            {
                // Taken before ExecuteReader, which opens the connection; checking afterwards
                // would always see it open and never close it.
                bool blnNeedClose = (_conn.State != ConnectionState.Open);
                // SchemaOnly returns column metadata without fetching rows; the reader is closed,
                // and the connection too if this call opened it.
                MySqlDataReader objDR = (MySqlDataReader)ExecuteReader(queryScript, CommandBehavior.SchemaOnly);

                if (objDR != null)
                {
                    DataTable objResult = objDR.GetSchemaTable();
                    objDR.Close();
                    if (blnNeedClose)
                    {
                        _conn.Close();
                    }
                    return objResult;
                }
                else
                {
                    throw new Exception("data query connection failed");
                }
            }
            else
            {
                // A null or blank script returns null rather than an empty table.
                return null;
            }
        }

        #endregion
    }
}
