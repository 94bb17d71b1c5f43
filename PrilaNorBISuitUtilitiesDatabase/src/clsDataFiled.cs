/*
 * Reads one row of a column schema table, with columns named like ColumnName, DataTypeName,
 * ColumnSize and AllowDBNull, into a field description and turns that description into a SQL
 * Server column definition. The constructor fills the public properties and the private _dataType.
 * The CheckIs… methods sort _dataType into groups: date, integer, numeric, string, byte and
 * system. For SQL Server, GenerateSpecificScript maps the source type to a target type and may
 * raise IsMaxContent on the field. It then hands off to GenerateMsSQLScript, which writes the
 * name, the type with its size, IDENTITY, nullability and DEFAULT. Table classes sort fields
 * through CompareTo by ordinal before asking each one for its script.
 */
using System;
using System.Data;
using System.Linq;

using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.Utilities.Database
{
    /// <summary>
    /// Fields compare by FieldOrdinal, so calling List.Sort on a list of fields puts them in table
    /// position order.
    /// </summary>
    public class clsDataFiled : IComparable<clsDataFiled> 
    {
        
        #region Properties 
        public String FieldName { get; set; }
        public int FieldOrdinal { get; set; } //1.0.0.3 for the order by ordinal position in clsDataTableMsSQL
        public int FieldLength { get; set; }
        public int FieldPrecision { get; set; }
        public int FieldScale { get; set; }
        /// <summary>
        /// The Is… flags hold the Convert.ToInt32 value of the schema's columns, which is 1 for
        /// true and 0 for false. The script code tests these flags against 1, and tests
        /// IsMaxContent against greater than 0 as well.
        /// </summary>
        public int IsNullable { get; set; }
        public int IsIncrease { get; set; }
        /// <summary>
        /// Filled from the schema's IsUnique column.
        /// </summary>
        public int IsPrimaryKey { get; set; }
        public int IsMaxContent { get; set; }
        public String FieldDBType { get; set; } //string(...), int, boolean ... NOT enuFieldDataType
        public string DefaultValue { get; set; }
        public string FieldComments { get; set; }
        #endregion Properties 

        #region Varibales 
        /// <summary>
        /// Set only when DataTypeName names a defined enuFieldDataType. Otherwise it keeps the
        /// enum's default value, and the CheckIs… methods and the script mapping then read that
        /// default.
        /// </summary>
        private enuFieldDataType _dataType;
        #endregion Varibales

        #region Constructor 
        /// <summary>
        /// Every numeric field starts at 0 and DefaultValue at empty, so a missing or empty schema
        /// column leaves that default. When keepAllFailedDataIn is false, a missing name or an
        /// unknown type throws; when true, the field is kept with a null name or an UN_SUPPORTED type.
        /// </summary>
        public clsDataFiled(DataRow dr, bool keepAllFailedDataIn) 
        {
            IsMaxContent = 0;
            IsPrimaryKey = 0;
            IsIncrease = 0;
            IsNullable = 0;
            FieldLength = 0;
            FieldPrecision = 0;
            FieldScale = 0;
            FieldOrdinal = 0;
            DefaultValue = string.Empty;
            // A null row yields a field with only these defaults and with no name or type.
            if (dr != null) 
            {
                if (IsNotNullorDBNull(dr,"ColumnName"))
                {
                    FieldName = dr["ColumnName"].ToString();
                    // Line breaks and tabs are removed anywhere in the name, not only at its ends,
                    // so "Order\r\nDate " becomes "OrderDate".
                    FieldName = FieldName.Replace("\n", "").Replace("\r", "").Replace("\t", "").Trim();
                }
                else if (!keepAllFailedDataIn)
                {
                    throw new Exception("No defined field name");
                }
                // Conversion failures in this and the later Convert calls are not caught. They
                // escape even when keepAllFailedDataIn is true, and AddFieldList then records them
                // as failed rows.
                if (IsNotNullorDBNull(dr, "ColumnOrdinal"))
                {
                    FieldOrdinal = Convert.ToInt32(dr["ColumnOrdinal"]);
                }
                if (IsNotNullorDBNull(dr, "ColumnSize"))
                {
                    FieldLength = Convert.ToInt32(dr["ColumnSize"]);
                }
                if (IsNotNullorDBNull(dr, "NumericPrecision"))
                {
                    FieldPrecision = Convert.ToInt32(dr["NumericPrecision"]);
                }
                if (IsNotNullorDBNull(dr, "NumericScale"))
                {
                    FieldScale = Convert.ToInt32(dr["NumericScale"]);
                }
                if (IsNotNullorDBNull(dr, "DataTypeName"))
                {
                    String dataTypeName = dr["DataTypeName"].ToString();//1.0.0.3 caution: the data type in the schema of postgreSQL may have the space inside
                    // The (MAX) suffix is found and removed in any case, e.g. "nvarchar(max)".
                    if (dataTypeName.IndexOf("(MAX)", StringComparison.CurrentCultureIgnoreCase) > (-1))
                    {
                        IsMaxContent = 1;
                        // Only the first (MAX) is removed, so "varbinary(max)" becomes "varbinary"
                        // and then parses as VARBINARY.
                        dataTypeName = dataTypeName.Remove(dataTypeName.IndexOf("(MAX)", StringComparison.CurrentCultureIgnoreCase), "(MAX)".Length);
                    }
                    else if (dataTypeName.Replace(" ", "").Replace("[", "").Replace("]", "").Equals("datetime2(7)", StringComparison.CurrentCultureIgnoreCase))
                    {//1.0.0.3 modify the data type
                        dataTypeName = enuFieldDataType.DATETIME2.ToString();
                        // ColumnSize was read earlier, so this value overwrites it and is later
                        // written as the size, giving DATETIME2(7).
                        FieldLength = 7;
                    }
                    else if (dataTypeName.Replace(" ", "").Replace("[", "").Replace("]", "").Equals("datetimeoffset(7)", StringComparison.CurrentCultureIgnoreCase))
                    {//1.0.0.3 modify the data type **caution, the ( will cause exception
                        dataTypeName = enuFieldDataType.DATETIMEOFFSET.ToString();
                        FieldLength = 7;
                    }
                    else if (dataTypeName.Replace(" ", "").Replace("[", "").Replace("]", "").Equals( "TIMESTAMP(6)", StringComparison.CurrentCultureIgnoreCase))
                    {//1.0.0.3 modify the data type 
                        dataTypeName = enuFieldDataType.TIMESTAMP.ToString();
                        FieldLength = 6;
                    }

                    // Lookup is by upper-cased name, e.g. "nvarchar" becomes NVARCHAR. Any name
                    // with a size suffix not handled above, such as "datetime2(3)", is not defined
                    // and so is rejected or marked UN_SUPPORTED.
                    if (Enum.IsDefined(typeof(enuFieldDataType), dataTypeName.ToUpper()))
                    {
                        // Both Enum.IsDefined and Enum.Parse are case-sensitive, which is why both
                        // receive the upper-cased name.
                        _dataType = (enuFieldDataType)Enum.Parse(typeof(enuFieldDataType), dataTypeName.ToUpper());
                        FieldDBType = _dataType.ToString();
                    }
                    else
                    {
                        if (!keepAllFailedDataIn) 
                        {
                            throw new Exception("Unsupport data type:" + dataTypeName);
                        }
                        else 
                        {
                            // _dataType stays unset on this path, so only FieldDBType shows that
                            // the type was not recognised.
                            FieldDBType = enuFieldDataType.UN_SUPPORTED.ToString();
                        }
                    }
                }
                else if (!keepAllFailedDataIn) 
                {
                    throw new Exception("No defined data type");
                }
                if (IsNotNullorDBNull(dr, "AllowDBNull"))
                {
                    // A missing AllowDBNull leaves 0, which GenerateMsSQLScript writes as NOT
                    // NULL.
                    IsNullable = Convert.ToInt32(dr["AllowDBNull"]);
                }
                if (IsNotNullorDBNull(dr, "IsUnique"))
                {
                    IsPrimaryKey = Convert.ToInt32(dr["IsUnique"]);
                }
                if (IsNotNullorDBNull(dr, "IsAutoIncrement"))
                {
                    IsIncrease = Convert.ToInt32(dr["IsAutoIncrement"]);
                }
                if (IsNotNullorDBNull(dr, "ColumnDefaultValue"))
                {
                    DefaultValue = Convert.ToString(dr["ColumnDefaultValue"]);
                }
                if (IsNotNullorDBNull(dr, "ColumnComments"))
                {
                    FieldComments = Convert.ToString(dr["ColumnComments"]);
                }
                // IsLong is read last, so when it is present it replaces any flag set from a (MAX)
                // suffix. For example, IsLong false turns the flag set by "nvarchar(max)" back to
                // 0.
                if (IsNotNullorDBNull(dr, "IsLong"))
                {
                    IsMaxContent = Convert.ToInt32(dr["IsLong"]);
                }
            }
        }
        #endregion Constructor

        #region Public Method 
        /// <summary>
        /// Each CheckIs… method tests _dataType against a fixed set and never reads FieldDBType. A
        /// field whose type was not parsed is therefore judged by the default value of _dataType.
        /// </summary>
        public bool CheckIsDateTime() 
        {
            switch (_dataType) 
            {
                case enuFieldDataType.DATETIME:
                case enuFieldDataType.DATE:
                case enuFieldDataType.TIMESTAMP:
                case enuFieldDataType.TIME:
                case enuFieldDataType.SMALLDATETIME:
                case enuFieldDataType.DATETIME2:
                case enuFieldDataType.DATETIMEOFFSET: return true;
                default: return false;
            }
        }
        public bool CheckIsInteger()
        {
            switch (_dataType) 
            {
                case enuFieldDataType.BIT:
                case enuFieldDataType.INT:
                case enuFieldDataType.BIGINT:
                case enuFieldDataType.SMALLINT:
                case enuFieldDataType.TINYINT:
                case enuFieldDataType.INTEGER:
                case enuFieldDataType.INTERVALYEARTOMONTH: return true;
                default: return false;
            }
        }
        public bool CheckIsNumeric()
        {
            switch (_dataType) 
            {
                case enuFieldDataType.DECIMAL:
                case enuFieldDataType.NUMBER:
                case enuFieldDataType.FLOAT:
                case enuFieldDataType.MONEY:
                case enuFieldDataType.NUMERIC:
                case enuFieldDataType.REAL:
                case enuFieldDataType.SMALLMONEY: return true;
                default: return false;
            }
        }
        public bool CheckIsString() 
        {
            switch (_dataType) 
            {
                case enuFieldDataType.CHAR:
                case enuFieldDataType.VARCHAR:
                case enuFieldDataType.VARCHAR2:
                case enuFieldDataType.NVARCHAR:
                case enuFieldDataType.NCHAR:
                case enuFieldDataType.NVARCHAR2:
                case enuFieldDataType.NTEXT:
                case enuFieldDataType.TEXT:
                case enuFieldDataType.XML:return true;
                default: return false;
            }
        }
        /// <summary>
        /// The types listed here are always written with (MAX) by GenerateMsSQLScript, whatever
        /// IsMaxContent held before. For example, NVARCHAR2 is written as [NVARCHAR](MAX).
        /// </summary>
        public bool CheckIsMaxContent() 
        {
            switch (_dataType) 
            {
                case enuFieldDataType.NVARCHAR2:
                case enuFieldDataType.VARCHAR2:
                case enuFieldDataType.BINARY:
                case enuFieldDataType.IMAGE:
                case enuFieldDataType.LONGVARBINARY:
                case enuFieldDataType.VARBINARY:
                case enuFieldDataType.LONGVARCHAR:
                case enuFieldDataType.NCLOB: return true;
                default: return false;
            }
        
        }
        public bool CheckIsByteArray() 
        {
            switch (_dataType) 
            {
                case enuFieldDataType.LONG:
                case enuFieldDataType.LONGVARBINARY:
                case enuFieldDataType.VARBINARY:
                case enuFieldDataType.BINARY:
                case enuFieldDataType.IMAGE:return true;
                default: return false;
            }
        }
        public bool CheckIsSysField() 
        {
            switch (_dataType) {
                case enuFieldDataType.UNIQUEIDENTIFIER:
                case enuFieldDataType.UUID: return true;
                default: return false;
            }
        }
        /// <summary>
        /// For MSSqlServer, this picks a SQL Server type for _dataType and builds the column text.
        /// It may set IsMaxContent to 1 on the field itself, and that change stays for later calls.
        /// For example, NCHAR with length 10 gives [Code] [NVARCHAR](10) NOT NULL. Any category not
        /// listed throws.
        /// </summary>
        public string GenerateSpecificScript(enuDataSourceCategory dstSourceCategory) 
        {
            enuFieldDataType dstType = enuFieldDataType.VARCHAR;
            switch (dstSourceCategory) 
            {
                case enuDataSourceCategory.Oracle: return GenerateOracleScript(dstType);
                case enuDataSourceCategory.MySQL: return GenerateMySQLScript(dstType);
                case enuDataSourceCategory.PostgreSQL: return GeneratePostgreSQLScript(dstType);
                case enuDataSourceCategory.MSSqlServer:
                    {
                        dstType = _dataType;
                        switch (_dataType)
                        {
                            case enuFieldDataType.VARCHAR:
                            // Lengths of 4000 and above switch to (MAX), so a VARCHAR of length
                            // 8000 becomes [VARCHAR](MAX).
                            case enuFieldDataType.NVARCHAR: if (FieldLength >= 4000) { IsMaxContent = 1; } break;
                            case enuFieldDataType.IMAGE: dstType = enuFieldDataType.VARBINARY; IsMaxContent = 1; break;
                            case enuFieldDataType.VARCHAR2:
                            case enuFieldDataType.NVARCHAR2: dstType = enuFieldDataType.NVARCHAR; IsMaxContent = 1; break;
                            case enuFieldDataType.CHAR: dstType = enuFieldDataType.VARCHAR; break;
                            case enuFieldDataType.NCHAR: dstType = enuFieldDataType.NVARCHAR; break;
                            case enuFieldDataType.INTEGER: dstType = enuFieldDataType.INT; break;
                            case enuFieldDataType.LONGVARCHAR: dstType = enuFieldDataType.VARCHAR; IsMaxContent = 1; break;
                            case enuFieldDataType.NCLOB: dstType = enuFieldDataType.NVARCHAR; IsMaxContent = 1; break;
                            case enuFieldDataType.LONGVARBINARY: dstType = enuFieldDataType.VARBINARY; IsMaxContent = 1; break;
                            case enuFieldDataType.UUID: dstType = enuFieldDataType.UNIQUEIDENTIFIER; break;//The postgre SQL data type for UUID is not support by BISUIT datasource
                            case enuFieldDataType.NUMERIC: dstType = enuFieldDataType.DECIMAL; break;
                            case enuFieldDataType.NUMBER: dstType = enuFieldDataType.DECIMAL; break;
                            case enuFieldDataType.BOOLEAN: dstType = enuFieldDataType.BIT; break;
                            default: break;
                        }

                        // A string length of -1 would otherwise print as (-1), so it is turned
                        // into (MAX).
                        if ((FieldLength == (-1)) && (CheckIsString()))
                        {//string type shouldn't be -1 data
                            IsMaxContent = 1;
                        }

                        return GenerateMsSQLScript(dstType);
                    }
                default: throw new Exception("Unsupported Data Source Category");
            }
        }
        #endregion Public Method

        #region Private Method 
        /// <summary>
        /// A column counts as present only if the table has it and its value is non-null, not
        /// DBNull and not empty as text. An empty ColumnDefaultValue therefore leaves DefaultValue
        /// empty.
        /// </summary>
        private bool IsNotNullorDBNull(DataRow dr, string fldName) 
        {
            return (dr != null)
                && dr.Table.Columns.Contains(fldName)
                && (dr[fldName] != null)
                && (dr[fldName] != DBNull.Value)
                && (!string.IsNullOrEmpty(dr[fldName].ToString()));
        }
        private string GenerateMsSQLScript(enuFieldDataType fldType) 
        {
            String ret = string.Empty;
            // Doubling ] keeps the name inside its brackets, so a]b becomes [a]]b].
            string fieldName = FieldName == null ? null : FieldName.Replace("]", "]]");
            // Folds the type list of CheckIsMaxContent into the flag, and the result is stored on
            // the field.
            IsMaxContent = (IsMaxContent > 0 || (CheckIsMaxContent())) ? 1 : 0;

            if (IsMaxContent == 1)
            {
                ret = string.Format("[{0}] [{1}](MAX)", fieldName, fldType.ToString());
            }
            else if (CheckIsString() || (fldType == enuFieldDataType.DATETIME2) || (fldType == enuFieldDataType.DATETIMEOFFSET) || (fldType == enuFieldDataType.TIME) || (fldType == enuFieldDataType.VARBINARY) || (fldType == enuFieldDataType.BINARY)) 
            {
                // Sized types use FieldLength, so NVARCHAR with length 50 gives [Name]
                // [NVARCHAR](50). The string test reads _dataType, so CHAR mapped to VARCHAR still
                // takes this branch.
                ret = string.Format("[{0}] [{1}]({2})", fieldName, fldType.ToString(), FieldLength);
            }
            else if (CheckIsNumeric()) 
            {
                // A precision of 0 means none was read, and it falls back to 18. For example,
                // DECIMAL with scale 2 and no precision gives [DECIMAL](18,2).
                ret = string.Format("[{0}] [{1}]({2},{3})", fieldName, fldType.ToString(), FieldPrecision == 0 ? 18 : FieldPrecision, FieldScale);
            }
            else 
            {
                ret = string.Format("[{0}] [{1}]", fieldName, fldType.ToString());
            }
            // Only a flag of exactly 1 adds IDENTITY; a seed and increment of 1 are fixed.
            if (IsIncrease == 1) 
            {
                ret += " IDENTITY(1,1)";
            }

            // Any value other than 1, including the default 0, gives NOT NULL.
            ret = string.Format("{0} {1}", ret, IsNullable == 1 ? "NULL" : "NOT NULL");
            if (!string.IsNullOrWhiteSpace(DefaultValue)) 
            {
                string defaultValue = DefaultValue;
                if (CheckIsString()) 
                {
                    // String defaults are inserted as given, so DefaultValue must already carry
                    // its own quotes: 'abc' gives DEFAULT ('abc').
                    ret += string.Format(" DEFAULT ({0})", DefaultValue);
                }
                else if (CheckIsDateTime()) 
                {
                    // A date given without quotes, e.g. 2020-01-01, is wrapped in quotes; a quoted
                    // literal or an expression such as getdate() is inserted as given.
                    if (defaultValue.IndexOf('\'') == (-1) && DateTime.TryParse(defaultValue, out _))
                    {
                        ret += string.Format(" DEFAULT ('{0}')", DefaultValue);
                    }
                    else 
                    {
                        ret += string.Format(" DEFAULT ({0})", DefaultValue);
                    }

                }
                else 
                {
                    // Numeric and other defaults go in unchanged, so 0 gives DEFAULT (0).
                    ret += string.Format(" DEFAULT ({0})", DefaultValue);
                }
            }

            return ret;
        }
        private string GenerateOracleScript(enuFieldDataType fldType) 
        {
            string ret = string.Empty;
            return ret;
        }
        private string GenerateMySQLScript(enuFieldDataType fldType) 
        {
            string ret = string.Empty;
            return ret;
        }
        private string GeneratePostgreSQLScript(enuFieldDataType fldType) 
        {
            string ret = string.Empty;
            return ret;
        }
        #endregion Private method 

        /// <summary>
        /// Orders by FieldOrdinal, and other must not be null. For example, ordinals 3 and 1 give
        /// 2, so the first field sorts after the second.
        /// </summary>
        public int CompareTo(clsDataFiled other)
        {
            return FieldOrdinal - other.FieldOrdinal;
        }
    }

}
