/*
 * Holds one column's description, copied from a DataRow whose columns carry names such as
 * ColumnName, ColumnSize and AllowDBNull, and turns it into forms other code consumes. The row
 * constructor reads each field through IsNotNullorDBNull and falls back to a default when a value
 * is absent. clsDataTypeConvert then maps the source type name and provider type code to a type
 * for a destination system, either through SetTargetDataSourceFieldType or inside
 * ToCreationScript, which builds a SQL Server or Vertica column definition. Both paths overwrite
 * the shared TargetFieldDBType, so it reflects only the most recent call. GetGeneralFieldInfo
 * packs the column into a Hashtable, using GetFieldLength and GetfieldScale for size and scale.
 */
using System;
using System.Linq;
using System.Data;

namespace PrilaNor.BISuit.DataAccess
{
    public class typTableSchemaItem
    {
        #region "Struct public method & properties portion"

        #region "Entity item defined Information"
        public string ColumnName { get; set; }
        public string ColumnOrdinal { get; set; }
        public int ColumnSize { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// Kept as text but parsed with Convert.ToInt32 in SetTargetDataSourceFieldType and
        /// ToCreationScript, so it must hold integer text. Null text parses to 0, and non-numeric
        /// text throws FormatException.
        /// </summary>
        public string ProviderType { get; set; }

        public int IsLong { get; set; }
        public int AllowDBNull { get; set; }
        public int IsReadOnly { get; set; }
        public int IsUnique { get; set; }
        public int IsKey { get; set; }
        public int IsAutoIncrement{ get; set; }
        public string BaseSchemaName { get; set; }
        public string BaseTableName { get; set; }
        public string BaseColumnName { get; set; }
        public string BaseServerName { get; set; }
        public int IsAliased { get; set; }
        public int IsExpression { get; set; }
        public int IsIdentity { get; set; }
        public string ProviderSpecificDataType { get; set; }
        public string DataTypeName { get; set; }
        /// <summary>
        /// The constructors never set this. It stays null until SetTargetDataSourceFieldType or
        /// ToCreationScript assigns the mapped type.
        /// </summary>
        public string TargetFieldDBType { get; set; }
        /// <summary>
        /// The system the column came from. It is passed to the converters as the origin, and in
        /// the Vertica branch it decides whether string lengths are doubled.
        /// </summary>
        public enuDataSourceCategory DataSourceCategory { get; set; }


        #endregion

        #region "Basic function and structure methods"

        /// <summary>
        /// Leaves strings null, numbers 0 and DataSourceCategory at MSSqlServer (value 0).
        /// DataTypeName must be assigned before GetFieldLength or GetfieldScale is called, because
        /// both call ToLower on it.
        /// </summary>
        public typTableSchemaItem()
        {

        }

        /// <summary>
        /// Treats the row as coming from SQL Server.
        /// </summary>
        public typTableSchemaItem(DataRow dr): this(dr, enuDataSourceCategory.MSSqlServer)
        {

        }
        /// <summary>
        /// With a null row only DataSourceCategory is set. Otherwise each field whose column is
        /// missing, null, DBNull or renders as empty text gets a default: an empty string, 0, or
        /// "0" for ProviderType.
        /// </summary>
        public typTableSchemaItem(DataRow dr, enuDataSourceCategory dataSourceCategory) 
        {
            DataSourceCategory = dataSourceCategory;

            if (dr != null)
            {
                if (IsNotNullorDBNull(dr, "ColumnName"))
                {
                    ColumnName = dr["ColumnName"].ToString();
                }
                else
                {
                    ColumnName = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "ColumnOrdinal"))
                {
                    ColumnOrdinal = dr["ColumnOrdinal"].ToString();
                }
                else
                {
                    ColumnOrdinal = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "ColumnSize"))
                {
                    ColumnSize = Convert.ToInt32(dr["ColumnSize"]);
                }
                else
                {
                    ColumnSize = 0;
                }
                if (IsNotNullorDBNull(dr, "NumericPrecision"))
                {
                    NumericPrecision = Convert.ToInt32(dr["NumericPrecision"]);
                }
                else
                {
                    NumericPrecision = 0;
                }
                if (IsNotNullorDBNull(dr, "NumericScale"))
                {
                    NumericScale = Convert.ToInt32(dr["NumericScale"]);
                }
                else
                {
                    NumericScale = 0;
                }
                if (IsNotNullorDBNull(dr, "DataType"))
                {
                    DataType = dr["DataType"].ToString();
                }
                else
                {
                    DataType = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "ProviderType"))
                {
                    ProviderType = dr["ProviderType"].ToString();
                }
                else
                {
                    // "0" rather than empty text, so the later Convert.ToInt32(ProviderType) calls
                    // parse it as 0.
                    ProviderType = "0";
                }
                if (IsNotNullorDBNull(dr, "IsLong"))
                {
                    IsLong = Convert.ToInt32(dr["IsLong"]);
                }
                else
                {
                    IsLong = 0;
                }
                if (IsNotNullorDBNull(dr, "AllowDBNull"))
                {
                    AllowDBNull = Convert.ToInt32(dr["AllowDBNull"]);
                }
                else
                {
                    AllowDBNull = 0;
                }
                if (IsNotNullorDBNull(dr, "IsReadOnly"))
                {
                    IsReadOnly = Convert.ToInt32(dr["IsReadOnly"]);
                }
                else
                {
                    IsReadOnly = 0;
                }
                if (IsNotNullorDBNull(dr, "IsUnique"))
                {
                    IsUnique = Convert.ToInt32(dr["IsUnique"]);
                }
                else
                {
                    IsUnique = 0;
                }
                if (IsNotNullorDBNull(dr, "IsKey"))
                {
                    IsKey = Convert.ToInt32(dr["IsKey"]);
                }
                else
                {
                    IsKey = 0;
                }
                if (IsNotNullorDBNull(dr, "IsAutoIncrement"))
                {
                    IsAutoIncrement = Convert.ToInt32(dr["IsAutoIncrement"]);
                }
                else
                {
                    IsAutoIncrement = 0;
                }
                if(IsNotNullorDBNull(dr, "BaseSchemaName"))
                {
                    BaseSchemaName = dr["BaseSchemaName"].ToString();
                }
                else
                {
                    BaseSchemaName = string.Empty;
                }

                if (IsNotNullorDBNull(dr, "BaseTableName"))
                {
                    BaseTableName = dr["BaseTableName"].ToString();
                }
                else
                {
                    BaseTableName = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "BaseColumnName"))
                {
                    BaseColumnName = dr["BaseColumnName"].ToString();
                }
                else
                {
                    BaseColumnName = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "BaseServerName"))
                {
                    BaseServerName = dr["BaseServerName"].ToString();
                }
                else
                {
                    BaseServerName = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "IsAliased"))
                {
                    IsAliased = Convert.ToInt32(dr["IsAliased"]);
                }
                else
                {
                    IsAliased = 0;
                }
                if (IsNotNullorDBNull(dr, "IsExpression"))
                {
                    IsExpression = Convert.ToInt32(dr["IsExpression"]);
                }
                else
                {
                    IsExpression = 0;
                }
                if (IsNotNullorDBNull(dr, "IsIdentity"))
                {
                    IsIdentity = Convert.ToInt32(dr["IsIdentity"]);
                }
                else
                {
                    IsIdentity = 0;
                }
                if (IsNotNullorDBNull(dr, "ProviderSpecificDataType"))
                {
                    ProviderSpecificDataType = dr["ProviderSpecificDataType"].ToString();
                }
                else
                {
                    ProviderSpecificDataType = string.Empty;
                }
                if (IsNotNullorDBNull(dr, "DataTypeName"))
                {
                    DataTypeName = dr["DataTypeName"].ToString();
                }
                else
                {
                    DataTypeName = string.Empty;
                }


            }
        }
        /// <summary>
        /// The Columns.Contains check comes first so that reading an absent column does not throw
        /// from the DataRow indexer. A value whose text is empty counts as absent, while whitespace
        /// or "False" counts as present; for example, a boolean false passes and is then converted
        /// to 0.
        /// </summary>
        bool IsNotNullorDBNull(DataRow dr, string fldName)
        {
            return dr != null && dr.Table.Columns.Contains(fldName) && dr[fldName] != null && dr[fldName] != DBNull.Value && !string.IsNullOrEmpty(dr[fldName].ToString());
        }

        public void SetTargetDataSourceFieldType(enuDataSourceCategory dstDataSourceCategory)
        {
            // Uses DataTypeName and falls back to DataType when it is empty; for example, empty
            // DataTypeName with DataType "System.Int32" maps "System.Int32".
            TargetFieldDBType = clsDataTypeConvert.DataTypeToDstSourceDbType(string.IsNullOrEmpty(DataTypeName)?DataType:DataTypeName,Convert.ToInt32(ProviderType), DataSourceCategory, dstDataSourceCategory);
        }
        /// <summary>
        /// Recomputes the mapping on every call, so a different destination replaces the previous
        /// TargetFieldDBType.
        /// </summary>
        public string GetTargetDataSourceFieldType(enuDataSourceCategory dstDataSourceCategory)
        {
            SetTargetDataSourceFieldType(dstDataSourceCategory);
            return TargetFieldDBType;
        }
        #endregion

        #endregion

        #region "Common methods using in program"

        #region "Retrieve the schema with database field from the entity's schema"


        #region "ToString methods"

        /// <summary>
        /// Gives a diagnostic summary covering the type and size fields plus IsLong; the base names
        /// and the other flags are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ColumnName=[{0}],DataType=[{1}],ProviderType=[{2}],DataTypeName=[{3}],ColumnSize=[{4}],NumericPrecision=[{5}],NumericScale=[{6}],IsLong=[{7}]"
            , ColumnName, DataType, ProviderType, DataTypeName, ColumnSize, NumericPrecision, NumericScale, IsLong);
        }

        #endregion
        #region "Script methods"
        /// <summary>
        /// Returns one column definition for a CREATE TABLE body, or an empty string for
        /// destinations other than MSSqlServer and Vertica. Each branch tests the mapped type in a
        /// fixed order: numeric types get (precision,scale), default-size types get no length, max
        /// or long columns get the long form, and everything else gets an explicit length. The
        /// order matters because IsLong forces the long form only when the type is neither numeric
        /// nor default-size.
        /// </summary>
        public string ToCreationScript(enuDataSourceCategory dstDataSourceCategory)
        {
            string returnValue = string.Empty;
            switch (dstDataSourceCategory)
            {
                case enuDataSourceCategory.MSSqlServer:
                    // Overwrites TargetFieldDBType with the SQL Server type, so a later read of
                    // the property shows this destination's type.
                    TargetFieldDBType = clsDataTypeConvert.DataTypeToMSSQLDBType(string.IsNullOrEmpty(DataTypeName)?DataType:DataTypeName, Convert.ToInt32(ProviderType), this.DataSourceCategory);
                    
                    if (clsDataTypeConvert.IsNumericField(TargetFieldDBType))
                    {
                        // For example, a column Price mapped to a type IsNumericField accepts,
                        // with precision 18, scale 2 and AllowDBNull 0, yields "[Price]
                        // decimal(18,2) NOT NULL" when the mapped name is decimal.
                        returnValue = string.Format("[{0}] {1}({2},{3}) {4}", ColumnName,TargetFieldDBType, NumericPrecision, NumericScale, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }else if(clsDataTypeConvert.IsDefaultSizeField(TargetFieldDBType))
                    {
                        returnValue = string.Format("[{0}] {1} {2}", ColumnName,  TargetFieldDBType, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }else if(clsDataTypeConvert.IsMsSQLMaxField(TargetFieldDBType,ColumnSize)||IsLong==1)
                    {
                        returnValue = string.Format("[{0}] {1}(max) {2}", ColumnName, TargetFieldDBType, AllowDBNull == 1 ? "NULL" : "NOT NULL");

                    }
                    else
                    {
                        // For example, a mapped nvarchar with ColumnSize 50, AllowDBNull 1 and
                        // IsLong 0 yields "[Name] nvarchar(50) NULL" when IsMsSQLMaxField rejects
                        // size 50.
                        returnValue = string.Format("[{0}] {1}({2}) {3}", ColumnName, TargetFieldDBType, ColumnSize, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }

                    break;
                case enuDataSourceCategory.Vertica:
                    TargetFieldDBType = clsDataTypeConvert.DataTypeToVerticaDBType(string.IsNullOrEmpty(DataTypeName) ? DataType : DataTypeName, Convert.ToInt32(ProviderType), this.DataSourceCategory);
                    
                    if (clsDataTypeConvert.IsNumericField(TargetFieldDBType))
                    {
                        // Vertica identifiers are wrapped in double quotes rather than the square
                        // brackets used for SQL Server.
                        returnValue = string.Format("\"{0}\" {1}({2},{3}) {4}", ColumnName, TargetFieldDBType, NumericPrecision, NumericScale, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }
                    else if (clsDataTypeConvert.IsDefaultSizeField(TargetFieldDBType))
                    {
                        returnValue = string.Format("\"{0}\" {1} {2}", ColumnName, TargetFieldDBType, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }
                    else if (clsDataTypeConvert.IsVerticaMaxField(TargetFieldDBType, ColumnSize) || IsLong == 1 || 
                        (this.DataSourceCategory == enuDataSourceCategory.MSSqlServer && clsDataTypeConvert.IsStringField(TargetFieldDBType) && ColumnSize * 2 > clsDataTypeConvert.CONST_VERTICA_MAX_STRING_LENGTH))
                    {
                        
                        // The long form is also chosen when a string column from SQL Server would
                        // exceed CONST_VERTICA_MAX_STRING_LENGTH once its length is doubled, which
                        // keeps the next branch from emitting an oversized length.
                        returnValue = string.Format("\"{0}\" Long {1} {2}", ColumnName, TargetFieldDBType, AllowDBNull == 1 ? "NULL" : "NOT NULL");

                    }
                    else if (clsDataTypeConvert.IsStringField(TargetFieldDBType) &&(this.DataSourceCategory == enuDataSourceCategory.MSSqlServer))
                    {
                        // Only string columns from a SQL Server source reach this branch, with
                        // their length doubled; for example, ColumnSize 100 becomes "(200)".
                        returnValue = string.Format("\"{0}\" {1}({2}) {3}", ColumnName, TargetFieldDBType,ColumnSize*2, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }
                    else
                    {
                        returnValue = string.Format("\"{0}\" {1}({2}) {3}", ColumnName, TargetFieldDBType, ColumnSize, AllowDBNull == 1 ? "NULL" : "NOT NULL");
                    }

                    break;
                // Leaves returnValue empty and TargetFieldDBType unchanged for every other
                // destination.
                default:
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// FieldDBType takes DataTypeName alone, without the DataType fallback used for mapping, so
        /// it is empty when the row lacked DataTypeName. IsEnabled is the constant 1.
        /// </summary>
        public System.Collections.Hashtable GetGeneralFieldInfo()
        {
            System.Collections.Hashtable fieldInfo = new System.Collections.Hashtable
            {
                { "FieldName", ColumnName },
                { "FieldDBType", DataTypeName },
                { "FieldLength",GetFieldLength() },
                { "FieldScale", GetfieldScale()},
                { "IsPrimaryKey", IsKey },
                { "IsNullable", AllowDBNull },
                { "IsIncrease", IsAutoIncrement },
                { "IsEnabled",1 },
                { "IsLong",IsLong}
            };

            return fieldInfo;
        }

        /// <summary>
        /// Matching ignores case through ToLower. Types not listed, and an empty DataTypeName, fall
        /// through to ColumnSize.
        /// </summary>
        public int GetFieldLength()
        {
            switch (DataTypeName.ToLower())
            {
                case "nvarchar":
                case "varchar":
                case "ntext":
                    // Long text columns report -1, the same value the fixed-size types below
                    // return.
                    if (this.IsLong == 1)
                        return -1;
                    return ColumnSize;
                case "decimal":
                case "real":
                    // Reports the precision for these types; for example, decimal with precision
                    // 18 and scale 2 gives 18.
                    return NumericPrecision;
                case "float":
                case "money":
                case "int":
                case "date":
                case "datetime":
                case "datetime2":
                case "bit":
                case "bigint":
                case "image":
                    return -1;
                default:
                    break;
            }

            return ColumnSize;
        }

        /// <summary>
        /// Only decimal reports NumericScale. Every other type, including real, returns 0 even when
        /// NumericScale is set.
        /// </summary>
        public int GetfieldScale()
        {
            switch (DataTypeName.ToLower())
            {
                case "decimal":
                    return NumericScale;
                default:
                    break;
            }

            return 0;
        }
        #endregion

        #endregion

        #endregion
    }
}
