-- Jint scripts (message subscribers and scheduled jobs written in JavaScript), their versions and
-- their run log.

-- JintScript ([ExplicitKey] Id); version_id is the version in use.
CREATE TABLE jint_script (
    id          text PRIMARY KEY,
    name        text,
    description text,
    version_id  integer NOT NULL DEFAULT 0,
    is_deleted  boolean NOT NULL DEFAULT false,
    type        integer NOT NULL,                    -- JintScriptType: 0 消息订阅, 10 定时任务
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text,
    modified_on timestamp,
    modified_by text
);

-- The versions of a script's code: JintScriptVersionModel (id, content, options, created_on).
CREATE TABLE jint_script_version (
    id         serial PRIMARY KEY,
    script_id  text NOT NULL,
    content    text,
    options    text,
    created_on timestamp NOT NULL DEFAULT now()
);

-- One run of a script: what it was given and what it answered (JintScriptLogModel).
CREATE TABLE jint_script_log (
    id            text PRIMARY KEY,
    script_id     text NOT NULL,
    version_id    integer,
    request_data  text,
    request_on    timestamp,
    response_data text,
    response_on   timestamp
);

-- JintScriptModel ([Table("vw_jint_script")]): the scripts that are not deleted, with the content
-- and options of the version in use. Versions (a list) is filled by the program.
CREATE VIEW vw_jint_script AS
SELECT
    js.id,
    js.name,
    js.description,
    js.type,
    v.content,
    v.options,
    js.created_by,
    js.created_on,
    js.version_id,
    js.modified_by,
    js.modified_on
FROM jint_script js
LEFT JOIN jint_script_version v ON v.id = js.version_id AND v.script_id = js.id
WHERE js.is_deleted = false;

-- JintScriptLogModel ([Table("vw_jint_script_log")]): a run with the script and the version it ran.
CREATE VIEW vw_jint_script_log AS
SELECT
    l.id,
    l.script_id,
    l.version_id,
    js.name        AS script_name,
    js.type        AS script_type,
    l.request_data,
    l.request_on,
    l.response_data,
    l.response_on,
    v.content      AS script_content,
    v.options      AS script_options,
    js.description AS script_description
FROM jint_script_log l
LEFT JOIN jint_script js ON js.id = l.script_id
LEFT JOIN jint_script_version v ON v.id = l.version_id;
