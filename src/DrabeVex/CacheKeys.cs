/*
 * Builds cache key strings as prefix, '#', then id, e.g. UserInfo(42) gives "user_info#42"; the
 * distinct prefixes keep the same id apart across kinds.
 */
namespace DrabeVex
{
    public static class CacheKeys
    {
        public static string CurrentUserPermission(int userId) => $"current_user_permission#{userId}";

        public static string Organization(int orgId) => $"organization#{orgId}";

        public static string UserInfo(int userId) => $"user_info#{userId}";

        public static string ProjectAttribute(int attributeId) => $"project_attribute#{attributeId}";

        public static string ProjectPersonLiable(long id) => $"project_person_liable#{id}";
    }
}
