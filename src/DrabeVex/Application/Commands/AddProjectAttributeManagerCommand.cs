/*
 * Assigns the listed users as managers of one attribute, identified by its code together with its
 * type.
 */
using DrabeVex.Data;
using MediatR;

namespace DrabeVex.Application.Commands;

public class AddProjectAttributeManagerCommand : IRequest<CommandResult>, IUserIdListRequest
{
    /// <summary>
    /// 用户列表
    /// </summary>
    public IEnumerable<string> UserIds { get; set; }

    public string AttributeCode { get; set; }
    public ProjectAttributeType AttributeType { get; set; }
}
