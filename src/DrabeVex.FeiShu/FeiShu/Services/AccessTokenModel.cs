/*
 * Holds an access token string together with the time it expires.
 */
namespace DrabeVex.FeiShu.Services;

internal record AccessTokenModel(DateTime Expire, string Token);
