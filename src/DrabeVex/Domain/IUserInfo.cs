/*
 * Flat user profile that combines identity, contact data, organization placement, manager link and
 * roles.
 */
namespace DrabeVex.Domain
{
    public interface IUserInfo
    {
        string UserId { get; set; }

        string UserType { get; set; }

        string Name { get; set; }

        string Avatar { get; set; }

        /// <summary>
        /// An enum with Disabled 0 and Normal 1. IsDisabled below is a separate bool, so the two
        /// are independent properties.
        /// </summary>
        UserStatus UserStatus { get; set; }

        string Gender { get; set; }

        string Mobile { get; set; }

        string Email { get; set; }

        string EmployeeNumber { get; set; }

        string IdNumber { get; set; }

        string OrgNumber { get; set; }

        string OrgName { get; set; }

        string OrgShortName { get; set; }

        string OrgFullPath { get; set; }

        string Title { get; set; }

        string ManagementLevel { get; set; }

        string CertLevel { get; set; }

        string Position { get; set; }

        string Tel { get; set; }

        string DepartmentName { get; set; }

        string Order { get; set; }

        string ManagerUserId { get; set; }

        string ManagerUserName { get; set; }

        string Description { get; set; }

        string Remark { get; set; }

        /// <summary>
        /// 离职
        /// </summary>
        bool IsDisabled { get; set; }

        /// <summary>
        /// An array of role names, the same shape as ICurrentUserService.Roles.
        /// </summary>
        string[] Roles { get; set; }

        string EmailId { get; set; }
    }
}
