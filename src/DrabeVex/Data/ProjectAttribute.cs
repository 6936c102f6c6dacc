/*
 * Defines a project attribute row stored through Dapper.Smoothie, plus a static helper that builds
 * the cache key for an attribute from its type and code.
 */
using Dapper.Smoothie;
using DrabeVex.Data;
using System;
using System.Collections.Concurrent;

namespace DrabeVex.Data
{
    public class ProjectAttribute : EntityBaseWithModified
    {
        public static string CacheKey(ProjectAttributeType type, string code)
        {
            // For a type that formats as T and the code "A1", the key is "ProjectAttribute#T.A1";
            // a null code leaves the key ending in the period.
            return $"{nameof(ProjectAttribute)}#{type}.{code}";
        }

        [Key]
        public int Id { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public ProjectAttributeType Type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Write(false) marks a value that is not written back; other files put it only on computed
        /// getters such as HasRead.
        /// </summary>
        [Write(false)]
        public bool IsInUsing { get; set; }

    }
}
