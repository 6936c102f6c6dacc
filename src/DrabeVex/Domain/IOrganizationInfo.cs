namespace DrabeVex.Domain
{
    /// <summary>
    /// Organization record contract.
    /// </summary>
    public interface IOrganizationInfo
    {
        string OrgNumber { get; set; }

        /// <summary>
        /// A string field, separate from Type, which uses the OrgType enum.
        /// </summary>
        string OrgType { get; set; }

        OrgStatus OrgStatus { get; set; }

        OrgType Type { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        string OrgName { get; set; }

        /// <summary>
        /// The full hierarchy path of the department.
        /// </summary>
        string OrgFullPath { get; set; }

        /// <summary>
        /// 上级部门Id
        /// </summary>
        string ParentOrgNumber { get; set; }

        /// <summary>
        /// 简称
        /// </summary>
        string OrgShortName { get; set; }

        /// <summary>
        /// 唯一名称
        /// </summary>
        string OrgUniqueName { get; set; }

        /// <summary>
        /// 部门领导用户Id
        /// </summary>
        string ManagerUserId { get; set; }

        string ManagerUserName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        string Description { get; set; }

    }
}
