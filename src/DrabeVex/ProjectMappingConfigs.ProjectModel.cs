/*
 * Fills in a project model's display names after Mapster maps it. Each attribute code,
 * organisation id and user id of the project is turned into a name by awaited lookups, run one
 * after another. User names come from the identity service held by the current mapping context, so
 * MapProjectModel has to run inside a mapping that carries services. UserNameAsync and NamesAsync
 * keep blank ids and null arrays away from the lookups.
 */
using DrabeVex.Application;
using Mapster;

namespace DrabeVex;

public static partial class ProjectMappingConfigs
{
    /// <summary>
    /// The after-mapping step that IProjectModel and WorkflowProjectModel share: the names of the
    /// project's attribute codes, organisations and people.
    /// </summary>
    private static async Task MapProjectModel(IProject p, IProjectModel m)
    {
        // Taken from the running Mapster context; this one service answers every user lookup
        // below.
        var identity = TypeAdapterExtensions.GetService<IIdentityService>(MapContext.Current);

        m.TypeName = await GetProjectAttributeNameAsync(ProjectAttributeType.Type, p.TypeCode);
        m.LevelName = await GetProjectAttributeNameAsync(ProjectAttributeType.Level, p.LevelCode);
        m.CategoryName = await GetProjectAttributeNameAsync(ProjectAttributeType.Category, p.CategoryCode);
        // Group codes are an array. Each code keeps its place, and a code without a name is kept
        // as the code itself.
        m.GroupNames = await NamesAsync(p.GroupCodes, code => GetProjectAttributeNameAsync(ProjectAttributeType.Group, code));

        m.AccountabilityUnit = await GetOrganizationNameAsync(p.AccountabilityUnitId);
        m.AccountabilityUnitFullName = await GetOrganizationFullNameAsync(p.AccountabilityUnitId);
        m.AcceptanceDepartment = await GetOrganizationNameAsync(p.AcceptanceDepartmentId);
        m.CreatedByOrgName = await GetOrganizationNameAsync(p.CreatedByOrg);

        m.PersonLiable = await UserNameAsync(identity, p.PersonLiableId);
        m.Assigner = await UserNameAsync(identity, p.AssignerId);
        m.Manager = await UserNameAsync(identity, p.ManageBy);
        m.Leader = await UserNameAsync(identity, p.LeaderId);
        m.Accepter = await UserNameAsync(identity, p.AccepterId);
        m.Compere = await UserNameAsync(identity, p.CompereId);
        m.TurnToDoPersonLiableName = await UserNameAsync(identity, p.TurnToDoPersonLiableId);
        m.CreatedName = await UserNameAsync(identity, p.CreatedBy);
        m.ModifiedName = await UserNameAsync(identity, p.ModifiedBy);
        m.OtherPersonLiableNames = await NamesAsync(p.OtherPersonLiableAccounts, id => UserNameAsync(identity, id));
    }

    /// <summary>
    /// A null or blank id gives null without asking the identity service.
    /// </summary>
    private static async Task<string> UserNameAsync(IIdentityService identity, string userId)
        => userId.IsNullOrWhiteSpace() ? null : await identity.GetUserNameAsync(userId);

    private static async Task<string[]> NamesAsync(string[] codes, Func<string, Task<string>> name)
    {
        // A null array stays null, while an empty array gives an empty array.
        if (codes == null)
        {
            return null;
        }
        var names = new List<string>();
        foreach (var code in codes)
        {
            // Example: codes ["a", "b"] where only "a" has a name N give [N, "b"].
            names.Add(await name(code) ?? code);
        }
        return names.ToArray();
    }
}
