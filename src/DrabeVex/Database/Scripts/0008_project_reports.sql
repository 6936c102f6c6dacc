-- Project reports (ProjectReport rows, read through vw_project_report by GetProjectReportHandler).
-- get_project_report(puid) computes one row; closed_project_report keeps the rows of closed
-- project trees (InsertClosedProjectReportsHandler: "insert into closed_project_report select
-- (get_project_report(puid)).*"), mvw_project_report holds the rows of the other projects and is
-- refreshed CONCURRENTLY by RefreshProjectReportHandler.
--
-- The receipt form of a project is audit_info with id = project.receipt_workflow_id. Its flow
-- (WorkflowSteps) has steps[0] = the start step, whose person is the submitter; a step's
-- default_handler_role_id is a WorkflowUserType (20 manager, 30 assigner, 60 accepter).

-- The first person (HandlerPerson as JSON) of the first step of a flow whose handler role is
-- p_handler_role.
CREATE FUNCTION flow_step_person(p_flow jsonb, p_handler_role integer)
RETURNS jsonb
LANGUAGE sql IMMUTABLE
AS $$
    SELECT s.step -> 'persons' -> 0
    FROM jsonb_array_elements(
        CASE WHEN jsonb_typeof(p_flow -> 'steps') = 'array' THEN p_flow -> 'steps' ELSE '[]'::jsonb END
    ) WITH ORDINALITY AS s(step, ord)
    WHERE (s.step ->> 'default_handler_role_id')::integer = p_handler_role
    ORDER BY s.ord
    LIMIT 1
$$;

-- The first person of the last normal step (type 0) of a flow: the final approver.
CREATE FUNCTION flow_approver_person(p_flow jsonb)
RETURNS jsonb
LANGUAGE sql IMMUTABLE
AS $$
    SELECT s.step -> 'persons' -> 0
    FROM jsonb_array_elements(
        CASE WHEN jsonb_typeof(p_flow -> 'steps') = 'array' THEN p_flow -> 'steps' ELSE '[]'::jsonb END
    ) WITH ORDINALITY AS s(step, ord)
    WHERE COALESCE((s.step ->> 'type')::integer, 0) = 0
    ORDER BY s.ord DESC
    LIMIT 1
$$;

-- The report rows of closed project trees: the columns of ProjectReport (receipt_user_org_full_path
-- is joined by GetProjectReportHandler, is_process_scheule and is_match are [Write(false)]).
-- schedule_infos is json: RefreshProjectReportHandler reads it with json_array_elements.
CREATE TABLE closed_project_report (
    id                             bigint PRIMARY KEY,
    no                             text,
    puid                           text,
    level                          integer,
    is_need_receipt                boolean,
    show_status                    integer,
    ancestor_id                    bigint,
    parent_puid                    text,
    ancestor_type_code             text,
    ancestor_title                 text,
    ancestor_meeting_title         text,
    ancestor_responsible_user_id   text,
    ancestor_responsible_user_name text,
    ancestor_status                integer,
    title                          text,
    content                        text,
    type_code                      text,
    type_name                      text,
    status                         integer,
    light                          integer,
    level_code                     text,
    level_name                     text,
    category_code                  text,
    category_name                  text,
    group_codes                    text[],
    group_names                    text[],
    target                         text,
    receipt_explain                text,
    issued_on                      timestamp,
    created_on                     timestamp,
    receipted_on                   timestamp,
    actual_end_on                  timestamp,
    target_end_time                date,
    is_delay                       boolean,
    delay_end_time                 date,
    final_end_on                   date,
    responsible_user_id            text,
    responsible_user_name          text,
    responsible_org_number         text,
    responsible_org_name           text,
    assigner_id                    text,
    assigner_name                  text,
    accepter_id                    text,
    accepter_name                  text,
    leader_id                      text,
    leader_name                    text,
    from_source_code               text,
    audit_status                   integer,
    receipt_user_id                text,
    receipt_user_name              text,
    current_audit_user_id          text,
    current_audit_user_name        text,
    manager_id                     text,
    manager_name                   text,
    manager_org_number             text,
    manager_org_name               text,
    created_by_id                  text,
    created_by_name                text,
    delay_apply_on                 timestamp,
    delay_approval_on              timestamp,
    delay_times                    integer,
    flow_manager_id                text,
    flow_manager_name              text,
    flow_manager_remark            text,
    flow_accepter_id               text,
    flow_accepter_name             text,
    flow_accepter_remark           text,
    flow_assigner_id               text,
    flow_assigner_name             text,
    flow_assigner_remark           text,
    flow_approver_id               text,
    flow_approver_name             text,
    flow_approver_remark           text,
    score                          integer,
    summary                        text,
    change_status                  text,
    remark                         text,
    receipt_workflow_id            text,
    issue_workflow_id              text,
    schedule_infos                 json,
    flow                           jsonb,
    schedule_remark                text,
    other_person_liable_accounts   text[],
    other_person_liable_names      text[]
);

-- The process schedules (project_schedule) of a project as a JSON array of report rows
-- (ProjectReport.ScheduleInfos: the report lists them under the project, links them to
-- /audits/schedule/{receipt_workflow_id} and reads their issued_on and receipt_explain).
CREATE FUNCTION get_schedule_report(p_puid text)
RETURNS json
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(json_agg(json_build_object(
        'id', ps.id,
        'puid', ps.audit_id,
        'parent_puid', ps.project_puid,
        'title', ps.title,
        'type_name', '过程调度',
        'status', ps.status,
        'show_status', ps.show_status,
        'light', ps.show_status,
        'audit_status', sa.status,
        'issued_on', ps.created_on,
        'created_on', ps.created_on,
        'target_end_time', ps.end_on,
        'final_end_on', ps.end_on,
        'actual_end_on', ps.completed_on,
        'responsible_user_id', ps.person_liable_id,
        'responsible_user_name', ui.name,
        'responsible_org_number', ps.accountability_unit_id,
        'responsible_org_name', oi.org_name,
        'created_by_id', ps.created_by,
        'receipt_workflow_id', ps.audit_id,
        'receipt_explain', sa.data -> 'schedule_info' ->> 'receipt_remark',
        'schedule_remark', sa.data -> 'schedule_info' ->> 'remark'
    ) ORDER BY ps.id), '[]'::json)
    FROM project_schedule ps
    LEFT JOIN user_info ui ON ui.user_id = ps.person_liable_id
    LEFT JOIN organization_info oi ON oi.org_number = ps.accountability_unit_id
    LEFT JOIN audit_info sa ON sa.id = ps.audit_id
    WHERE ps.project_puid = p_puid
$$;

-- One report row of a project, in the column order of closed_project_report.
--   receipt_*: the receipt form: its submitter (start step person), status, explanation
--     (data.receipt_data.receipt_explain), score (data.audit_data.score) and submission time;
--   current_audit_user_*: the pending persons (status 0) of the form's current step;
--   flow_*: the persons of the form's manager, accepter and assigner steps and its last approver;
--   delay_*: the approved receipts of the project that applied for a delay
--     (receipt_data.complete_type 1): when the last was applied for and approved, and how many;
--   summary / schedule_remark: the project's process schedules and the remark of the latest one;
--   change_status: as the program's GetChangeStatus (变更中 / 已变更 / 未变更).
CREATE FUNCTION get_project_report(p_puid text)
RETURNS closed_project_report
LANGUAGE sql STABLE
AS $$
    SELECT
        p.id,
        p.code,
        p.puid,
        p.id_level,
        p.is_need_receipt,
        p.show_status,
        p.ancestor_id,
        p.parent_puid,
        a.type_code,
        a.title,
        a.meeting_title,
        a.person_liable_id,
        a_pl.name,
        a.status,
        p.title,
        p.content,
        p.type_code,
        pa_type.name,
        p.status,
        p.show_status,
        p.level_code,
        pa_lev.name,
        p.category_code,
        pa_cat.name,
        p.group_codes,
        get_project_group_names(p.id),
        p.target,
        r.data -> 'receipt_data' ->> 'receipt_explain',
        p.down_time,
        p.created_on,
        NULLIF(r.flow -> 'steps' -> 0 ->> 'ended_on', '')::timestamp,
        p.completed_on,
        p.end_on,
        p.is_delayed,
        p.delay_on,
        p.final_end_on,
        p.person_liable_id,
        u_pl.name,
        u_pl.org_number,
        u_pl.org_name,
        p.assigner_id,
        u_ai.name,
        p.accepter_id,
        u_ac.name,
        p.leader_id,
        u_le.name,
        p.from_source_code,
        r.status,
        r.flow -> 'steps' -> 0 -> 'persons' -> 0 ->> 'user_id',
        r.flow -> 'steps' -> 0 -> 'persons' -> 0 ->> 'name',
        cur.user_ids,
        cur.names,
        p.manage_by,
        u_ma.name,
        u_ma.org_number,
        u_ma.org_name,
        p.created_by,
        u_cr.name,
        dl.applied_on,
        dl.approved_on,
        COALESCE(dl.times, 0)::integer,
        flow_step_person(r.flow, 20) ->> 'user_id',
        flow_step_person(r.flow, 20) ->> 'name',
        flow_step_person(r.flow, 20) ->> 'remark',
        flow_step_person(r.flow, 60) ->> 'user_id',
        flow_step_person(r.flow, 60) ->> 'name',
        flow_step_person(r.flow, 60) ->> 'remark',
        flow_step_person(r.flow, 30) ->> 'user_id',
        flow_step_person(r.flow, 30) ->> 'name',
        flow_step_person(r.flow, 30) ->> 'remark',
        flow_approver_person(r.flow) ->> 'user_id',
        flow_approver_person(r.flow) ->> 'name',
        flow_approver_person(r.flow) ->> 'remark',
        NULLIF(r.data -> 'audit_data' ->> 'score', '')::integer,
        sch.summary,
        CASE
            WHEN EXISTS (SELECT 1 FROM vw_changing_project c
                         WHERE c.puid = p.puid AND c.audit_type = 11 AND c.is_deleted = false) THEN '变更中'
            WHEN p.is_changed THEN '已变更'
            ELSE '未变更'
        END,
        p.remark,
        p.receipt_workflow_id,
        p.workflow_id,
        get_schedule_report(p.puid),
        r.flow,
        sch.latest_remark,
        COALESCE(p.other_person_liable_accounts, '{}'),
        get_project_other_person_liable_names(p.id)
    FROM project p
    LEFT JOIN project a ON a.id = p.ancestor_id
    LEFT JOIN user_info a_pl ON a_pl.user_id = a.person_liable_id
    LEFT JOIN user_info u_pl ON u_pl.user_id = p.person_liable_id
    LEFT JOIN user_info u_ai ON u_ai.user_id = p.assigner_id
    LEFT JOIN user_info u_ac ON u_ac.user_id = p.accepter_id
    LEFT JOIN user_info u_le ON u_le.user_id = p.leader_id
    LEFT JOIN user_info u_ma ON u_ma.user_id = p.manage_by
    LEFT JOIN user_info u_cr ON u_cr.user_id = p.created_by
    LEFT JOIN project_attribute pa_type ON pa_type.type = 10 AND pa_type.code = p.type_code
    LEFT JOIN project_attribute pa_lev ON pa_lev.type = 30 AND pa_lev.code = p.level_code
    LEFT JOIN project_attribute pa_cat ON pa_cat.type = 40 AND pa_cat.code = p.category_code
    LEFT JOIN audit_info r ON r.id = p.receipt_workflow_id
    LEFT JOIN LATERAL (
        SELECT string_agg(h ->> 'user_id', ',') AS user_ids,
               string_agg(h ->> 'name', ',') AS names
        FROM jsonb_array_elements(
            CASE WHEN jsonb_typeof(r.flow -> 'steps' -> ((r.flow ->> 'current')::integer) -> 'persons') = 'array'
                 THEN r.flow -> 'steps' -> ((r.flow ->> 'current')::integer) -> 'persons'
                 ELSE '[]'::jsonb END
        ) AS h
        WHERE COALESCE((h ->> 'status')::integer, 0) = 0
    ) cur ON true
    LEFT JOIN LATERAL (
        SELECT max(d.created_on) AS applied_on,
               max(d.modified_on) AS approved_on,
               count(*) AS times
        FROM audit_info d
        WHERE d.audit_type = 20
          AND d.status = 20
          AND d.is_deleted = false
          AND d.data -> 'project_puids' ? p.puid
          AND (d.data -> 'receipt_data' ->> 'complete_type') = '1'
    ) dl ON true
    LEFT JOIN LATERAL (
        SELECT string_agg(ps.title, '；' ORDER BY ps.id) AS summary,
               (array_agg(sa.data -> 'schedule_info' ->> 'remark' ORDER BY ps.id DESC))[1] AS latest_remark
        FROM project_schedule ps
        LEFT JOIN audit_info sa ON sa.id = ps.audit_id
        WHERE ps.project_puid = p.puid
    ) sch ON true
    WHERE p.puid = p_puid
$$;

-- The report rows of the projects that are not deleted and have no row in closed_project_report.
CREATE MATERIALIZED VIEW mvw_project_report AS
SELECT (get_project_report(p.puid)).*
FROM project p
WHERE p.is_deleted = false
  AND NOT EXISTS (SELECT 1 FROM closed_project_report c WHERE c.id = p.id);

CREATE UNIQUE INDEX mvw_project_report_id ON mvw_project_report (id);

-- All report rows: the kept rows of closed trees, and the refreshed rows of the others.
CREATE VIEW vw_project_report AS
SELECT m.*
FROM mvw_project_report m
WHERE NOT EXISTS (SELECT 1 FROM closed_project_report c WHERE c.id = m.id)
UNION ALL
SELECT c.*
FROM closed_project_report c;

-- The projects whose light no longer changes, skipped by ProjectLightActor's full refresh: projects
-- not deleted that are canceled (0) or completed (80) and have no sub-project (not deleted) still
-- open. Refreshed CONCURRENTLY, hence the unique index.
CREATE MATERIALIZED VIEW mvw_closed_projects AS
SELECT p.id
FROM project p
WHERE p.is_deleted = false
  AND p.status IN (0, 80)
  AND NOT EXISTS (
      SELECT 1
      FROM project_ancestor pa
      JOIN project d ON d.id = pa.id
      WHERE p.id = ANY (pa.ancestor_ids)
        AND d.id <> p.id
        AND d.is_deleted = false
        AND d.status NOT IN (0, 80)
  );

CREATE UNIQUE INDEX mvw_closed_projects_id ON mvw_closed_projects (id);
