/*
 * Checks an upsert command for a project attribute. Name and Code must be present, and no stored
 * attribute of the same type may already use the Code. These rules apply only when Type is a
 * defined enum value.
 */
using System;
using FluentValidation;
using DrabeVex.Data;
using DrabeVex.Repositories;

namespace DrabeVex.Application.Commands.Validators
{
    public class UpsertProjectAttributeValidator : AbstractValidator<UpsertProjectAttributeCommand>
    {
        public UpsertProjectAttributeValidator(IProjectRepository repo)
        {
            RuleFor(x => x.Type)
                .Must(t => Enum.IsDefined(typeof(ProjectAttributeType), t))
                .WithMessage("请指定数据类型");

            When(x => Enum.IsDefined(typeof(ProjectAttributeType), x.Type), () =>
            {
                RuleFor(x => x.Name)
                    .NotEmpty().WithMessage("名称不能为空");

                RuleFor(x => x.Code)
                    .NotEmpty().WithMessage("编码不能为空");

                RuleFor(x => x)
                    .MustAsync(async (x, token) =>
                    {
                        var record = await repo.GetProjectAttributeAsync(x.Type, x.Code);
                        return record == null;
                    })
                        .When(x => !x.Code.IsNullOrWhiteSpace())
                        .WithMessage(cmd => $"编码为{cmd.Code}的{cmd.Type.GetDescription()}已经存在");
            });
        }
    }
}
