/*
 * Positional record for one attribute in a batch; Id is nullable.
 */
using DrabeVex.Data;

namespace DrabeVex.Application.Commands;

public record ProjectAttributeModel(
    string Name,
    string Code,
    ProjectAttributeType Type,
    int Rank,
    string Remark,
    bool IsDisabled,
    int? Id);
