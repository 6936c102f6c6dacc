/*
 * Carries one user's profile, organisation and manager details as a MediatR request answered with
 * a CommandResult. It implements IUserInfo, so the same object also serves as a user record.
 */
using DrabeVex.Domain;
using MediatR;
using NodaTime;
using System;
namespace DrabeVex.Application.Commands
{
    [RequestPerformanceLogger(10000)]
    public class SyncUserCommand : IRequest<CommandResult>,IUserInfo
    {
        public string Avatar { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string IdNumber { get; set; }
        public string UserType { get; set; }
        public UserStatus UserStatus { get; set; }
        public string Gender { get; set; }
        public string Mobile { get; set; }
        public string EmployeeNumber { get; set; }
        public string OrgNumber { get; set; }
        public string OrgName { get; set; }
        public string OrgFullPath { get; set; }
        public DateTime? ModifyTime { get; set; }
        public string Title { get; set; }
        public string ManagementLevel { get; set; }
        public string CertLevel { get; set; }
        public string Position { get; set; }
        public string Tel { get; set; }
        public string DepartmentName { get; set; }
        public string Order { get; set; }
        public string ManagerUserId { get; set; }
        public string ManagerUserName { get; set; }
        public string Description { get; set; }
        public string Remark { get; set; }
        public bool IsDisabled { get; set; }
        public string OrgShortName { get; set; }
        public string EmailId
        {
            get;set;
        }
        /// <summary>
        /// Unless the sender sets Roles, a new command carries the single role staff; setting it
        /// replaces that default entirely.
        /// </summary>
        public string[] Roles { get; set; } = new[] { "staff" };
    }


}
