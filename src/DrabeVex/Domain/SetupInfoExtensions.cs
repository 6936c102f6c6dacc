namespace DrabeVex.Domain;

public static class SetupInfoExtensions
{
    /// <summary>
    /// 获取<see cref="ConfigType.UserIdBlackList"/>类型的配置内容
    /// 定制的账号唯一标识黑名单列表
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public static string[] GetUserIdBlacklist(this ConfigInfo step)
    {
        // Type, key and content must all match before reading; any mismatch, or blank content,
        // yields an empty list instead of an error.
        if (step == null ||
            step.Type != ConfigType.UserIdBlackList ||
            step.Content?.IsNotNullAndWhiteSpace() != true ||
            step.Key != ConfigType.UserIdBlackList.GetKey())
        {
            return [];
        }

        return step.Content.ConvertTo<string[]>();
    }
    /// <summary>
    /// 获取<see cref="ConfigType.SystemStepupInfo"/>类型的配置内容
    /// 系统流程级别配置，例如：多流程，或等带启用的版本
    /// </summary>
    /// <param name="step">流程配置</param>
    /// <param name="defaultStep">默认流程</param>
    /// <returns></returns>
    public static SystemStepsModel GetSystemSteps(this ConfigInfo step, int defaultStep = 1)
    {
        if (step == null ||
            step.Type != ConfigType.SystemStepupInfo ||
            step.Content?.IsNotNullAndWhiteSpace() != true ||
            step.Key != ConfigType.SystemStepupInfo.GetKey())
        {
            // A missing or mismatched record falls back to the given default step, marked not
            // done.
            return new SystemStepsModel(defaultStep, false);
        }

        return step.Content.ConvertTo<SystemStepsModel>();
    }

    /// <summary>
    /// 获取<see cref="ConfigType.ScheduleConfig"/>类型的配置内容
    /// 日程配置
    /// </summary>
    /// <param name="config">日程配置</param>
    /// <param name="days">默认天数</param>
    /// <returns></returns>
    public static ScheduleOptions GetScheduleOptions(this ConfigInfo config, int days = 5)
    {
        if (config == null)
        {
            return new ScheduleOptions { Days = days };
        }

        // A record of another type or key falls through to the default day count below.
        if (config.Type == ConfigType.ScheduleConfig
            && config.Key == ConfigType.ScheduleConfig.GetKey()
            && config.Content?.IsNotNullAndWhiteSpace() == true)
        {
            // Content that is a bare number is read as the day count alone, and the role is set to
            // the person liable (责任人). Any other content is parsed as the full options object.
            if (config.Content?.IsNumber() == true)
            {
                return new ScheduleOptions
                {
                    Days = int.Parse(config.Content),
                    DefaultRole = ProjectRole.ProjectPersonliable,
                };
            }


            return config.Content.ConvertTo<ScheduleOptions>();
        }

        return new ScheduleOptions { Days = days };
    }

    /// <summary>
    /// 获取<see cref="ConfigType.EmailSettings"/>类型的配置内容
    /// 邮件发送配置
    /// </summary>
    /// <param name="config">邮件发送配置</param>
    /// <returns></returns>
    public static EmailOptions GetEmailOptions(this ConfigInfo config)
    {
        if (config == null)
        {
            // Unlike the other readers, email settings give null when absent, so callers must
            // check for null.
            return null;
        }

        if (config.Type == ConfigType.EmailSettings
            && config.Key == ConfigType.EmailSettings.GetKey()
            && config.Content?.IsNotNullAndWhiteSpace() == true)
        {
            return config.Content.ConvertTo<EmailOptions>();
        }

        return null;
    }

    /// <summary>
    /// 获取<see cref="ConfigType.TodoTimeSettings"/>类型的配置内容
    /// 任务催办时间配置
    /// </summary>
    /// <param name="config">任务催办时间配置</param>
    /// <returns></returns>
    public static TodoTimeOptions GetTodoTimeOptions(this ConfigInfo config)
    {
        if (config == null)
        {
            // When absent, this falls back to the options type's own defaults.
            return new();
        }

        if (config.Type == ConfigType.TodoTimeSettings
            && config.Key == ConfigType.TodoTimeSettings.GetKey()
            && config.Content?.IsNotNullAndWhiteSpace() == true)
        {
            return config.Content.ConvertTo<TodoTimeOptions>();
        }

        return new();
    }

    /// <summary>
    /// 获取<see cref="ConfigType.UserNavbarOptions"/>类型的配置内容
    /// 用户导航栏设置
    /// </summary>
    public static NavbarOptions GetNavbarOptions(this ConfigInfo config, string userId)
    {
        if (config?.Type == ConfigType.UserNavbarOptions
            && config.Key == ConfigType.UserNavbarOptions.GetKey(userId)
            && config.Content?.IsNotNullAndWhiteSpace() == true)
        {
            return config.Content.ConvertTo<NavbarOptions>();
        }

        return new();
    }
}

public record ScheduleOptions
{
    /// <summary>
    /// Five days with the person-liable role (责任人) is the fallback when no stored value supplies them.
    /// </summary>
    public int Days { get; set; } = 5;
    public ProjectRole DefaultRole { get; set; } = ProjectRole.ProjectPersonliable;
    public string DefaultRoleName => DefaultRole.GetDescription();
}
