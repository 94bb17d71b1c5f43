using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.BizLogic.ServiceManagement;

namespace PrilaNor.BISuit.BizLogic.DBHelper
{
    /// <summary>
    /// The portal's helper for the databases of the data sources: the structure of a table or a
    /// query, and the working databases of execution cases.
    /// </summary>
    public class clsDBHelper
    {
        private string _supportDBConnectionString;

        public clsDBHelper(string supportDBConnectionString)
        {
            _supportDBConnectionString = supportDBConnectionString;
        }

        private clsDataAccessOpr GetAccessOpr(clsConnectionCredential connCred)
        {
            return new clsServiceBasicDataOpr(_supportDBConnectionString, _supportDBConnectionString).GetSpeicalDataSourceAccessOpr(connCred);
        }

        /// <summary>
        /// The columns of a table of the credential's database, in their order, typed for the
        /// target category.
        /// </summary>
        public List<typTableSchemaItem> GetSchemaListByTable(clsConnectionCredential connCred, string schemaName, string tableName, enuDataSourceCategory dstDataSourceCategory)
        {
            List<typTableSchemaItem> lstSchema = new List<typTableSchemaItem>();
            using (clsDataAccessOpr accessOpr = GetAccessOpr(connCred))
            {
                foreach (DataRow row in accessOpr.PickupDataTableSchema(schemaName, tableName).Rows)
                {
                    typTableSchemaItem item = new typTableSchemaItem(row, connCred.DataSourceCategory);
                    item.SetTargetDataSourceFieldType(dstDataSourceCategory);
                    lstSchema.Add(item);
                }
            }
            return lstSchema;
        }

        /// <summary>
        /// The columns that a query of the credential's database gives, typed for the target
        /// category.
        /// </summary>
        public List<typTableSchemaItem> GetSchemaListByQuery(clsConnectionCredential connCred, string queryScript, enuDataSourceCategory dstDataSourceCategory)
        {
            using (clsDataAccessOpr accessOpr = GetAccessOpr(connCred))
            {
                return accessOpr.GetQuerySchemaStructureList(queryScript, dstDataSourceCategory);
            }
        }

        /// <summary>
        /// Whether the server of the credential has the database: a connection to it opens.
        /// </summary>
        public static bool CheckDatabaseExisting(clsConnectionCredential connCred, string databaseName)
        {
            connCred.DatabaseName = databaseName;
            try
            {
                using (SqlConnection conn = new SqlConnection(connCred.GetConnectionString(true)))
                {
                    conn.Open();
                    // A pooled connection would keep the database in use, and a drop of it fail.
                    SqlConnection.ClearPool(conn);
                }
                return true;
            }
            catch (SqlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Drops the credential's database from its server.
        /// </summary>
        public static bool DeleteDBInstance(clsConnectionCredential connCred, ref string errMsg)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(connCred.GetConnectionString(false)))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(string.Format("DROP DATABASE [{0}]", connCred.DatabaseName.Replace("]", "]]")), conn);
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
