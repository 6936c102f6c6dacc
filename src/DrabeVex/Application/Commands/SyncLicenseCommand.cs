using FluentValidation;
using MediatR;

using Flurl.Http;

using DrabeVex;
using DrabeVex.Application;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// 同步最新证书命令
    /// </summary>
    public class SyncLicenseCommand : IRequest
    {

    }



}
