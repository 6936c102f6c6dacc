/*
 * Request types for OA logs. One creates an entry typed by OALogType and returns an int. The other
 * later updates an entry, found by its LogId, with data, a result, an optional done flag and a
 * message id.
 */
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public class CreateOALogCommand: IRequest<int>
{
    public OALogType Type { get; set; }
    public object Data { get; set; }
    public string TodoId { get; set; }
    public string AuditId { get; set; }
    public string Desc { get; set; }
    public string UserId { get; set; }
    public string TargetSource { get; set; }
}

public class SyncOALogInfoCommand : IRequest
{
    public int LogId { get; set; }
    public object Data { get; set; }
    public string Result { get; set; }
    public bool? IsDone { get; set; }
    public string MessageId { get; set; }

    /// <summary>
    /// Only logId, data and result must be passed; isDone and messageId stay null when omitted.
    /// </summary>
    public SyncOALogInfoCommand(int logId, object data, string result, bool? isDone = null,string messageId=null)
    {
        LogId = logId;
        Data = data;
        Result = result;
        IsDone = isDone;
        MessageId = messageId;
    }
}
