/*
 * Checks clsDataTypeConvert's mapping between database type names and .NET types in both
 * directions, the column script a typTableSchemaItem writes for a SQL Server target, the length
 * thresholds for max fields, and the conversion of text values by database type. Only static calls
 * and an in-memory schema item are used, so no database connection is made.
 */
using System;
using System.Data;
using PrilaNor.BISuit.DataAccess;
using Xunit;

namespace BISuit.Tests
{
    public class DataTypeConvertTests
    {
        [Fact]
        public void DatabaseTypeNamesMapToNetTypes()
        {
            // Type names are matched without regard to case.
            Assert.Equal(typeof(int), clsDataTypeConvert.SQLDBTypeConvertToNet("INT"));
            Assert.Equal(typeof(decimal), clsDataTypeConvert.SQLDBTypeConvertToNet("numeric"));
            Assert.Equal(typeof(DateTime), clsDataTypeConvert.SQLDBTypeConvertToNet("DateTime"));
            // bigint maps to string, not long.
            Assert.Equal(typeof(string), clsDataTypeConvert.SQLDBTypeConvertToNet("bigint"));
        }

        [Fact]
        public void NetTypesMapToTheTargetDatabaseTypes()
        {
            Assert.Equal("nvarchar", clsDataTypeConvert.DataTypeToDstSourceDbType("System.String", 0, enuDataSourceCategory.Oracle, enuDataSourceCategory.MSSqlServer));
            // Provider type numbers are read per source category: for Vertica 93 gives datetime2
            // and 7 throws, for SQL Server the SqlDbType value decides, and for PostgreSQL a
            // DateTime becomes datetime.
            Assert.Equal("datetime2", clsDataTypeConvert.DataTypeToMSSQLDBType("System.DateTime", 93, enuDataSourceCategory.Vertica));
            Assert.Equal("date", clsDataTypeConvert.DataTypeToMSSQLDBType("System.DateTime", (int)SqlDbType.Date, enuDataSourceCategory.MSSqlServer));
            Assert.Equal("datetime", clsDataTypeConvert.DataTypeToMSSQLDBType("System.DateTime", 0, enuDataSourceCategory.PostgreSQL));
            // A name already in SQL Server form passes through unchanged.
            Assert.Equal("uniqueidentifier", clsDataTypeConvert.DataTypeToMSSQLDBType("uniqueidentifier", 0, enuDataSourceCategory.MSSqlServer));
            Assert.Throws<Exception>(() => clsDataTypeConvert.DataTypeToMSSQLDBType("System.DateTime", 7, enuDataSourceCategory.Vertica));

            // Toward Vertica a SQL Server bit becomes int, and datetime2 becomes timestamp; MySQL
            // as a target throws.
            Assert.Equal("int", clsDataTypeConvert.DataTypeToDstSourceDbType("bit", 0, enuDataSourceCategory.MSSqlServer, enuDataSourceCategory.Vertica));
            Assert.Equal("timestamp", clsDataTypeConvert.DataTypeToVerticaDBType("datetime2", (int)SqlDbType.DateTime2, enuDataSourceCategory.MSSqlServer));
            Assert.Throws<Exception>(() => clsDataTypeConvert.DataTypeToDstSourceDbType("System.String", 0, enuDataSourceCategory.MSSqlServer, enuDataSourceCategory.MySQL));
        }

        [Fact]
        public void SourceColumnsBecomeColumnsThatSqlServerTakes()
        {
            // Each column keeps its name in brackets and, with AllowDBNull set to 1, ends in NULL;
            // only varbinary shows its size.
            Assert.Equal("[Day] smalldatetime NULL", Column("Day", "System.DateTime", (int)SqlDbType.SmallDateTime, 4, enuDataSourceCategory.MSSqlServer));
            Assert.Equal("[Flag] bit NULL", Column("Flag", "System.Boolean", 0, 1, enuDataSourceCategory.PostgreSQL));
            Assert.Equal("[Qty] smallint NULL", Column("Qty", "System.Int16", 0, 2, enuDataSourceCategory.PostgreSQL));
            Assert.Equal("[Photo] varbinary(16) NULL", Column("Photo", "System.Byte[]", 0, 16, enuDataSourceCategory.PostgreSQL));
        }

        /// <summary>
        /// Builds a nullable schema item from a source column and renders its creation script for a
        /// SQL Server target.
        /// </summary>
        private static string Column(string name, string netType, int providerType, int size, enuDataSourceCategory source)
        {
            typTableSchemaItem item = new typTableSchemaItem { ColumnName = name, DataType = netType, ProviderType = providerType.ToString(), ColumnSize = size, AllowDBNull = 1, DataSourceCategory = source };
            return item.ToCreationScript(enuDataSourceCategory.MSSqlServer);
        }

        [Fact]
        public void MaxFieldsStartAboveTheEngineLimit()
        {
            // Only lengths above 8000 count as max for nvarchar, in either case; int isn't max
            // even at 9000.
            Assert.False(clsDataTypeConvert.IsMsSQLMaxField("nvarchar", 8000));
            Assert.True(clsDataTypeConvert.IsMsSQLMaxField("NVARCHAR", 8001));
            Assert.False(clsDataTypeConvert.IsMsSQLMaxField("int", 9000));
            // The Vertica check accepts varchar above 65000 but not nvarchar.
            Assert.True(clsDataTypeConvert.IsVerticaMaxField("varchar", 65001));
            Assert.False(clsDataTypeConvert.IsVerticaMaxField("nvarchar", 65001));
        }

        [Fact]
        public void ValuesConvertByTheirDatabaseType()
        {
            // The text "null" and blank text both give DBNull.
            Assert.Equal(DBNull.Value, clsDataTypeConvert.ConvertByDbType("null", "int", null));
            Assert.Equal(DBNull.Value, clsDataTypeConvert.ConvertByDbType("  ", "Varchar", null));
            Assert.Equal("12", clsDataTypeConvert.ConvertByDbType("12", "Nvarchar", null));
            // The format reads the day first, so 03/04/2020 is 3 April.
            Assert.Equal(new DateTime(2020, 4, 3), clsDataTypeConvert.ConvertByDbType("03/04/2020", "Date", "dd/MM/yyyy"));
            Assert.Equal(12.5m, clsDataTypeConvert.ConvertByDbType("12.5", "Money", null));
            Assert.Equal(12, clsDataTypeConvert.ConvertByDbType("12", "Integer", null));
            // An unrecognised type returns the text as it is, while a date out of range throws
            // FormatException.
            Assert.Equal("x", clsDataTypeConvert.ConvertByDbType("x", "blob", null));
            Assert.Throws<FormatException>(() => clsDataTypeConvert.ConvertByDbType("2020-13-45", "DateTime", null));
        }
    }
}
