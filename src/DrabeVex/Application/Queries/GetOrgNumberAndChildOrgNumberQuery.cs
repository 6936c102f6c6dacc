/*
 * Request that sends an OrgNumbers array and expects back a sequence of strings.
 */
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries;

public class GetOrgNumberAndChildOrgNumberQuery:IRequest<IEnumerable<string>>
{
    public string[] OrgNumbers { get; set; }
}
