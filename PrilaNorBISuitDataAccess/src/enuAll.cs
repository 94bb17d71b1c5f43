/*
 * Declares the named integer values the data-access layer uses for SQL joins, comparison
 * operators, SQL functions, query kinds, column data types, access levels, account kinds,
 * data-source kinds and database object kinds. Within this document only enuDataSourceCategory is
 * read by other code: typTableSchemaItem uses it for a column's source and its destination, and
 * its ToCreationScript emits text only for MSSqlServer and Vertica.
 */
namespace PrilaNor.BISuit.DataAccess
{
    #region "Enumarea Region"

    public enum enuSQLJoinType
    {
        enuNone = 0,
        enuInnerJoin = 1,

        enuLeftJoin = 2,

        enuRightJoin = 3,

        enuFullJoin = 4
    }

    public enum enuSQLCompare
    {
        enuEqual = 0,   //=
        enuBig = 1,   //>
        enuSmall = 2,//<
        enuNotBig = 3,//!>
        enuNotSmall = 4,//!<

        enuNotEqual = 5,//!= or <>
        enuLikeLeft = 6,//like 'a%'
        enuLikeRight = 7,//like '%a'
        enuLikeAll = 8,//like '%a%'
        enuBetween=9,//Between
        enuIsNull=10,//IsNull
        enuIn=11,//In
        enuCustItem=12,
        enuInSubQuery=13,
        enuIsNotNull=14//IsNotNull
    }

    public enum enuSQLFun
    {
        enuNone = 0,
        enuConvert=1,
        enuIsNull=2,
        enuCount=3,
        enuMax=4,
        enuMin=5,
        enuSum=6
    }

    public enum enuQueryOperate
    {
        enuSelect=0,
        enuDelete=1,
        enuInsert=2,
        enuUpdate=3 
    }

    /// <summary>
    /// The values are not in declaration order: LONGVARCHAR=45 and XML=46 sit among the string
    /// types, INTERVALYEARTOMONTH=47 among the date types, TINYINT=44 among the numbers, and
    /// LONGVARBINARY=48 and UUID=49 among the binary types. A new member therefore needs an unused
    /// number (the highest now is 49), and the groups cannot be told apart by numeric range.
    /// </summary>
    public enum enuFieldDataType
    {
        VARCHAR=0,
        VARCHAR2=1,
        VARCHAR_MAX=2,
        NVARCHAR=3,
        NVARCHAR2=4,
        NVARCHAR_MAX=5,
        CHAR=6,
        NCHAR=7,
        TEXT=8,
        NTEXT=9,
        CHARACTER=10
        ,LONGVARCHAR=45,
        XML=46
        ,BOOLEAN=11,
        DATE=12,
        TIME=13,
        DATETIME=14,
        DATETIME2=15,
        TIMESTAMP=16
        ,SMALLDATETIME=17,
        DATETIMEOFFSET=18
        ,INTERVALYEARTOMONTH=47
        //数字数据 开始
        ,DECIMAL=19,
        NUMBER=20,
        NUMERIC=21,
        REAL=22,
        MONEY=23,
        SMALLMONEY=24,
        DOUBLE=25,
        INT=26,
        INTEGER=27,
        FLOAT=28,
        LONG=29,
        BIT=30,
        BIGINT=31,
        SMALLINT = 32,
        TINYINT = 44,
        //BINARY 开始
        ARRAY=33,
        IMAGE=34,
        CLOB=35,
        NCLOB=36,
        BLOB=37,
        BINARY=38,
        VARBINARY=39,
        VARBINARY_MAX=40,
        UNIQUEIDENTIFIER=41,
        ROWID=42,
        LONGVARBINARY=48,
        UUID=49,
        UN_SUPPORTED = 43
    }

    /// <summary>
    /// The letter prefixes A to D follow the values 0 to 3, so sorting by name gives the same order
    /// as sorting by value.
    /// </summary>
    public enum enuDataAccessLevel
    {
        A_NoNeedControl = 0,        //不需要设置权限
        B_ReadOnly = 1,             //只读
        C_ReadAndWrite = 2,         // 读/写权限
        D_SuperAccount =3           //超级管理员
    }

    public enum enuAccountCategory
    {
        DatabaseAccount = 0,
        NTServiceAccount = 1,
        LocalServiceAccount = 2,
        NoNeedControl =3
    }

    /// <summary>
    /// SFTP, SharePoint, ShareFolder and EnerpriseWeChat sit beside the database engines. If
    /// typTableSchemaItem.ToCreationScript gets any of these as the destination, or MySQL, Oracle,
    /// PostgreSQL or SQLONLINESERVER, it returns an empty string.
    /// </summary>
    public enum enuDataSourceCategory
    {
        MSSqlServer=0,
        MySQL = 1,
        Oracle = 2,
        Vertica = 3,
        PostgreSQL = 4,
        SFTP = 5,
        SharePoint = 6,
        ShareFolder = 7,
        EnerpriseWeChat = 8
        ,SQLONLINESERVER = 9
    }

    public enum enuDBObject
    {
        table = 0,
        view = 1,
        proc = 2,
        function = 3,
        trigger = 4,
        sql = 5
    }
    #endregion
}
