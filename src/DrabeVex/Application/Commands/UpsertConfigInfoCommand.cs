/*
 * Defines config-info commands and their FluentValidation rules. A single upsert needs a non-empty
 * key. A batch upsert needs a non-empty list, a key on each item, and one type shared by all
 * items. A batch whose items are all disabled is rejected when the stored configs of that type
 * number no more than the batch, so at least one stays enabled.
 */
using Dapper.Smoothie;
using FluentValidation;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Application.Commands;

public class UpsertConfigInfoCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = default!;

    public string Key { get; set; } = default!;

    public ConfigType Type { get; set; }

    public string? Content { get; set; }

    public string? Remark { get; set; }

    public int Rank { get; set; }

    public bool IsDisabled { get; set; }

    public bool IgnoreKey { get; set; }
}

public class BatchUpsertConfigInfoCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = default!;

    public IEnumerable<ConfigInfoModel>? Configs { get; set; }
}

public class BatchDisableConfigInfosCommand : IRequest, ICurrentUserId
{
    public string CurrentUserId { get; set; } = default!;

    public int[] Ids { get; set; } = default!;

    public bool IsDisabled { get; set; }
}

public class UpsertConfigInfoValidator : AbstractValidator<UpsertConfigInfoCommand>
{
    public UpsertConfigInfoValidator()
    {
        RuleFor(x => x.Key).NotEmpty().WithMessage("系统设置主键不能为空");
    }
}

public class BatchUpsertConfigInfoValidator : AbstractValidator<BatchUpsertConfigInfoCommand>
{
    public BatchUpsertConfigInfoValidator(IDbContext db)
    {
        RuleFor(x => x.Configs).NotEmpty().WithMessage("配置不能为空");
        RuleForEach(x => x.Configs).Must(x => x.Key.IsNotNullAndEmpty()).WithMessage("主键不能为空");
        // The distinct count of types must be 1; for example, items of types 2, 2 and 3 give 2 and
        // fail.
        RuleFor(x => x.Configs!.Select(a => a.Type).Distinct().Count()).Equal(1).WithMessage("不能同时更新多个不同类型的配置项").When(x => x.Configs != null);
        RuleFor(x => x.Configs).MustAsync(async (cmd, x, ctx, token) =>
        {
            // 全部禁用
            if (cmd.Configs!.All(a => a.IsDisabled))
            {
                var type = cmd.Configs!.First().Type;
                var rs = await db.GetConnection().Where<ConfigInfo>("type = @Type", new { Type = type }).QueryAsync();
                // For example, with three stored configs of the type, a batch disabling three
                // fails while four stored would pass; this compares row counts, not matching keys.
                if (rs.Count() <= cmd.Configs!.Count())
                {                    
                    ctx.MessageFormatter.AppendArgument("msg", $"{EnumHelper.GetDescription((ConfigType)type)}不能全部禁用，请至少保留一项启用");
                    return false;
                }
            }
            return true;
        }).WithMessage("{msg}").When(x => x.Configs != null && x.Configs.Any());
    }
}

public record ConfigInfoModel(string Key, int Type, string Content,int Rank = 0, bool IsDisabled = false,string Remark="");
