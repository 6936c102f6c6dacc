/*
 * Reset request for a workflow by Id. UserId is left out of the OpenAPI description, and HashBy
 * keys the request by workflow Id.
 */
using NorvoRix.Actors;

using MediatR;

using NSwag.Annotations;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class ResetCommand : IRequest, IActorHash
    {
        [Description("工作流 ID")]
        public string Id { get; set; }


        [OpenApiIgnore]
        public string UserId { get; set; }


        public string HashBy()
        {
            return Id;
        }
    }
}
