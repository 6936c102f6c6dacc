/*
 * Holds three string constants whose values are their names with a _KEY suffix. As consts, their
 * values are compiled into each caller.
 */
namespace DrabeVex;

public static class PolicyConfigList
{
    public const string EMAIL_CACHE = "EMAIL_CACHE_KEY";
    public const string EMAIL_RETRY = "EMAIL_RETRY_KEY";
    public const string LICENSE_CHECK = "LICENSE_CHECK_KEY";
}
