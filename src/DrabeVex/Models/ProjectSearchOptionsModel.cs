/*
 * Builds the option lists for a project search form. Role and sorting choices come from enum
 * descriptions, statuses and light colours are fixed slug-to-label pairs, and types, levels,
 * groups and categories are left for the caller to assign. SearchOptionModel holds one key, value
 * and optional description.
 */
namespace DrabeVex.Models;

public class ProjectSearchOptionsModel
{
    public ProjectSearchOptionsModel()
    {
        // Select is deferred, so each enumeration of Roles reruns the key-to-string conversion
        // over the pairs fetched here.
        this.Roles = EnumHelper
            .DescriptionKeyValuePairList<QueryProjectRole>()
            .Select(s => new KeyValuePair<string, string>(s.Key.ToString(), s.Value));
        // Labels for un-issued through completed are the same texts ProjectReport.GetFlowStatus
        // returns.
        this.Statuses = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("un-issued", "未下发"),
            new KeyValuePair<string, string>("un-received", "未接收"),
            new KeyValuePair<string, string>("un-submitted", "未提交"),
            new KeyValuePair<string, string>("in-flowing", "流程中"),
            new KeyValuePair<string, string>("completed", "已完成"),
            new KeyValuePair<string, string>("canceled", "已取消"),
        };
        this.Lights = new List<KeyValuePair<string, string>>()
        {
            new KeyValuePair<string, string>("red", "红灯"),
            new KeyValuePair<string, string>("green", "绿灯"),
            new KeyValuePair<string, string>("yellow", "黄灯"),
            new KeyValuePair<string, string>("no-color", "无灯"),
        };
        this.SortingWays = EnumHelper
           .DescriptionKeyValuePairList<ProjectOrder>()
           .Select(s => new KeyValuePair<string, string>(s.Key.ToString(), s.Value));
    }

    public IEnumerable<KeyValuePair<string, string>> Roles { get; }

    public IEnumerable<KeyValuePair<string, string>> Statuses { get; }

    /// <summary>
    /// Null until assigned, since the constructor fills only the get-only lists.
    /// </summary>
    public IEnumerable<SearchOptionModel> Types { get; set; }

    public IEnumerable<SearchOptionModel> Levels { get; set; }

    public IEnumerable<SearchOptionModel> Groups { get; set; }

    public IEnumerable<KeyValuePair<string, string>> Lights { get; }

    public IEnumerable<SearchOptionModel> Categories { get; set; }

    public IEnumerable<KeyValuePair<string, string>> SortingWays { get; }
}

public record SearchOptionModel
{
    /// <summary>
    /// desc defaults to an empty string, so Description is not null unless set later; record
    /// equality compares all three properties.
    /// </summary>
    public SearchOptionModel(string key, string value, string desc = "")
    {
        this.Key = key;
        this.Value = value;
        this.Description = desc;
    }

    public string Key { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }
}
