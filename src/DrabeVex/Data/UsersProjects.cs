/*
 * Links a user to a project puid with a source tag; UserId and ProjectPuid together form the key,
 * and the creation fields come from EntityBaseWithCreated.
 */
using Dapper.Smoothie;
using DrabeVex.Domain;

namespace DrabeVex.Data
{
    public class UsersProjects : EntityBaseWithCreated
    {
        [ExplicitKey]
        public string UserId { get; set; }

        [ExplicitKey]
        public string ProjectPuid { get; set; }

        public string FromSource { get; set; }
    }

}
