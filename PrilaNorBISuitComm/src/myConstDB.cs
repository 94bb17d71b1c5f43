/*
 * Defines text values for account categories and the script marker "_GUID$", which is also the
 * value noted beside the linked-database mark key in myConstDefine.
 */
namespace PrilaNor.BISuit.Comm
{
    public class myConstDB
    {
        //账户类别
        public const string con_Account_Category_DatabaseAccount = "databaseAccount";
        public const string con_Account_Category_NTServiceAccount = "ntServiceAccount";
        public const string con_Account_Category_LocalServiceAccount = "localServiceAccount";

        public const string con_CustScript_DBLinkMark = "_GUID$";
    }
}
