/*
 * Validates a RejectCommand with the shared IAuditInfoCommandValidator rules plus two database
 * checks, each opening its own connection.
 */
using System.Runtime.InteropServices;
using FluentValidation;
using DrabeVex.Data;
using Dapper.Smoothie;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands.Validators;

/// <summary>
/// 驳回命令验证器
/// </summary>
public class RejectAuditCommandValidator : AbstractValidator<RejectCommand>
{
    public RejectAuditCommandValidator(IDbContext db)
    {
        Include(new IAuditInfoCommandValidator());

        RuleFor(x => x)
            .MustAsync(async (cmd, _, _, _) =>
            {
                using var conn = db.GetConnection();
                var old = await conn.GetAsync<AuditInfo>(cmd.Id);
                // A missing audit fails this rule. Otherwise the target must lie below Current;
                // for example, Current 3 allows steps 0 to 2.
                return old != null && cmd.RejectToStep < old.Flow.Current;
            })
            .WithMessage("只能驳回到已审批通过的节点");

        RuleFor(x => x.Id)
            .MustAsync(async (id, _) =>
            {
                using var conn = db.GetConnection();

                // Any non-deleted chat on this audit that is still in Started status blocks the
                // rejection.
                var chatids = await conn.QueryAsync<string>("select id from chat_info where audit_id = @Id and status = @Status and is_deleted = FALSE",
                    new { Id = id, Status = ChatStatus.Started });
                return !chatids.Any();
            }).WithMessage("正在沟通中,不能进行驳回");
    }
}
