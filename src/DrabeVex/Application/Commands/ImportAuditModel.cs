/*
 * A row keyed by Id holding workflow data; [Key] marks the key column.
 */
using Dapper.Smoothie;
using DrabeVex.Domain;

namespace DrabeVex.Application.Commands;

public class ImportAuditModel
{
    [Key]
    public string Id { get; set; }

    public WorkflowData Data { get; set; }
}
