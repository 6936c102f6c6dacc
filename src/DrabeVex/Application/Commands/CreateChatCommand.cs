/*
 * MediatR request that opens a chat on an audit with a first message and optional @-mentioned
 * users, together with the FluentValidation rules it must pass.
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
    public class CreateChatCommand : IRequest
    {
        [Description("聊天室 ID")] public string ChatId { get; set; } = null!;

        [Description("发起人账号")]
        public string UserId { get; set; } = null!;

        /// <summary>
        /// 沟通主题若不传则默认为发送的消息
        /// </summary>
        [Description("沟通主题")]
        public string Title { get; set; } = null!;

        /// <summary>
        /// 审批流 ID
        /// </summary>
        [Description("审批流 ID")]
        public string AuditId { get; set; } = null!;

        [Description("消息")] public string Message { get; set; } = null!;
        public bool IsFromMobile { get; set; }

        [Description("@ 人员列表")] public string[] AtUserIds { get; set; } = Array.Empty<string>();
    }

    public class CreateChatCommandValidator : AbstractValidator<CreateChatCommand>
    {
        public CreateChatCommandValidator()
        {
            RuleFor(x => x.AuditId).NotEmpty().WithMessage("工作流 ID 不能为空");

            // This rule only runs when AuditId is empty, which the rule above already rejects.
            // Such a request therefore reports both errors unless users are mentioned.
            When(x => x.AuditId.IsNullOrEmpty(),
                () => RuleFor(x => x.AtUserIds).NotEmpty().WithMessage("发起沟通时沟通人列表不能为空"));

            // Mentioning anyone requires a non-empty message. With no mentions, or a null list,
            // the message may be empty.
            When(x => x.AtUserIds?.Any() ?? false, () => RuleFor(x => x.Message).NotEmpty().WithMessage("回复内容不能为空"));
        }
    }
}
