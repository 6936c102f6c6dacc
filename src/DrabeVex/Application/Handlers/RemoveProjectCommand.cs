/*
 * MediatR request naming the project puid to remove and the acting user, with the user exposed
 * through ICurrentUserId.
 */
using DrabeVex.Application.Interfaces;
using MediatR;

namespace DrabeVex.Application.Handlers
{
    public class RemoveProjectCommand: IRequest, ICurrentUserId
    {
        public string CurrentUserId { get; set; } = null!;
        public string Puid { get; set; } = null!;
    }
}
