using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Dapper.Smoothie;
using DrabeVex.Data;

namespace DrabeVex.Domain;

/// <summary>
/// 操作日志
/// </summary>
public class UserLog : EntityBaseWithCreated
{
    /// <summary>
    /// 唯一标识
    /// </summary>
    [Key]
    [Description("操作日志 ID")]
    public int Id { get; set; }

    /// <summary>
    /// DataKey
    /// </summary>
    [Description("数据 ID")]
    public string DataKey { get; set; }

    /// <summary>
    /// 日志类型
    /// </summary>
    [Description("操作类型")]
    public UserLogType Type { get; set; }


    /// <summary>
    /// 创建人姓名
    /// </summary>
    [Description("操作人姓名")]
    public string CreatedByName { get; set; }


    /// <summary>
    /// 日志描述
    /// </summary>
    [Description("处理意见")]
    public string Desc { get; set; }
    

    /// <summary>
    /// 备注
    /// </summary>
    [Description("备注")]
    public string Remark { get; set; }
}
