/*
 * Table description for PostgreSQL, where a blank or missing schema name becomes public.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    public class clsDataTablePostergreSQL:clsDataTableBasic
    {
        public clsDataTablePostergreSQL(string schemaName, string tableName):base(string.IsNullOrWhiteSpace(schemaName)? "public": schemaName, tableName, enuDataSourceCategory.PostgreSQL) { }
    }
}
