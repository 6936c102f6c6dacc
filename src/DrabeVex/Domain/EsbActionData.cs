/*
 * Records one exchange between two ESB endpoints, keyed by business transaction id. The request,
 * response and outcome fields are nullable, so a row can hold only the request part.
 */
using System;
using Dapper.Smoothie;
using NodaTime;

namespace DrabeVex.Domain
{
    public class EsbActionData
    {
        [ExplicitKey]
        public string BizTransactionId { get; set; }
        public string EsbFrom { get; set; }
        public string EsbTo { get; set; }
        public string RequestData { get; set; }
        public DateTime? RequestTime { get; set; }
        public string ResponseData { get; set; }
        public DateTime? ResponseTime { get; set; }
        public bool? IsSuccess { get; set; }
        public DateTime CreatedOn { get; set; }
        public int TryCount { get; set; }
        
        public string Remark { get; set; }

    }
}
