namespace DrabeVex;

/// <summary>
/// 任务催办时间配置: todos due within Days days are sent again every day at Hours:Minutes.
/// </summary>
public class TodoTimeOptions
{
    public int Days { get; set; } = 3;

    public int Hours { get; set; } = 9;

    public int Minutes { get; set; }
}
