/*
 * Derives a project fingerprint from its title, target, liable person id and final end date as an
 * uppercase MD5 hex string, optionally prefixed by the parent Puid. A blank title or target is
 * first replaced with "-" on the project itself, so calling this changes its input.
 */
using System.Security.Cryptography;
using System.Text;

namespace DrabeVex.Domain
{
    public static class ProjectUniquenessHashExtensions
    {
        public static string GetUniquenessHash(this IProjectUniquenessHash project, bool includeParentPuid = true)
        {
            var md5 = MD5.Create();

            if (project.Title.IsNullOrWhiteSpace())
            {
                project.Title = "-";
            }

            if (project.Target.IsNullOrWhiteSpace())
            {
                project.Target = "-";
            }

            // FinalEndOn is appended through its default string form, so changing its type or
            // format changes every hash.
            var srcString = project.Title.FilterTrim() + project.Target.FilterTrim() + project.PersonLiableId + project.FinalEndOn;

            var bs = Encoding.UTF8.GetBytes(srcString);
            bs = md5.ComputeHash(bs);
            var result = new StringBuilder();
            foreach (var b in bs)
            {
                // Each byte becomes two hex digits, which are uppercased, giving 32 characters.
                result.Append(b.ToString("x2").ToUpper());
            }
            // result.ToString() 为 32 位的 md5 哈希值
            var uniquenessHash = result.ToString();

            if (includeParentPuid)
            {
                // With no ParentPuid the result is "0-" followed by the 32 hex characters.
                var parentPUid = project.ParentPuid.IsNullOrWhiteSpace() ? "0" : project.ParentPuid;

                return $"{parentPUid}-{uniquenessHash}";
            }

            return uniquenessHash;
        }
    }
}
