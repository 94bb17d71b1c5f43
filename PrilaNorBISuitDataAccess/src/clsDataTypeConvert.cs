/*
 * Translates column type names between .NET type names, SQL Server names and Vertica names,
 * classifies type-name strings, and turns raw cell values into typed values. Callers usually enter
 * through DataTypeToDstSourceDbType, which picks the SQL Server or Vertica mapper by destination
 * category and passes the source category along. For date and time columns, each mapper reads the
 * provider type code as a SqlDbType value or a Vertica code, depending on the source. The size
 * checks compare lengths against the two public limits. ConvertByDbType uses the Is*Field
 * predicates in a fixed order to decide how to coerce a value. Every member is static, and no
 * state is shared apart from constants.
 */
using System;
using System.Data;
using System.Linq;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// Has no instance state, so every call is independent and can run from any thread without
    /// coordination.
    /// </summary>
    public class clsDataTypeConvert
    {
        /// <summary>
        /// Vertica provider type codes for date, time and timestamp
        /// </summary>
        private const int VERTICA_TYPE_DATE = 91;
        /// <summary>
        /// These codes are compared only when the source category is Vertica; for SQL Server
        /// sources the provider type is compared against SqlDbType values instead.
        /// </summary>
        private const int VERTICA_TYPE_TIME = 92;
        private const int VERTICA_TYPE_TIMESTAMP = 93;

        /// <summary>
        /// Convert data type from database type to .net type
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static System.Type SQLDBTypeConvertToNet(string dbType)
        {
            System.Type objNetType = null;
            // Lowercasing makes the match case-insensitive, so "NVARCHAR" and "nvarchar" both give
            // System.String; a null dbType throws here before any case is tested.
            switch (dbType.ToLower())
            {
                case "bool":
                    objNetType = Type.GetType("System.Boolean");
                    break;
                case "int":
                    objNetType = Type.GetType("System.Int32");
                    break;
                case "float":
                    objNetType = Type.GetType("System.Double");
                    break;
                case "datetime":
                    objNetType = Type.GetType("System.DateTime");
                    break;
                // Both decimal and numeric map to System.Decimal, so precision and scale are not
                // carried over.
                case "decimal":
                    objNetType = Type.GetType("System.Decimal");
                    break;
                case "numeric":
                    objNetType = Type.GetType("System.Decimal");
                    break;
                // These names give the same result as the default branch, so any unrecognised name
                // (for example "bigint" or "bit") also comes back as System.String rather than
                // failing.
                case "char":
                case "varchar":
                case "nvarchar":
                    objNetType = Type.GetType("System.String");
                    break;
                default:
                    objNetType = Type.GetType("System.String");
                    break;
            }
            return objNetType;
        }

        /// <summary>
        /// Convert .net type to MS SQL db type
        /// </summary>
        /// <param name="fieldDBType"></param>
        /// <param name="providerType">在MsSQL为System.Data.SqlDbType</param>
        /// <param name="srcDataSourceCategory"></param>
        /// <returns></returns>
        public static string DataTypeToMSSQLDBType(string fieldDBType, int providerType, enuDataSourceCategory srcDataSourceCategory)
        {
            string strDataType = string.Empty;
            // The input is expected to be a .NET full type name such as "System.Int64", which maps
            // to "bigint"; the comparison ignores case.
            switch (fieldDBType.ToLower())
            {
                case "system.string":
                    strDataType = "nvarchar";
                    break;
                case "system.int32":
                    strDataType = "int";
                    break;
                case "system.int64":
                    strDataType = "bigint";
                    break;
                case "system.int16":
                    strDataType = "smallint";
                    break;
                case "system.boolean":
                    strDataType = "bit";
                    break;
                // Returns the bare type name with no length; any size suffix has to be added by
                // the caller.
                case "system.byte[]":
                    strDataType = "varbinary";
                    break;
                case "system.decimal":
                    strDataType = "decimal";
                    break;
                case "system.double":
                    strDataType = "float";
                    break;
                // DateTime and TimeSpan share one branch, and the result depends only on the
                // source category and provider code, not on which of the two .NET types was given.
                case "system.datetime":
                case "system.timespan":
                    // A source other than Vertica or SQL Server skips the provider code and always
                    // gets "datetime", even for TimeSpan.
                    if (srcDataSourceCategory == enuDataSourceCategory.Vertica)
                    {
                        // A Vertica timestamp becomes "datetime2" rather than "datetime", so the
                        // wider SQL Server range is used; any other Vertica code throws, which
                        // stops the whole column mapping.
                        switch (providerType)
                        {
                            case VERTICA_TYPE_DATE:
                                strDataType = "date";
                                break;
                            case VERTICA_TYPE_TIME:
                                strDataType = "time";
                                break;
                            case VERTICA_TYPE_TIMESTAMP:
                                strDataType = "datetime2";
                                break;
                            default:
                                throw new Exception("unsupported datetime from Vertics.");
                        }
                    }
                    else if (srcDataSourceCategory == enuDataSourceCategory.MSSqlServer)
                    {
                        // providerType is compared against SqlDbType values cast to int; for
                        // example, a source column reported as SqlDbType.SmallDateTime gives
                        // "smalldatetime", while a SQL Server date/time type not listed here
                        // throws.
                        switch (providerType)
                        {
                            case (int)System.Data.SqlDbType.Date:
                                strDataType = "date";
                                break;
                            case (int)System.Data.SqlDbType.Time:
                                strDataType = "time";
                                break;
                            case (int)System.Data.SqlDbType.DateTime2:
                                strDataType = "datetime2";
                                break;
                            case (int)System.Data.SqlDbType.DateTime:
                                strDataType = "datetime";
                                break;
                            case (int)System.Data.SqlDbType.SmallDateTime:
                                strDataType = "smalldatetime";
                                break;
                            default:
                                throw new Exception("Unsupported datetime from MS SQL Server");
                        }
                    }
                    else
                        strDataType = "datetime";
                    break;
                default:
                    // Unknown names are returned unchanged with their original casing, so
                    // "System.Guid" would reach the generated DDL as "System.Guid".
                    strDataType = fieldDBType;
                    break;
            }

            return strDataType;
        }
        /// <summary>
        /// .net资料型别转转换为Vertica资料库型别
        /// </summary>
        /// <param name="fieldDBType"></param>
        /// <param name="providerType">在Vertica为Vertica.Data.VerticaType</param>
        /// <param name="srcDataSourceCategory"></param>
        /// <returns></returns>
        public static string DataTypeToVerticaDBType(string fieldDBType, int providerType, enuDataSourceCategory srcDataSourceCategory)
        {
            string strDataType = string.Empty;
            // Accepts both .NET names and SQL Server type names, so a column first mapped to SQL
            // Server can be mapped again; for example "nvarchar" becomes "varchar" and "money"
            // becomes "decimal".
            switch (fieldDBType.ToLower())
            {
                case "system.string":
                case "nvarchar":
                    strDataType = "varchar";
                    break;
                case "system.int32":
                // All these integer-like names collapse to "int"; System.Int16 is not listed, so
                // it falls through to the default and is returned unchanged.
                case "system.int64":
                case "bigint":
                case "smallint":
                case "bit":
                    strDataType = "int";
                    break;
                case "system.decimal":
                case "system.numeric":
                case "money":
                    strDataType = "decimal";
                    break;
                case "system.double":
                    strDataType = "Float";
                    break;
                case "system.datetime":
                case "datetime":
                case "datetime2":
                case "date":
                    // For a SQL Server source, only Date and Time keep their own names; DateTime,
                    // DateTime2, SmallDateTime and any other code become "timestamp".
                    if (srcDataSourceCategory == enuDataSourceCategory.MSSqlServer)
                    {
                        if (providerType == (int)System.Data.SqlDbType.Date)
                            strDataType = "date";
                        else if (providerType == (int)System.Data.SqlDbType.Time)
                            strDataType = "time";
                        else
                            strDataType = "timestamp";
                    }
                    else if (srcDataSourceCategory == enuDataSourceCategory.Vertica)
                    {
                        // Unlike the SQL Server branch above, an unknown Vertica code throws
                        // instead of defaulting.
                        switch (providerType)
                        {
                            case VERTICA_TYPE_DATE:
                                strDataType = "date";
                                break;
                            case VERTICA_TYPE_TIME:
                                strDataType = "time";
                                break;
                            case VERTICA_TYPE_TIMESTAMP:
                                strDataType = "timestamp";
                                break;
                            default:
                                throw new Exception("Unsupported data type from Vertics");
                        }
                    }
                    else
                        strDataType = "datetime";
                    break;
                // TimeSpan always maps to "time" here whatever the source, whereas the SQL Server
                // mapper sends it through the provider-code switch.
                case "system.timespan":
                    strDataType = "time";
                    break;
                default:
                    strDataType = fieldDBType;
                    break;
            }

            return strDataType;
        }
        /// <summary>
        /// .net资料型别转转换为其他资料库型别
        /// </summary>
        /// <param name="fieldDbType"></param>
        /// <param name="providerType"></param>
        /// <param name="srcDataSourceCategory"></param>
        /// <param name="dstDataSourceCategory"></param>
        /// <returns></returns>
        public static string DataTypeToDstSourceDbType(string fieldDbType, int providerType, enuDataSourceCategory srcDataSourceCategory, enuDataSourceCategory dstDataSourceCategory)
        {
            // Only the two destinations are supported; any other destination category throws even
            // when the source category is valid.
            if (dstDataSourceCategory == enuDataSourceCategory.MSSqlServer)
                return DataTypeToMSSQLDBType(fieldDbType, providerType, srcDataSourceCategory);
            else if (dstDataSourceCategory == enuDataSourceCategory.Vertica)
                return DataTypeToVerticaDBType(fieldDbType, providerType, srcDataSourceCategory);
            else
                throw new Exception("Unsupported data source.");

        }
        /// <summary>
        /// Lengths strictly above these limits count as "max" fields: with the SQL Server limit, a
        /// size of 8000 is not max but 8001 is.
        /// </summary>
        public const int CONST_MSSQL_MAX_STRING_LENGTH = 8000;
        public const int CONST_VERTICA_MAX_STRING_LENGTH = 65000;

        /// <summary>
        /// To judge whether is data size bigger than max valuse of MS SQL
        /// It is Max type of MS SQL
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        public static bool IsMsSQLMaxField(string dataType, int dataSize)
        {
            // Only database type names are recognised, not .NET names, so "System.String" with any
            // size returns false; the type must be varchar, nvarchar or char and the size must
            // exceed 8000.
            if ((String.Equals(dataType, "varchar", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "nvarchar", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "char", StringComparison.CurrentCultureIgnoreCase)) && dataSize > CONST_MSSQL_MAX_STRING_LENGTH)
                return true;
            else
                return false;
        }
        public static bool IsVerticaMaxField(string dataType, int dataSize)
        {
            // nvarchar is not in this list, so an nvarchar of any size returns false; for example
            // varchar of 65001 returns true.
            if ((String.Equals(dataType, "varchar", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "char", StringComparison.CurrentCultureIgnoreCase)) && dataSize > CONST_VERTICA_MAX_STRING_LENGTH)
                return true;
            else
                return false;
        }
        /// <summary>
        /// To judge whether is specified type string
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsStringField(string dataType)
        {
            // Accepts both the .NET name and database names, so a value typed as System.String or
            // Text is treated the same in ConvertByDbType.
            if (String.Equals(dataType, "System.String", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Varchar", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Nvarchar", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Text", StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// To judge whether is specified type numeric
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsNumericField(string dataType)
        {
            if (String.Equals(dataType, "System.Decimal", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Decimal", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Money", StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// 是否为无长度字段
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsDefaultSizeField(string dataType)
        {
            // Lists names whose columns carry no length or precision, mixing .NET full names and
            // SQL Server/Vertica names; matching ignores case, and any name not listed returns
            // false.
            if (String.Equals(dataType, "System.DateTime", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "System.TimeSpan", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "System.Int32", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "System.Int64", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "DateTime", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "DateTime2", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "SmallDateTime", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "timestamp", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "Date", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "Time", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "bigint", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "smallint", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "bit", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "int", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "Integer", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "Boolean", StringComparison.CurrentCultureIgnoreCase) ||
                String.Equals(dataType, "float", StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// To judge whether is specified type DateTime
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsDateTimeField(string dataType)
        {
            // Only DateTime and Date match; DateTime2, Time and System.DateTime return false, so
            // ConvertByDbType passes such values through unchanged.
            if (String.Equals(dataType, "DateTime", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Date", StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// To judge whether is specified type Integer
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool IsIntegerField(string dataType)
        {
            // Only INT and Integer match; bigint and smallint return false and are not converted
            // by ConvertByDbType.
            if (String.Equals(dataType, "INT", StringComparison.CurrentCultureIgnoreCase) || String.Equals(dataType, "Integer", StringComparison.CurrentCultureIgnoreCase))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 根据DB类型转换值
        /// </summary>
        /// <param name="dbValue"></param>
        /// <param name="dbType"></param>
        /// <param name="dataFormat"></param>
        /// <returns></returns>
        public static object ConvertByDbType(object dbValue, string dbType, string dataFormat)
        {
            #region handle null value
            // Runs before any type check, so empty or whitespace text and the literal text "NULL"
            // in any case become DBNull.Value even for string columns; for example "  " and "null"
            // both return DBNull.Value.
            if (dbValue == null || dbValue == DBNull.Value || String.IsNullOrWhiteSpace(dbValue.ToString()) || String.Equals(dbValue.ToString(), "NULL", StringComparison.CurrentCultureIgnoreCase))
                return DBNull.Value;
            #endregion
            #region handle string
            else if (IsStringField(dbType))
                return dbValue;
            #endregion
            #region handle datetime
            else if (IsDateTimeField(dbType))
            {
                // With no format, the value is parsed using the current culture; with a format,
                // only the short date pattern of a fresh culture-independent format object is
                // replaced, so a pattern such as "dd.MM.yyyy" decides day/month order; text that
                // fails to parse throws FormatException.
                if (!String.IsNullOrWhiteSpace(dataFormat))
                {
                    // A new DateTimeFormatInfo starts from invariant settings, so separators and
                    // names other than the short date pattern follow the invariant culture, not
                    // the current one.
                    System.Globalization.DateTimeFormatInfo provider = new System.Globalization.DateTimeFormatInfo();
                    provider.ShortDatePattern = dataFormat;
                    return Convert.ToDateTime(dbValue, provider);
                }
                else
                    return Convert.ToDateTime(dbValue);
            }
            #endregion
            #region handle numeric
            else if (IsNumericField(dbType))
                return Convert.ToDecimal(dbValue);
            #endregion
            #region handle integer
            else if (IsIntegerField(dbType))
                return Convert.ToInt32(dbValue);
            #endregion
            else
                return dbValue;
        }
    }

}
