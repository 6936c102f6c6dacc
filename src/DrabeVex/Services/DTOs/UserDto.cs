using Newtonsoft.Json;

namespace DrabeVex.Services.DTOs;

/// <summary>
/// 从主档表获取用户信息， 后续增加了身份证号字段，用于匹配。不影响原始API接口
/// </summary>
public class UserDto
{
    /// <summary>
    /// 学工号
    /// </summary>
    public string? UserId { get; set; }

    /// <summary>
    /// 姓名
    /// </summary>
    [JsonProperty("givenName")]
    public string? Name { get; set; }

    /// <summary>
    /// 邮箱
    /// </summary>
    [JsonProperty("mail")]
    public string? Email { get; set; }

    /// <summary>
    /// 身份证号
    /// </summary>
    public string? IdNumber { get; set; }

    /// <summary>
    /// 人员类型：EA 事OR_SI 社会服务工、EE 教工、EB 管理员工、EC 离退休人员、ED 其他协议、EF 实习生、EG 助学金、EHMHS 民予校、EI 中学生、EX 学生试飞账号、EY 学生、EZ 校友
    /// </summary>
    public string? UserType { get; set; }

    /// <summary>
    /// 用户状态（-1 逻辑删除、0 待发布、1 在职、2 离职）
    /// </summary>
    public UserStatus UserStatus { get; set; }

    /// <summary>
    /// 性别
    /// </summary>
    public string? Gender { get; set; }

    /// <summary>
    /// 联系方式
    /// </summary>
    public string? Mobile { get; set; }

    /// <summary>
    /// 工号
    /// </summary>
    public string? EmployeeNumber { get; set; }

    /// <summary>
    /// 组织机构编号
    /// </summary>
    public string? OrgNumber { get; set; }

    /// <summary>
    /// 组织机构名称
    /// </summary>
    public string? OrgName { get; set; }

    /// <summary>
    /// 组织机构全路径
    /// </summary>
    public string? OrgFullPath { get; set; }
    /// <summary>
    /// 最后更新时间。取当前值与RYBD取大值
    /// </summary>
    public string? ModifyTime { get; set; }
    /// <summary>
    /// 行政职务名称
    /// </summary>
    public string? Title { get; set; }
    /// <summary>
    /// 职务级别
    /// </summary>
    public string? ManagementLevel { get; set; }
    /// <summary>
    /// 职务序别
    /// </summary>
    public string? CertLevel { get; set; }
    /// <summary>
    /// 职称
    /// </summary>
    public string? Position { get; set; }
    /// <summary>
    /// 岗位名称
    /// </summary>
    public string? Tel { get; set; }
    /// <summary>
    /// 部门名称
    /// </summary>
    public string? DepartmentName { get; set; }
    /// <summary>
    /// 排序
    /// </summary>
    public string? Order { get; set; }
    /// <summary>
    /// 上一级领导学工号
    /// </summary>
    public string? ManagerUserId { get; set; }
    /// <summary>
    /// 用户代码类型
    /// </summary>
    public string? PersonTypeCode { get; set; }
    /// <summary>
    /// 用户类型文本
    /// </summary>
    public string? PersonTypeTxt { get; set; }
    /// <summary>
    /// 用户角色
    /// </summary>
    public string[] Roles { get; set; } = ["staff"];
}
