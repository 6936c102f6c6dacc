/*
 * Describes the editable fields of a project change form and is marked with Table("project"). Each
 * property takes its display name from the matching Data.Project member through nameof, so the
 * label always equals that member's name; for example, nameof(P.Puid) yields Puid. Attr, MousePick
 * and Description attributes carry per-field hints: read-only flags, field types such as date,
 * hypertext, select-dialog or multi-enums, and extra JSON in Extend.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Dapper.Smoothie;
using NorvoRix;
using P = DrabeVex.Data.Project;
using DrabeVex.Domain;
using NodaTime;

namespace DrabeVex.Application.Models;

/// <summary>
/// Title, EndOn, AccountabilityUnitId and AssignerId are flagged ReadOnly, while FromSourceCode,
/// TypeCode, LevelCode and CategoryCode are Required and fail DataAnnotations validation when null
/// or empty. PersonLiableId, AccepterId and LeaderId use a select-dialog through
/// project/user-picker, and OtherPersonLiableAccounts uses a multi-select-dialog whose Extend JSON
/// sets multiple to true. GroupCodes offers five fixed viewer group values and holds the chosen
/// ones as a string array. DelayOn is nullable while EndOn is not.
/// </summary>
[Table("project")]
public class ProjectChangeModel
{
    /// <summary>
    /// Id carries no display name or Attr attributes, unlike every other property here.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 项目编号
    /// </summary>    
    [DisplayName(nameof(P.Puid))]
    public string Puid { get; set; }

    /// <summary>
    /// 父项目编号
    /// </summary>    
    [DisplayName(nameof(P.ParentPuid))]
    public string ParentPuid { get; set; }

    /// <summary>
    /// 项目名称
    /// </summary>    
    [DisplayName(nameof(P.Title))]
    [Attr(ReadOnly = true)]
    public string Title { get; set; }

    /// <summary>
    /// 项目内容
    /// </summary>    
    [DisplayName(nameof(P.Content))]
    [Attr(Searchable = true)]
    [Attr(Type = "hypertext")]
    public string Content { get; set; } 

    /// <summary>
    /// 截止时间
    /// </summary>    
    [DisplayName(nameof(P.EndOn))]
    [Description(AttrDescriptions.Date)]
    [Attr(Type = "date", ReadOnly = true)]
    public LocalDate EndOn { get; set; }

    /// <summary>
    /// 延期到
    /// </summary>    
    [DisplayName(nameof(P.DelayOn))]
    [Description(AttrDescriptions.Date)]
    [Attr(Type = "date")]
    public LocalDate? DelayOn { get; set; }

    /// <summary>
    /// 其它支撑人
    /// </summary>
    [DisplayName(nameof(P.OtherPersonLiableAccounts))]
    [Attr(Extend = @"{ ""multiple"": true, ""payload"": { ""unit"" : ""single""}} ")]
    [MousePick("project/user-picker")]
    [Attr(Type = "multi-select-dialog")]
    public string[] OtherPersonLiableAccounts { get; set; }

    /// <summary>
    /// 指派单位
    /// </summary>
    [DisplayName(nameof(P.AccountabilityUnitId))]
    [Attr(ReadOnly = true)]
    public string AccountabilityUnitId { get; set; }

    /// <summary>
    /// 责任人
    /// </summary>
    [DisplayName(nameof(P.PersonLiableId))]
    [Attr(Extend = @"{ ""payload"": { ""unit"" : ""single""}} ")]
    [MousePick("project/user-picker")]
    [Attr(Type = "select-dialog")]
    public string PersonLiableId { get; set; }

    /// <summary>
    /// 下发人
    /// </summary>
    [DisplayName(nameof(P.AssignerId))]
    [Attr(ReadOnly = true)]
    public string AssignerId { get; set; }

    /// <summary>
    /// 验收人
    /// </summary>
    [DisplayName(nameof(P.AccepterId))]
    [Attr(Extend = @"{ ""payload"": { ""unit"" : ""single""}} ")]
    [MousePick("project/user-picker")]
    [Attr(Type = "select-dialog")]
    public string AccepterId { get; set; }

    /// <summary>
    /// 领导
    /// </summary>
    [DisplayName(nameof(P.LeaderId))]
    [Attr(Extend = @"{ ""payload"": { ""unit"" : ""single""}} ")]
    [MousePick("project/user-picker")]
    [Attr(Type = "select-dialog")]
    public string LeaderId { get; set; }

    /// <summary>
    /// 来源
    /// </summary>
    [DisplayName(nameof(P.FromSourceCode))]
    [Required]
    public string FromSourceCode { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    [DisplayName(nameof(P.TypeCode))]
    [Required]
    public string TypeCode { get; set; }

    /// <summary>
    /// 级别
    /// </summary>
    [DisplayName(nameof(P.LevelCode))]
    [Required]
    public string LevelCode { get; set; }

    /// <summary>
    /// 类别
    /// </summary>
    [DisplayName(nameof(P.CategoryCode))]
    [Required]
    public string CategoryCode { get; set; }

    /// <summary>
    /// 可视范围
    /// </summary>
    [DisplayName(nameof(P.GroupCodes))]
    [Attr(Extend = @"{
    ""payload"": [
        { ""label"": ""(普通)"", ""value"": ""project-viewer-normal""},
        { ""label"": ""领导(普通)"", ""value"": ""project-viewer-normal-leader""},
        { ""label"": ""领导(目标)"", ""value"": ""project-viewer-target-leader""},
        { ""label"": ""领导(交付物)"", ""value"": ""project-viewer-deliverable-leader""},
        { ""label"": ""全体领导"", ""value"": ""project-viewer-leaders""}
    ]}")]
    [Attr(Type = "multi-enums")]
    public string[] GroupCodes { get; set; }

    /// <summary>
    /// 主理人
    /// </summary>
    [DisplayName(nameof(P.ManageBy))]
    public string ManageBy { get; set; }

    /// <summary>
    /// 备注
    /// </summary>    
    [DisplayName(nameof(P.Remark))]
    [Description(AttrDescriptions.TextArea)]
    public string Remark { get; set; }

    /// <summary>
    /// 目标
    /// </summary>    
    [DisplayName(nameof(P.Target))]
    [Description(AttrDescriptions.TextArea)]
    public string Target { get; set; }

    /// <summary>
    /// 交付物
    /// </summary>    
    [DisplayName(nameof(P.Deliverable))]
    [Description(AttrDescriptions.TextArea)]
    public string Deliverable { get; set; }


    /// <summary>
    /// 是否保密
    /// </summary>    
    [DisplayName(nameof(P.IsSecret))]
    [Description(AttrDescriptions.TextArea)]
    public bool IsSecret { get; set; }


    /// <summary>
    /// 会议标题
    /// </summary>    
    [DisplayName(nameof(P.MeetingTitle))]
    [Description(AttrDescriptions.TextArea)]
    public string MeetingTitle { get; set; }


    /// <summary>
    /// 询问意见
    /// </summary>    
    [DisplayName(nameof(P.Criteria))]
    [Description(AttrDescriptions.TextArea)]
    public string Criteria { get; set; }
}
