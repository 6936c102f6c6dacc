/*
 * Creates or updates a page content record keyed by Key through a MediatR request. The validator
 * requires Key and Data. Inside one database transaction, the handler loads the record by Key. If
 * none is found, it inserts a new one with both creation and modification stamps. Otherwise it
 * overwrites Data, clears the deleted flag and refreshes only the modification stamps. The
 * injected IDateTime and ICurrentUserService supply the time and user for every stamp.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Dynamic;

using Dapper;
using Dapper.Smoothie;
using MediatR;
using FluentValidation;
using Microsoft.Extensions.Logging;

using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Application.Interfaces;


namespace DrabeVex.Application.Commands
{
    public class UpdatePageContentCommand : IRequest
    {
        /// <summary>
        /// 关键字
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public ExpandoObject Data { get; set; }
    }

    /// <summary>
    /// 页面内容验证
    /// </summary>
    public class UpdatePageContentCommandValidator : AbstractValidator<UpdatePageContentCommand>
    {

        public UpdatePageContentCommandValidator()
        {
            // NotEmpty rejects null, empty and whitespace-only strings, so an update can never
            // target a blank key.
            RuleFor(x => x.Key)
              .NotEmpty().WithMessage("Key 不能为空");

            // ExpandoObject is enumerable, so NotEmpty rejects both a null Data and an expando
            // with no properties.
            RuleFor(x => x.Data)
                .NotEmpty().WithMessage("内容不能为空");
        }
    }

    /// <summary>
    /// Resolves the "Default" connection per call and owns it and its transaction until the method
    /// returns.
    /// </summary>
    public class UpdatePageContentCommandHandler : IRequestHandler<UpdatePageContentCommand>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<UpdatePageContentCommandHandler> _logger;


        public UpdatePageContentCommandHandler(IDbContext db, IDateTime time, ICurrentUserService currentUserService, ILogger<UpdatePageContentCommandHandler> logger)
        {
            this._db = db;
            _time = time;
            _logger = logger;
            this._currentUserService = currentUserService;
        }

        public async Task Handle(UpdatePageContentCommand request, CancellationToken cancellationToken)
        {
            // The connection is disposed when the using block ends, whether the call commits or
            // throws.
            using (var conn = _db.GetConnection("Default"))
            {
                // The connection must be open before BeginTransaction can be called on it.
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    try
                    {
                        // The lookup is by Key inside the transaction. A missing row leads to an
                        // insert, so this command also creates pages.
                        var page = await conn.GetAsync<PageContentInfo>(request.Key, tran);
                        if (page == null)
                        {
                            // On insert, Type and Description are stored exactly as sent, even
                            // when null or blank. CreatedOn and ModifiedOn read the clock
                            // separately, so they can differ slightly.
                            page = new PageContentInfo
                            {
                                Key = request.Key,
                                Type = request.Type,
                                Description = request.Description,
                                Data = request.Data,
                                CreatedOn = this._time.Now,
                                CreatedBy = this._currentUserService.UserId,
                                ModifiedOn = this._time.Now,
                                ModifiedBy = this._currentUserService.UserId,
                            };
                            await conn.InsertAsync(page, tran);
                        }
                        else
                        {
                            page.Data = request.Data;
                            // Resetting the flag lets an upsert revive a record that was
                            // soft-deleted earlier.
                            page.IsDeleted = false;
                            // A blank Description or an empty Type keeps the stored value, but
                            // Data is always replaced.
                            if (!request.Description.IsNullOrWhiteSpace())
                                page.Description = request.Description;

                            if (request.Type.IsNotNullAndEmpty())
                            {
                                page.Type = request.Type;
                            }

                            // CreatedOn and CreatedBy keep their loaded values, so only the
                            // modification stamps change on update.
                            page.ModifiedOn = this._time.Now;
                            page.ModifiedBy = this._currentUserService.UserId;
                            await conn.UpdateAsync(page, tran);
                        }
                        // Insert or update is committed only when it succeeded.
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On failure the error is logged and the transaction rolled back. The
                        // exception is then rethrown to the caller.
                        _logger.LogError("更新页面数据出错: {@ex}", ex);
                        tran.Rollback();
                        // A bare throw keeps the original stack trace for the caller.
                        throw;
                    }
                }
            }



        }
    }

}
