namespace DrabeVex.WeWork.Services;

/// <summary>
/// 访问令牌
/// </summary>
/// <param name="Expire"></param>
/// <param name="Token"></param>
record AccessTokenModel(DateTime Expire, string Token);
