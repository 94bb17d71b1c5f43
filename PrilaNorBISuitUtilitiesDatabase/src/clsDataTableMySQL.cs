/*
 * Table description for MySQL, keeping the schema name exactly as given.
 */
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    public class clsDataTableMySQL:clsDataTableBasic
    {
        public clsDataTableMySQL(string schemaName, string tableName) : base(schemaName, tableName, enuDataSourceCategory.MySQL) { }
    }
}
