/*
 * Cached organization record that implements IOrganizationInfo and is keyed by OrgNumber through
 * the data-annotations Key attribute; the KeyAttribute alias selects that attribute over any other
 * of the same name. CacheKey builds the cache entry name from an org number. The properties carry
 * the org's type, status, names, full path, parent link, manager, description and update and sync
 * timestamps.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using KeyAttribute = System.ComponentModel.DataAnnotations.KeyAttribute;

namespace DrabeVex.Domain
{
    /// 组织信息缓存
    public class OrganizationInfo : IOrganizationInfo
    {
        /// <summary>
        /// CacheKey("1001") gives "OrganizationInfo#1001"; a null number gives "OrganizationInfo#",
        /// because interpolation writes null as empty.
        /// </summary>
        public static string CacheKey(string orgNumber)
        {
            return $"OrganizationInfo#{orgNumber}";
        }

        [Description("组织编号")]
        [Key]
        public string OrgNumber { get; set; }

        [Description("组织类型")]
        public string OrgType { get; set; }

        [Description("组织状态")]
        public OrgStatus OrgStatus { get; set; }

        [Description("部门名称")]
        public string OrgName { get; set; }

        [Description("组织全路径")]
        public string OrgFullPath { get; set; }

        [Description("父组织编号")]
        public string ParentOrgNumber { get; set; }

        [Description("组织简称")]
        public string OrgShortName { get; set; }

        [Description("组织唯一名称")]
        public string OrgUniqueName { get; set; }

        [Description("最后更新时间")]
        public System.DateTime? ModifyTime { get; set; }

        [Description("最后同步时间")]
        public System.DateTime? LatestSyncTime { get; set; }

        [Description("负责人账号")]
        public string ManagerUserId { get; set; }

        [Description("负责人姓名")]
        public string ManagerUserName { get; set; }

        [Description("部门描述")]
        public string Description { get; set; }

        /// <summary>
        /// Type starts as OrgType.Default. The DrabeVex qualifier is required because inside this
        /// class the name OrgType binds to the string property, not to the enum type.
        /// </summary>
        [Description("类型")]
        public OrgType Type { get; set; } = DrabeVex.OrgType.Default;
    }
}
