/*
 * Holds one database account's identity, credentials and access settings; the constructors chain
 * so that each sets the category and access level and, unless given, IsIncluedDB true and
 * IsForSSISPackage false.
 */
using System.Security;

using PrilaNor.BISuit.Framework;


namespace PrilaNor.BISuit.DataAccess
{
    public class typDBAccount
    { 
        public string AccountID { get; set; }
        public enuAccountCategory AccountCategory { get; set; }
        public enuDataAccessLevel AccessLevel { get; set; }
        public string AccountDomain { get; set; }
        public string AccountName { get; set; }
        public string AccountPwd { get; set; }
        public int IsReadOnly { get; set; }
        public bool IsIncluedDB { get; set; }
        public bool IsForSSISPackage { get; set; }

        public bool IsEmpty
        {
            // True whenever AccountName is null or empty, whatever the other fields hold.
            get { return string.IsNullOrEmpty(this.AccountName); }
        }

        public typDBAccount()
            : this(enuAccountCategory.NoNeedControl, enuDataAccessLevel.A_NoNeedControl)
        {
        }

        public typDBAccount(enuAccountCategory accCategory, enuDataAccessLevel accLevel)
            : this(accCategory, accLevel, true, false)
        {
        }

        public typDBAccount(enuAccountCategory accCategory, enuDataAccessLevel accLevel, bool includDB, bool forSSISPackage)
            : base()
        {
            this.AccountCategory = accCategory;
            this.AccessLevel = accLevel;
            this.IsIncluedDB = includDB;
            this.IsForSSISPackage = forSSISPackage;
        }
    }
}
