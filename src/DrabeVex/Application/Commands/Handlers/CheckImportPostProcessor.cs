/*
 * Runs after the import check handler in the MediatR pipeline. Only when that check has not
 * already ruled out the import, it sends a uniqueness check for the projects not being appended,
 * and it records any duplicated or invalid five-level Puids as errors on the same result object.
 */
using DrabeVex.Application.Models;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;
using MediatR.Pipeline;

namespace DrabeVex.Application.Commands.Handlers;

public class CheckImportPostProcessor : IRequestPostProcessor<CheckImportCommand, ProjectsImportResult>
{
    private readonly ISender _sender;

    public CheckImportPostProcessor(ISender sender)
    {
        _sender = sender;
    }

    public async Task Process(CheckImportCommand request, ProjectsImportResult response, CancellationToken cancellationToken)
    {
        if (!response.CannotImport)
        {

            // Projects whose Puid is already a key in AppendProjectDict are left out of the
            // uniqueness check.
            var checkProjects = request.Projects.Where(p => !response.AppendProjectDict.ContainsKey(p.Puid));

            // 做项目(Puid)重复性检查
            var resp = await _sender.Send(new CheckProjectUniquenessCommand
            {
                Projects = checkProjects,
                CurrentUserId = request.CurrentUserId
            }, cancellationToken).ConfigureAwait(false);

            if (resp.IsInvalid)
            {
                // The returned Puids are matched against all request projects, not only the
                // checked subset.
                var duplicatedProjects = request.Projects.Where(i => resp.DuplicatedPuids.Contains(i.Puid)).ToList();
                var invalid5Levels = request.Projects.Where(i => resp.Invalid5LevelPuids.Contains(i.Puid)).ToList();

                response.InitDuplicatedError(duplicatedProjects);
                response.Init5LevelError(invalid5Levels);
            }
        }
    }
}
