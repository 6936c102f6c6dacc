-- Users, login accounts, roles and permissions.

-- UserInfoEntity ([Table("user_info")]). is_disabled and org_short_name are [Write(false)] there:
-- they come from vw_user_info (0002), not from this table.
CREATE TABLE user_info (
    user_id            text PRIMARY KEY,
    avatar             text,
    name               text,
    email              text,
    id_number          text,
    user_type          text,
    user_status        integer NOT NULL,             -- UserStatus: 0 离职, 1 在职
    gender             text,
    mobile             text,
    employee_number    text,
    org_number         text,
    org_name           text,
    org_full_path      text,
    modify_time        timestamp,
    latest_sync_time   timestamp,
    title              text,
    management_level   text,
    cert_level         text,
    position           text,
    tel                text,
    department_name    text,
    "order"            text,
    manager_user_id    text,
    manager_user_name  text,
    description        text,
    remark             text,
    roles              varchar[] DEFAULT '{}',   -- varchar[]: UserInfoHandler filters "roles @> @roles::varchar[]"
    email_id           text,
    joined_on          timestamp,
    last_login_on      timestamp,
    alt_name           text,
    thrid_party_id     text,
    third_party_source text
);

-- UserAccount ([ExplicitKey] Account): a login account of a user; vw_user_info reads is_disabled.
CREATE TABLE user_account (
    account                text PRIMARY KEY,
    user_id                text NOT NULL,
    password               text,
    is_disabled            boolean NOT NULL DEFAULT false,
    is_online              boolean NOT NULL DEFAULT false,
    should_change_password boolean NOT NULL DEFAULT false,
    created_on             timestamp NOT NULL DEFAULT now(),
    modified_on            timestamp
);

-- UserPermission: bit flags per permission kind ([ExplicitKey] UserId + Kind).
CREATE TABLE user_permission (
    user_id          text NOT NULL,
    kind             integer NOT NULL,               -- PermissionKind
    value            integer NOT NULL,               -- bit flags
    latest_update_on timestamp,
    PRIMARY KEY (user_id, kind)
);

-- RoleInfo ([ExplicitKey] Key). user_info.roles holds these keys.
CREATE TABLE role_info (
    key         text PRIMARY KEY,
    name        text,
    description text,
    can_delete  boolean NOT NULL DEFAULT true,
    rank        integer NOT NULL DEFAULT 0
);

-- RolePermission ([ExplicitKey] Role + Kind).
CREATE TABLE role_permission (
    role             text NOT NULL,
    kind             integer NOT NULL,
    value            integer NOT NULL DEFAULT 0,
    latest_update_on timestamp,
    PRIMARY KEY (role, kind)
);

-- LatelyUser: users recently picked by a user; AddLatelyUserHandler upserts ON CONFLICT (user_id, belong_to).
CREATE TABLE lately_user (
    user_id        text NOT NULL,
    belong_to      text NOT NULL,
    latest_used_on timestamp NOT NULL,
    PRIMARY KEY (user_id, belong_to)
);

-- The administrator role: the program checks "admin" everywhere (IsInRole, [Authorize(Roles = "admin")])
-- and AddUserRoleCommand refuses a role that has no role_info row, but nothing creates it.
INSERT INTO role_info (key, name, description, can_delete, rank)
VALUES ('admin', '系统管理员', '系统管理员', false, 0);
