/*
 * Runs SQL against Oracle through the ODP.NET managed client, with one OracleConnection built from
 * the connection string and shared by all calls on the instance. String overloads wrap the text in
 * an OracleCommand and pass it to the IDbCommand overloads, and each command joins mTransaction
 * when mIsBeginTransaction is set. Scalar and batch calls open a closed connection and close it
 * again, readers leave it open, and table fills let the adapter manage it. Column metadata comes
 * from the current user's dictionary views for a named table, or from a SchemaOnly reader for any
 * query.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace PrilaNor.BISuit.DataAccess
{
    public class clsOracleODPAccessOpr : clsDataAccessOpr
    {
        public clsOracleODPAccessOpr(string connectionString) : base(enuDataSourceCategory.Oracle, connectionString)
        {
            // Created closed and reused by every method.
            _conn = new OracleConnection(_connString);
        }

        #region 資料操作 -- select

        #region ExecuteTable
        public override DataTable ExecuteTable(string strSQL)
        {
            // -1, -1 disables paging.
            return ExecuteTable(strSQL, -1, -1);
        }
        public override DataTable ExecuteTable(IDbCommand cmd)
        {
            return ExecuteTable(cmd, -1, -1);
        }
        public override DataTable ExecuteTable(clsQuery objQuery)
        {
            // Paging comes from clsQuery's mStartPage and mPageSize.
            return ExecuteTable(new OracleCommand(objQuery.ToString()), objQuery.mStartPage, objQuery.mPageSize);
        }
        public override DataTable ExecuteTable(string strSQL, int iStart, int iMaxRecord)
        {
            return ExecuteTable(new OracleCommand(strSQL), iStart, iMaxRecord);
        }
        public override DataTable ExecuteTable(IDbCommand cmd, int iStart, int iMaxRecord)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid data command and connection.");
            }

            // Keeps a connection already set on the command.
            if (cmd.Connection == null)
            {
                cmd.Connection = _conn;
            }

            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }

            cmd.CommandTimeout = 0; //不設定EXE執行時間上限

            DataSet objDataSet = new DataSet();
            OracleDataAdapter objDataAdapter = new OracleDataAdapter(cmd as OracleCommand);

            // The adapter opens and closes a closed connection itself; iMaxRecord below 1 loads
            // all rows.
            if (iMaxRecord < 1)
            {
                objDataAdapter.Fill(objDataSet, "tblDefault");
            }
            else
            {
                // Skips iStart * iMaxRecord rows: with a page size of 20, page 0 is rows 1 to 20
                // and page 3 is rows 61 to 80.
                objDataAdapter.Fill(objDataSet, iStart * iMaxRecord, iMaxRecord, "tblDefault");
            }

            // The rows are loaded into tblDefault, and that table is returned.
            return objDataSet.Tables["tblDefault"];
        }

        #endregion
        #region ExecuteReader
        public override IDataReader ExecuteReader(string strSQL)
        {
            return ExecuteReader(new OracleCommand(strSQL));
        }
        public override IDataReader ExecuteReader(IDbCommand cmd)
        {
            return ExecuteReader(cmd, CommandBehavior.Default);
        }
        public override IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            return ExecuteReader(new OracleCommand(strSQL), bhf);
        }
        public override IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            // Left open after the call because the reader keeps reading from it; the caller closes
            // it.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            // Always rebinds the command to the shared connection.
            cmd.Connection = _conn;
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }
            cmd.CommandTimeout = 0;
            // The behavior flag is passed through, so SchemaOnly from PickupDataQuerySchema reads
            // metadata without rows.
            return cmd.ExecuteReader(bhf);
        }
        #endregion
        #region ExecuteScalar
        public override object ExecuteScalar(string strSQL)
        {
            return ExecuteScalar(new OracleCommand(strSQL));
        }
        public override object ExecuteScalar(IDbCommand cmd)
        {
            if (cmd == null)
            {
                throw new Exception("Invalid database command.");
            }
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

                // Opens only a closed connection and remembers doing so, so finally closes just
                // what this call opened.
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
                if (blnNeedClose)
                {
                    cmd.Connection.Close();
                }
            }
            // Null when the query returns no rows; DBNull when the first value is null.
            return objResult;
        }
        #endregion

        #endregion

        #region 資料操作 -- insert/update/delect

        #region ExecuteNonQuery

        /// <summary>
        /// Executes the non-blank entries in order and counts them, so {"INSERT ...", null, "UPDATE
        /// ..."} returns 2.
        /// </summary>
        public override int ExecuteNonQuery(string[] arrSQLScript)
        {
            IDbCommand objDbCommand = null;
            bool blnNeedClose = false;
            int intResult = 0;
            try
            {
                if (_conn.State != ConnectionState.Open)
                {
                    blnNeedClose = true;
                    _conn.Open();
                }

                foreach (string strSQL in arrSQLScript)
                {
                    if (!string.IsNullOrWhiteSpace(strSQL))
                    {
                        objDbCommand = new OracleCommand(strSQL);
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
                        // Each command is disposed as soon as it succeeds; the catch disposes only
                        // the one that failed.
                        objDbCommand.Dispose();
                        intResult++; //每發生一次送出新SQL致使資料庫資料有異動，就讓intResult值加1
                    }
                }
            }
            catch (Exception ex)
            {
                // Earlier statements stay executed; only a surrounding transaction rolled back by
                // the caller undoes them.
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

        #region 數據表定義

        /// <summary>
        /// 取得數據綱要 for oracle
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataTable PickupDataTableSchema(string schemaName, string tableName)
        {
            // Reads user_tab_columns joined to user_col_comments, so only tables owned by the
            // connected user are found and schemaName is not used; nullability becomes 1 or 0, and
            // rows follow COLUMN_ID.
            string strSql = @"select         
                                            t.COLUMN_NAME AS ColumnName,
                                            t.DATA_TYPE AS DataTypeName,
                                            t.DATA_LENGTH AS ColumnSize,
                                            t.DATA_PRECISION AS NumericPrecision,
                                            t.DATA_SCALE AS NumericScale,
                                            CASE t.NULLABLE WHEN 'Y' THEN 1 ELSE 0  END AS AllowDBNull,
                                            t.COLUMN_ID AS ColumnOrdinal,
                                            t.DATA_DEFAULT AS ColumnDefaultValue,
                                            c.COMMENTS       AS ColumnComments
                                          from user_tab_columns t, user_col_comments c
                                         where t.TABLE_NAME = c.TABLE_NAME
                                           and t.COLUMN_NAME = c.COLUMN_NAME
                                           and t.TABLE_NAME = :tableName
                                         order by t.COLUMN_ID";
            OracleCommand cmd = new OracleCommand(strSql);
            // The table name is compared exactly, so it must match the stored case, which is upper
            // case for names created without quotes.
            cmd.Parameters.Add(new OracleParameter("tableName", tableName ?? string.Empty));
            // ExecuteTable with no paging returns every column row.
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
            // A blank script returns null; SchemaOnly reads metadata, then the reader is closed,
            // and the shared connection too if this call opened it.
            if (!string.IsNullOrWhiteSpace(queryScript))
            {
                // Must be taken before ExecuteReader, since that call opens the connection and the
                // flag would otherwise always read false.
                bool blnNeedClose = (_conn.State != ConnectionState.Open);
                OracleDataReader objDR = (OracleDataReader)ExecuteReader(queryScript, CommandBehavior.SchemaOnly);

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
                    // Thrown only if the reader comes back null; provider errors from
                    // ExecuteReader propagate as they are.
                    throw new Exception("data query connection failed");
                }
            }
            else
            {
                return null;
            }
        }

        #endregion

    }
}
