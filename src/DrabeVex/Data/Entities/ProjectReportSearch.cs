/*
 * Row type for a PostgreSQL full-text search table. Each NpgsqlTsVector column holds the
 * searchable terms for one project attribute, such as persons, statuses or organizations, so
 * queries can match each attribute separately. Id is the explicit key, and unlike ProjectSearch
 * each row also carries an AncestorId.
 */
using Dapper.Smoothie;
using NodaTime;
using NpgsqlTypes;

namespace DrabeVex.Data.Entities
{
    public class ProjectReportSearch
    {
        [ExplicitKey]
        public long Id { get; set; }
        public long AncestorId { get; set; }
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
