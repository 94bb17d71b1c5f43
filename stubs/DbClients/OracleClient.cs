// Stand-in for the Oracle managed client library (Oracle.ManagedDataAccess.Client).
//
// The real Oracle client cannot be had on this machine, so this file provides the few classes the
// product uses under the same names and hands the work on to Npgsql, against a PostgreSQL
// database. A data source of category Oracle can so be tried here against PostgreSQL.
//
// OracleConnection and OracleCommand are the PgConnection and PgCommand of PgDelegating.cs.
// Covers only what clsOracleODPAccessOpr and clsDatabaseHelper call, plus the abstract members the
// System.Data.Common base classes force:
//   OracleConnection  (DbConnection)  ctor(connectionString), State, Open, Close, Dispose,
//                                     BeginTransaction (gives the NpgsqlTransaction itself)
//   OracleCommand     (DbCommand)     ctor(commandText), Connection, Transaction, CommandTimeout,
//                                     Parameters, ExecuteReader(behavior), ExecuteScalar,
//                                     ExecuteNonQuery, Dispose
//   OracleDataReader  (DbDataReader)  wraps the NpgsqlDataReader; GetSchemaTable, Read, Get...
//   OracleDataAdapter (DbDataAdapter) ctor(selectCommand); Fill comes from DbDataAdapter
//   OracleParameter   (NpgsqlParameter) ctor(name, value)
//
// Connection string: clsConnectionBuilder writes
//   Data Source=(DESCRIPTION =(ADDRESS = (PROTOCOL = TCP)(HOST = h)(PORT = p))
//               (CONNECT_DATA =(SERVER = DEDICATED)(SERVICE_NAME = s)));User Id=u;Password=pw;
// which becomes the Npgsql connection string
//   Host=h;Port=p;Database=s;Username=u;Password=pw
// HOST, PORT and SERVICE_NAME are read from Data Source; with several ADDRESS entries (load
// balancing) only the first HOST is used. The port is taken as written, and the builder writes
// 1521 when the data source has no port, so set the data source's port to the PostgreSQL port.
// Any other key (Provider, Persist Security Info) is ignored.
//
// SQL text goes to PostgreSQL as written; Npgsql itself binds Oracle-style :name placeholders to
// the parameter named "name". Oracle-only SQL (user_tab_columns, NLS_DATABASE_PARAMETERS) needs a
// table or view of that name in the PostgreSQL database.

using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

using Npgsql;
using DbClientStandIns;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleConnection : PgConnection
    {
        public OracleConnection(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Maps the Oracle connection string to an Npgsql one, see the top of this file.
        /// </summary>
        protected override string ToNpgsqlConnectionString(string oracleConnString)
        {
            DbConnectionStringBuilder oracle = new DbConnectionStringBuilder();
            oracle.ConnectionString = oracleConnString;

            string dataSource = GetValue(oracle, "Data Source");
            NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
            pg.Host = Regex.Match(dataSource, @"HOST\s*=\s*([^)\s]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            Match port = Regex.Match(dataSource, @"PORT\s*=\s*(\d+)", RegexOptions.IgnoreCase);
            if (port.Success)
            {
                pg.Port = int.Parse(port.Groups[1].Value);
            }
            pg.Database = Regex.Match(dataSource, @"SERVICE_NAME\s*=\s*([^)\s]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            pg.Username = GetValue(oracle, "User Id");
            pg.Password = GetValue(oracle, "Password");
            return pg.ConnectionString;
        }

        protected override DbCommand CreateDbCommand()
        {
            OracleCommand cmd = new OracleCommand(string.Empty);
            cmd.Connection = this;
            return cmd;
        }
    }

    public class OracleCommand : PgCommand
    {
        public OracleCommand(string commandText)
            : base(commandText)
        {
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new OracleDataReader(NpgsqlCommand.ExecuteReader(behavior));
        }
    }

    /// <summary>
    /// Wraps the NpgsqlDataReader, since clsOracleODPAccessOpr casts the reader to this type.
    /// </summary>
    public class OracleDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader _npgsqlReader;

        internal OracleDataReader(NpgsqlDataReader npgsqlReader)
        {
            _npgsqlReader = npgsqlReader;
        }

        public override DataTable GetSchemaTable()
        {
            return _npgsqlReader.GetSchemaTable();
        }

        public override bool Read()
        {
            return _npgsqlReader.Read();
        }

        public override bool NextResult()
        {
            return _npgsqlReader.NextResult();
        }

        public override void Close()
        {
            _npgsqlReader.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _npgsqlReader.Dispose();
            }
            base.Dispose(disposing);
        }

        public override int Depth
        {
            get { return _npgsqlReader.Depth; }
        }

        public override int FieldCount
        {
            get { return _npgsqlReader.FieldCount; }
        }

        public override bool HasRows
        {
            get { return _npgsqlReader.HasRows; }
        }

        public override bool IsClosed
        {
            get { return _npgsqlReader.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return _npgsqlReader.RecordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return _npgsqlReader[ordinal]; }
        }

        public override object this[string name]
        {
            get { return _npgsqlReader[name]; }
        }

        public override string GetName(int ordinal)
        {
            return _npgsqlReader.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return _npgsqlReader.GetOrdinal(name);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return _npgsqlReader.GetDataTypeName(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return _npgsqlReader.GetFieldType(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return _npgsqlReader.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return _npgsqlReader.GetValues(values);
        }

        public override bool IsDBNull(int ordinal)
        {
            return _npgsqlReader.IsDBNull(ordinal);
        }

        public override bool GetBoolean(int ordinal)
        {
            return _npgsqlReader.GetBoolean(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return _npgsqlReader.GetByte(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return _npgsqlReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return _npgsqlReader.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return _npgsqlReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return _npgsqlReader.GetDateTime(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return _npgsqlReader.GetDecimal(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return _npgsqlReader.GetDouble(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return _npgsqlReader.GetFloat(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return _npgsqlReader.GetGuid(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return _npgsqlReader.GetInt16(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return _npgsqlReader.GetInt32(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return _npgsqlReader.GetInt64(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return _npgsqlReader.GetString(ordinal);
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }
    }

    public class OracleDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// Fill, including the paging overload, is DbDataAdapter's own and runs the OracleCommand.
        /// </summary>
        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    /// <summary>
    /// Named like Oracle's: the name has no ':' prefix, and :name in the SQL binds to it.
    /// </summary>
    public class OracleParameter : NpgsqlParameter
    {
        public OracleParameter(string parameterName, object value) : base(parameterName, value)
        {
        }
    }
}
