/*
 * Validates a single scheduling request: project, account and a completion date on or after today
 * are required. An async rule also rejects the request when the project already has a schedule
 * with the same account, end date and title.
 */
using NodaTime;
using Dapper;

using FluentValidation;

using DrabeVex.Application.Interfaces;
using DrabeVex.Database;

namespace DrabeVex.Application.Commands;

public class ScheduleProjectCommandValidator : AbstractValidator<ScheduleProjectCommand>
{
    public ScheduleProjectCommandValidator(IServiceProvider provider)
    {
        RuleLevelCascadeMode = CascadeMode.Stop;
        var db = provider.GetOrCreateService<IDbContext>();
        var dt = provider.GetOrCreateService<IDateTime>();

        var today = LocalDate.FromDateTime(dt.Now);


        RuleFor(x => x.ProjectPuid)
        .NotEmpty().WithMessage("调度项目不能为空");

        RuleFor(x => x.ScheduleAccount)
        .NotEmpty().WithMessage("调度人不能为空");

        RuleFor(x => x.TargetEndTime)
        .NotNull().WithMessage("完成时间不能为空")
        .GreaterThanOrEqualTo(today).WithMessage($"完成时间不能选择 {today.ToDateString("yyyy-MM-dd")} 之前的时间");

        // The command itself is the Dapper parameter object, filling @ProjectPuid,
        // @ScheduleAccount, @TargetEndTime and @Title by name. This rule has its own cascade, so
        // it still runs when the field rules above fail.
        RuleFor(x => x).CustomAsync(async (cmd, context, token) =>
        {
            var sql = @"select exists(select id from project_schedule where project_puid = @ProjectPuid and person_liable_id = @ScheduleAccount and end_on = @TargetEndTime and title = @Title)";

            if (await db.GetConnection().ExecuteScalarAsync<bool>(sql, cmd))
            {
                context.AddFailure("当前项目已存在相同的过程调度，请勿重复调度");
            }
        });
    }
}
