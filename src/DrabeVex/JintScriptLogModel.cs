using System;
using Dapper.Smoothie;

namespace DrabeVex;

[Table("vw_jint_script_log")]
public class JintScriptLogModel
{
    public string Id { get; set; }

    /// <summary>
    ///     脚本ID
    /// </summary>
    public string ScriptId { get; set; }

    /// <summary>
    ///     脚本的版本号
    /// </summary>
    public int? VersionId { get; set; }

    /// <summary>
    ///     脚本名称
    /// </summary>
    public string? ScriptName { get; set; }

    /// <summary>
    ///     脚本类型
    /// </summary>
    public JintScriptType ScriptType { get; set; }

    /// <summary>
    /// Derived from ScriptType each time it is read. Write(false) keeps it out of writes, so it
    /// needs no matching column.
    /// </summary>
    [Write(false)]
    public string TypeName => ScriptType.GetDescription();

    /// <summary>
    ///     请求数据
    /// </summary>
    public string? RequestData { get; set; }

    /// <summary>
    ///     请求时间
    /// </summary>
    public DateTime? RequestOn { get; set; }

    /// <summary>
    ///     响应数据
    /// </summary>
    public string? ResponseData { get; set; }

    /// <summary>
    ///     响应时间
    /// </summary>
    public DateTime? ResponseOn { get; set; }

    /// <summary>
    ///     脚本内容
    /// </summary>
    public string? ScriptContent { get; set; }

    /// <summary>
    ///     脚本执行参数
    /// </summary>
    public string? ScriptOptions { get; set; }

    /// <summary>
    ///     脚本描述
    /// </summary>
    public string? ScriptDescription { get; set; }
}
