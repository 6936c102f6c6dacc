/*
 * Records that a user follows a project; ProjectId and UserId together form the key, so each pair
 * occurs once.
 */
using Dapper.Smoothie;
using System;

namespace DrabeVex.Data
{
    public class ProjectFollow
    {
        [ExplicitKey]
        public long ProjectId { get; set; }

        [ExplicitKey]
        public string UserId { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
