/*
 * Holds shared constants, including the "*" name that clsConnectionBuilder treats as no database.
 */
namespace PrilaNor.BISuit.DataAccess
{
    public class myDBConst
    {
        public const string con_Default_MSSQL_Schema = "dbo";
        public const string con_Default_DatabaseName = "*";
    }
}
