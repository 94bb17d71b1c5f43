using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    /// <summary>
    /// Inherits the base GenerateCreationScript, which throws.
    /// </summary>
    public class clsDataTableOracle : clsDataTableBasic
    {
        public clsDataTableOracle(string schemanName, string tableName) : base(schemanName, tableName, enuDataSourceCategory.Oracle) { }

    }
}
