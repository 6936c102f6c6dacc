/*
 * Three request types that share UpsertOrgModel's organization fields and differ only in their
 * type name.
 */
using MediatR;

namespace DrabeVex.Application.Commands;

public class UpsertOrgCommand : UpsertOrgModel, IRequest
{
}

public class AddOrgCommand : UpsertOrgModel, IRequest
{
}

public class UpdateOrgCommand : UpsertOrgModel, IRequest
{
}
