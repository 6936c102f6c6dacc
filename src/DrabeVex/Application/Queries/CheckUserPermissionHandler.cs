/*
 * Answers whether a user holds a permission: administrators from the identity service pass at
 * once, and anyone else needs a user_permission row matching their id and kind.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Logging;
using SharpGrip.FluentValidation.AutoValidation.Mvc.Attributes;
using System.ComponentModel.DataAnnotations;

namespace DrabeVex.Application.Queries;

public class CheckUserPermissionHandler : IRequestHandler<CheckUserPermissionQuery,bool>
{
    private readonly IDbContext _db;
    private readonly IIdentityService _identityService;

    public CheckUserPermissionHandler(IDbContext db, IIdentityService identityService)
    {
        _db = db;
        _identityService = identityService;
    }
    public async Task<bool> Handle(CheckUserPermissionQuery request, CancellationToken cancellationToken)
    {
        var user= await _identityService.GetUserAsync(request.UserId);
        if (user.IsAdmin())
        {
            return true;
        }

        // The bit test passes only when every bit of Value is set in the stored value. Stored 6
        // with requested 4 gives 6 & 4 = 4, so true; requested 5 gives 6 & 5 = 4, so false.
        var query =
            "select EXISTS(select 1 from user_permission where user_id = @userId and kind = @kind and value & @value = @value)";
        return await  _db
            .GetConnection("Default")
            .ExecuteScalarAsync<bool>(query,new{userId = request.UserId,kind = request.Kind,value = request.Value} );
    }
}
