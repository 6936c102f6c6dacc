using DrabeVex.Application.Interfaces;
using DrabeVex.Domain;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// IsDisabled is nullable, which lets the query leave the disabled state unspecified.
    /// </summary>
    public class GetConfigsQuery : IRequest<IEnumerable<ConfigInfo>>
    {
        public string Key { get; set; }
        public ConfigType Type { get; set; }
        public bool? IsDisabled { get; set; }
    }

    public class GetConfigInfoQuery : IRequest<ConfigInfo>
    {
        public string Key { get; set; }

        public ConfigType Type { get; set; }
    }

    public class GetUserIdBlacklistQuery : IRequest<string[]>
    {
    }

    public class GetSetupStepsQuery : IRequest<ConfigInfo>
    {
    }

    public class GetScheduleOptionsConfigQuery : IRequest<ScheduleOptions>
    {
    }

    public class GetEmailOptionsConfigQuery : IRequest<EmailOptions>
    {
    }

    public class GetTodoTimeOptionsConfigQuery : IRequest<TodoTimeOptions>
    {
    }

    /// <summary>
    /// The only request here that implements ICurrentUserId, since navbar options are read for a
    /// particular user.
    /// </summary>
    public class GetUserNavbarOptionsConfigQuery : IRequest<NavbarOptions>, ICurrentUserId
    {
        public string CurrentUserId { get; set; }
    }
}
