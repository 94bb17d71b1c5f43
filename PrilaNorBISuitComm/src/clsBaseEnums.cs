/*
 * Declares integer-backed enumerations for schedule frequency, parameter kinds, logic and
 * comparison operators, key-value categories, employee status and sex. Each Chinese-named enum has
 * an English twin with the same numbers, so a cast through int moves a value from one to the
 * other. For example, (enuSexEn)(int)enuSex.女 gives Female, because both are 2.
 */
namespace PrilaNor.BISuit.Comm
{
    /// <summary>
    /// [原子函数] 基础的枚举信息维护服务
    /// </summary>
    public enum enuFrequency
    {
        OneTime = 0,
        Hourly = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4,
        Yearly = 5
    }

    public enum enuParamServeObjCategory
    {
        forSSIS = 0,
        forKettle = 1
    }

    /// <summary>
    /// [原子函数] 参数设定中不同的参数类型的设计
    /// </summary>
    public enum enuParamCategory
    {
        SystemParam = 0,
        UserParam = 1,
        ConditionParam = 2
    }

    public enum enuLogicType
    {
        AND = 0,
        OR = 1
    }

    public enum enuValueCompareType
    {
        MoreThan = 0,
        LessThan = 1,
        NotMoreThan = 2,
        NotLessThan = 3,
        Equal = 4,
        NotEqual = 5,
        Contain = 6,
        NotContain = 7
    }

    public enum enuKeyValuesCategory
    {
        //[2017-06-21 Add] -- ALLMIS_Suite1.2.4 开始依次标志前面 16个键值项！
        PackageCategory = 0,
        BusinessRegion = 1,
        DataFrequency = 2,
        BusinessUserGroup = 3,
        SpecialRoleForDept = 4,
        EmployeeCategory = 5,
    }
    /// <summary>
    /// 员工状态
    /// </summary>
    public enum enuEmployeeStatus
    {
        /// <summary>
        /// Numbering starts at 1, so default(enuEmployeeStatus), which is 0, matches no named
        /// member. For example, (enuEmployeeStatusEn)(int)离职 gives Leave, because both are 5.
        /// </summary>
        在职 = 1,
        病假 = 2,
        休假 = 3,
        停职 = 4,
        离职 = 5,
        退休 = 6
    }


    /// <summary>
    /// 员工状态（英文）
    /// </summary>
    public enum enuEmployeeStatusEn
    {
        OnJob=  1,
        SickLevel = 2,
        Vacation = 3,
        Suspension = 4,
        Leave = 5,
        Retire = 6
    }

    /// <summary>
    /// 性别
    /// </summary>
    public enum enuSex
    {
        /// <summary>
        /// As with the status enums, 0 is not a member, so an unset field of this type holds an
        /// unnamed value.
        /// </summary>
        男 = 1,
        女 = 2
    }

    /// <summary>
    /// 性别（英文），with the same numbers as enuSex
    /// </summary>
    public enum enuSexEn
    {
        Male = 1,
        Female = 2
    }
}
