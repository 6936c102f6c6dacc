-- Who is related to a project, who may see it, and who may act on it.
--
-- The people of a project are the user ids in its role columns: created_by, person_liable_id,
-- other_person_liable_accounts, assigner_id, manage_by, leader_id, accepter_id, down_user_id,
-- compere_id and turn_to_do_person_liable_id. A project's stakeholders are the people of the project
-- and of its ancestors (whoever is responsible for a project is also for what it was broken down
-- into).

-- The people of the project and of its ancestor projects, without duplicates or empty ids.
CREATE FUNCTION compute_project_related_users(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT u ORDER BY u) FILTER (WHERE u IS NOT NULL AND u <> ''), '{}')
    FROM project p
    JOIN project_ancestor pa ON pa.id = p.id
    JOIN project a ON a.id = ANY (pa.ancestor_ids)
    CROSS JOIN LATERAL unnest(
        ARRAY[a.created_by, a.person_liable_id, a.assigner_id, a.manage_by, a.leader_id, a.accepter_id,
              a.down_user_id, a.compere_id, a.turn_to_do_person_liable_id]
        || COALESCE(a.other_person_liable_accounts, '{}')
    ) AS u
    WHERE p.puid = p_puid
$$;

-- The organizations of the project and of its ancestors: accountability unit, creating organization
-- and accepting department. Their organization managers are stakeholders (HelperRepository joins
-- organization_manager on project_stakeholders.orgs).
CREATE FUNCTION compute_project_related_orgs(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT o ORDER BY o) FILTER (WHERE o IS NOT NULL AND o <> ''), '{}')
    FROM project p
    JOIN project_ancestor pa ON pa.id = p.id
    JOIN project a ON a.id = ANY (pa.ancestor_ids)
    CROSS JOIN LATERAL unnest(ARRAY[a.accountability_unit_id, a.created_by_org, a.acceptance_department_id]) AS o
    WHERE p.puid = p_puid
$$;

-- The users given sight of the project itself: users_projects, and the users in service
-- (user_status 1) of the departments in organizations_projects and of their sub-departments.
-- Recomputed for the granted project on ProjectViewerChanged.
CREATE FUNCTION compute_project_viewers(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    WITH viewers AS (
        SELECT up.user_id
        FROM users_projects up
        WHERE up.project_puid = p_puid
        UNION
        SELECT ui.user_id
        FROM organizations_projects op
        JOIN mvw_organization_levels mol ON op.organization_id = ANY (mol.ancestor_org_numbers)
        JOIN user_info ui ON ui.org_number = mol.org_number AND ui.user_status = 1
        WHERE op.project_puid = p_puid
    )
    SELECT COALESCE(array_agg(user_id ORDER BY user_id), '{}') FROM viewers
$$;

-- One row per project (written by ProjectRepository.UpdateProjectStakeHoldersAsync with
-- "insert into project_stakeholders select p.id, users, orgs, viewers", so the column order
-- matters): the related users, related organizations and viewers as tsvectors of ids.
CREATE TABLE project_stakeholders (
    id      bigint PRIMARY KEY,
    users   tsvector,
    orgs    tsvector,
    viewers tsvector
);

-- The stakeholders of a project and of all its sub-projects (the search index is written with the
-- top-level id): the related users and viewers of every project that is not deleted in that
-- subtree.
CREATE FUNCTION get_project_stakeholders(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT u
    FROM project_ancestor pa
    JOIN project d ON d.id = pa.id AND d.is_deleted = false
    CROSS JOIN LATERAL unnest(compute_project_related_users(d.puid) || compute_project_viewers(d.puid)) AS u
    WHERE p_id = ANY (pa.ancestor_ids)
$$;

-- The puids among p_puids of which p_user_id is a stakeholder: a related user or viewer of the
-- project, or an organization manager of one of its related organizations (the same test as
-- HelperRepository.IsProjectStakeholder).
CREATE FUNCTION check_user_stakeholder_projects(p_user_id text, p_puids text[])
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT p.puid
    FROM project p
    JOIN project_stakeholders ps ON ps.id = p.id
    WHERE p.puid = ANY (p_puids)
      AND (
            tsvector_to_array(COALESCE(ps.users, ''::tsvector)) @> ARRAY[p_user_id]
         OR tsvector_to_array(COALESCE(ps.viewers, ''::tsvector)) @> ARRAY[p_user_id]
         OR EXISTS (
                SELECT 1
                FROM organization_manager om
                WHERE om.user_id = p_user_id
                  AND om.org_number = ANY (tsvector_to_array(COALESCE(ps.orgs, ''::tsvector)))
            )
      )
$$;

-- The user ids that may add a child project: the project's responsible persons (person_liable_id,
-- other_person_liable_accounts) and its manager (manage_by).
CREATE FUNCTION compute_project_add_powers(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT u ORDER BY u) FILTER (WHERE u IS NOT NULL AND u <> ''), '{}')
    FROM project p
    CROSS JOIN LATERAL unnest(ARRAY[p.person_liable_id, p.manage_by] || COALESCE(p.other_person_liable_accounts, '{}')) AS u
    WHERE p.puid = p_puid
$$;

-- The user ids that may change the project: whoever created or assigned it, its manager, and the
-- responsible persons of its parent project (who add child projects).
CREATE FUNCTION compute_project_change_powers(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT u ORDER BY u) FILTER (WHERE u IS NOT NULL AND u <> ''), '{}')
    FROM project p
    LEFT JOIN project parent ON parent.puid = p.parent_puid
    CROSS JOIN LATERAL unnest(
        ARRAY[p.created_by, p.assigner_id, p.manage_by, parent.person_liable_id]
        || COALESCE(parent.other_person_liable_accounts, '{}')
    ) AS u
    WHERE p.puid = p_puid
$$;

-- The user ids that may start a process schedule (过程调度) on the project: whoever created or
-- assigned it, its manager and its responsible leader.
CREATE FUNCTION compute_project_schedule_powers(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT u ORDER BY u) FILTER (WHERE u IS NOT NULL AND u <> ''), '{}')
    FROM project p
    CROSS JOIN LATERAL unnest(ARRAY[p.created_by, p.assigner_id, p.manage_by, p.leader_id]) AS u
    WHERE p.puid = p_puid
$$;

-- The user ids that may hand the project's receipt over to someone else (转交处理): the responsible
-- person, the person it was last turned to, and the manager.
CREATE FUNCTION compute_project_receipt_turn_powers(p_puid text)
RETURNS text[]
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(array_agg(DISTINCT u ORDER BY u) FILTER (WHERE u IS NOT NULL AND u <> ''), '{}')
    FROM project p
    CROSS JOIN LATERAL unnest(ARRAY[p.person_liable_id, p.turn_to_do_person_liable_id, p.manage_by]) AS u
    WHERE p.puid = p_puid
$$;

-- Whether p_user_id manages (organization_manager) the organization that created the project or one
-- of its ancestor organizations.
CREATE FUNCTION is_project_created_by_org_manager(p_puid text, p_user_id text)
RETURNS boolean
LANGUAGE sql STABLE
AS $$
    SELECT EXISTS (
        SELECT 1
        FROM project p
        JOIN mvw_organization_levels mol ON mol.org_number = p.created_by_org
        JOIN organization_manager om ON om.org_number = ANY (mol.ancestor_org_numbers)
        WHERE p.puid = p_puid
          AND om.user_id = p_user_id
    )
$$;

-- Whether p_user_id manages the project's accountability unit or one of its ancestor organizations.
CREATE FUNCTION is_project_accountability_unit_org_manager(p_puid text, p_user_id text)
RETURNS boolean
LANGUAGE sql STABLE
AS $$
    SELECT EXISTS (
        SELECT 1
        FROM project p
        JOIN mvw_organization_levels mol ON mol.org_number = p.accountability_unit_id
        JOIN organization_manager om ON om.org_number = ANY (mol.ancestor_org_numbers)
        WHERE p.puid = p_puid
          AND om.user_id = p_user_id
    )
$$;

-- Who currently handles the project's receipt: the responsible person of its receipt form when the
-- form exists and is not deleted, otherwise the person the receipt was turned to, otherwise the
-- project's responsible person.
CREATE FUNCTION get_project_receipt_current_handler(p_puid text)
RETURNS text
LANGUAGE sql STABLE
AS $$
    SELECT COALESCE(
        NULLIF(ai.responsible_person, ''),
        CASE WHEN p.is_turn_to_do THEN NULLIF(p.turn_to_do_person_liable_id, '') END,
        p.person_liable_id
    )
    FROM project p
    LEFT JOIN audit_info ai ON ai.id = p.receipt_workflow_id AND ai.is_deleted = false
    WHERE p.puid = p_puid
$$;
