/*
 * Checks an update command for a project attribute with FluentValidation. The type is checked
 * first, and the other rules run only when it is a defined enum value. Those rules require a
 * positive Id and a non-empty Name. They also look up the stored attribute through the injected
 * repository to confirm it exists with the same type, and they refuse a disable that would leave
 * every attribute of that type disabled.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Validators
{
    public class UpdateProjectAttributeValidator : AbstractValidator<UpdateProjectAttributeCommand>
    {
        private readonly IProjectRepository _repo;

        public UpdateProjectAttributeValidator(IProjectRepository repo)
        {
            _repo = repo;

            RuleFor(x => x.Type)
                .Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t))
                .WithMessage("请指定数据类型");

            When(x => Enum.IsDefined(typeof(ProjectAttributeType), x.Type), () =>
            {
                RuleFor(x => x.Id)
                    .GreaterThan(0).WithMessage("Id 格式不正确");

                RuleFor(x => x.Name)
                    .NotEmpty().WithMessage("名称不能为空");

                RuleFor(x => x)
                    .MustAsync(ExistsAsync)
                    .When(w => w.Id > 0)
                    .WithMessage(cmd => $"该{cmd.Type.GetDescription()}不存在");

                RuleFor(x => x)
                    .MustAsync(async (UpdateProjectAttributeCommand cmd, UpdateProjectAttributeCommand _, ValidationContext<UpdateProjectAttributeCommand> ctx, CancellationToken token) =>
                    {
                        if (cmd.IsDisabled)
                        {
                            var records = await _repo.GetProjectAttributesAsync(cmd.Type);
                            // The record being updated is excluded, so this asks whether all the
                            // others are already disabled. With no other records, All returns true
                            // on the empty sequence, so disabling the only attribute also fails.
                            if (records.Where(e => e.Id != cmd.Id).All(g => g.IsDisabled))
                            {
                                // The message is built from the command and passed through the
                                // "{msg}" placeholder used by WithMessage below.
                                ctx.MessageFormatter.AppendArgument("msg", $"{cmd.Name}禁用失败，{cmd.Type.GetDescription()}不能全部禁用，请至少保留一项启用");
                                return false;
                            }
                        }
                        return true;
                    })
                    .WithMessage("{msg}");
            });
        }

        private async Task<bool> ExistsAsync(UpdateProjectAttributeCommand cmd, CancellationToken _)
        {
            var record = await _repo.GetProjectAttributeAsync(cmd.Id);
            // A record with this Id but a different type counts as not found.
            return record != null && record.Type == cmd.Type;
        }
    }
}
