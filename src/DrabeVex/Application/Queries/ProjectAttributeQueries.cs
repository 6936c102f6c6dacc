/*
 * Request types for project attributes: one attribute by attribute type and code, one by id, a
 * paged list of manager-role users for an attribute, and a list of attributes filtered by optional
 * type and scene.
 */
using DrabeVex;
using DrabeVex.Data;
using DrabeVex.Models;
using MediatR;
using System.Collections.Generic;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 根据类型变更编码查询项目属性
    /// </summary>
    public class GetProjectAttributeByCodeQuery : IRequest<ProjectAttribute>
    {
        /// <summary>
        /// A lookup needs both AttrType and Code, which suggests a code is read within its
        /// attribute type.
        /// </summary>
        public ProjectAttributeType AttrType { get; set; }
        public string Code { get; set; }
    }

    /// <summary>
    /// 根据类型变更Id查询项目属性
    /// </summary>
    public class GetProjectAttributeByIdQuery : IRequest<ProjectAttribute>
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// 根据项目变更编码查询该项目下配置的所有管理角色用户
    /// </summary>
    public class GetProjectAttributeManagerQuery : IRequest<ProjectAttributeManagersResult>, IPageFilter
    {
        public string AttributeCode { get; set; }

        public ProjectAttributeType AttributeType { get; set; }

        /// <summary>
        /// 默认分页起始页码
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        /// 每页显示条数
        /// </summary>
        public int Limit { get; set; } = 15;
    }

    /// <summary>
    /// 获取项目属性列表
    /// </summary>
    public class GetProjectAttributesQuery : IRequest<IEnumerable<ProjectAttribute>>
    {
        /// <summary>
        /// 获取类别
        /// </summary>
        public ProjectAttributeType? AttrType { get; set; }
        /// <summary>
        /// 项目场景
        /// </summary>
        public string Scene { get; set; }
    }
}
