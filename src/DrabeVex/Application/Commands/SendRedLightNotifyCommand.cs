/*
 * A MediatR request with no response value that carries one target end date.
 */
using MediatR;
using NodaTime;

namespace DrabeVex.Application.Commands;

[RequestPerformanceLogger(false)]
public class SendRedLightNotifyCommand : IRequest
{
    public LocalDate TargetEndOn { get; set; }
}
