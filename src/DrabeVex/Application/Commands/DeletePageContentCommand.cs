/*
 * Soft-deletes page content by key. The command carries the key, the validator rejects a blank
 * key, and the handler flags matching page_content_info rows as deleted rather than removing them.
 */
using System;
using System.Threading.Tasks;
using System.Threading;


using Dapper;
using Dapper.Smoothie;
using MediatR;
using FluentValidation;


using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Application.Interfaces;


namespace DrabeVex.Application.Commands
{
    public class DeletePageContentCommand : IRequest
    {
        /// <summary>
        /// 关键字
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// 页面内容验证
    /// </summary>
    public class DeletePageContentCommandValidator : AbstractValidator<DeletePageContentCommand>
    {

        public DeletePageContentCommandValidator()
        {
            // For strings, NotEmpty fails on null, on an empty string and on whitespace only, so a
            // key such as "  " is rejected.
            RuleFor(x => x.Key)
              .NotEmpty().WithMessage("Key 不能为空");
        }
    }

    public class DeletePageContentCommandHandler : IRequestHandler<DeletePageContentCommand>
    {
        private readonly IDbContext _db;

        public DeletePageContentCommandHandler(IDbContext db)
        {
            this._db = db;
        }

        public async Task Handle(DeletePageContentCommand request, CancellationToken cancellationToken)
        {
            // The parameterized update flags every row with this key, including rows already
            // flagged. If none match, nothing changes, no error is raised and the affected-row
            // count is discarded.
            await _db.GetConnection("Default").ExecuteAsync("update page_content_info set is_deleted=true where key=@Key", new
            {
                Key = request.Key
            });
        }
    }


}
