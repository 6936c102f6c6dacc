/*
 * Search requests over the shared SearchProjectsRequest filters, one returning matching project
 * ids and the other their count.
 */
using MediatR;
using DrabeVex.Data;
using DrabeVex.Domain;


namespace DrabeVex.Application.Queries;

[RequestPerformanceLogger(10000)]
public class SearchProjectsQuery : SearchProjectsRequest, IRequest<IEnumerable<long>>;

[RequestPerformanceLogger(10000)]
public class SearchProjectsCountQuery : SearchProjectsRequest, IRequest<int>;
