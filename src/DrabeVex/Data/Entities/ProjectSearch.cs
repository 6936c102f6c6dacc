/*
 * Row type for a PostgreSQL full-text search table keyed by Id, with one NpgsqlTsVector per
 * searchable attribute, such as keywords, people, statuses, types and organizations. It has the
 * same vector columns as ProjectReportSearch but no AncestorId.
 */
using Dapper.Smoothie;
using NodaTime;
using NpgsqlTypes;

namespace DrabeVex.Data.Entities
{
    public class ProjectSearch
    {
        [ExplicitKey]
        public long Id { get; set; }
        public NpgsqlTsVector Keywords { get; set; }
        public NpgsqlTsVector LiablePersons { get; set; }
        public NpgsqlTsVector Assigners { get; set; }
        public NpgsqlTsVector Followers { get; set; }
        public NpgsqlTsVector Managers { get; set; }
        public NpgsqlTsVector Issuers { get; set; }
        public NpgsqlTsVector Statuses { get; set; }
        public NpgsqlTsVector Types { get; set; }
        public NpgsqlTsVector Levels { get; set; }
        public NpgsqlTsVector Groups { get; set; }
        public NpgsqlTsVector Lights { get; set; }
        public NpgsqlTsVector Categories { get; set; }
        public NpgsqlTsVector LiableOrgs { get; set; }
        public NpgsqlTsVector Stakeholders { get; set; }
        public NpgsqlTsVector RelatedOrgs { get; set; }
        public NpgsqlTsVector CreateOrgs { get; set; }
        public NpgsqlTsVector Leaders { get; set; }
        public NpgsqlTsVector FromSources { get; set; }
        public NpgsqlTsVector Targets { get; set; }
    }
}
