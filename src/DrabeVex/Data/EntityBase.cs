/*
 * Plain audit-field holders. EntityBase carries the created and modified stamps in one class,
 * while EntityBaseWithCreated and EntityBaseWithModified split the same four properties so that a
 * type can take only the creation pair.
 */
namespace DrabeVex.Data
{
    using System;

    /// 实体信息 - 通用属性
    public class EntityBase
    {
        /// 创建时间
        public DateTime CreatedOn { get; set; }

        /// 创建人
        public String CreatedBy { get; set; }

        /// 修改时间
        public DateTime? ModifiedOn { get; set; }

        /// 修改人
        public String ModifiedBy { get; set; }
    }

    public class EntityBaseWithCreated
    {
        /// 创建时间
        public DateTime CreatedOn { get; set; }

        /// 创建人
        public String CreatedBy { get; set; }
    }

    /// <summary>
    /// Inherits CreatedOn and CreatedBy. ModifiedOn is nullable, so an unmodified record can leave
    /// it null, while CreatedOn defaults to DateTime.MinValue if never set.
    /// </summary>
    public class EntityBaseWithModified : EntityBaseWithCreated
    {
        /// 修改时间
        public DateTime? ModifiedOn { get; set; }

        /// 修改人
        public String ModifiedBy { get; set; }
    }
}
