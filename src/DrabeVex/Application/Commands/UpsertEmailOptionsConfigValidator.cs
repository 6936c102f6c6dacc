/*
 * Validates email server settings before they are saved. A missing Options object produces one
 * failure. All field rules sit inside a When block, so none of them dereference a null Options.
 * The options object's own Check results are then added as extra failures.
 */
using System;
using FluentValidation;
using Dapper;
using Dapper.Smoothie;


namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 电子邮箱配置验证
    /// </summary>
    public class UpsertEmailOptionsConfigValidator : AbstractValidator<UpsertEmailOptionsConfigCommand>
    {

        public UpsertEmailOptionsConfigValidator()
        {
            RuleFor(x => x.Options)
              .NotNull().WithMessage("邮箱配置不能为空");

            When(x => x.Options != null, () =>
            {

                RuleFor(x => x.Options.Account)
                .NotEmpty().WithMessage("邮箱账户不能为空");

                RuleFor(x => x.Options.Account.IsEmail())
                .Equal(true)
                .WithMessage("邮箱账户格式不正确，请填写正确的邮箱地址");

                // Accepts ports 1 through 65534. Both 0 and 65535 fail the strict comparisons.
                RuleFor(x => x.Options.Port)
                    .Must(x => x > 0 && x < 65535)
                    .WithMessage("邮箱服务端口不正确，必须位于 0～65535 之间");


                RuleFor(x => x.Options.Server)
                .NotEmpty().WithMessage("邮箱服务地址不能为空");
                RuleFor(x => x.Options.Server)
                    .Must(x => x == null || !x.StartsWith("http"))
                    .WithMessage("邮箱服务地址格式不正确，请使用域名，不包含协议");


                // Each string returned by Check becomes a separate failure under the property name
                // "email", so one call can report several problems.
                RuleFor(x => x.Options).Custom((options, ctx) =>
                {
                    var errors = options.Check();

                    foreach (var error in errors)
                    {
                        ctx.AddFailure("email", error);
                    }

                });
            });

        }
    }

}
