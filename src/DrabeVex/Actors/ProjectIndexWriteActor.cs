/*
 * Maintains two PostgreSQL full-text search tables, project_search and project_report_search, from
 * the project, user_info and project_follow tables. An incoming WriteProjectIndex message goes
 * through OnApply into WriteIndexAsync. That method first rebuilds the row for the whole project
 * tree under msg.AncestorProjectId, then rebuilds the row for the single project msg.ProjectId.
 * Each field is read with its own query, flattened by GetTsVector into a space-separated token
 * string, and cast to tsvector in SQL. The row is then inserted or updated depending on whether
 * one already exists for that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrabeVex.Actors.Messages;
using DrabeVex.Database;
using DrabeVex.Repositories;
using DrabeVex.Services;
using Dapper;
using Dapper.Smoothie;
using NorvoRix.Actors;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Actors;

/// <summary>
/// Persisting actor that handles a single message type; all index work happens inside OnApply, on
/// one database connection per index method.
/// </summary>
public class ProjectIndexWriteActor : PersistActor
{
    private readonly ILogger<ProjectIndexWriteActor> _logger;
    private readonly IDbContext _db;
    private readonly IProjectReadOnlyRepository _projectRepo;
    /// <summary>
    /// Splits free text such as titles and targets into search tokens before they are turned into
    /// tsvector strings.
    /// </summary>
    private readonly ISegmenterService _segmenter;
    /// <summary>
    /// Gives the depth of a project id and its ancestors; WriteSearchIndexAsync uses it to find the
    /// id whose tree row is written.
    /// </summary>
    private readonly ProjectIdTree _projectIdTree;

    public ProjectIndexWriteActor(
        IDbContext db,
        IProjectReadOnlyRepository repo,
        IActorProvider provider,
        ISegmenterService seg,
        ProjectIdTree tree,
        ILogger<ProjectIndexWriteActor> logger
        ) : base(provider, logger)
    {
        _logger = logger;
        _db = db;
        _projectIdTree = tree;
        _segmenter = seg;
        _projectRepo = repo;
    }

    /// <summary>
    /// Only WriteProjectIndex does any work, but both log lines are written for every message,
    /// including ones that are ignored. Any exception from the index writes is logged and
    /// swallowed, so a failed refresh never reaches the actor framework and no retry is triggered
    /// here.
    /// </summary>
    public override async Task OnApply(object message, Proto.IContext context)
    {
        _logger.LogInformation("{actor} 刷新项目索引 {@message}", ActorId, message);
        if (message is WriteProjectIndex msg)
        {
            try
            {
                // A failure in the tree index stops the whole call, so the report index for that
                // message is then not written either.
                await WriteIndexAsync(msg);
            }
            catch (Exception ex)
            {
                _logger.LogError("刷新项目索引异常: {@ex}", ex);
            }
        }

        _logger.LogInformation("{actor} 完成刷新项目索引", ActorId);
    }

    /// <summary>
    /// The order is fixed: first the aggregate row keyed by the tree's id, then the per-project
    /// report row keyed by msg.ProjectId, which also stores msg.AncestorProjectId.
    /// </summary>
    private async Task WriteIndexAsync(WriteProjectIndex msg)
    {
        await WriteSearchIndexAsync(msg.AncestorProjectId);
        await WriteReportSearchIndexAsync(msg.ProjectId, msg.AncestorProjectId);
    }

    public static string GetTsVector(IEnumerable<string> text) {
        // The trailing + collapses a run of mixed separators such as ", " into one space. A
        // leading or trailing space can stay in the result.
        string pattern = @"[^\u4e00-\u9fa5\w\-.]+";
        return  System.Text.RegularExpressions.Regex.Replace(string.Join(" ", text), pattern, " ");
    }
    
    /// <summary>
    /// Writes one project_search row covering every non-deleted project whose ancestor_id equals
    /// the resolved id. Each tsvector column is rebuilt from scratch on every call, so values that
    /// are no longer present drop out of the row.
    /// </summary>
    private async Task WriteSearchIndexAsync(long projectId)
    {
        // A level below 1 means the tree has nothing indexable for this id. The method then
        // returns without touching the database.
        var level = _projectIdTree.LevelOf(projectId);
        if (level < 1)
            return;

        long id;
        // At level 1 the id itself is used. Deeper ids use the first entry that AncestorsOf
        // returns. All later queries filter on ancestor_id = id.
        if (level == 1)
        {
            id = projectId;
        }
        else // level > 1
        {
            id = _projectIdTree.AncestorsOf(projectId).First();
        }

        var p = await _projectRepo.GetProjectAsync(id);

        // The connection is disposed when the method returns. All of the queries below run one
        // after another on it.
        using var conn = _db.GetConnection("Default");

        // Returns one string per project in the tree. It holds the names of the liable person,
        // assigner, creator, leader and manager, plus title, meeting title and source code.
        // concat_ws skips NULLs, so a missing user leaves no gap.
        var titleList = await conn.QueryAsync<string>(@"SELECT concat_ws(' ',u_pl.name,u_ai.name,u_cr.name,u_le.name,u_ma.name,p.title,p.meeting_title,p.from_source_code) as words
            FROM project p
                LEFT JOIN user_info u_pl ON u_pl.user_id = p.person_liable_id
                LEFT JOIN user_info u_ai ON u_ai.user_id = p.assigner_id
                LEFT JOIN user_info u_cr ON u_cr.user_id = p.created_by
                LEFT JOIN user_info u_le ON u_le.user_id = p.leader_id
                LEFT JOIN user_info u_ma ON u_ma.user_id = p.manage_by
            WHERE p.ancestor_id =@id and p.is_deleted=false",new{id=id});

        // Returns one name per extra liable account. A project with no match still yields a row
        // with a NULL name because of the LEFT JOIN; string.Join turns that into an empty piece.
        var personOthers = await conn.QueryAsync<string>("select ui.name from project p left join user_info ui on ui.user_id=ANY(p.other_person_liable_accounts) where p.is_deleted=false and p.ancestor_id=@id",
            new {id=id});

        // All text is joined before segmentation, so the segmenter runs once over the whole tree
        // instead of once per project.
        var text = string.Join(" ", titleList.Concat(personOthers));
        var titles = _segmenter.CutForSearchInParallel(text, true);
        var vecKeywords = GetTsVector(titles);

        // The following blocks all follow one pattern: select distinct values of one column across
        // the tree, then flatten them with GetTsVector. Ids are read as strings, so each distinct
        // user id becomes one token.
        var riskPersons = await conn.QueryAsync<string>("select distinct p.person_liable_id from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});

        var vecLiablePersons = GetTsVector(riskPersons);

        var assigners = await conn.QueryAsync<string>("select distinct p.assigner_id from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecAssigners = GetTsVector(assigners);

        var followers = await conn.QueryAsync<string>("select distinct f.user_id from project_follow f inner join project p on p.id=f.project_id where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});

        var vecFollowers = GetTsVector(followers);

        var mangers = await conn.QueryAsync<string>("select distinct p.manage_by from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecManagers = GetTsVector(mangers);

        var issuers = await conn.QueryAsync<string>("select distinct p.down_user_id from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecIssuers = GetTsVector(issuers);

        // Collapses raw status codes into flow labels. For example, statuses 10 and 30 both map to
        // 'un-issued', and distinct returns that label once. A code not listed, such as 90, yields
        // NULL, which adds no token.
        var statuses = await conn.QueryAsync<string>(@"select distinct case
                                                        when p.status = ANY('{10,20,30}'::int[]) then 'un-issued'
                                                        when p.status = ANY('{40,51,100,120}'::int[]) then 'un-received'
                                                        when p.status = ANY('{50,52,110}'::int[]) then 'un-submitted'
                                                        when p.status = ANY('{53,54,60,70}'::int[]) then 'in-flowing'
                                                        when p.status = 80 then 'completed'
                                                        when p.status = 0 then 'canceled'
                                                        end as flow_status 
                                                  from project p 
                                                  where p.is_deleted=false and p.ancestor_id=@id", new { id = id});
        var vecStatuses = GetTsVector(statuses);

        var types = await conn.QueryAsync<string>("select distinct p.type_code from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecTypes = GetTsVector(types);

        var leaders = await conn.QueryAsync<string>("select distinct p.leader_id from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecLeaders = GetTsVector(leaders);

        var fromsources = await conn.QueryAsync<string>("select distinct p.from_source_code from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecFromsources = GetTsVector(fromsources);

        var targets = await conn.QueryAsync<string>("select distinct p.target from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        // Unlike keywords, each target is segmented on its own and the token lists are
        // concatenated. Every distinct target therefore contributes its own segmented words.
        var vecTargets = GetTsVector(targets.SelectMany(target => _segmenter.CutForSearchInParallel(target, true)));

        var levels = await conn.QueryAsync<string>("select distinct p.level_code from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecLevels = GetTsVector(levels);

        // unnest expands each project's group_codes array, so distinct runs over single codes
        // rather than whole arrays.
        var groups = await conn.QueryAsync<string>("select distinct unnest(p.group_codes) from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecGroups = GetTsVector(groups);

        // Show statuses 10 and 11 both become 'green', so a tree with both yields one 'green'
        // token. Any other value gives NULL and no token.
        var lights = await conn.QueryAsync<string>("select distinct case p.show_status when 10 then 'green' when 11 then 'green' when 20 then 'no-color' when 30 then 'yellow' when 40 then 'red' end as light from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecLights = GetTsVector(lights);

        var categories = await conn.QueryAsync<string>("select distinct p.category_code from project p where p.is_deleted=false and p.ancestor_id=@id",
            new { id = id});
        var vecCategories = GetTsVector(categories);

        // These four database functions take the tree id and return the organisation and
        // stakeholder sets. Each returned row becomes part of the token string.
        var liableOrgs = await conn.QueryAsync<string>("select get_all_liable_orgs_of_project(@id)",
            new { id = id});
        var vecLiableOrgs = GetTsVector(liableOrgs);

        var stakeholders = await conn.QueryAsync<string>("select get_project_stakeholders(@id)",
            new { id = id});
        var vecStakeholders = GetTsVector(stakeholders);

        var relatedOrgs = await conn.QueryAsync<string>("select get_project_related_orgs(@id)",
            new { id = id});
        var vecRelatedOrgs = GetTsVector(relatedOrgs);
        var createOrgs = await conn.QueryAsync<string>("select get_all_create_orgs_of_project(@id)",
            new { id = id});
        var vecCreateOrgs = GetTsVector(createOrgs);

        // hasRecord is true when no project_search row exists for this id. That case takes the
        // insert branch; otherwise the existing row is updated.
        var hasRecord = conn.Where<Data.Entities.ProjectSearch>(w => w.Id == id).NotExists();
        if(hasRecord)
        {
            // The column list and the VALUES list must stay in the same order. dates is computed
            // in SQL by get_project_search_dates(@id) rather than passed from C#. Adding a column
            // means changing this statement, the update below and both parameter objects.
            await conn.ExecuteAsync(@"insert into project_search 
                                (id,keywords,liable_persons,assigners,followers,managers,issuers,statuses,types,levels,groups,lights,categories,liable_orgs,stakeholders,related_orgs,create_orgs,dates,leaders,from_sources,targets) 
                               values 
                               (@id,
                               @vecKeywords::tsvector,
                               @vecLiablePersons::tsvector,
                               @vecAssigners::tsvector,
                               @vecFollowers::tsvector,
                               @vecManagers::tsvector,
                               @vecIssuers::tsvector,
                               @vecStatuses::tsvector,
                               @vecTypes::tsvector,
                               @vecLevels::tsvector,
                               @vecGroups::tsvector,
                               @vecLights::tsvector,
                               @vecCategories::tsvector,
                               @vecLiableOrgs::tsvector,
                               @vecStakeholders::tsvector,
                               @vecRelatedOrgs::tsvector,
                               @vecCreateOrgs::tsvector,
                               get_project_search_dates(@id),
                               @vecLeaders::tsvector,
                               @vecFromsources::tsvector,
                               @vecTargets::tsvector)",
                               new{id=id,
                               vecKeywords=vecKeywords,
                               vecLiablePersons=vecLiablePersons,
                               vecAssigners=vecAssigners,
                               vecFollowers=vecFollowers,
                               vecManagers=vecManagers,
                               vecIssuers=vecIssuers,
                               vecStatuses=vecStatuses,
                               vecTypes=vecTypes,
                               vecLevels=vecLevels,
                               vecGroups=vecGroups,
                               vecLights=vecLights,
                               vecCategories=vecCategories,
                               vecLiableOrgs=vecLiableOrgs,
                               vecStakeholders=vecStakeholders,
                               vecRelatedOrgs=vecRelatedOrgs,
                               vecCreateOrgs, 
                               vecLeaders,
                               vecFromsources,
                               vecTargets
                               });
        }
        else
        {
            // Overwrites every search column of the existing row with the freshly built values, so
            // the row mirrors the current tree. The id itself is left unchanged.
            await conn.ExecuteAsync(@"update project_search set 
                                keywords=@vecKeywords::tsvector
                                ,liable_persons=@vecLiablePersons::tsvector
                                ,assigners=@vecAssigners::tsvector
                                ,followers=@vecFollowers::tsvector
                                ,managers=@vecManagers::tsvector
                                ,issuers=@vecIssuers::tsvector
                                ,statuses=@vecStatuses::tsvector
                                ,types=@vecTypes::tsvector
                                ,levels=@vecLevels::tsvector
                                ,groups=@vecGroups::tsvector
                                ,lights=@vecLights::tsvector
                                ,categories=@vecCategories::tsvector
                                ,liable_orgs=@vecLiableOrgs::tsvector
                                ,stakeholders=@vecStakeholders::tsvector
                                ,related_orgs=@vecRelatedOrgs::tsvector
                                ,create_orgs=@vecCreateOrgs::tsvector
                                ,dates=get_project_search_dates(@id)
                                ,leaders = @vecLeaders::tsvector
                                ,from_sources=@vecFromsources::tsvector
                                ,targets=@vecTargets::tsvector
                              where id = @id
                               ",new{id=id,
                               vecKeywords=vecKeywords,
                               vecLiablePersons=vecLiablePersons,
                               vecAssigners=vecAssigners,
                               vecFollowers=vecFollowers,
                               vecManagers=vecManagers,
                               vecIssuers=vecIssuers,
                               vecStatuses=vecStatuses,
                               vecTypes=vecTypes,
                               vecLevels=vecLevels,
                               vecGroups=vecGroups,
                               vecLights=vecLights,
                               vecCategories=vecCategories,
                               vecLiableOrgs=vecLiableOrgs,
                               vecStakeholders=vecStakeholders,
                               vecRelatedOrgs=vecRelatedOrgs,
                               vecCreateOrgs,
                                vecLeaders,
                                vecFromsources,
                                vecTargets
                               });
        }

    }

    private async Task WriteReportSearchIndexAsync(long id, long ancestorId)
    {
        var p = await _projectRepo.GetProjectAsync(id);

        using var conn = _db.GetConnection("Default");


        // With p.id as the filter this yields at most one row of names and title text. If the
        // project is deleted or missing, it yields none.
        var titleList = await conn.QueryAsync<string>(@"SELECT concat_ws(' ',u_pl.name,u_ai.name,u_cr.name,u_le.name,u_ma.name,p.title,p.meeting_title,p.from_source_code) as words
            FROM project p
                LEFT JOIN user_info u_pl ON u_pl.user_id = p.person_liable_id
                LEFT JOIN user_info u_ai ON u_ai.user_id = p.assigner_id
                LEFT JOIN user_info u_cr ON u_cr.user_id = p.created_by
                LEFT JOIN user_info u_le ON u_le.user_id = p.leader_id
                LEFT JOIN user_info u_ma ON u_ma.user_id = p.manage_by
            WHERE p.id =@id and p.is_deleted=false",new{id=id});

        var personOthers = await conn.QueryAsync<string>("select ui.name from project p left join user_info ui on ui.user_id=ANY(p.other_person_liable_accounts) where p.is_deleted=false and p.id=@id",
            new {id=id});

        var text = string.Join(" ", titleList.Concat(personOthers));
        var titles = _segmenter.CutForSearchInParallel(text, true);
        var vecKeywords = GetTsVector(titles);
        
        var leaders = await conn.QueryAsync<string>("select distinct p.leader_id from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecLeaders = GetTsVector(leaders);

        var fromsources = await conn.QueryAsync<string>("select distinct p.from_source_code from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecFromsources = GetTsVector(fromsources);

        var targets = await conn.QueryAsync<string>("select distinct p.target from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        // Same per-target segmentation as in the tree index, applied to this project's single
        // target value.
        var vecTargets = GetTsVector(targets.SelectMany(target => _segmenter.CutForSearchInParallel(target, true)));



        var riskPersons = await conn.QueryAsync<string>("select distinct p.person_liable_id from project p where p.is_deleted=false and p.id=@id",
            new { id = id});

        var vecLiablePersons = GetTsVector(riskPersons);

        var assigners = await conn.QueryAsync<string>("select distinct p.assigner_id from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecAssigners = GetTsVector(assigners);

        var followers = await conn.QueryAsync<string>("select distinct f.user_id from project_follow f inner join project p on p.id=f.project_id where p.is_deleted=false and p.id=@id",
            new { id = id});

        var vecFollowers = GetTsVector(followers);

        var mangers = await conn.QueryAsync<string>("select distinct p.manage_by from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecManagers = GetTsVector(mangers);

        var issuers = await conn.QueryAsync<string>("select distinct p.down_user_id from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecIssuers = GetTsVector(issuers);

        var statuses = await conn.QueryAsync<string>(@"select distinct case
                                                        when p.status = ANY('{10,20,30}'::int[]) then 'un-issued'
                                                        when p.status = ANY('{40,51,100,120}'::int[]) then 'un-received'
                                                        when p.status = ANY('{50,52,110}'::int[]) then 'un-submitted'
                                                        when p.status = ANY('{53,54,60,70}'::int[]) then 'in-flowing'
                                                        when p.status = 80 then 'completed'
                                                        when p.status = 0 then 'canceled'
                                                        end as flow_status 
                                                  from project p 
                                                  where p.is_deleted=false and p.id=@id", new { id = id});
        var vecStatuses = GetTsVector(statuses);

        var types = await conn.QueryAsync<string>("select distinct p.type_code from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecTypes = GetTsVector(types);

        var levels = await conn.QueryAsync<string>("select distinct p.level_code from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecLevels = GetTsVector(levels);

        var groups = await conn.QueryAsync<string>("select distinct unnest(p.group_codes) from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecGroups = GetTsVector(groups);

        var lights = await conn.QueryAsync<string>("select distinct case p.show_status when 10 then 'green' when 11 then 'green' when 20 then 'no-color' when 30 then 'yellow' when 40 then 'red' end as light from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecLights = GetTsVector(lights);

        var categories = await conn.QueryAsync<string>("select distinct p.category_code from project p where p.is_deleted=false and p.id=@id",
            new { id = id});
        var vecCategories = GetTsVector(categories);

        // The report variants of the organisation functions, and get_project_report_search_dates
        // in the writes below, are called with the project id.
        var liableOrgs = await conn.QueryAsync<string>("select get_all_liable_orgs_of_project_report(@id)",
            new { id = id});
        var vecLiableOrgs = GetTsVector(liableOrgs);

        // Stakeholders are the one field taken from the ancestor: get_project_stakeholders is
        // called with ancestorId, not with the project's own id.
        var stakeholders = await conn.QueryAsync<string>("select get_project_stakeholders(@id)",
            new { id = ancestorId});
        var vecStakeholders = GetTsVector(stakeholders);

        var relatedOrgs = await conn.QueryAsync<string>("select get_project_report_related_orgs(@id)",
            new { id = id});
        var vecRelatedOrgs = GetTsVector(relatedOrgs);
        var createOrgs = await conn.QueryAsync<string>("select get_all_create_orgs_of_project_report(@id)",
            new { id = id});
        var vecCreateOrgs = GetTsVector(createOrgs);

        // As in the tree index, true means no report row exists for this project id yet, which
        // leads to the insert.
        var hasRecord = conn.Where<Data.Entities.ProjectReportSearch>(w => w.Id == id).NotExists();
        if(hasRecord)
        {
            // Only the insert stores ancestor_id. After that, the value is set once, when the row
            // is first created.
            await conn.ExecuteAsync(@"insert into project_report_search 
                                (id, ancestor_id, keywords,liable_persons,assigners,followers,managers,issuers,statuses,types,levels,groups,lights,categories,liable_orgs,stakeholders,related_orgs,create_orgs,dates,leaders,from_sources,targets) 
                               values 
                               (@id,
                               @ancestorId,
                               @vecKeywords::tsvector,
                               @vecLiablePersons::tsvector,
                               @vecAssigners::tsvector,
                               @vecFollowers::tsvector,
                               @vecManagers::tsvector,
                               @vecIssuers::tsvector,
                               @vecStatuses::tsvector,
                               @vecTypes::tsvector,
                               @vecLevels::tsvector,
                               @vecGroups::tsvector,
                               @vecLights::tsvector,
                               @vecCategories::tsvector,
                               @vecLiableOrgs::tsvector,
                               @vecStakeholders::tsvector,
                               @vecRelatedOrgs::tsvector,
                               @vecCreateOrgs::tsvector,
                               get_project_report_search_dates(@id),
                               @vecLeaders::tsvector,
                               @vecFromsources::tsvector,
                               @vecTargets::tsvector)",
                               new{id=id,
                               ancestorId,
                               vecKeywords=vecKeywords,
                               vecLiablePersons=vecLiablePersons,
                               vecAssigners=vecAssigners,
                               vecFollowers=vecFollowers,
                               vecManagers=vecManagers,
                               vecIssuers=vecIssuers,
                               vecStatuses=vecStatuses,
                               vecTypes=vecTypes,
                               vecLevels=vecLevels,
                               vecGroups=vecGroups,
                               vecLights=vecLights,
                               vecCategories=vecCategories,
                               vecLiableOrgs=vecLiableOrgs,
                               vecStakeholders=vecStakeholders,
                               vecRelatedOrgs=vecRelatedOrgs,
                               vecCreateOrgs, 
                               vecLeaders,
                               vecFromsources,
                               vecTargets
                               });
        }
        else
        {
            // The update rewrites every search column except ancestor_id. If a project moves to
            // another tree, the stored ancestor_id is not changed by this statement.
            await conn.ExecuteAsync(@"update project_report_search set
                                keywords=@vecKeywords::tsvector
                                ,liable_persons=@vecLiablePersons::tsvector
                                ,assigners=@vecAssigners::tsvector
                                ,followers=@vecFollowers::tsvector
                                ,managers=@vecManagers::tsvector
                                ,issuers=@vecIssuers::tsvector
                                ,statuses=@vecStatuses::tsvector
                                ,types=@vecTypes::tsvector
                                ,levels=@vecLevels::tsvector
                                ,groups=@vecGroups::tsvector
                                ,lights=@vecLights::tsvector
                                ,categories=@vecCategories::tsvector
                                ,liable_orgs=@vecLiableOrgs::tsvector
                                ,stakeholders=@vecStakeholders::tsvector
                                ,related_orgs=@vecRelatedOrgs::tsvector
                                ,create_orgs=@vecCreateOrgs::tsvector
                                ,dates=get_project_report_search_dates(@id)
                                ,leaders=@vecLeaders::tsvector
                                ,from_sources=@vecFromsources::tsvector
                                ,targets=@vecTargets::tsvector
                              where id = @id
                               ",new{id=id,
                               vecKeywords=vecKeywords,
                               vecLiablePersons=vecLiablePersons,
                               vecAssigners=vecAssigners,
                               vecFollowers=vecFollowers,
                               vecManagers=vecManagers,
                               vecIssuers=vecIssuers,
                               vecStatuses=vecStatuses,
                               vecTypes=vecTypes,
                               vecLevels=vecLevels,
                               vecGroups=vecGroups,
                               vecLights=vecLights,
                               vecCategories=vecCategories,
                               vecLiableOrgs=vecLiableOrgs,
                               vecStakeholders=vecStakeholders,
                               vecRelatedOrgs=vecRelatedOrgs,
                               vecCreateOrgs,
                               vecLeaders,
                               vecFromsources,
                               vecTargets
                               });
        }

    }

}
