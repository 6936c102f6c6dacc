/*
 * Records a source string and an audit type against an explicit Id key, with creation fields from
 * EntityBaseWithCreated.
 */
using Dapper.Smoothie;
using DrabeVex.Data;
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace DrabeVex.Domain
{
    public class AuditFromSource : EntityBaseWithCreated
    {
        [ExplicitKey]
        public string Id { get; set; }

        public AuditType Type { get; set; }

        [Description("来源")]
        public string FromSource { get; set; }
    }
}
