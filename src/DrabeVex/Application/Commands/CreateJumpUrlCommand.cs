/*
 * MediatR request that describes a jump link (id, target URL, jump type, remark and description),
 * and whose handler returns a string.
 */
using DrabeVex.Actors;
using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands
{
    public class CreateJumpUrlCommand : IRequest<string>
    {
        public string Id { get; set; }
        public string Url { get; set; }
        public JumpType Type { get; set; }
        public string Remark { get; set; }
        public string Description { get; set; }
    }
}
