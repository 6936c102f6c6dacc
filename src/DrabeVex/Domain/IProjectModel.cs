/*
 * Extends IProject with a display name beside each stored id or code, plus the tree fields
 * HasChildren, HasSchedule and ParentId. Description attributes attach Chinese labels to several
 * name properties, and these can be read back through reflection. Listing IProjectUniquenessHash
 * again adds nothing, because IProject already inherits it.
 */
using NodaTime;
using System.ComponentModel;

namespace DrabeVex.Domain
{
    public interface IProjectModel : IProject, IProjectUniquenessHash
    {
        string AccountabilityUnitFullName { get; set; }

        /// <summary>
        /// 责任单位
        /// </summary>
        [Description("责任单位")]
        string AccountabilityUnit { get; set; }

        /// <summary>
        /// The name counterpart of PersonLiableId, labelled 责任人 (person liable).
        /// </summary>
        [Description("责任人")]
        string PersonLiable { get; set; }

        [Description("指令人")]
        string Assigner { get; set; }

        [Description("项目类别")]
        string TypeName { get; set; }

        [Description("项目等级")]
        string LevelName { get; set; }

        [Description("业务类别")]
        string CategoryName { get; set; }

        /// <summary>
        /// The name counterpart of the GroupCodes array in IProject.
        /// </summary>
        [Description("项目群")]
        string[] GroupNames { get; set; }

        [Description("管理员")]
        string Manager { get; set; }

        [Description("责任领导")]
        string Leader { get; set; }

        /// <summary>
        /// 转TO-DO责任人名字
        /// </summary>
        string TurnToDoPersonLiableName { get; set; }

        string Compere { get; set; }

        string[] OtherPersonLiableNames { get; set; }

        string AcceptanceDepartment { get; set; }

        string Accepter { get; set; }

        string ModifiedName { get; set; }

        string CreatedName { get; set; }

        string CreatedByOrgName { get; set; }

        bool HasChildren { get; set; }

        bool HasSchedule { get; set; }

        /// <summary>
        /// A long parent id; IProject itself carries only ParentPuid, which comes from the hash
        /// interface.
        /// </summary>
        long ParentId { get; set; }
    }
}
