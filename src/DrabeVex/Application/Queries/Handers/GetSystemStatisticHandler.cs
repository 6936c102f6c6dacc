/*
 * Collects usage figures for the system into a SystemStatisticModel: user, disabled-user, project
 * and top-level project counts, the names of active root organizations, the stored SystemId row
 * and build details from LeanApp. All queries run one after another on a single connection.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using MediatR;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;
using Dapper.Smoothie;

namespace DrabeVex.Application.Queries.Handers
{
    public class GetSystemStatisticHandler : IRequestHandler<GetSystemStatisticQuery, SystemStatisticModel>
    {
        readonly IDbContext _db;
        readonly IConfiguration _config;

        public GetSystemStatisticHandler(IDbContext db, IConfiguration config)
        {
            _db = db;
            _config = config;
        }

        public async Task<SystemStatisticModel> Handle(GetSystemStatisticQuery request, CancellationToken cancellationToken)
        {
            using var conn = _db.GetConnection();
            // Counts every user, disabled ones included; the next query counts disabled users
            // only.
            var userCount = await conn.Where<UserInfo>(_ => true).CountAsync();
            var disabledUserCount = await conn.Where<UserInfo>(u => u.IsDisabled).CountAsync();
            var projectCount = await conn.Where<Data.Project>(p => p.IsDeleted == false).CountAsync();
            var topLevelProjectCount = await conn.Where<Data.Project>(p => p.IdLevel == 1).And(p => p.IsDeleted == false).CountAsync();
            // Root organizations are those with status 1, type 0 and a null or empty parent
            // number. Their names, sorted by org number, are later joined as, for example, "A, B".
            var rootOrgs = await conn.Where<OrganizationInfo>(o => (int)o.OrgStatus == 1)
                .And("parent_org_number is null or parent_org_number = ''")
                .And(o => (int)o.Type == 0)
                .OrderBy(o => o.OrgNumber)
                .QueryAsync(o => o.OrgName);
            // The SystemId row supplies both ClientId (its key) and LicenseKey (its content); both
            // are null when the row is missing.
            var @lic = await conn.Where<ConfigInfo>(c => c.Type == ConfigType.SystemId).FirstOrDefaultAsync();
            var appInfo = LeanApp.GetCurrent();

            return new SystemStatisticModel
            {
                ClientId = lic?.Key,
                ClientInfo = appInfo,
                AppInfo = new UsageDataModel
                {
                    UserCount = userCount,
                    UserDisabledCount = disabledUserCount,
                    ProjectCount = projectCount,
                    TopLevelProjectCount = topLevelProjectCount,
                    CompanyInfo = string.Join(", ", rootOrgs)
                },
                AppVersion = LeanApp.Version,
                FingerPrint = LeanApp.FingerPrint,
                LicenseKey = lic?.Content,
                AppId = LeanApp.AppId
            };
        }
    }
}
