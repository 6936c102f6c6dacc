-- Users and organizations bound to third-party platforms (WeWork, FeiShu, ...) and open-platform
-- subscriptions.

-- ThridPartyUser ([ExplicitKey] Id): a user of another platform bound to a user_id.
CREATE TABLE thrid_party_user (
    id          text PRIMARY KEY,
    name        text,
    user_id     text,
    email       text,
    data        text,
    from_source text,
    gender      text,
    main_depart text,
    avatar_url  text,
    id_no       text,
    title       text,
    created_on  timestamp NOT NULL DEFAULT now(),
    modified_on timestamp
);

-- ThridPartyOrg ([ExplicitKey] Id).
CREATE TABLE thrid_party_org (
    id                text PRIMARY KEY,
    name              text,
    org_number        text,
    parent_org_number text,
    "order"           integer NOT NULL DEFAULT 0,
    data              text,
    from_source       text,
    created_on        timestamp NOT NULL DEFAULT now(),
    modified_on       timestamp
);

-- ThridPartyIdInfo: the last counter used to make a free user id from a base value, per type
-- (SyncIdInfoAsync looks it up by type and value). The entity has no key attribute; (type, value)
-- is the row's identity.
CREATE TABLE thrid_party_id_info (
    type   text NOT NULL,
    seq    integer NOT NULL DEFAULT 0,
    value  text NOT NULL,
    remark text,
    PRIMARY KEY (type, value)
);

-- The open-platform subscriptions that ProjectReceiptThridPartyFormValidator checks:
-- "api_type = @ApiType and app_key = @FromSourceCode and is_deleted = false".
CREATE TABLE standard_api_subscription (
    api_type   integer NOT NULL,                     -- ApiDataType
    app_key    text NOT NULL,
    is_deleted boolean NOT NULL DEFAULT false,
    PRIMARY KEY (api_type, app_key)
);
