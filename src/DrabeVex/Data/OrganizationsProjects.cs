/*
 * Links an organization to a project puid; the two keys together identify a row, which also
 * records who created the link, when, and an optional source.
 */
using Dapper.Smoothie;
using System;

namespace DrabeVex.Data
{
    public class OrganizationsProjects
    {
        [ExplicitKey]
        public string OrganizationId { get; set; }

        [ExplicitKey]
        public string ProjectPuid { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public string? FromSource { get; set; }
    }
}
