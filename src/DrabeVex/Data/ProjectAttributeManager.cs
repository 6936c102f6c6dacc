/*
 * Assigns a user to a project attribute; user, attribute code and attribute type together form the
 * key, so one user can hold several codes per type.
 */
using Dapper.Smoothie;

namespace DrabeVex.Data
{
    public class ProjectAttributeManager : EntityBaseWithCreated
    {
        [ExplicitKey]
        public string UserId { get; set; }

        [ExplicitKey]
        public string AttributeCode { get; set; }

        [ExplicitKey]
        public ProjectAttributeType AttributeType { get; set; }
    }
}
