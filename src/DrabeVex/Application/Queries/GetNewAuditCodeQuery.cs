/*
 * Asks for a new audit code for one audit type.
 */
using System;
using NorvoRix.Actors;
using DrabeVex.Domain;
using NSwag.Annotations;
using MediatR;
using Proto.Router;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 生成一个唯一的新审批编码
    /// </summary>
    public class GetNewAuditCodeQuery : IRequest<string>, IActorHash
    {
        public AuditType Type { get; set; }

        /// <summary>
        /// Returns the enum name, so every request for the same audit type yields the same hash
        /// key.
        /// </summary>
        public string HashBy()
        {
            return Type.ToString();
        }
    }
}
