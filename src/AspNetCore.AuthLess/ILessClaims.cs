/*
 * Looked up per request; when registered, it appends extra claims to the list after the id, name
 * and role claims are built.
 */
using AspNetCore.AuthLess.Events;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace AspNetCore.AuthLess
{
    /// <summary>
    /// User claims generator
    /// </summary>
    public interface ILessClaims
    {
        Task AppendAsync(AuthLessContext context, IList<Claim> claims);
    }
}
