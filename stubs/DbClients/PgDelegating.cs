// Stand-in base of the Oracle and Vertica client stand-ins (OracleClient.cs, VerticaClient.cs):
// an ADO.NET connection and command that hand the work on to Npgsql, against a PostgreSQL
// database. Each client maps its own connection string and makes its own commands.

using System.Data;
using System.Data.Common;

using Npgsql;

namespace DbClientStandIns
{
    public abstract class PgConnection : DbConnection
    {
        private readonly NpgsqlConnection _npgsqlConn;
        private string _connString;

        protected PgConnection(string connectionString)
        {
            _connString = connectionString;
            _npgsqlConn = new NpgsqlConnection(ToNpgsqlConnectionString(connectionString));
        }

        internal NpgsqlConnection NpgsqlConnection
        {
            get { return _npgsqlConn; }
        }

        /// <summary>
        /// The client's connection string as an Npgsql one.
        /// </summary>
        protected abstract string ToNpgsqlConnectionString(string connectionString);

        protected static string GetValue(DbConnectionStringBuilder builder, string key)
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
            // This gives the NpgsqlTransaction itself, not the OracleTransaction or
            // VerticaTransaction that the real clients give, so a cast to those types fails here.
            return _npgsqlConn.BeginTransaction(isolationLevel);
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

    public abstract class PgCommand : DbCommand
    {
        private readonly NpgsqlCommand _npgsqlCmd;
        private PgConnection _conn;

        protected PgCommand(string commandText)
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
        /// Takes a connection of the same stand-in and gives its Npgsql connection to the wrapped
        /// command.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return _conn; }
            set
            {
                _conn = (PgConnection)value;
                _npgsqlCmd.Connection = (_conn == null) ? null : _conn.NpgsqlConnection;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _npgsqlCmd.Parameters; }
        }

        /// <summary>
        /// The transaction is the NpgsqlTransaction that the connection's BeginTransaction gives.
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
            // This gives an NpgsqlParameter rather than the client's own parameter type.
            return _npgsqlCmd.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The real Vertica client gives a VerticaDataReader here, but this stub gives the
            // NpgsqlDataReader; OracleCommand overrides this method to wrap the reader.
            return _npgsqlCmd.ExecuteReader(behavior);
        }

        protected NpgsqlCommand NpgsqlCommand
        {
            get { return _npgsqlCmd; }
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
}
