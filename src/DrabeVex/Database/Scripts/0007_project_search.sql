-- The full-text search index of projects, written by ProjectIndexWriteActor: project_search has
-- one row per project tree (keyed by the top-level project id), project_report_search one row per
-- project (with its tree's id in ancestor_id). Every column is a tsvector of terms (ids, codes,
-- words) that the searches match with @@.

-- ProjectSearch ([ExplicitKey] Id) plus dates, written by get_project_search_dates.
CREATE TABLE project_search (
    id             bigint PRIMARY KEY,
    keywords       tsvector,
    liable_persons tsvector,
    assigners      tsvector,
    followers      tsvector,
    managers       tsvector,
    issuers        tsvector,
    statuses       tsvector,
    types          tsvector,
    levels         tsvector,
    groups         tsvector,
    lights         tsvector,
    categories     tsvector,
    liable_orgs    tsvector,
    stakeholders   tsvector,
    related_orgs   tsvector,
    create_orgs    tsvector,
    dates          tsvector,
    leaders        tsvector,
    from_sources   tsvector,
    targets        tsvector
);

-- ProjectReportSearch ([ExplicitKey] Id) plus dates.
CREATE TABLE project_report_search (
    id             bigint PRIMARY KEY,
    ancestor_id    bigint NOT NULL,
    keywords       tsvector,
    liable_persons tsvector,
    assigners      tsvector,
    followers      tsvector,
    managers       tsvector,
    issuers        tsvector,
    statuses       tsvector,
    types          tsvector,
    levels         tsvector,
    groups         tsvector,
    lights         tsvector,
    categories     tsvector,
    liable_orgs    tsvector,
    stakeholders   tsvector,
    related_orgs   tsvector,
    create_orgs    tsvector,
    dates          tsvector,
    leaders        tsvector,
    from_sources   tsvector,
    targets        tsvector
);

-- In the functions below an organization is given with its ancestor organizations, so that a
-- search for (or a manager of) a department also finds the projects of its sub-departments.
-- "The tree" of p_id is the projects that are not deleted with ancestor_id = p_id, as the actor's
-- own queries select them; the "_report" variants take the single project p_id.

-- The accountability units of the tree's projects.
CREATE FUNCTION get_all_liable_orgs_of_project(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    JOIN mvw_organization_levels mol ON mol.org_number = p.accountability_unit_id
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.ancestor_id = p_id AND p.is_deleted = false
$$;

CREATE FUNCTION get_all_liable_orgs_of_project_report(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    JOIN mvw_organization_levels mol ON mol.org_number = p.accountability_unit_id
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.id = p_id AND p.is_deleted = false
$$;

-- The related organizations (compute_project_related_orgs) of the tree's projects.
CREATE FUNCTION get_project_related_orgs(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    CROSS JOIN LATERAL unnest(compute_project_related_orgs(p.puid)) AS r
    JOIN mvw_organization_levels mol ON mol.org_number = r
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.ancestor_id = p_id AND p.is_deleted = false
$$;

CREATE FUNCTION get_project_report_related_orgs(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    CROSS JOIN LATERAL unnest(compute_project_related_orgs(p.puid)) AS r
    JOIN mvw_organization_levels mol ON mol.org_number = r
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.id = p_id AND p.is_deleted = false
$$;

-- The organizations that created the tree's projects (created_by_org).
CREATE FUNCTION get_all_create_orgs_of_project(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    JOIN mvw_organization_levels mol ON mol.org_number = p.created_by_org
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.ancestor_id = p_id AND p.is_deleted = false
$$;

CREATE FUNCTION get_all_create_orgs_of_project_report(p_id bigint)
RETURNS SETOF text
LANGUAGE sql STABLE
AS $$
    SELECT DISTINCT o
    FROM project p
    JOIN mvw_organization_levels mol ON mol.org_number = p.created_by_org
    CROSS JOIN LATERAL unnest(mol.ancestor_org_numbers) AS o
    WHERE p.id = p_id AND p.is_deleted = false
$$;

-- The due dates (final_end_on, 'YYYY-MM-DD') of the tree's projects, as the dates column.
CREATE FUNCTION get_project_search_dates(p_id bigint)
RETURNS tsvector
LANGUAGE sql STABLE
AS $$
    SELECT array_to_tsvector(COALESCE(array_agg(DISTINCT to_char(p.final_end_on, 'YYYY-MM-DD')) FILTER (WHERE p.final_end_on IS NOT NULL), '{}'))
    FROM project p
    WHERE p.ancestor_id = p_id AND p.is_deleted = false
$$;

CREATE FUNCTION get_project_report_search_dates(p_id bigint)
RETURNS tsvector
LANGUAGE sql STABLE
AS $$
    SELECT array_to_tsvector(COALESCE(array_agg(DISTINCT to_char(p.final_end_on, 'YYYY-MM-DD')) FILTER (WHERE p.final_end_on IS NOT NULL), '{}'))
    FROM project p
    WHERE p.id = p_id AND p.is_deleted = false
$$;
