// Stand-in for the Vertica ADO.NET client library (Vertica.Data.VerticaClient).
//
// The real Vertica client cannot be had on this machine, so this file provides the few classes
// the product uses under the same names and hands the work on to Npgsql, against a PostgreSQL
// database. A data source of category Vertica can so be tried here against PostgreSQL.
//
// VerticaConnection and VerticaCommand are the PgConnection and PgCommand of PgDelegating.cs.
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
using DbClientStandIns;

namespace Vertica.Data.VerticaClient
{
    public class VerticaConnection : PgConnection
    {
        public VerticaConnection(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Maps the Vertica connection string to an Npgsql one, see the top of this file.
        /// </summary>
        protected override string ToNpgsqlConnectionString(string verticaConnString)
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

        protected override DbCommand CreateDbCommand()
        {
            VerticaCommand cmd = new VerticaCommand(string.Empty);
            cmd.Connection = this;
            return cmd;
        }
    }

    public class VerticaCommand : PgCommand
    {
        public VerticaCommand(string commandText)
            : base(commandText)
        {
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
