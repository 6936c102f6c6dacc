using System.Net;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Tests.Web;

[Collection("program")]
public class ApiReadTests(ProgramFixture program)
{
    /// <summary>
    /// Every API read that takes no route values answers the admin without a server error: its
    /// controller, binding, validator, handler and SQL are all wired.
    /// </summary>
    [Fact]
    public async Task Every_API_read_answers_without_a_server_error()
    {
        var client = program.SetupClient();
        var reads = program.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
            .Where(e => e.Metadata.GetMetadata<HttpMethodMetadata>()?.HttpMethods.Contains("GET") == true)
            .Select(e => "/" + e.RoutePattern.RawText!.TrimStart('/'))
            .Where(path => path.StartsWith("/api/") && !path.Contains('{') && !path.StartsWith("/api/sse"))
            // Reads of one workflow's receipts, by the workflow's id in the query.
            .Where(path => path != "/api/audits/receipt-connected")
            .Distinct().ToList();

        var failed = new List<string>();
        foreach (var path in reads)
        {
            var response = await client.GetAsync(path);
            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                failed.Add($"{path}: {await response.Content.ReadAsStringAsync()}");
            }
        }

        Assert.True(reads.Count > 50);
        Assert.Empty(failed);
    }
}
