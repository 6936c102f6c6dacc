/*
 * Defines a mediator request that returns a CommandResult and carries one organization's fields;
 * because it implements IOrganizationInfo, the same object serves as both the request and the
 * organization data.
 */
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

/// <summary>
/// Carries one organization record to be synced; the fields follow IOrganizationInfo.
/// </summary>
public class SyncOrganizationCommand : IRequest<CommandResult>, IOrganizationInfo
    {
        public string OrgNumber { get; set; }

        public string OrgType { get; set; }

        public OrgStatus OrgStatus { get; set; }

        public string OrgName { get; set; }

        public string OrgFullPath { get; set; }

        public string ParentOrgNumber { get; set; }

        public string OrgShortName { get; set; }

        public string OrgUniqueName { get; set; }

        /// <summary>
        /// Nullable, so a record without a modification time carries null rather than a default
        /// date.
        /// </summary>
        public DateTime? ModifyTime { get; set; }

        public string ManagerUserId { get; set; }

        public string ManagerUserName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// 机构类别标识
        /// </summary>
        public DrabeVex.OrgType Type { get; set; } = DrabeVex.OrgType.Default;
    }
