/*
 * Holds a table's schema name, table name, source category and list of fields, and serves as the
 * base for the per-database table classes. AddFieldList builds one clsDataFiled per schema row and
 * gathers the messages of the rows that fail. GenerateCreationScript is meant to be overridden,
 * and here it only throws.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using PrilaNor.BISuit.DataAccess;
using PrilaNor.BISuit.Utilities.Database;

namespace PrilaNor.BISuit.Utilities.Database
{
    public class clsDataTableBasic
    {
        #region Variables
        /// <summary>
        /// Public and filled by AddFieldList; subclasses may sort it in place while scripting.
        /// </summary>
        public List<clsDataFiled> mFieldList;
        #endregion Variables

        #region Properties 
        public string SchemaName { get; set; }
        public string TableName { get; set; }
        public enuDataSourceCategory DataSourceCategory { get; set; }
        #endregion Properties 

        #region Constructor 
        public clsDataTableBasic(string schName, string tblName, enuDataSourceCategory dsCategory) 
        {
            SchemaName = schName;
            TableName = tblName;
            DataSourceCategory = dsCategory;
            mFieldList = new List<clsDataFiled>();
        }

        #endregion Constructor

        #region Public Method 
        //return failed records
        public string AddFieldList(DataTable tblSchemaInfo, bool keepAllFailedDataIn)
        {
            // A row that throws is skipped and its message is added on its own line, while the
            // other rows are kept. The result is empty when every row succeeds or the table has no
            // rows.
            string strFailedItems = string.Empty;
            if (tblSchemaInfo != null)
            {
                foreach (DataRow dr in tblSchemaInfo.Rows)
                {
                    clsDataFiled df = null;
                    try
                    {
                        df = new clsDataFiled(dr, keepAllFailedDataIn);
                        // Repeated calls append to the list, so loading the same schema twice
                        // duplicates its fields.
                        mFieldList.Add(df);
                        
                    }
                    catch (Exception ex)
                    {
                        strFailedItems += ex.Message + System.Environment.NewLine;
                    }
                }
            }
            else
            {
                throw new Exception("The data schema is empty");
            }

            return strFailedItems;
        }
        public ArrayList GetFieldList()
        {
            // A new ArrayList holding the same field objects, so changes made to a field also show
            // in mFieldList.
            ArrayList ret = new ArrayList();
            foreach (clsDataFiled df in mFieldList) 
            {
                ret.Add(df);
            }
            return ret;
        }
        /// <summary>
        /// Generatee the whole creation script
        /// Each database should inherit from this class and overrride this method
        /// </summary>
        /// <returns></returns>
        public virtual string GenerateCreationScript()
        {
            throw new Exception("No implemented");
        }
        #endregion Public Method

    }

}
