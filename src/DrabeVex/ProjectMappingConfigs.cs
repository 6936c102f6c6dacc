/*
 * Registers the Mapster rules for project models and wires them into dependency injection. A
 * single TypeAdapterConfig is registered as a singleton, and a scoped ServiceMapper is registered
 * with it, so the mapping code can resolve the mediator, repositories and current-user service
 * from the current MapContext. Receipt projects are mapped by renaming members only. Project and
 * project-center mappings add after-mapping steps that send MediatR queries and repository calls
 * to fill permission, follow and change fields. The after-mapping steps are async, while the
 * Actions checks block on each query's result.
 */
using DrabeVex.Application.Interfaces;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Repositories;
using Mapster;
using MediatR;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex;

public static partial class ProjectMappingConfigs
{
    #region Models/IProjectModel-IProject
    /// <summary>
    /// Call this once at startup. The three Config methods below all change the config instance
    /// registered just above, so the rules they add are the ones the injected mapper uses.
    /// </summary>
    public static void InitProjectMappingConfigs(this IServiceCollection services)
    {
        var config = new TypeAdapterConfig();
        services.AddSingleton(config); //必须是单例，替换全局TypeAdapterConfig.GlobalSettings
        services.AddScoped<MapsterMapper.IMapper, MapsterMapper.ServiceMapper>(); //注入自定义的可使用IoC服务的Mapper

        ConfigProjectModelMapping(config);
        ConfigProjectCenterModelMapping(config);
        ConfigConnectProjectModelMapping(config);
    }

    private static void ConfigProjectModelMapping(TypeAdapterConfig config)
    {
        // Both target types run the same after-mapping routine, so the project mapping and the
        // workflow project mapping fill their extra fields the same way.
        config.NewConfig<IProject, IProjectModel>()
                .AfterMappingAsync(async (p, m) =>
                {
                    await MapProjectModel(p, m);
                });
        config.NewConfig<IProject, WorkflowProjectModel>()
                .AfterMappingAsync(async (p, m) => {
                    await MapProjectModel(p, m);
                });
    }

    #endregion

    #region Models/IProjectModel-ConnectReceiptProject

    private static void ConfigConnectProjectModelMapping(TypeAdapterConfig config)
    {
        // This mapping only renames members. For example, Title comes from ProjectTitle and
        // ReceiptWorkflowId comes from AuditId. Members not listed fall back to Mapster's
        // same-name matching.
        config.NewConfig<ConnectReceiptProjectModel, IProjectModel>()
        .Map(m => m.AssignerId, p => p.AssignerId)
        .Map(m => m.Assigner, p => p.AssignerName)
        .Map(m => m.Puid, p => p.ProjectPuid)
        .Map(m => m.ParentPuid, p => p.ParentProjectPuid)
        .Map(m => m.Title, p => p.ProjectTitle)
        .Map(m => m.ManageBy, p => p.ManagerId)
        .Map(m => m.Manager, p => p.ManagerName)
        .Map(m => m.PersonLiable, p => p.ResponsiblePersonName)
        .Map(m => m.PersonLiableId, p => p.ResponsiblePerson)
        .Map(m => m.ReceiptWorkflowId, p => p.AuditId)
        ;
    }
    #endregion



    /// <summary>
    /// Looks up an attribute by type and code through the mediator and returns its Name, or null
    /// when the query finds no attribute.
    /// </summary>
    private static async Task<string> GetProjectAttributeNameAsync(ProjectAttributeType type, string code)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);

        var query = new GetProjectAttributeByCodeQuery { AttrType = type, Code = code };
        var attr = await mediator.Send(query);
        return attr?.Name;
    }
    /// <summary>
    /// The two organization helpers send the same query and differ only in the field they return:
    /// the short name here, and the full path below. Each returns null when no organization is
    /// found.
    /// </summary>
    private static async Task<string> GetOrganizationNameAsync(string orgNumber)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);

        var query = new GetOrganizationQuery(orgNumber);
        var org = await mediator.Send(query);
        return org?.OrgName;
    }
    private static async Task<string> GetOrganizationFullNameAsync(string orgNumber)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);

        var query = new GetOrganizationQuery(orgNumber);
        var org = await mediator.Send(query);
        return org?.OrgFullPath;
    }
    #region Models/IProjectCenterModel-IProject

    static void ConfigProjectCenterModelMapping(TypeAdapterConfig config)
    {
        // Project-center items are built from an IProjectModel, so fields already set on that
        // model carry over before the after-mapping steps add per-user state.
        config.NewConfig<IProjectModel, IProjectCenterModel>()
        .Map(
            desc => desc.Actions, //只能是表达式
            src => new ProjectActions() {
                        IsCanChange = CheckProjectCanChange(src.Puid),
                        IsCanAdd = CheckProjectCanAdd(src.Puid),
                        IsCanTurnReceipt = CheckProjectCanTurnReceipt(src.Puid),
                        IsCanSchedule = CheckProjectCanSchedule(src.Puid),
                    }
        )
            .Map(desc => desc.ItemType, _ => ProjectCenterItemType.Project)
            .AfterMappingAsync(async (p, m) =>
            {
                #region 处理关注状态
                m.FlowStatus = p.GetProjectFlowStatus();
                var userService = TypeAdapterExtensions.GetService<ICurrentUserService>(MapContext.Current);
                var projectReadOnlyRepository = TypeAdapterExtensions.GetService<IProjectReadOnlyRepository>(MapContext.Current);
                var helperRepository = TypeAdapterExtensions.GetService<IHelperRepository>(MapContext.Current);

                // Follow state is per user: this checks whether the current user follows the
                // project with this id.
                m.IsFollow = await projectReadOnlyRepository.IsFollowedProjectAsync(userService.UserId,p.Id);

                /*
                * 变更状态：如果项目状态在相应的“响应”状态或“评审”状态，此属性值为true，表示正在变更；否则为false
                */
                m.IsChangeing = await TypeAdapterExtensions.GetService<IMediator>(MapContext.Current).Send(new GetProjectIsChangingQuery(p.Puid));
                m.ChangeStatus = m.GetChangeStatus();

                m.CurrentUserIsProjectStakeholder = await helperRepository.IsProjectStakeholder(m.Id, userService.UserId, false);
                // Actions is never null at this point because the Map rule above creates it. This
                // flag simply mirrors the stakeholder result.
                m.Actions.IsCanChangeProjectViewer = m.CurrentUserIsProjectStakeholder;

                #endregion
            });

    }


    /// <summary>
    /// Each check asks which of the given projects cannot perform an action, passing a one-item
    /// array, and returns true when nothing comes back. For example, an empty result gives
    /// IsCanChange true, while a result containing this puid gives false. The Map value must stay
    /// an expression, so these checks block on .Result instead of awaiting.
    /// </summary>
    static bool CheckProjectCanChange(string puid)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);
        var result = mediator.Send(new CheckProjectsCannotChangeQuery(new[] { puid })).Result;
        return !result.Any();
    }
    static bool CheckProjectCanAdd(string puid)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);
        var result = mediator.Send(new CheckProjectsCannotAddQuery(new[] { puid })).Result;
        return !result.Any();
    }
    static bool CheckProjectCanTurnReceipt(string puid)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);
        var result = mediator.Send(new CheckProjectsCannotTurnReceiptQuery(new[] { puid })).Result;
        return !result.Any();
    }
    static bool CheckProjectCanSchedule(string puid)
    {
        var mediator = TypeAdapterExtensions.GetService<IMediator>(MapContext.Current);
        var result = mediator.Send(new CheckProjectsCannotScheduleQuery(new[] { puid })).Result;
        return !result.Any();
    }

    #endregion
}
#nullable restore
