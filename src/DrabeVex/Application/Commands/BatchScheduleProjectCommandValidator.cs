/*
 * Validates a batch scheduling request for one project. The project puid and a non-empty list are
 * required, then one async rule checks each row for required fields and a completion date not
 * before today. It also rejects rows that duplicate a stored schedule of the project or another
 * row in the same batch. Rows are compared by Hash, built from account, end date and title, so
 * Remark and No do not affect duplication. Rows without a No get their 1-based position written
 * back into the command.
 */
using NodaTime;
using Dapper;

using FluentValidation;

using DrabeVex.Application.Interfaces;
using DrabeVex.Database;

using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Application.Commands;

public class BatchScheduleProjectCommandValidator : AbstractValidator<BatchScheduleProjectCommand>
{
    public BatchScheduleProjectCommandValidator(IServiceProvider provider)
    {
        // Within one rule chain, the first failing check ends that chain, so each property reports
        // at most one message.
        RuleLevelCascadeMode = CascadeMode.Stop;
        var db = provider.GetOrCreateService<IDbContext>();
        var dt = provider.GetOrCreateService<IDateTime>();

        // Today is fixed once, when the validator is built, and is not recomputed for each
        // validation call.
        var today = LocalDate.FromDateTime(dt.Now);
        RuleFor(x => x.ProjectPuid).NotEmpty().WithMessage("调度项目不能为空");

        RuleFor(x => x.ScheduleData).NotEmpty().WithMessage("调度数据不能为空");

        // The custom rule runs only for a non-empty list, so an empty one yields just the NotEmpty
        // message and no database query.
        When(x => x.ScheduleData is not null && x.ScheduleData.Any(), () =>
        {
            RuleFor(x => x).CustomAsync(async (cmd, context, token) =>
            {
                var scheduleData = cmd.ScheduleData;

                // Selects only title, account and end date, which are exactly the inputs of Hash,
                // so stored rows hash the same way as incoming ones.
                var scheduleProjects = await db.GetConnection().QueryAsync<ScheduleDataModel>(
                    "select title, person_liable_id as schedule_account, end_on as target_end_time from project_schedule ps where project_puid = @puid",
                    new
                    {
                        puid = cmd.ProjectPuid
                    });

                // 将已调度的数据转换为字典，使用Hash作为键
                var scheduleProjectDict = new Dictionary<string, ScheduleDataModel>();

                foreach (var projectPair in scheduleProjects)
                {
                    // The indexer is used instead of Add, so stored rows with equal Hash overwrite
                    // each other instead of throwing.
                    scheduleProjectDict[projectPair.Hash] = projectPair;
                }

                /*
                 * 使用字典记录每个键，并存储出现的行号数组，
                 * 重复行索引数组超过1，说明重复
                 * 用于判断重复调度数据
                 */
                var checkHashToIndexesDict = new Dictionary<string, string[]>();

                for (var i = 0; i < scheduleData.Count; i++)
                {
                    var item = scheduleData[i];
                    if (item.No.IsNullOrWhiteSpace())
                    {
                        // For example, a blank No on the third row becomes "3"; a No supplied by
                        // the caller can still equal a generated one.
                        item.No = (i + 1).ToString();
                    }

                    // 必填项非空校验
                    if (item.Title.IsNullOrWhiteSpace())
                    {
                        context.AddFailure("title", $"序号 {item.No}: 名称不能为空");
                    }

                    if (!item.TargetEndTime.HasValue)
                    {
                        context.AddFailure("target_end_time", $"序号 {item.No}: 完成时间不能为空");
                    }

                    // A missing date compares as false here, so a null TargetEndTime gets only the
                    // "cannot be empty" failure, not this one as well.
                    if (item.TargetEndTime < today)
                    {
                        context.AddFailure("target_end_time", $"序号 {item.No}: 完成时间不能选择 {today.ToDateString("yyyy-MM-dd")} 之前的时间");
                    }

                    if (item.ScheduleAccount.IsNullOrWhiteSpace())
                    {
                        context.AddFailure("schedule_account", $"序号 {item.No}: 调度人不能为空");
                    }

                    // 当前数据和db中的重复校验
                    if (scheduleProjectDict.ContainsKey(item.Hash))
                    {
                        // This failure and the in-batch duplicate failure carry no property name,
                        // unlike the field checks above.
                        context.AddFailure($"序号 {item.No}: 调度数据已存在");
                    }

                    if (checkHashToIndexesDict.ContainsKey(item.Hash))
                    {
                        // Appends this row's No to the earlier ones; rows 2 and 5 with equal Hash
                        // give ["2","5"].
                        checkHashToIndexesDict[item.Hash] = [.. checkHashToIndexesDict[item.Hash], item.No];
                    }
                    else
                    {
                        // 记录当前key及行号
                        checkHashToIndexesDict[item.Hash] = [item.No];
                    }
                }

                // 检查批量数据内部的重复
                foreach (var kvp in checkHashToIndexesDict)
                {
                    // 使用数组记录所有出现行号
                    var indices = kvp.Value;
                    // 当数组长度大于1时，说明有重复的键出现
                    if (indices.Length > 1)
                    {
                        // For ["2","5"] this builds "序号 2、序号 5", giving one failure per duplicate
                        // group, not one per row.
                        var rowIndices = indices.Select(v => $"序号 {v}").Join("、");
                        context.AddFailure($"{rowIndices} 调度数据已重复");
                    }
                }
            });
        });
    }
}
