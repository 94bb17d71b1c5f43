// Stand-in for the Vertica ADO.NET client library (Vertica.Data.VerticaClient).
//
// The real Vertica client cannot be had on this machine, so this file provides the few classes
// the product uses under the same names and hands the work on to Npgsql, against a PostgreSQL
// database. A data source of category Vertica can so be tried here against PostgreSQL.
//
// Covers only what clsVerticaAccessOpr calls, plus the abstract members the System.Data.Common
// base classes force:
//   VerticaConnection  (DbConnection)  ctor(connectionString), State, Open, Close, Dispose,
//                                      BeginTransaction (gives the NpgsqlTransaction itself)
//   VerticaCommand     (DbCommand)     ctor(commandText), Connection, Transaction,
//                                      CommandTimeout, ExecuteReader (gives the
//                                      NpgsqlDataReader itself), ExecuteScalar,
//                                      ExecuteNonQuery, Dispose
//   VerticaDataAdapter (DbDataAdapter) ctor(selectCommand); Fill comes from DbDataAdapter
//
// Connection string: clsConnectionBuilder writes
//   Host=h;Database=d;User=u;Password=pw
// which becomes the Npgsql connection string
//   Host=h;Database=d;Username=u;Password=pw
// A Port key, if present, is passed on; without one Npgsql's default, the PostgreSQL port 5432,
// applies (not Vertica's 5433). Any other key is ignored.
//
// SQL text goes to PostgreSQL as written. The schema table of a reader carries Npgsql's
// ProviderType codes, not Vertica's.

using System;
using System.Data;
using System.Data.Common;

using Npgsql;

namespace Vertica.Data.VerticaClient
{
    public class VerticaConnection : DbConnection
    {
        private readonly NpgsqlConnection _npgsqlConn;
        private string _connString;

        public VerticaConnection(string connectionString)
        {
            _connString = connectionString;
            _npgsqlConn = new NpgsqlConnection(ToNpgsqlConnectionString(connectionString));
        }

        internal NpgsqlConnection NpgsqlConnection
        {
            get { return _npgsqlConn; }
        }

        /// <summary>
        /// Maps the Vertica connection string to an Npgsql one, see the top of this file.
        /// </summary>
        private static string ToNpgsqlConnectionString(string verticaConnString)
        {
            DbConnectionStringBuilder vertica = new DbConnectionStringBuilder();
            vertica.ConnectionString = verticaConnString;

            NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
            pg.Host = GetValue(vertica, "Host");
            string port = GetValue(vertica, "Port");
            if (port.Length > 0)
            {
                pg.Port = int.Parse(port);
            }
            pg.Database = GetValue(vertica, "Database");
            pg.Username = GetValue(vertica, "User");
            pg.Password = GetValue(vertica, "Password");
            return pg.ConnectionString;
        }

        private static string GetValue(DbConnectionStringBuilder builder, string key)
        {
            object value;
            return builder.TryGetValue(key, out value) ? value.ToString() : string.Empty;
        }

        public override string ConnectionString
        {
            get { return _connString; }
            set
            {
                _connString = value;
                _npgsqlConn.ConnectionString = ToNpgsqlConnectionString(value);
            }
        }

        public override string Database
        {
            get { return _npgsqlConn.Database; }
        }

        public override string DataSource
        {
            get { return _npgsqlConn.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _npgsqlConn.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _npgsqlConn.State; }
        }

        public override void Open()
        {
            _npgsqlConn.Open();
        }

        public override void Close()
        {
            _npgsqlConn.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            _npgsqlConn.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return _npgsqlConn.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            VerticaCommand cmd = new VerticaCommand(string.Empty);
            cmd.Connection = this;
            return cmd;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _npgsqlConn.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class VerticaCommand : DbCommand
    {
        private readonly NpgsqlCommand _npgsqlCmd;
        private VerticaConnection _conn;

        public VerticaCommand(string commandText)
        {
            _npgsqlCmd = new NpgsqlCommand(commandText);
        }

        public override string CommandText
        {
            get { return _npgsqlCmd.CommandText; }
            set { _npgsqlCmd.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _npgsqlCmd.CommandTimeout; }
            set { _npgsqlCmd.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _npgsqlCmd.CommandType; }
            set { _npgsqlCmd.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _npgsqlCmd.DesignTimeVisible; }
            set { _npgsqlCmd.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _npgsqlCmd.UpdatedRowSource; }
            set { _npgsqlCmd.UpdatedRowSource = value; }
        }

        /// <summary>
        /// Takes a VerticaConnection and gives its Npgsql connection to the wrapped command.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return _conn; }
            set
            {
                _conn = (VerticaConnection)value;
                _npgsqlCmd.Connection = (_conn == null) ? null : _conn.NpgsqlConnection;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _npgsqlCmd.Parameters; }
        }

        /// <summary>
        /// The transaction is the NpgsqlTransaction that VerticaConnection.BeginTransaction gives.
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get { return _npgsqlCmd.Transaction; }
            set { _npgsqlCmd.Transaction = (NpgsqlTransaction)value; }
        }

        public override void Cancel()
        {
            _npgsqlCmd.Cancel();
        }

        public override void Prepare()
        {
            _npgsqlCmd.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _npgsqlCmd.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return _npgsqlCmd.ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return _npgsqlCmd.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return _npgsqlCmd.ExecuteScalar();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _npgsqlCmd.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class VerticaDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// Fill, including the paging overload, is DbDataAdapter's own and runs the VerticaCommand.
        /// </summary>
        public VerticaDataAdapter(VerticaCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
