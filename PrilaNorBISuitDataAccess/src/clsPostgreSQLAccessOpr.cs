/*
 * Runs SQL against PostgreSQL with Npgsql, over one NpgsqlConnection built from the connection
 * string and shared by every call on the instance. String overloads wrap text in an NpgsqlCommand
 * and fall through to the IDbCommand overloads, and every command joins mTransaction while
 * mIsBeginTransaction is set. Scalar, non-query and batch calls open a closed connection and close
 * it when done, readers leave it open, and table fills let the adapter handle it. Column metadata
 * comes from information_schema.columns for a named table or from a SchemaOnly reader for any
 * query.
 */
using System;
using System.Data;

using Npgsql;
using NpgsqlTypes;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// NuGet 安裝 Npgsql
    /// </summary>
    public class clsPostgreSQLAccessOpr : clsDataAccessOpr
    {
        public clsPostgreSQLAccessOpr(string connectionString) : base(enuDataSourceCategory.PostgreSQL, connectionString)
        {
            // Created closed; each method opens it only when needed.
            _conn = new NpgsqlConnection(_connString);
        }

        #region 資料操作 -- select

        #region ExecuteTable
        public override DataTable ExecuteTable(string strSQL)
        {
            // Negative paging values mean no paging.
            return ExecuteTable(strSQL, -1, -1);
        }
        public override DataTable ExecuteTable(IDbCommand cmd)
        {
            return ExecuteTable(cmd, -1, -1);
        }
        public override DataTable ExecuteTable(clsQuery objQuery)
        {
            // clsQuery provides the SQL through ToString, plus a zero-based page index and a page
            // size.
            return ExecuteTable(new NpgsqlCommand(objQuery.ToString()), objQuery.mStartPage, objQuery.mPageSize);
        }
        public override DataTable ExecuteTable(string strSQL, int iStart, int iMaxRecord)
        {
            return ExecuteTable(new NpgsqlCommand(strSQL), iStart, iMaxRecord);
        }
        public override DataTable ExecuteTable(IDbCommand cmd, int iStart, int iMaxRecord)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid data command or connection.");
            }

            // A command bound to another connection keeps it.
            if (cmd.Connection == null)
            {
                cmd.Connection = _conn;
            }

            // Attaching mTransaction makes the command run inside the open transaction.
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }

            cmd.CommandTimeout = 0; //不設定EXE執行時間上限

            DataSet objDataSet = new DataSet();
            NpgsqlDataAdapter objDataAdapter = new NpgsqlDataAdapter(cmd as NpgsqlCommand);

            // Fill opens a closed connection and closes it afterwards, so no open call is needed;
            // an iMaxRecord of 0 or less loads everything.
            if (iMaxRecord < 1)
            {
                objDataAdapter.Fill(objDataSet, "tblDefault");
            }
            else
            {
                // Starts at row iStart * iMaxRecord: iStart 1 with iMaxRecord 25 returns rows 26
                // to 50.
                objDataAdapter.Fill(objDataSet, iStart * iMaxRecord, iMaxRecord, "tblDefault");
            }

            // The table named tblDefault inside the data set is returned.
            return objDataSet.Tables["tblDefault"];
        }

        #endregion
        #region ExecuteReader
        public override IDataReader ExecuteReader(string strSQL)
        {
            return ExecuteReader(new NpgsqlCommand(strSQL));
        }
        public override IDataReader ExecuteReader(IDbCommand cmd)
        {
            return ExecuteReader(cmd, CommandBehavior.Default);
        }
        public override IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            return ExecuteReader(new NpgsqlCommand(strSQL), bhf);
        }
        public override IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            // Opened here and left open, since the reader returned below reads through it.
            if (_conn.State != ConnectionState.Open)
            {
                _conn.Open();
            }
            // Overwrites any connection the command already had.
            cmd.Connection = _conn;
            if (mIsBeginTransaction)
            {
                cmd.Transaction = mTransaction;
            }
            cmd.CommandTimeout = 0;
            // The behavior flag passes straight through, so CommandBehavior.SchemaOnly yields only
            // metadata.
            return cmd.ExecuteReader(bhf);
        }
        #endregion
        #region ExecuteScalar
        public override object ExecuteScalar(string strSQL)
        {
            return ExecuteScalar(new NpgsqlCommand(strSQL));
        }

        public override object ExecuteScalar(IDbCommand cmd)
        {
            if (cmd == null || _conn == null)
            {
                throw new Exception("Invalid command or connection");
            }
            // Set only when this call opens the connection, so a connection held open for a
            // transaction is not closed here.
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
                // Null for an empty result set; DBNull when the first column of the first row is
                // null.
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
            return objResult;
        }
        #endregion

        #endregion

        #region 資料操作 -- insert/update/delect

        #region ExecuteNonQuery
        public override int ExecuteNonQuery(string strSQL)
        {
            return ExecuteNonQuery(new NpgsqlCommand(strSQL));
        }
        /// <summary>
        /// Same open-if-closed pattern as ExecuteScalar, returning the count reported by
        /// ExecuteNonQuery.
        /// </summary>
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
                // The command is disposed whether or not the call succeeds, so callers must not
                // reuse it.
                cmd.Dispose();
            }
            return intResult;
        }
        #endregion
        #region ExecuteNonQuery
        /// <summary>
        /// Sends the non-blank entries one by one and returns how many were sent, so three entries
        /// with one blank return 2.
        /// </summary>
        public override int ExecuteNonQuery(string[] arrSQLScript)
        {
            IDbCommand objDbCommand = null;
            bool blnNeedClose = false;
            int intResult = 0;
            try
            {
                // One open for the whole batch, closed at the end only if this call opened it.
                if (_conn.State != ConnectionState.Open)
                {
                    blnNeedClose = true;
                    _conn.Open();
                }

                foreach (string strSQL in arrSQLScript)
                {
                    if (!string.IsNullOrWhiteSpace(strSQL))
                    {
                        objDbCommand = new NpgsqlCommand(strSQL);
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
                // Statements that ran before the failure are not undone here; only a rollback of
                // the caller's transaction reverses them.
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
        public override DataTable PickupDataTableSchema(string schemaName, string tableName)
        {
            // Same column aliases as the other providers, with nullability as 1 or 0 and rows in
            // column order; ColumnComments is always an empty string because no comment source is
            // queried.
            string strSql = @"
                    select 
                    column_name as ColumnName,
                    ordinal_position as ColumnOrdinal,
                    data_type as DataTypeName,
                    character_maximum_length as ColumnSize,
                    numeric_precision as NumericPrecision,
                    numeric_scale as NumericScale,
                    case is_nullable when 'YES' then 1 else 0 end as AllowDBNull,
                    column_default as ColumnDefaultValue,
                    '' as ColumnComments
                    from information_schema.columns 
                    where table_schema=@schemaName 
                    and table_name=@tableName
                    order by ordinal_position;";
            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            // information_schema compares names exactly, and PostgreSQL folds unquoted identifiers
            // to lower case, so such names must be given in lower case.
            cmd.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
            cmd.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);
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
            DataTable objResult = null;
            if (!string.IsNullOrWhiteSpace(queryScript))
            {
                // Checked before ExecuteReader opens the connection, because afterwards it would
                // always be open.
                bool blnNeedClose = (_conn.State != ConnectionState.Open);
                NpgsqlDataReader objDR = (NpgsqlDataReader)ExecuteReader(queryScript, CommandBehavior.SchemaOnly);
                if (objDR != null)
                {
                    // Gives one row per result column, read without fetching data because of
                    // SchemaOnly.
                    objResult= objDR.GetSchemaTable();
                    // The reader is closed, and the shared connection too if this call opened it.
                    objDR.Close();
                    if (blnNeedClose)
                    {
                        _conn.Close();
                    }
                }
                else
                {
                    // Only a null reader reaches this; errors inside ExecuteReader propagate
                    // unchanged.
                    throw new Exception("data query connection failed");
                }

            }
            else
            {
                // A null or blank script returns null.
                return null;
            }
            return objResult;
        }

        #endregion

    }

}
