/*
 * Carries account and password, returning a CommandResult; both logging attributes are given
 * false.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

[RequestPerformanceLogger(false)]
[RequestLogger(false)]
public class LoginCommand : IRequest<CommandResult>
{
    public string Account { get; set; }

    public string Password { get; set; }
}
