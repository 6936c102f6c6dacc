using MediatR;
using DrabeVex.Data;

namespace DrabeVex.Application.Queries;
public class GetProjectChangesHistoryQuery : IRequest<string[]>
{
    public string Puid { get; set; }

    public DateTime? VersionedOn { get; set; }

    /// <summary>
    /// This default applies only to object-initialiser use. The constructor overwrites it, so
    /// passing no statuses yields an empty array, not Approved.
    /// </summary>
    public AuditStatus[] Status { get; set; } = [AuditStatus.Approved];

    public GetProjectChangesHistoryQuery(string puid, DateTime? versionedOn, params AuditStatus[] status)
    {
        Puid = puid;
        Status = status;
        VersionedOn = versionedOn;
    }
}
