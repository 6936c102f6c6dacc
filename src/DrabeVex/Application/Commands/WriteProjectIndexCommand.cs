/*
 * A MediatR request carrying one id that returns a CommandResult.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

[RequestLogger(false)]
[RequestPerformanceLogger(false)]
public class WriteProjectIndexCommand : IRequest<CommandResult>
{
    public long Id { get; set; }
}
