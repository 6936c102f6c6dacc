/*
 * Asks the segmenter service to refresh its user dictionary, passing an empty string, and returns
 * success. The work runs synchronously; awaiting a completed task only keeps the method async.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Services;

namespace DrabeVex.Application.Commands.Handlers;

public class RefreshUsersDictHandler : IRequestHandler<RefreshUsersDictCommand, CommandResult> {
    private readonly IDbContext _db;
    private readonly ISegmenterService _segmenterService;
    public RefreshUsersDictHandler(IDbContext db,ISegmenterService segmenterService) {
        _db = db;
        _segmenterService = segmenterService;
    }

    public async Task<CommandResult> Handle(RefreshUsersDictCommand request, CancellationToken cancellationToken) {
        _segmenterService.RefreshUserDict("");
        await Task.CompletedTask;
        return CommandResult.SuccessResult;
    }
}
