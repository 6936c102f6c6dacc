namespace DrabeVex;

/// <summary>
/// 任务催办时间配置: todos due within Days days are sent again every day at Hours:Minutes.
/// </summary>
public class TodoTimeOptions
{
    public int Days { get; set; } = 3;

    public int Hours { get; set; } = 9;

    public int Minutes { get; set; }

    /// <summary>
    /// The time of day is a real one: hours 0 to 23, minutes 0 to 59.
    /// </summary>
    public bool IsValid => Hours is >= 0 and < 24 && Minutes is >= 0 and < 60;
}
