/*
 * Runs SQL against a Vertica database for the BI data-access layer. Most string overloads wrap the
 * text in a VerticaCommand and hand it to the matching IDbCommand overload. That overload attaches
 * the shared connection when the command has none, enlists any transaction started by
 * TransactionBegin and executes. Scalar and non-query calls close the connection afterwards only
 * if they opened it, so a connection held open by TransactionBegin stays open across them. Scalar,
 * non-query and table calls dispose the command they run, while reader calls leave the command and
 * connection open for the reader. Commands meant to share one transaction must run between
 * TransactionBegin and TransactionCommit or TransactionRollBack.
 */
using System;

using System.Data;

using PrilaNor.BISuit.Framework;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// verticia dataaccess class, query type.
    /// </summary>
    public class clsVerticaAccessOpr : clsDataAccessOpr
    {
        public clsVerticaAccessOpr(string connectionString)
            : base(enuDataSourceCategory.Vertica, connectionString)
        {
            // The connection is created here but not opened; the execute methods and
            // TransactionBegin open it when they need it.
            _conn = new Vertica.Data.VerticaClient.VerticaConnection(_connString);
        }

        /// <summary>
        /// Returns the first column of the first row. The command is disposed in finally, so the
        /// same command object cannot be run twice. A command that already has its own connection
        /// is used as it is, and that connection is neither opened nor closed here.
        /// </summary>
        public override object ExecuteScalar(IDbCommand cmd)
        {
            if (cmd == null) { throw new Exception("Invalid command object."); }
            bool isOpenConnection = false;
            object objRes = null;
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                    // isOpenConnection records that this call opened the connection, so finally
                    // closes only what it opened; a connection that was already open, such as
                    // during a transaction, stays open.
                    if (_conn.State != ConnectionState.Open)
                    {
                        _conn.Open();
                        isOpenConnection = true;
                    }
                }

                // Binds the command to the transaction opened by TransactionBegin, so its work
                // commits or rolls back together with the other commands in it.
                if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }

                // In ADO.NET a timeout of zero means no time limit, so long queries are never cut
                // off by the client.
                cmd.CommandTimeout = 0;
                objRes = cmd.ExecuteScalar();
                return objRes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOpenConnection) { _conn.Close(); }
                cmd.Dispose();
            }
        }

        public override object ExecuteScalar(string strSQL)
        {
            // The new command has no connection, so the shared-connection path of the IDbCommand
            // overload applies; the other string overloads below work the same way.
            return this.ExecuteScalar(new Vertica.Data.VerticaClient.VerticaCommand(strSQL));
        }

        public override int ExecuteNonQuery(string strSQL)
        {
            return this.ExecuteNonQuery(new Vertica.Data.VerticaClient.VerticaCommand(strSQL));
        }

        public override int ExecuteNonQuery(IDbCommand cmd)
        {
            if (cmd == null) { throw new Exception("Invalid command object."); }
            bool isOpenConnection = false;
            int iRetRow = 0;
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = _conn;
                    if (_conn.State != ConnectionState.Open)
                    {
                        _conn.Open();
                        isOpenConnection = true;
                    }
                }

                if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
                cmd.CommandTimeout = 0;

                iRetRow = cmd.ExecuteNonQuery();
                return iRetRow;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isOpenConnection) { _conn.Close(); }
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Runs each non-blank script on the shared connection and returns how many statements ran,
        /// not how many rows they affected: for {"A", "  ", "B"} it returns 2. Each statement is
        /// passed to RecordLog before it runs. A failure stops the loop, and statements that
        /// already ran stay applied unless a transaction opened by TransactionBegin is rolled back.
        /// </summary>
        public override int ExecuteNonQuery(string[] arrSQLScript)
        {
            IDbCommand cmd = null;
            bool isOpenConnection = false;
            int iRetRow = 0;
            try
            {
                // Unlike the single-command methods, this opens the connection whenever it is
                // closed, because every command in the loop is bound to it.
                if (_conn.State != ConnectionState.Open)
                {
                    isOpenConnection = true;
                    _conn.Open();
                }

                foreach (string s in arrSQLScript)
                {
                    if (string.IsNullOrWhiteSpace(s)) { continue; }
                    cmd = new Vertica.Data.VerticaClient.VerticaCommand(s);

                    cmd.Connection = _conn;
                    if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
                    cmd.CommandTimeout = 0;

                    this.RecordLog(s);

                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    iRetRow++;
                }
                return iRetRow;
            }
            catch (Exception ex)
            {
                if (cmd != null) { cmd.Dispose(); }
                throw ex;
            }
            finally
            {
                if (isOpenConnection) { _conn.Close(); }
            }
        }

        /// <summary>
        /// Runs the command as a scalar and parses the result's text as an int. A value of 42 gives
        /// 42. Null, DBNull (whose text is empty), text such as "3.5" and numbers beyond the Int32
        /// range all give 0.
        /// </summary>
        public override int ExecuteCount(IDbCommand cmd)
        {
            int iRetCount = 0;
            object o = this.ExecuteScalar(cmd);
            if (o != null)
            {
                if (int.TryParse(o.ToString(), out iRetCount))
                {
                    return iRetCount;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        public override int ExecuteCount(string strSQL)
        {
            return this.ExecuteCount(new Vertica.Data.VerticaClient.VerticaCommand(strSQL));
        }

        public override IDataReader ExecuteReader(string strSQL)
        {
            return this.ExecuteReader(new Vertica.Data.VerticaClient.VerticaCommand(strSQL));
        }

        /// <summary>
        /// Neither the command nor the connection is disposed or closed, because the returned
        /// reader still reads through them; releasing them is left to the caller.
        /// </summary>
        public override IDataReader ExecuteReader(IDbCommand cmd)
        {
            if (cmd == null) { throw new Exception("Invalid command object."); }
            if (cmd.Connection == null)
            {
                cmd.Connection = _conn;
                if (_conn.State != ConnectionState.Open) { _conn.Open(); }
            }
            if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
            cmd.CommandTimeout = 0;

            return cmd.ExecuteReader();
        }

        public override IDataReader ExecuteReader(string strSQL, CommandBehavior bhf)
        {
            return this.ExecuteReader(new Vertica.Data.VerticaClient.VerticaCommand(strSQL), bhf);
        }

        /// <summary>
        /// Unlike the overload above, this one always replaces the command's connection with the
        /// shared one and opens it if it is closed. Passing CommandBehavior.CloseConnection makes
        /// closing the reader also close the shared connection.
        /// </summary>
        public override IDataReader ExecuteReader(IDbCommand cmd, CommandBehavior bhf)
        {
            if (_conn.State != ConnectionState.Open) { _conn.Open(); }
            cmd.Connection = _conn;
            if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
            cmd.CommandTimeout = 0;

            return cmd.ExecuteReader(bhf);
        }

        public override void FillTableInDataSet(DataSet ds, string strSQL, string tblName)
        {
            this.FillTableInDataSet(ds, new Vertica.Data.VerticaClient.VerticaCommand(strSQL), tblName);
        }

        /// <summary>
        /// The connection is not opened here, because DataAdapter.Fill opens a closed connection
        /// and closes it again when it is done. The command must be a VerticaCommand, since the as
        /// cast yields null for any other type. The command is disposed afterwards.
        /// </summary>
        public override void FillTableInDataSet(DataSet ds, IDbCommand cmd, string tblName)
        {
            if (ds == null || cmd == null) { throw new Exception("Invalid dataset or data command."); }
            try
            {
                if (cmd.Connection == null) { cmd.Connection = _conn; }
                if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
                cmd.CommandTimeout = 0;

                Vertica.Data.VerticaClient.VerticaDataAdapter daData = new Vertica.Data.VerticaClient.VerticaDataAdapter(cmd as Vertica.Data.VerticaClient.VerticaCommand);
                daData.Fill(ds, tblName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public override DataTable ExecuteTable(clsQuery objQuery)
        {
            // mStartPage is a zero-based page index and mPageSize the page length, and both are
            // passed through to the paging overload.
            return ExecuteTable(new Vertica.Data.VerticaClient.VerticaCommand(objQuery.ToString()), objQuery.mStartPage, objQuery.mPageSize);
        }

        public override DataTable ExecuteTable(IDbCommand cmd)
        {
            return ExecuteTable(cmd, -1, -1);
        }

        /// <summary>
        /// 返回数据表，iMaxRecord 一页被返回的最大数据量，若小于1，则返回全部数据.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="iStart"></param>
        /// <param name="iMaxRecord"></param>
        /// <returns></returns>
        public override DataTable ExecuteTable(IDbCommand cmd, Int32 iStart, Int32 iMaxRecord)
        {
            if (cmd == null || _conn == null) { throw new Exception("Invalid data command or connection."); }
            DataTable dt = null;
            try
            {
                if (cmd.Connection == null) { cmd.Connection = _conn; }
                if (mIsBeginTransaction) { cmd.Transaction = mTransaction; }
                cmd.CommandTimeout = 0;

                DataSet ds = new DataSet();
                Vertica.Data.VerticaClient.VerticaDataAdapter daData = new Vertica.Data.VerticaClient.VerticaDataAdapter(cmd as Vertica.Data.VerticaClient.VerticaCommand);
                
                // With iMaxRecord of 1 or more, the adapter skips iStart * iMaxRecord rows and
                // keeps at most iMaxRecord, so iStart 2 and iMaxRecord 50 return rows 100 to 149.
                // With iMaxRecord below 1, iStart is ignored and every row is returned.
                if (iMaxRecord < 1)
                {
                    daData.Fill(ds, "tblDefault");
                }
                else
                {
                    daData.Fill(ds, (iStart * iMaxRecord), iMaxRecord, "tblDefault");
                }
                
                dt = ds.Tables["tblDefault"];
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public override DataTable ExecuteTable(string strSQL)
        {
            return this.ExecuteTable(new Vertica.Data.VerticaClient.VerticaCommand(strSQL), -1, -1);
        }

        public override DataTable ExecuteTable(string strSQL, Int32 iStart, Int32 iMaxRecord)
        {
            return this.ExecuteTable(new Vertica.Data.VerticaClient.VerticaCommand(strSQL), iStart, iMaxRecord);
        }

        /// <summary>
        /// Opens the connection and starts one transaction, which later commands join through
        /// mTransaction. The connection stays open afterwards, because the execute methods close
        /// only connections they opened themselves. A second call while a transaction is active
        /// does nothing, so transactions do not nest.
        /// </summary>
        public override void TransactionBegin()
        {
            if (!mIsBeginTransaction)
            {
                mIsBeginTransaction = true;
                if (_conn.State != ConnectionState.Open) { _conn.Open(); }
                mTransaction = _conn.BeginTransaction();
            }
        }

        /// <summary>
        /// Commits and disposes the transaction, then clears the flag so later commands run outside
        /// it; the connection stays open. Does nothing when no transaction is active.
        /// </summary>
        public override void TransactionCommit()
        {
            if (mIsBeginTransaction)
            {
                mTransaction.Commit();
                mTransaction.Dispose();
                mIsBeginTransaction = false;
            }
        }

        /// <summary>
        /// Rolls back and disposes the active transaction and clears the flag, leaving the
        /// connection open; does nothing when no transaction is active.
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

    }
}
