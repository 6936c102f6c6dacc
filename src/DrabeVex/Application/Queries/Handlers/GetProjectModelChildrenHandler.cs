/*
 * Finds a project's sub-projects through an id numbering in which descendants have ids below
 * ProjectIdTree.NextOf(id) and one id_level deeper per generation. Direct children found by that
 * range and level are passed to GetProjectCenterModelsQuery through ISender, with the current
 * user's id, to build the returned models. The sub-project query returns Project rows itself,
 * either the next level only or every deeper level under the same AncestorId.
 */
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Application.Interfaces;
using DrabeVex.Data;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetProjectModelChildrenHandler : IRequestHandler<GetProjectModelChildrenQuery, IEnumerable<IProjectCenterModel>>,
        IRequestHandler<GetSubProjectsQuery, IEnumerable<IProject>>
    {
        private readonly ProjectIdTree _tree;
        private readonly IDbContext _db;

        private readonly ISender _sender;
        private readonly ICurrentUserService _currentUser;
        public GetProjectModelChildrenHandler(ProjectIdTree tree, IDbContext db, ISender sender,ICurrentUserService currentUser)
        {
            _tree = tree;
            _db = db;
            _sender = sender;
            _currentUser = currentUser;
        }
        public async Task<IEnumerable<IProjectCenterModel>> Handle(GetProjectModelChildrenQuery request, CancellationToken cancellationToken)
        {
            // The tree computes the level from the id alone, so no row is read before the bounds
            // are known.
            var level = _tree.LevelOf(request.Id);
            // 到最底层的项目，没有子项目
            if (level == _tree.LevelCount)
            {
                return Enumerable.Empty<IProjectCenterModel>();
            }
            var fatherId = request.Id;
            var nextId = _tree.NextOf(fatherId);
            var nextLevel = level + 1;
            // Children lie strictly between fatherId and nextId at exactly nextLevel; deeper
            // descendants in that range fail the level test.
            var childrenIds = (await _db.GetConnection()
                .QueryAsync<long>(
                    @"select p.id from project p where p.id>@fatherId and p.id<@nextId and p.id_level=@nextLevel and p.is_deleted=false order by p.id",
                    new { fatherId, nextId, nextLevel }));
            return  await _sender.Send(new GetProjectCenterModelsQuery(_currentUser.UserId, childrenIds.ToArray()),cancellationToken);
        }

        public async Task<IEnumerable<IProject>> Handle(GetSubProjectsQuery request, CancellationToken cancellationToken)
        {
            var subs = await GetSubProjectsAsync(request.Id, request.AllSubs);
            return subs;
        }
        private async Task<IEnumerable<IProject>> GetSubProjectsAsync(long pid, bool allSubs = false)
        {
            // Here the level comes from the stored row, and an unknown pid gives an empty result.
            var thisProject = await _db.GetConnection().Where<Project>(p => p.Id == pid).FirstOrDefaultAsync();

            // 到最底层的项目，没有子项目
            if (thisProject == null || thisProject.IdLevel == _tree.LevelCount)
            {
                return Enumerable.Empty<IProject>();
            }

            var nextId = _tree.NextOf(pid);
            var nextLevel = thisProject.IdLevel + 1;
            if (allSubs)
            {
                // Every descendant: ids above pid and below nextId at nextLevel or deeper, sharing
                // the parent's AncestorId.
                return await _db.GetConnection().Where<Project>(p =>
                    p.AncestorId == thisProject.AncestorId && p.IsDeleted == false && p.Id > pid && p.Id < nextId && p.IdLevel >= nextLevel).QueryAsync();
            }

            // The range includes pid, but pid's own row is dropped because its level is not
            // nextLevel.
            return await _db.GetConnection().Where<Project>(p =>
                    p.Id >= pid && p.Id < nextId && p.IsDeleted == false &&
                    p.IdLevel == nextLevel)
                .QueryAsync();
        }
    }
}
