-- Organizations, their managers, the organization tree, and the user view that reads both.

-- OrganizationInfoEntity ([Table("organization_info")], [ExplicitKey] OrgNumber) and OrganizationInfo.
CREATE TABLE organization_info (
    org_number        text PRIMARY KEY,
    org_type          text,
    type              integer NOT NULL,              -- OrgType
    org_status        integer NOT NULL,              -- OrgStatus (1 = in use, as the program's queries read it)
    org_name          text,
    org_full_path     text,
    parent_org_number text,
    org_short_name    text,
    org_unique_name   text,
    modify_time       timestamp,
    latest_sync_time  timestamp,
    manager_user_id   text,
    manager_user_name text,
    description       text
);

-- OrganizationManager ([ExplicitKey] UserId + OrgNumber): a user who manages an organization and,
-- through mvw_organization_levels, its sub-organizations.
CREATE TABLE organization_manager (
    user_id    text NOT NULL,
    org_number text NOT NULL,
    created_on timestamp NOT NULL DEFAULT now(),
    created_by text,
    PRIMARY KEY (user_id, org_number)
);

-- LatelyOrganization: AddLatelyOrganizationHandler upserts ON CONFLICT (org_number, belong_to).
CREATE TABLE lately_organization (
    org_number     text NOT NULL,
    belong_to      text NOT NULL,
    latest_used_on timestamp NOT NULL,
    PRIMARY KEY (org_number, belong_to)
);

-- Each organization with the chain of organization numbers from its root down to itself
-- (ancestor_org_numbers includes org_number itself: "@OrgNumber = ANY(ancestor_org_numbers)" gives
-- an organization and all its sub-organizations). An organization whose parent is empty or unknown
-- is a root. Refreshed CONCURRENTLY by RefreshOrgFullPathActor / RefreshOrgLevelsHandler, hence the
-- unique index.
CREATE MATERIALIZED VIEW mvw_organization_levels AS
WITH RECURSIVE levels (org_number, ancestor_org_numbers) AS (
    SELECT oi.org_number, ARRAY[oi.org_number]
    FROM organization_info oi
    WHERE oi.parent_org_number IS NULL
       OR oi.parent_org_number = ''
       OR oi.parent_org_number = oi.org_number
       OR NOT EXISTS (SELECT 1 FROM organization_info p WHERE p.org_number = oi.parent_org_number)
    UNION ALL
    SELECT c.org_number, l.ancestor_org_numbers || c.org_number
    FROM organization_info c
    JOIN levels l ON c.parent_org_number = l.org_number
    WHERE c.org_number <> ALL (l.ancestor_org_numbers)
)
SELECT org_number, ancestor_org_numbers FROM levels;

CREATE UNIQUE INDEX mvw_organization_levels_org_number ON mvw_organization_levels (org_number);

-- An organization and all its sub-organizations (SendProjectUserEmailHandler:
-- "org_number = ANY(select compute_sub_orgs(@OrgNumber))").
CREATE FUNCTION compute_sub_orgs(p_org_number text)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT mol.org_number
    FROM mvw_organization_levels mol
    WHERE p_org_number = ANY (mol.ancestor_org_numbers)
$$;

-- UserInfo ([Table("vw_user_info")]): user_info plus is_disabled (false unless every login account
-- of the user is disabled; UpsertUserHandler disables users through user_account) and
-- org_short_name (from the user's organization). It reads user_info alone in its FROM, so the
-- user_info columns stay updatable through it.
CREATE VIEW vw_user_info AS
SELECT
    ui.avatar,
    ui.user_id,
    ui.name,
    ui.email,
    ui.id_number,
    ui.user_type,
    ui.user_status,
    ui.gender,
    ui.mobile,
    ui.employee_number,
    ui.org_number,
    ui.org_name,
    ui.org_full_path,
    ui.modify_time,
    ui.latest_sync_time,
    ui.title,
    ui.management_level,
    ui.cert_level,
    ui.position,
    ui.tel,
    ui.department_name,
    ui."order",
    ui.manager_user_id,
    ui.manager_user_name,
    ui.description,
    ui.remark,
    COALESCE((SELECT bool_and(ua.is_disabled) FROM user_account ua WHERE ua.user_id = ui.user_id), false) AS is_disabled,
    ui.roles,
    (SELECT oi.org_short_name FROM organization_info oi WHERE oi.org_number = ui.org_number) AS org_short_name,
    ui.email_id,
    ui.joined_on,
    ui.last_login_on,
    ui.alt_name,
    ui.thrid_party_id,
    ui.third_party_source
FROM user_info ui;

-- Whether p_manager_id manages p_user_id: p_manager_id is an organization manager of the user's
-- organization or of one of its ancestors (HelperRepository.IsOrgManagerOfUser).
CREATE FUNCTION is_user_be_manage(p_user_id text, p_manager_id text)
RETURNS boolean
LANGUAGE sql STABLE
AS $$
    SELECT EXISTS (
        SELECT 1
        FROM user_info ui
        JOIN mvw_organization_levels mol ON mol.org_number = ui.org_number
        JOIN organization_manager om ON om.org_number = ANY (mol.ancestor_org_numbers)
        WHERE ui.user_id = p_user_id
          AND om.user_id = p_manager_id
    )
$$;
