-- Projects, their attributes, followers and viewers, schedules, and the project views.

-- Project ([ExplicitKey] Id; the ids are made by ProjectIdTree, 12 bits for each of levels 1-4 and
-- 15 for level 5, so a project's ancestors are its id with the lower levels' bits cleared).
-- ProjectChangeModel ([Table("project")]) reads and writes a subset of these columns.
-- final_end_on is [Computed] (read, never written): computed here as
-- WorkflowProjectModel.FinalEndOn is: the later of delay_on and end_on when delayed, else end_on.
CREATE TABLE project (
    id                                        bigint PRIMARY KEY,
    puid                                      text NOT NULL,
    parent_puid                               text,
    ancestor_id                               bigint NOT NULL,
    id_level                                  integer NOT NULL,
    title                                     text,
    content                                   text,
    code                                      text,
    start_on                                  date,
    end_on                                    date,
    accountability_unit_id                    text,
    person_liable_id                          text,
    assigner_id                               text,
    leader_id                                 text,
    type_code                                 text,
    level_code                                text,
    category_code                             text,
    group_codes                               text[] DEFAULT '{}',
    manage_by                                 text,
    status                                    integer NOT NULL,              -- ProjectStatus
    is_deleted                                boolean NOT NULL DEFAULT false,
    is_need_receipt                           boolean NOT NULL DEFAULT true,
    is_changed                                boolean NOT NULL DEFAULT false,
    changed_by                                text,
    is_turn_to_do                             boolean NOT NULL DEFAULT false,
    workflow_id                               text,
    receipt_workflow_id                       text,
    target                                    text,
    remark                                    text,
    down_time                                 timestamp,
    summary_time                              timestamp,
    down_user_id                              text,
    begin_on                                  timestamp,
    finish_on                                 timestamp,
    decision_code                             text,
    compere_id                                text,
    show_status                               integer NOT NULL,              -- ProjectShowStatus
    criteria                                  text,
    other_person_liable_accounts              text[] DEFAULT '{}',
    acceptance_department_id                  text,
    accepter_id                               text,
    completed_on                              timestamp,
    url                                       text,
    meeting_title                             text,
    meeting_accountability_unit_abbreviation  text,
    is_archive                                boolean NOT NULL DEFAULT false,
    archive_batch                             text,
    archive_time                              timestamp,
    is_delayed                                boolean NOT NULL DEFAULT false,
    delay_on                                  date,
    delay_by                                  text,
    turn_to_do_on                             timestamp,
    turn_to_do_person_liable_id               text,
    deliverable                               text,
    is_sync                                   boolean NOT NULL DEFAULT false,
    is_upload                                 boolean NOT NULL DEFAULT false,
    from_source_code                          text,
    created_by_org                            text,
    uniqueness_hash                           text,
    is_secret                                 boolean NOT NULL DEFAULT false,
    form_url                                  text,
    created_on                                timestamp NOT NULL DEFAULT now(),
    created_by                                text,
    modified_on                               timestamp,
    modified_by                               text,
    final_end_on                              date GENERATED ALWAYS AS (
                                                  CASE WHEN is_delayed AND delay_on IS NOT NULL
                                                       THEN greatest(delay_on, end_on)
                                                       ELSE end_on
                                                  END
                                              ) STORED
);

-- ProjectAttribute ([Key] Id): the codes and names of project types (10), levels (30), categories
-- (40) and groups (50). is_in_using is [Write(false)] and computed by the program.
CREATE TABLE project_attribute (
    id          serial PRIMARY KEY,
    type        integer NOT NULL,                    -- ProjectAttributeType
    name        text,
    code        text,
    remark      text,
    rank        integer NOT NULL DEFAULT 0,
    is_disabled boolean NOT NULL DEFAULT false,
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text,
    modified_on timestamp,
    modified_by text
);

-- ProjectAttributeManager ([ExplicitKey] UserId + AttributeCode + AttributeType).
CREATE TABLE project_attribute_manager (
    user_id        text NOT NULL,
    attribute_code text NOT NULL,
    attribute_type integer NOT NULL,
    created_on     timestamp NOT NULL DEFAULT now(),
    created_by     text,
    PRIMARY KEY (user_id, attribute_code, attribute_type)
);

-- ProjectFollow ([ExplicitKey] ProjectId + UserId).
CREATE TABLE project_follow (
    project_id bigint NOT NULL,
    user_id    text NOT NULL,
    created_on timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (project_id, user_id)
);

-- UsersProjects ([ExplicitKey] UserId + ProjectPuid): users given sight of a project (viewers).
CREATE TABLE users_projects (
    user_id      text NOT NULL,
    project_puid text NOT NULL,
    from_source  text,
    created_on   timestamp NOT NULL DEFAULT now(),
    created_by   text,
    PRIMARY KEY (user_id, project_puid)
);

-- OrganizationsProjects ([ExplicitKey] OrganizationId + ProjectPuid): departments given sight of a
-- project (AddOrganizationsProjectsHandler: "Grants a department visibility of a project").
CREATE TABLE organizations_projects (
    organization_id text NOT NULL,
    project_puid    text NOT NULL,
    created_by      text,
    created_on      timestamp NOT NULL DEFAULT now(),
    from_source     text,
    PRIMARY KEY (organization_id, project_puid)
);

-- Process schedules (过程调度) of a project, with the columns GetSchedulesHandler, ProjectLightActor,
-- the schedule validators and DeleteProjectScheduleHandler read and write.
CREATE TABLE project_schedule (
    id                     bigserial PRIMARY KEY,
    project_puid           text NOT NULL,
    audit_id               text,
    title                  text,
    status                 integer NOT NULL,               -- ProjectStatus (0 and 80 are closed)
    show_status            integer NOT NULL,               -- ProjectShowStatus
    end_on                 date,
    completed_on           timestamp,
    handler_id             text,
    person_liable_id       text,
    accountability_unit_id text,
    created_on             timestamp NOT NULL DEFAULT now(),
    created_by             text,
    modified_on            timestamp,
    modified_by            text
);

-- Each project with ancestor_ids: the ids from its top-level project down to itself, as
-- ProjectIdTree.AncestorsOf gives them plus the project itself (the callers expand selected ids
-- "to all their ancestors, so the filtered tree stays connected up to the root").
CREATE VIEW project_ancestor AS
SELECT
    p.id,
    ARRAY(
        SELECT DISTINCT a
        FROM unnest(ARRAY[(p.id >> 51) << 51, (p.id >> 39) << 39, (p.id >> 27) << 27, (p.id >> 15) << 15, p.id]) AS a
        WHERE a <> 0
        ORDER BY a
    ) AS ancestor_ids
FROM project p;

-- The projects carried by audit forms that are in flow (status 10 流程中), one row per project of
-- data->'projects' (WorkflowProjectModel in snake_case), with the form's id, type and deleted flag.
-- A project is "changing" while a change form (audit_type 11) holds it here, "reviewing" while a
-- receipt form does. is_deleted is the form's.
CREATE VIEW vw_changing_project AS
SELECT
    NULLIF(pj ->> 'id', '')::bigint          AS id,
    pj ->> 'puid'                            AS puid,
    pj ->> 'parent_puid'                     AS parent_puid,
    NULLIF(pj ->> 'ancestor_id', '')::bigint AS ancestor_id,
    pj ->> 'title'                           AS title,
    NULLIF(pj ->> 'start_on', '')::date      AS start_on,
    NULLIF(pj ->> 'end_on', '')::date        AS end_on,
    COALESCE((pj ->> 'is_delayed')::boolean, false) AS is_delayed,
    NULLIF(pj ->> 'delay_on', '')::date      AS delay_on,
    pj ->> 'person_liable_id'                AS person_liable_id,
    ai.id                                    AS audit_id,
    ai.audit_type,
    ai.is_deleted
FROM audit_info ai
CROSS JOIN LATERAL jsonb_array_elements(
    CASE WHEN jsonb_typeof(ai.data -> 'projects') = 'array' THEN ai.data -> 'projects' ELSE '[]'::jsonb END
) AS pj
WHERE ai.status = 10;

-- The names of a project's groups (project_attribute type 50), in the order of group_codes.
CREATE FUNCTION get_project_group_names(p_id bigint)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(pa.name ORDER BY g.ord), '{}')
    FROM project p
    CROSS JOIN LATERAL unnest(p.group_codes) WITH ORDINALITY AS g(code, ord)
    JOIN project_attribute pa ON pa.type = 50 AND pa.code = g.code
    WHERE p.id = p_id
$$;

-- The names of a project's other responsible persons, in the order of other_person_liable_accounts.
CREATE FUNCTION get_project_other_person_liable_names(p_id bigint)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(ui.name ORDER BY a.ord), '{}')
    FROM project p
    CROSS JOIN LATERAL unnest(p.other_person_liable_accounts) WITH ORDINALITY AS a(user_id, ord)
    JOIN user_info ui ON ui.user_id = a.user_id
    WHERE p.id = p_id
$$;
