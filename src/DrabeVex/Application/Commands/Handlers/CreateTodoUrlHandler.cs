using NorvoRix.Actors;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using System;
using Dapper.Smoothie;

namespace DrabeVex.Application.Commands.Handlers
{
    public class CreateTodoUrlHandler : IRequestHandler<CreateJumpUrlCommand, string>, IRequestHandler<VisitJumpUrlCommand>
    {
        private readonly IDbContext _db;
        private readonly IDateTime _time;
        private readonly INorvoRixActorService _actor;

        public CreateTodoUrlHandler(IDbContext db, IDateTime time, INorvoRixActorService actor)
        {
            _db = db;
            _time = time;
            _actor = actor;
        }
        public async Task<string> Handle(CreateJumpUrlCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection(Databases.Default);
            var model = new JumpUrl
            {
                Id = request.Id ?? ObjectId.NewId().ToString(),
                TargetUrl = request.Url,
                Type = request.Type,
                Remark = request.Remark,
                Description = request.Description,
                CreatedOn = _time.Now
            };
            await conn.IfNotExists<JumpUrl>(u => u.Id == model.Id).InsertAsync(model);
            return WebExtensions.GetJumpUrl(model.Id);
        }

        public async Task Handle(VisitJumpUrlCommand request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection(Databases.Default);
            var model = await conn.GetAsync<JumpUrl>(request.Id);
            // Unknown Ids are ignored without an error.
            if (model != null)
            {
                model.ViewCount += 1;
                model.ModifiedOn = _time.Now;
                await conn.UpdateAsync(model);

                if(model.Type == JumpType.Todo)
                {
                    await UpdateReadTodoStatusAsync(model.Id);
                }
            }
        }

        private async Task UpdateReadTodoStatusAsync(string todoId)
        {
            using var conn = _db.GetConnection(Databases.Default);
            TodoInfo todo = await conn.GetAsync<TodoInfo>(todoId);
            
            if (todo != null && todo.Status == TodoStatus.Done)
            {
                todo.Status = TodoStatus.NoNeed;
                todo.ModifiedOn = this._time.Now;
                todo.IsDeleted = true;
                await conn.UpdateAsync(todo);
                this._actor.Send(new EliminateOATaskCommand(todo.UserId, todo.Id));
            }
        }
    }
}
