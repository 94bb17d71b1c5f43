/*
 * Builds a SQL Server CREATE TABLE script from the table's fields, using dbo when the schema name
 * is blank. GenerateCreationScript sorts the fields by ordinal, asks each one for its column
 * definition and joins the definitions with leading commas.
 */
using System;
using System.Linq;
using System.Text;

using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    public class clsDataTableMsSQL : clsDataTableBasic
    {
        public clsDataTableMsSQL(string schemaName, string tableName) : base(string.IsNullOrWhiteSpace(schemaName) ? "dbo" : schemaName, tableName, enuDataSourceCategory.MSSqlServer) { }
        public override string GenerateCreationScript()
        {
            StringBuilder sbScript = new System.Text.StringBuilder();

            sbScript.AppendLine(string.Format("CREATE TABLE [{0}].[{1}]", EscapeName(SchemaName), EscapeName(TableName)));
            sbScript.AppendLine("(");
            // Sorts the shared list in place. List.Sort is not stable, so fields with equal
            // ordinals may change places.
            this.mFieldList.Sort();
            bool isFirst = true;
            foreach (clsDataFiled df in mFieldList)
            {
                string script = df.GenerateSpecificScript(this.DataSourceCategory);
                if (isFirst)
                {
                    sbScript.AppendLine(script);
                    isFirst = false;
                }
                else
                {
                    // Commas lead each later line, so [Id] [INT] NOT NULL is followed by ,[Name]
                    // [NVARCHAR](50) NULL.
                    sbScript.Append(",");
                    sbScript.AppendLine(script);
                }

            }

            sbScript.AppendLine(")");
            return sbScript.ToString();
        }
        private static string EscapeName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }
    }
}
