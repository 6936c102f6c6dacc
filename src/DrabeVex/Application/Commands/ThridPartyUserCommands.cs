using DrabeVex.Domain;
using MediatR;

namespace DrabeVex.Application.Commands
{
    /// <summary>
    /// Resolves to the id of an existing user. The result is empty when both Email and Mobile are
    /// blank, and null when no user matches.
    /// </summary>
    public class TryBindThridPartyUserCommand : IRequest<string>
    {
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// Looks for an existing binding first. If none exists, it falls back to matching on id, mobile
    /// or email.
    /// </summary>
    public class AutoBindThridPartyUserCommand : IRequest<UserBindResult>
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string FromSource { get; set; }
    }

    /// <summary>
    /// HasBind is true only when a third-party binding already existed. A UserId found by matching
    /// alone comes back with HasBind false.
    /// </summary>
    public record UserBindResult(string UserId, bool HasBind = false);


    public class NewUserIdCommand : IRequest<string>
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
    }

    public class SyncThridPartyOrgCommand : IRequest
    {

        public ThridPartyOrg Org { get; set; }

        /// <summary>
        /// Where the organisation is written: ThridPartySource.System (this program's database,
        /// the default) or ThridPartySource.WeWork (the WeWork database).
        /// </summary>
        public string ToSource { get; set; } = ThridPartySource.System;
    }

    public class ThridPartyOrgSyncedNotification : INotification
    {
        public ThridPartyOrg Org { get; set; }
    }


    public class SyncThridPartyUserCommand : IRequest<ThridPartyUser>
    {
        public ThridPartyUser User { get; set; }

        private string _fromSource;

        /// <summary>
        /// Where the user comes from (a ThridPartySource value). Unless set, the user's own
        /// FromSource, as the plug-ins fill it ("wework", "feishu").
        /// </summary>
        public string FromSource
        {
            get => _fromSource ?? User?.FromSource;
            set => _fromSource = value;
        }

        /// <summary>
        /// Where the user is written: ThridPartySource.System (this program's database, the
        /// default) or ThridPartySource.WeWork (the WeWork database).
        /// </summary>
        public string ToSource { get; set; } = ThridPartySource.System;

        /// <summary>
        /// The platform user's mobile number (11 digits), which with the user's e-mail matches a
        /// user sent without an account id to a program user; the binding itself keeps none.
        /// </summary>
        public string Mobile { get; set; }
    }

    public class ThridPartyUserSyncedNotification : INotification
    {
        public ThridPartyUser User { get; set; }
    }

    public class RemoveThridPartyUserCommand : IRequest
    {
        public string UserId { get; set; }
        public string FromSource { get; set; }
    }



}
