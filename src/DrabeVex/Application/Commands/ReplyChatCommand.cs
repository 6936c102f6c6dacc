/*
 * MediatR request that replies in an existing chat on an audit history entry, together with the
 * FluentValidation rules for a complete reply.
 */
using System;
using System.ComponentModel;
using System.Linq;
using NorvoRix.Actors;
using FluentValidation;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Commands
{
    public class ReplyChatCommand : IRequest
    {
        [Description("沟通的审批历史 ID")] public int WorkflowLogId { get; set; }
        [Description("聊天室 ID")] public string ChatId { get; set; } = null!;
        [Description("发起人账号")] public string UserId { get; set; } = null!;
        [Description("消息")] public string Message { get; set; } = null!;
        public bool IsFromMobile { get; set; }

        [Description("@ 人员列表")] public string[] AtUserIds { get; set; } = Array.Empty<string>();
    }

    public class ReplyChatCommandValidator : AbstractValidator<ReplyChatCommand>
    {
        public ReplyChatCommandValidator()
        {
            // NotEmpty on an int rejects 0, which is the value when no log id is sent.
            RuleFor(x => x.WorkflowLogId).NotEmpty().WithMessage("回复审批单不能为空");
            RuleFor(x => x.ChatId).NotEmpty().WithMessage("回复沟通数据不完整");
            
            // Together these two rules demand a message or at least one mention. An empty Message
            // with no mentions fails both rules with the same text, while an empty Message with
            // ["u1"] passes.
            When(x => x.Message.IsNullOrEmpty(), () => RuleFor(x => x.AtUserIds).NotEmpty().WithMessage("回复内容不能为空"));
            When(x => x.AtUserIds?.Any() != true, () => RuleFor(x => x.Message).NotEmpty().WithMessage("回复内容不能为空"));
        }
    }
}
