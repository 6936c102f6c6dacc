/*
 * Submits an audit. Before handling, InitAsync can fill in a missing audit type from the stored
 * audit_info row. HashBy groups submissions by data key or id together with the type.
 */
using Dapper;
using DrabeVex.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Mappings;
using DrabeVex.Database;
using static DrabeVex.Extensions;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;

namespace DrabeVex.Application.Commands;

public class SubmitCommand : IRequest, ISubmitAuditInfo, IRequestInit, NorvoRix.Actors.IActorHash
{
    [Description("审批类型")] public AuditType AuditType { get; set; }

    [Description("审批类型数据 Key")] public string DataKey { get; set; }

    [Description("审批主题")] public string Title { get; set; }

    [Description("审批 ID")] public string Id { get; set; }

    [Description("审批前端 URL 地址")] public string Url { get; set; }

    [Description("工作流数据")] public WorkflowSteps? Flow { get; set; }

    [Description("审批数据")]
    public WorkflowData? Data { get; set; }

    [Description("附件数据")] public WorkflowAttachmentData? Attachments { get; set; }

    [Description("关联回执流程ID")]
    public string[] ConnectedAuditIds { get; set; } = Array.Empty<string>();

    [Description("提交意见")] public string Remark { get; set; }

    [OpenApiIgnore] public string UserId { get; set; }

    /// <summary>
    /// Starts false; only EnableUpdateMode sets it.
    /// </summary>
    private bool _isUpdate = false;

    public void EnableUpdateMode()
    {
        _isUpdate = true;
    }

    public bool IsUpdate()
    {
        return _isUpdate;
    }

    public string HashBy()
    {
        // Uses DataKey when it is set and otherwise Id, joined to the type; for example, DataKey
        // null, Id "A1" and type ProjectChange give "A1_ProjectChange".
        return $"{DataKey ?? Id}_{AuditType}";
    }

    public async Task InitAsync(IServiceProvider provider)
    {
        var dbContext = provider.GetService<IDbContext>();
        // The connection is disposed when InitAsync returns, whether or not the lookup ran.
        using var conn = dbContext.GetConnection();
        
        // The lookup runs only when the type is Unset and an Id is given. If no row matches,
        // ExecuteScalarAsync returns the default AuditType.
        if (AuditType == AuditType.Unset && !string.IsNullOrWhiteSpace(Id))
        {
            var dataType = await conn.ExecuteScalarAsync<AuditType>("select audit_type from audit_info where id=@Id", new { Id });
            AuditType = dataType;
        }
    }
}
