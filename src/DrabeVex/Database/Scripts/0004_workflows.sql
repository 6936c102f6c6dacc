-- Approval workflows (audit forms), their templates, logs, chats, tasks and todos.

-- AuditInfo / AuditModel ([Table("audit_info")], [ExplicitKey] Id). flow (WorkflowSteps),
-- attachments (WorkflowAttachmentData) and data (WorkflowData) are stored as JSON with snake_case
-- names (JsonbHandler): the queries read data->'projects', flow->>'current', attachments->'items'.
-- data_key is the getter AuditInfo.DataKey, written on every insert and update.
-- tags is written by UpsertWorkflowTagsCommand ("@Tags::tsvector") and searched with @@.
-- is_connected is [Write(false)] on the entities and read by SQL ("select is_connected ...",
-- "ai.is_connected"): computed here exactly as AuditInfo.IsConnected is.
CREATE TABLE audit_info (
    id                  text PRIMARY KEY,
    code                text,
    title               text,
    remark              text,
    audit_type          integer NOT NULL,            -- AuditType
    responsible_person  text,
    connected_audit_ids text[] DEFAULT '{}',
    flow                jsonb,
    attachments         jsonb,
    data                jsonb,
    data_key            text,
    status              integer NOT NULL,            -- AuditStatus: 0 未提交, 1 未接收, 10 流程中, 20 已完成, 30 驳回, -1 废弃
    is_deleted          boolean NOT NULL DEFAULT false,
    connect_receipt_id  text,
    tags                tsvector,
    created_on          timestamp NOT NULL DEFAULT now(),
    created_by          text,
    modified_on         timestamp,
    modified_by         text,
    is_connected        boolean GENERATED ALWAYS AS (
                            COALESCE(btrim(connect_receipt_id), '') <> ''
                            OR COALESCE(cardinality(connected_audit_ids), 0) > 0
                        ) STORED
);

-- AuditFromSource ([ExplicitKey] Id): where an audit form came from.
CREATE TABLE audit_from_source (
    id          text PRIMARY KEY,
    type        integer NOT NULL,                    -- AuditType
    from_source text,
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text
);

-- WorkflowTemplate ([ExplicitKey] Code); data is the template's WorkflowSteps.
CREATE TABLE workflow_template (
    code        text PRIMARY KEY,
    data        jsonb,
    name        text,
    is_deleted  boolean NOT NULL DEFAULT false,
    type        integer NOT NULL,                    -- WorkflowType
    is_default  boolean NOT NULL DEFAULT false,
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text,
    modified_on timestamp,
    modified_by text
);

-- The templates the program lists and copies (WorkflowTemplatesQuery, UpdateWorkflowTemplateScoreOptions):
-- the ones not deleted, with is_in_using ([Write(false)] WorkflowTemplate.IsInUsing, "是否在使用中"):
-- whether an audit form that is not deleted and still open (未提交, 未接收, 流程中) runs a flow whose
-- code is the template's code.
CREATE VIEW vw_workflow_template AS
SELECT
    wt.code,
    wt.data,
    wt.name,
    wt.is_deleted,
    wt.type,
    wt.is_default,
    EXISTS (
        SELECT 1
        FROM audit_info ai
        WHERE ai.flow ->> 'code' = wt.code
          AND ai.is_deleted = false
          AND ai.status IN (0, 1, 10)
    ) AS is_in_using,
    wt.created_on,
    wt.created_by,
    wt.modified_on,
    wt.modified_by
FROM workflow_template wt
WHERE wt.is_deleted = false;

-- WorkflowLog ([Key] Id): one row per operation on a form; data is List<WorkflowLogLinkModel>.
CREATE TABLE workflow_log (
    id             serial PRIMARY KEY,
    audit_id       text,
    user_id        text,
    user_name      text,
    step_name      text,
    step_id        text,
    operation      text,
    operation_type integer,                          -- WorkflowActionType?
    content        text,
    operated_on    timestamp NOT NULL DEFAULT now(),
    is_from_mobile boolean NOT NULL DEFAULT false,
    remark         text,
    is_deleted     boolean NOT NULL DEFAULT false,
    data           jsonb
);

-- WorkflowStepLog ([Key] Id): when each step of a form started and ended.
CREATE TABLE workflow_step_log (
    id        serial PRIMARY KEY,
    audit_id  text,
    step_id   text,
    step_name text,
    start_on  timestamp,
    end_on    timestamp,
    remark    text
);

-- ChatInfo ([ExplicitKey] Id); data is ChatData. latest_message, at_persons and new_at_persons are
-- [Write(false)] and filled by the program. is_deleted is read by RejectAuditCommandValidator.
CREATE TABLE chat_info (
    id              text PRIMARY KEY,
    step            integer NOT NULL DEFAULT 0,
    step_name       text,
    title           text,
    audit_id        text,
    status          integer NOT NULL,                -- ChatStatus
    created_by_name text,
    data            jsonb,
    is_deleted      boolean NOT NULL DEFAULT false,
    created_on      timestamp NOT NULL DEFAULT now(),
    created_by      text,
    modified_on     timestamp,
    modified_by     text
);

-- TaskIdInfo ([ExplicitKey] Type + YearMonth): the running number of form codes per type and month.
CREATE TABLE task_id_info (
    type       integer NOT NULL,
    year_month text NOT NULL,
    seq_num    integer NOT NULL DEFAULT 0,
    PRIMARY KEY (type, year_month)
);

-- TaskInfo ([ExplicitKey] Id). status_name, type_name, audit_type_name and audit_status_name are
-- [Write(false)]. tags as in audit_info (UpsertWorkflowTagsCommand).
CREATE TABLE task_info (
    id                          text PRIMARY KEY,
    todo_id                     text,
    name                        text,
    status                      integer NOT NULL,             -- TaskInfoStatus (the program also writes -1)
    type                        integer NOT NULL,             -- TaskInfoType
    audit_id                    text,
    audit_code                  text,
    audit_status                integer NOT NULL,             -- AuditStatus
    audit_type                  integer NOT NULL,             -- AuditType
    from_source                 text,
    target_requirements         text,
    end_time                    date,
    light                       integer NOT NULL,             -- ProjectShowStatus
    responsible_person          text,
    responsible_person_name     text,
    current_process_person      text,
    current_process_person_name text,
    receipt_remark              text,
    url                         text,
    is_deleted                  boolean NOT NULL DEFAULT false,
    is_processing               boolean NOT NULL DEFAULT false,
    is_latest                   boolean NOT NULL DEFAULT false,
    tags                        tsvector,
    created_on                  timestamp NOT NULL DEFAULT now(),
    created_by                  text,
    modified_on                 timestamp,
    modified_by                 text
);

-- TodoInfo ([ExplicitKey] Id); type_name is [Write(false)].
CREATE TABLE todo_info (
    id                      text PRIMARY KEY,
    data_key                text,
    name                    text,
    type                    integer NOT NULL,                 -- AuditType
    user_id                 text,
    user_name               text,
    url                     text,
    title                   text,
    status                  integer NOT NULL,                 -- TodoStatus
    created_on              timestamp NOT NULL DEFAULT now(),
    modified_on             timestamp NOT NULL DEFAULT now(),
    is_deleted              boolean NOT NULL DEFAULT false,
    has_delivered           boolean NOT NULL DEFAULT false,
    target_end_time         date,
    responsible_person_id   text,
    responsible_person_name text,
    audit_id                text,
    audit_title             text,
    remark                  text,
    from_type               integer NOT NULL,                 -- TodoFromType
    todo_type               integer NOT NULL                  -- TodoType
);

-- OaLogInfo ([Key] Id): what was sent to the OA / chat platforms for a todo. data is JSON text
-- (OaLogInfo.Data is a string; SyncOALogInfoCommandHandler writes "data=@Data::jsonb").
CREATE TABLE oa_log_info (
    id            serial PRIMARY KEY,
    type          integer NOT NULL,                  -- OALogType
    data          text,
    "desc"        text,
    todo_id       text,
    audit_id      text,
    user_id       text,
    created_on    timestamp NOT NULL DEFAULT now(),
    message_id    text,
    target_source text,
    result        text,
    is_done       boolean DEFAULT false
);
