/*
 * Claim type names for role and name, kept as lowercase strings.
 */
namespace DrabeVex.Security
{
    public static class DrabeVexClaimNames
    {
        public const string Role = "role";

        public const string Name = "name";
    }
}
