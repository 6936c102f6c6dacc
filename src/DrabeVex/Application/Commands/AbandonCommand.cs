/*
 * Request to abandon a workflow, keyed by workflow Id through HashBy. CurrentProcessPersonId
 * returns UserId until a separate person is assigned, and UserId is left out of the OpenAPI
 * description.
 */
using NorvoRix.Actors;

using MediatR;

using NSwag.Annotations;

using System.ComponentModel;

namespace DrabeVex.Application.Commands
{
    public class AbandonCommand : IRequest, IActorHash
    {
        [Description("工作流 ID")]
        public string Id { get; set; }

        [OpenApiIgnore]
        public string UserId { get; set; }

        private string _currentUser;
        public string CurrentProcessPersonId { get => _currentUser ?? UserId; set => _currentUser = value; }

        public string HashBy()
        {
            return Id;
        }
    }
}
