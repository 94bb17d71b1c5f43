/*
 * Table description for Oracle, keeping the schema name exactly as given.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    public class clsDataTableOracle : clsDataTableBasic
    {
        public clsDataTableOracle(string schemaName, string tableName) : base(schemaName, tableName, enuDataSourceCategory.Oracle) { }

    }
}
