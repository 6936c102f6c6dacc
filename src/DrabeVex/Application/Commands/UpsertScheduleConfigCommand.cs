/*
 * Carries the schedule settings to save: a day count and the default role given to newly added
 * users, plus the acting user's ID through ICurrentUserId. The validator checks only the day
 * count.
 */
using MediatR;
using FluentValidation;

using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 调度配置命令
    /// </summary>
    public class UpsertScheduleConfigCommand : IRequest, ICurrentUserId
    {
        /// <summary>
        /// 天数
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// 新增用户默认角色
        /// </summary>
        public ProjectRole DefaultRole { get; set; } = ProjectRole.ProjectPersonliable;

        public string CurrentUserId { get; set; }
    }



    /// <summary>
    /// 调度配置验证
    /// </summary>
    public class UpsertScheduleConfigValidator : AbstractValidator<UpsertScheduleConfigCommand>
    {

        public UpsertScheduleConfigValidator()
        {
            // Zero is accepted and only negative values fail. DefaultRole has no rule, so any enum
            // value passes.
            RuleFor(x => x.Days)
                .Must(x => x >= 0)
                .WithMessage("过程调度时间必须不能小于 0");
        }
    }



}
