/*
 * A user's role in an organization: administrator, manager or ordinary.
 */
namespace DrabeVex
{
    public enum UserOrganizationType
    {
        Administrator = 10,

        Manager = 20,

        Ordinary = 30
    }
}
