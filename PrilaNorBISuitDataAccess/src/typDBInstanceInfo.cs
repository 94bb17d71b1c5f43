/*
 * Plain property holder describing one database on a server instance together with one of its
 * files: name, state, collation, recovery model, file paths, and sizes in megabytes and gigabytes.
 * It has no behavior, and nothing here fills or checks it.
 */
using System;

namespace PrilaNor.BISuit.DataAccess
{
    /// <summary>
    /// 數據庫實例
    /// </summary>
    public class typDBInstanceInfo
    {
        /// <summary>
        /// server / instance name
        /// </summary>
        public string database_InstanceName { get; set; }
        public long database_id { get; set; }
        public string database_Name { get; set; }
        public DateTime database_CreatedDate { get; set; }
        public string database_CollationName { get; set; }
        public string databsase_Status { get; set; }
        public string database_RecoveryModel { get; set; }
        public string file_TypeDesc { get; set; }
        public string file_LogicalName { get; set; }
        public string file_PhysicalName { get; set; }
        public string file_Status { get; set; }
        public long file_SizeMB { get; set; }
        public long file_SizeGB { get; set; }
    }
}
