/*
 * Validates a submitted audit whose receipt is marked Completed by checking whether the project
 * forms are filled in. The check covers the audit's first project and then the first project of
 * each connected audit. The local ValidateFormUrlAsync queries the subscription table to see
 * whether the project's source code is subscribed to form-link validation. Only then does it send
 * a ValidateFormUrlQuery through the mediator; every other case passes. The rule stops at the
 * first failing project and passes the failure text through the "msg" formatter argument.
 */
using Dapper;
using FluentValidation;
using DrabeVex.Domain;
using DrabeVex.Database;
using DrabeVex.Models;
using MediatR;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Validators;

public class ProjectReceiptThridPartyFormValidator : AbstractValidator<ISubmitAuditInfo>
{

    public ProjectReceiptThridPartyFormValidator(IServiceProvider provider)
    {
        var db = provider.GetOrCreateService<IDbContext>();
        var sender = provider.GetOrCreateService<ISender>();
        var logger = provider.GetOrCreateService<ILogger<ProjectReceiptValidator>>();

        // Returns (passed, message) and only ever fails through the query's result. A missing form
        // URL or source code, or no matching undeleted subscription row, yields (true, empty).
        Func<IProject, string, Task<(bool, string)>> ValidateFormUrlAsync = async (project, userId) =>
        {
            if (project.FormUrl.IsNotNullAndWhiteSpace() && project.FromSourceCode.IsNotNullAndWhiteSpace())
            {
                // 只检查有使用了开放平台的SourceCode需验证表单
                var sql = @"SELECT exists(select 1 from standard_api_subscription where api_type = @ApiType and app_key=@FromSourceCode and is_deleted=false)";
                // The SQL EXISTS yields a single boolean, so Dapper's scalar call maps it straight
                // to bool.
                if (await db.GetConnection().ExecuteScalarAsync<bool>(sql, new { FromSourceCode = project.FromSourceCode, ApiType = ApiDataType.ReceiptFormLinkValidate }))
                {
                    return await sender.Send(new ValidateFormUrlQuery()
                    {
                        Puid = project.Puid,
                        UserId = userId,
                    });
                }
                else
                {
                    return (true, string.Empty);
                }
            }
            return (true, string.Empty);
        }
        ;
        // Any CompleteType other than Completed, including a null receipt, passes without checking
        // forms. The failure text is passed through the "msg" argument because WithMessage uses
        // "{msg}".
        RuleFor(x => x).MustAsync(async (cmd, a, context, token) =>
        {
            if (cmd.Data?.ReceiptData?.CompleteType != ReceiptCompleteType.Completed)
                return true;
            var project = cmd.Data.Projects.FirstOrDefault();

            // A false ShouldValidateForm skips only this project's form check; the connected
            // audits below are still checked.
            if (project.ShouldValidateForm)
            {
                var validateResult = await ValidateFormUrlAsync(project, cmd.UserId);
                if (!validateResult.Item1)
                {
                    // An empty or whitespace message from the query is replaced by a default text,
                    // so the "{msg}" placeholder is never blank.
                    var msg = validateResult.Item2.IsNotNullAndWhiteSpace() ? validateResult.Item2 : "项目表单内容填写不完整";
                    context.MessageFormatter.AppendArgument("msg", msg);

                    return false;
                }
            }

            if (cmd.ConnectedAuditIds.Any())
            {

                // The ID array is bound as one parameter for ANY, so one query loads every
                // connected audit. IDs with no matching row simply return fewer rows.
                var auditeModels = await db.GetConnection().QueryAsync<AuditModel>("select data from audit_info where id=ANY(@Ids)", new
                {
                    Ids = cmd.ConnectedAuditIds
                });
                foreach (var auditModel in auditeModels)
                {
                    // Only the first project of each connected audit is checked.
                    var connectedProject = auditModel.Data.Projects.First();
                    if (!connectedProject.ShouldValidateForm)
                    {
                        continue;
                    }
                    var validateResult = await ValidateFormUrlAsync(connectedProject, cmd.UserId);
                    if (!validateResult.Item1)
                    {
                        var msg = validateResult.Item2.IsNotNullAndWhiteSpace() ? validateResult.Item2 : "表单内容填写不完整";
                        // The message is prefixed with the connected project's title so the user
                        // can tell which linked receipt failed.
                        context.MessageFormatter.AppendArgument("msg", $"关联回执项目 {connectedProject.Title} {msg}");
                        return false;
                    }

                }
            }

            return true;
        }).WithMessage("{msg}");

    }
}
