/*
 * Request that carries license strings and is answered with a LicenseCheckResult.
 */
using MediatR;
using DrabeVex.Application.Commands;

namespace DrabeVex.Application.Queries;

public class GetLicenseInfoQuery : IRequest<LicenseCheckResult>
{
    public string[] License {get;set;}
}
