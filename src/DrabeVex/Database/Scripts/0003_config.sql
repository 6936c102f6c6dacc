-- System configuration, page contents, jump links and the numeric id sequence.

-- ConfigInfo ([Key] Id). ConfigType: 10 user status names, 102 setup steps, 1000 licence, 1001
-- system id, ...
CREATE TABLE config_info (
    id          serial PRIMARY KEY,
    key         text,
    type        integer NOT NULL,
    rank        integer NOT NULL DEFAULT 0,
    content     text,
    remark      text,
    is_disabled boolean NOT NULL DEFAULT false,
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text,
    modified_on timestamp,
    modified_by text
);

-- The user status names. GetOrganizationManagersHandler and ProjectReadOnlyRepository join
-- "config_info ci on ci.type=10 and ci.key=ui.user_status::text" (an inner join, so without these
-- rows no manager is listed), and nothing in the program creates them. Keys are the UserStatus
-- values, contents their descriptions.
INSERT INTO config_info (key, type, rank, content, remark, is_disabled, created_on, created_by)
VALUES ('0', 10, 0, '离职', '用户状态', false, now(), 'drabevex'),
       ('1', 10, 1, '在职', '用户状态', false, now(), 'drabevex');

-- PageContentInfo ([ExplicitKey] Key); data is an ExpandoObject stored through JsonbHandler.
CREATE TABLE page_content_info (
    key         text PRIMARY KEY,
    type        text,
    data        jsonb,
    description text,
    is_deleted  boolean NOT NULL DEFAULT false,
    created_on  timestamp NOT NULL DEFAULT now(),
    created_by  text,
    modified_on timestamp,
    modified_by text
);

-- JumpUrl ([ExplicitKey] Id): short links to todo pages, mails and files.
CREATE TABLE jump_url (
    id          text PRIMARY KEY,
    target_url  text,
    created_on  timestamp NOT NULL DEFAULT now(),
    type        integer NOT NULL,                    -- JumpType
    view_count  integer NOT NULL DEFAULT 0,
    modified_on timestamp,
    remark      text,
    description text
);

-- GetNewIdQuery: "select next_unique_code()" gives a fresh numeric id on each call.
CREATE SEQUENCE unique_code_seq;

CREATE FUNCTION next_unique_code()
RETURNS bigint
LANGUAGE sql VOLATILE
AS $$
    SELECT nextval('unique_code_seq')
$$;
