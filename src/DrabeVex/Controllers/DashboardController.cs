/*
 * Exposes two signed-in dashboard reads, each binding its query from the query string and
 * returning Mediator's result unchanged. One returns overall project statistics, and the other
 * returns a series keyed by LocalDate.
 */
using System.Threading.Tasks;
using DrabeVex.Application.Queries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[OpenApiTag("仪表盘模块")]
[Authorize]
[Route("/api/dashboard")]
public class DashboardController : ApiController
{
    [HttpGet("data")]
    [OpenApiOperation("仪表盘项目统计", "仪表盘项目统计")]
    public async Task<DashboardModel> GetData([FromQuery] GetDashboardQuery query)
    {
        var data = await Mediator.Send(query);
        return data;
    }

    [HttpGet("range-data")]
    [OpenApiOperation("仪表盘项目时序统计", "仪表盘项目时序统计")]
    public async Task<List<DashboardModelItem<LocalDate>>> UpdateUserPassword([FromQuery] GetDashboardProjectRangeQuery query)
    {
        var data = await Mediator.Send(query);
        return data;
    }
}
