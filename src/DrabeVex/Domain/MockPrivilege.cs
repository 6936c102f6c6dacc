/*
 * Holds the claim type string that marks mock privilege claims.
 */
namespace DrabeVex.Domain
{
    public static class MockPrivilege
    {
        public const string CLAIM_TYPE = "mock_privilege";
    }
}
