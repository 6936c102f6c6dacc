using System.ComponentModel;

namespace DrabeVex.Domain;

/// <summary>
/// 审核类型（是一张单据或其他数据进行审核的规则）
/// </summary>
public enum WorkflowType
{
    /// <summary>
    /// 下发
    /// </summary>
    [Description("下发")]
    Issue = 10,

    /// <summary>变更</summary>
    [Description("变更")] Change = 11,

    /// <summary>
    /// 回执
    /// </summary>
    [Description("回执")]
    Receipt = 20,

    /// <summary>
    /// 已审回执
    /// </summary>
    [Description("已审回执")]
    AuditedReceipt = 21,

    /// <summary>
    /// 过程调度
    /// </summary>
    [Description("过程调度")]
    ProcessSchedule = 50
}

public enum JumpType
{
    [Description("待办/待阅")] Todo = 0,

    [Description("邮件")] Email = 10,

    [Description("文件")] File = 20
}

/// <summary>
/// Values fall into ranges: UserStatus at 10, 101–106 for system settings, 1000–1002 for
/// SystemLicense, SystemId and LicenseBlackList, and UserNavbarOptions at 1200. A new key needs an
/// unused number.
/// </summary>
public enum ConfigType
{
    /// <summary>
    /// This member shares its name with the UserStatus type used elsewhere, but it is a ConfigType
    /// value.
    /// </summary>
    [Description("用户状态")]
    UserStatus = 10,

    [Description("用户账号黑名单")]
    UserIdBlackList = 101,

    [Description("系统设置进度")]
    SystemStepupInfo = 102,

    [Description("系统访问地址")]
    SystemWebHost = 103,

    /// <summary>
    /// 计划任务调度设置
    /// </summary>
    [Description("过程调度")]
    ScheduleConfig = 104,

    [Description("邮箱配置")]
    EmailSettings = 105,

    [Description("待办时间配置")]
    TodoTimeSettings = 106,

    /// <summary>
    /// The numbering jumps from 106 to 1000, leaving unused values between the two groups.
    /// </summary>
    [Description("系统证书")]
    SystemLicense = 1000,
    [Description("系统ID")]
    SystemId = 1001,
    [Description("系统证书黑名单")]
    LicenseBlackList = 1002,
    [Description("用户导航栏配置")]
    UserNavbarOptions = 1200
}
