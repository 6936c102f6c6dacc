using System;
using System.ComponentModel;
using Dapper.Smoothie;
using DrabeVex.Domain;
using NodaTime;

namespace DrabeVex.Domain;

/// <summary>
/// 待办事项
/// </summary>
public class TodoInfo
{
    /// <summary>
    /// 唯一标识
    /// </summary>
    [ExplicitKey]
    [Description("Id")]
    public string Id { get; set; }

    /// <summary>
    /// 数据 Key
    /// </summary>
    [Description("数据 Key")]
    public string DataKey { get; set; }

    /// <summary>
    /// 待办事项名称
    /// </summary>
    [Description("名称")]
    public string Name { get; set; }

    /// <summary>
    /// 数据类型
    /// </summary>
    [Description("数据类型")]
    public AuditType Type { get; set; }

    /// <summary>
    /// 数据类型名称
    /// </summary>
    [Description("数据类型名称")]
    [Write(false)]
    public string TypeName => Type.GetDescription();

    /// <summary>
    /// 用户 ID
    /// </summary>
    [Description("用户 ID")]
    public string UserId { get; set; }

    /// <summary>
    /// 用户名称
    /// </summary>
    [Description("用户名称")]
    public string UserName { get; set; }

    /// <summary>
    /// 任务地址
    /// </summary>
    [Description("任务地址")]
    public string Url { get; set; }

    /// <summary>
    /// 任务标题
    /// </summary>
    [Description("任务标题")]
    public string Title { get; set; }

    /// <summary>
    /// 接收状态
    /// </summary>
    [Description("接收状态")]
    public TodoStatus Status { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [Description("创建时间")]
    public DateTime CreatedOn { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    [Description("修改时间")]
    public DateTime ModifiedOn { get; set; }

    /// <summary>
    /// 是否删除
    /// </summary>
    [Description("是否删除")]
    public bool IsDeleted { get; set; }

    /// <summary>
    /// 是否已发送
    /// </summary>
    [Description("是否已发送")]
    public bool HasDelivered { get; set; }

    /// <summary>
    /// 计划完成时间
    /// </summary>
    [Description("计划完成时间")]
    public LocalDate? TargetEndTime { get; set; }

    /// <summary>
    /// 责任人 ID
    /// </summary>
    [Description("责任人 ID")]
    public string ResponsiblePersonId { get; set; }

    /// <summary>
    /// 责任人姓名
    /// </summary>
    [Description("责任人姓名")]
    public string ResponsiblePersonName { get; set; }

    /// <summary>
    /// 工作流 ID
    /// </summary>
    [Description("工作流 ID")]
    public string AuditId { get; set; }

    /// <summary>
    /// 移动端 OA 展示标题
    /// </summary>
    [Description("移动端 OA 展示标题")]
    public string AuditTitle { get; set; }

    /// <summary>
    /// 工作流 ID
    /// </summary>
    [Description("工作流 ID")]
    public string Remark { get; set; }

    /// <summary>
    /// 移动端 OA 展示标题
    /// </summary>
    [Description("移动端 OA 展示标题")]
    public TodoFromType FromType { get; set; }

    /// <summary>
    /// Stored separately from Status; GetTodoType derives a value from Status and need not match
    /// it.
    /// </summary>
    public TodoType TodoType { get; set; }

    public TodoType GetTodoType()
    {
        if (Status == TodoStatus.ToDo)
            return TodoType.Todo;
        else if (Status == TodoStatus.ToRead || Status == TodoStatus.Done)
            return TodoType.ToRead;
        else return TodoType.None;
    }
}
