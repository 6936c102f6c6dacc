/*
 * Validates a project attribute deletion: the id must be nonzero, and a positive id whose
 * attribute still exists is rejected while a non-deleted project references its code. The usage
 * query's filter is picked from the attribute's type, and the rejection text reaches the message
 * through a format argument.
 */
using Dapper;
using Dapper.Smoothie;
using FluentValidation;
using DrabeVex.Data;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands;

public class DeleteProjectAttributeCommandValidator : AbstractValidator<DeleteProjectAttributeCommand>
{
    public DeleteProjectAttributeCommandValidator(IDbContext db)
    {
        // For an int, NotEmpty fails only on 0; negative ids pass here and also skip the usage
        // check below.
        RuleFor(x => x.Id).NotEmpty().WithMessage("属性 ID 不能为空");

        RuleFor(x => x.Id)
            .MustAsync(async (cmd, id, context, token) =>
            {
                using var conn = db.GetConnection();
                var attr = await conn.GetAsync<ProjectAttribute>(cmd.Id);

                if (attr is not null)
                {
                    // Group codes sit in an array column, so membership uses ANY; any other type
                    // gets 1 = 1, matching every non-deleted project.
                    var filter = attr.Type switch
                    {
                        ProjectAttributeType.Category => " category_code = @Code ",
                        ProjectAttributeType.Group => " @Code = ANY(group_codes) ",
                        ProjectAttributeType.Level => " level_code = @Code ",
                        ProjectAttributeType.Type => " type_code = @Code ",
                        _ => " 1 = 1 "
                    };

                    var isUsing = await conn.ExecuteScalarAsync<bool>(
                        $"select exists(select id from project where {filter} and is_deleted = false)", new
                        {
                            attr.Code
                        });

                    if (isUsing)
                    {
                        context.MessageFormatter.AppendArgument("msg", $"项目类型{attr.Name}已被应用于项目中，不能删除");
                    }

                    return !isUsing;
                }

                return true;
            })
            .WithMessage("{msg}")
            .When(x => x.Id > 0);
    }
}
