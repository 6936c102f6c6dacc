/*
 * Works out the effective permissions of a user. The hard-coded user id and admin users get every
 * PermissionKind with int.MaxValue as the value. Other users start from the defaults in
 * PermissionHelper. Their stored user_permission rows replace the default for each kind they
 * contain, and the defaults fill in the kinds they lack.
 */
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Security;
using Dapper.Smoothie;
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using System.Collections.Generic;
using System;
using DrabeVex.Application.Models;
using DrabeVex.Application.Queries.Handlers;
using System.Linq;
using DrabeVex.Application.Interfaces;
using DrabeVex.Application;

namespace DrabeVex.Application.Queries.Handlers
{
    public class GetUserPermissionsHandler : IRequestHandler<GetUserPermissionsQuery, IEnumerable<PermissionModel>>
    {
        readonly IDbContext _db;
        readonly IIdentityService _identityService;
        public GetUserPermissionsHandler(IDbContext db,IIdentityService identityService)
        {
            _db = db;
            _identityService = identityService;
        }
        public async Task<IEnumerable<PermissionModel>> Handle(GetUserPermissionsQuery request, CancellationToken cancellationToken)
        {
            var user =await _identityService.GetUserAsync(request.UserId);

            // Admin access covers every kind defined in PermissionKind, and int.MaxValue works as
            // the highest possible value.
            if (request.UserId == "drabevex"|| user.IsAdmin())
            {
                //组织机构管理员
                return GetValues<PermissionKind>().Select(s =>
                    new PermissionModel()
                    {
                        Kind = s,
                        Value = int.MaxValue
                    });
            }
            var defaultPermissionDic = PermissionHelper.DefaultPermissionDictionary();
            IEnumerable<PermissionModel>? data = await GetUserPermissionsAsync(request.UserId);


            // A user with no stored rows gets exactly the default dictionary.
            if (data == null || !data.Any())
            {
                return defaultPermissionDic.Select(s =>
                     new PermissionModel()
                     {
                         Kind = s.Key,
                         Value = s.Value
                     });
            }
       

            // Defaults are dropped for each kind the user has a stored row for, so each kind comes
            // from only one source, and stored rows win.
            foreach (var kind in data.Select(s => s.Kind))
            {
                if (defaultPermissionDic.ContainsKey(kind))
                {
                    defaultPermissionDic.Remove(kind);
                }
            }
            // Example: defaults {A:1, B:2} and stored {A:5} give {A:5, B:2}.
            data = data.Union(defaultPermissionDic.Select(s =>
                new PermissionModel()
                {
                    Kind = s.Key,
                    Value = s.Value
                }));

            return data;

        }


        Task<IEnumerable<PermissionModel>> GetUserPermissionsAsync(string userId)
        {

            return _db.GetConnection().QueryAsync<PermissionModel>("select kind,value from user_permission where user_id=@userId", new {userId});

        }

        /// <summary>
        /// GetEnumValues throws at run time when TEnum is a struct but not an enum, because the
        /// struct constraint alone does not prevent this.
        /// </summary>
        public static TEnum[] GetValues<TEnum>()
            where TEnum: struct
        {
            var type = typeof(TEnum);
            return (TEnum[])type.GetEnumValues();
        }
    }
}
