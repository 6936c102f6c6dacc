/*
 * Result shapes for GetSystemStatisticQuery: SystemStatisticModel holds client and app identity
 * fields plus a nested UsageDataModel of counts. The identity fields are init-only, but AppInfo
 * has a public setter so it can be filled after construction. The partial query class adds no
 * members here.
 */
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Queries;

public record SystemStatisticModel
{
    public SystemStatisticModel() { }

    public string ClientId { get; init; }
    public LeanApp ClientInfo { get; init; }
    public string AppId { get; init; }
    public string AppVersion { get; init; }
    public string LicenseKey { get; init; }
    public string FingerPrint { get; init; }
    public UsageDataModel AppInfo { get; set; }
}

public record UsageDataModel
{
    public UsageDataModel(){}

    public int UserCount { get; init; }
    public int UserDisabledCount { get; init; }
    public int ProjectCount { get; init; }
    public int TopLevelProjectCount { get; init; }
    public string CompanyInfo { get; init; }
}

public partial class GetSystemStatisticQuery:IRequest<SystemStatisticModel>
{
}
