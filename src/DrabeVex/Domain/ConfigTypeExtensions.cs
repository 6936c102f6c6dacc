/*
 * Maps a config type to its stored key: fixed for two types, otherwise the seed or a number-based
 * fallback.
 */
namespace DrabeVex.Domain;

/// <summary>
/// 系统配置类型
/// </summary>
public static class ConfigTypeExtensions
{
    /// <summary>
    /// 获取配置类型的默认 Key
    /// 如果没有，会自动生成
    /// </summary>
    public static string GetKey(this ConfigType type, string seed = "")
    {
        // Example: an unlisted type with value 7 and a blank seed gives config_7, while a
        // non-blank seed is returned unchanged.
        return type switch
        {
            ConfigType.UserIdBlackList => "user_id_black_list",
            ConfigType.SystemStepupInfo => "system_setup_steps",
            _ => seed.IsNotNullAndWhiteSpace() ? seed : $"config_{(int)type}",
        };
    }
}
