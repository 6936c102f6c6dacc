/*
 * Declares user-message and system-message search filters; every filter is nullable, and both
 * carry a current user id and text Q.
 */
using MediatR;

namespace DrabeVex.Application.Queries;

public interface IUserMessageSearch
{
    bool? HasRead { get; set; }
    string? CurrentUserId { get; set; }
    string? Q { get; set; }
}

public interface ISystemMessageSearch
{
    bool? IsPublished { get; set; }
    string? CurrentUserId { get; set; }
    bool? IsDeleted { get; set; }
    string? Q { get; set; }
}
