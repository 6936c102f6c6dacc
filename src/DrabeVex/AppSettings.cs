namespace DrabeVex;

/// <summary>
/// The program's own settings at the top level of the configuration.
/// </summary>
public class AppSettings
{
    /// <summary>
    /// When set, OA messages go only to these users (separated by ',' or ';').
    /// </summary>
    public string OAUsersWhiteList { get; set; }
}
