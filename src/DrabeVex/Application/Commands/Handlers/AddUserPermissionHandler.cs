/*
 * Grants a permission value of one kind to a user and makes sure the user ends up with a row for
 * every default kind. Existing rows are read from the user repository. A row matching the
 * requested kind is updated by OR-ing the new bits into its stored value. Every kind still
 * missing, whether from the defaults or from the request, is gathered into one batch insert.
 */
using Dapper;
using MediatR;
using DrabeVex.Domain;
using DrabeVex.Application;
using DrabeVex.Application.Interfaces;
using DrabeVex.Database;
using DrabeVex.Security;
using DrabeVex.Repositories;
using DrabeVex.Application.Models;

namespace DrabeVex.Application.Commands.Handlers
{
    public class AddUserPermissionHandler : IRequestHandler<AddUserPermissionCommand, CommandResult>
    {
        private readonly IUserRepository _repo;
        private readonly IDateTime _time;

        public AddUserPermissionHandler(IUserRepository repo, IDateTime time)
        {
            _repo = repo;
            _time = time;
        }

        public async Task<CommandResult> Handle(AddUserPermissionCommand request, CancellationToken cancellationToken)
        {
            // The dictionary maps kind to default value. Entries are removed as kinds are found,
            // so whatever remains is what the user lacks.
            var defaultPermissions = PermissionHelper.DefaultPermissionDictionary();
            var permissions = await _repo.GetUserPermissionsAsync(request.UserId);

            var insertPermissions = new List<UserPermission>();
            if (permissions.Any())
            {
                var isHasKind = false;
                // The requested kind is taken out first so the defaults batch below never inserts
                // it. It is either updated in place or added once through isHasKind.
                defaultPermissions.Remove(request.Kind);
                foreach (var item in permissions)
                {
                    if (item.Kind == request.Kind)
                    {
                        isHasKind = true;
                        // Bitwise OR keeps bits already granted. For example, stored 0b0101 with
                        // requested 0b0010 becomes 0b0111.
                        await _repo.UpdateUserPermissionAsync(new UserPermission
                        {
                            UserId = request.UserId, Kind = request.Kind,
                            Value = request.Value | item.Value, LatestUpdateOn = _time.Now
                        });
                    }

                    defaultPermissions.Remove(item.Kind);
                }

                if (!isHasKind)
                {
                    insertPermissions.Add(new UserPermission
                    {
                        UserId = request.UserId, Kind = request.Kind, Value = request.Value,
                        LatestUpdateOn = _time.Now
                    });
                }

                // Only defaults the user had no row for are left here, and they are inserted with
                // their default values.
                if (defaultPermissions.Count > 0)
                {
                    insertPermissions.AddRange(defaultPermissions.Select(p => new UserPermission
                    {
                        UserId = request.UserId, Kind = p.Key, Value = p.Value,
                        LatestUpdateOn = _time.Now
                    }));
                }
            }
            else
            {
                // A user with no rows gets every default. For the requested kind, its value is
                // OR-ed with the default, so default 1 and request 4 give 5.
                insertPermissions.AddRange(defaultPermissions.Select(s =>
                {
                    if (s.Key == request.Kind)
                    {
                        return new UserPermission
                        {
                            UserId = request.UserId, Kind = request.Kind, Value = request.Value | s.Value,
                            LatestUpdateOn = _time.Now
                        };
                    }

                    return new UserPermission
                    {
                        UserId = request.UserId, Kind = s.Key, Value = s.Value, LatestUpdateOn = _time.Now
                    };
                }));
                // A requested kind outside the defaults is not produced by the Select, so it is
                // appended separately with the plain requested value.
                if (!defaultPermissions.ContainsKey(request.Kind))
                {
                    insertPermissions.Add(new UserPermission
                    {
                        UserId = request.UserId, Kind = request.Kind, Value = request.Value,
                        LatestUpdateOn = _time.Now
                    });
                }
            }

            // Skips the repository call when nothing is missing. This happens when the user
            // already had the requested kind and every default.
            if (insertPermissions.Count > 0)
            {
                await _repo.InsertPermissionsAsync(insertPermissions);
            }


            return CommandResult.SuccessResult;
        }
    }
}
