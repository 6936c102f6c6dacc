/*
 * Collects validation errors as pairs of project code and message. A result is valid exactly when
 * no pair has been added, and the add methods return the same instance so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex.Models;

public class CheckResultModel
{
    public List<(string projectId, string message)> Messages { get; private set; } = new();

    public bool IsValid => !Messages.Any();

    public CheckResultModel AddError(string puid, string message)
    {
        Messages.Add((puid, message));
        return this;
    }

    public CheckResultModel AddErrors(IEnumerable<(string, string)> errors)
    {
        Messages.AddRange(errors);
        return this;
    }
    public static CheckResultModel NewError(string puid, string message) => new CheckResultModel().AddError(puid, message);

    public static CheckResultModel NewErrors(IEnumerable<(string Puid, string Message)> errors) => new CheckResultModel().AddErrors(errors);

    public static CheckResultModel Success() => new CheckResultModel();

    /// <summary>
    /// Keeps only the message half of each pair, dropping the project codes, and passes the
    /// messages to Join with ";".
    /// </summary>
    public string Message => Messages.Select(m => m.Item2).Join(";");
}
