/*
 * Writes a user's permission list through the user repository. A true result from the repository
 * becomes success, and false becomes a failure result carrying a fixed message.
 */
using DrabeVex.Repositories;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Commands.Handlers
{
    public class UpdateUserPermissionsHandler : IRequestHandler<UpdateUserPermissionsCommand, CommandResult>
    {
        private readonly IUserRepository _repo;

        public UpdateUserPermissionsHandler(IUserRepository repo)
        {
            _repo = repo;
        }

        public async Task<CommandResult> Handle(UpdateUserPermissionsCommand request, CancellationToken cancellationToken)
        {
            var isinsert = await _repo.UpdateUserPermissionsAsync(request.UserId, request.PermissionModels);

            if (isinsert)
                return CommandResult.SuccessResult;
            else
                return new CommandResult("权限写入失败");
        }
    }
}
