/*
 * Bridges script code to MediatR. Each method builds or receives a query, sends it through ISender
 * and returns the reply serialized with ToJson, so scripts only ever see JSON strings.
 */
using MediatR;
using DrabeVex.Application;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Application.Interfaces;
using DrabeVex.Models;

namespace DrabeVex.Services;

public class JintFunctionProvider : IJintFunctionProvider
{
    private readonly ISender _sender;

    public JintFunctionProvider(ISender sender)
    {
        _sender = sender;
    }

    public async Task<string> GetProjectByIdAsync(long id)
    {
        var result = await _sender.Send(new GetProjectModelQuery() { Id = id });
        return result.ToJson();
    }

    public async Task<string> GetProjectByPuidAsync(string puid)
    {
        var result = await _sender.Send(new GetProjectModelByPuidQuery() { Puid = puid });
        return result.ToJson();
    }

    public async Task<string> GetTasksByTypeAsync(object query)
    {
        // The caller supplies the request object itself, so any query type can be sent here and
        // its reply is serialized the same way.
        var result = await _sender.Send(query);
        return result.ToJson();
    }

    public async Task<string> GetWorkflowByIdAsync(string id)
    {
        var result = await _sender.Send(new GetWorkflowInfoQuery() { Id = id });
        return result.ToJson();
    }
}
