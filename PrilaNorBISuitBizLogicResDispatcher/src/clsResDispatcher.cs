using System;
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using PrilaNor.BISuit.DataAccess;

namespace PrilaNor.BISuit.BizLogic.ResDispatcher
{
    /// <summary>
    /// The portal's resource manager: the resource provider of the service management, whose
    /// credential lookups the pages call in a form that hands a failure back as a message with an
    /// empty credential.
    /// </summary>
    public class clsResDispatcher : clsResourceProvider
    {
        /// <param name="serviceMark">the local service provider mark of the portal's settings</param>
        public clsResDispatcher(string supportDBConnectionString, string serviceMark)
            : base(supportDBConnectionString)
        {
        }

        public clsConnectionCredential GetDataSourceCredential(string dataSourceID, enuAccountCategory accCategory, enuDataAccessLevel accLevel, ref string errMsg)
        {
            try
            {
                return GetConnectionCredForDataSource(dataSourceID, accCategory, accLevel);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return new clsConnectionCredential();
            }
        }

        public clsConnectionCredential GetDatabaseConnectCredential(string databaseID, enuAccountCategory accCategory, enuDataAccessLevel accLevel, out string errMsg)
        {
            errMsg = string.Empty;
            try
            {
                return GetConnectionCredForDatabase(databaseID, accCategory, accLevel);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return new clsConnectionCredential();
            }
        }

        /// <summary>
        /// A database account that may read the database. Unlike the overloads above, a failed
        /// lookup throws (errMsg stays empty): its callers, the table structure jobs, catch it and
        /// give its message, and must not go on to connect with an empty credential.
        /// </summary>
        public clsConnectionCredential GetDatabaseConnectCredential(string databaseID, out string errMsg)
        {
            errMsg = string.Empty;
            return GetConnectionCredForDatabase(databaseID, enuAccountCategory.DatabaseAccount, enuDataAccessLevel.B_ReadOnly);
        }
    }
}
