-- Operation logs, error records and outgoing service calls.

-- UserLog ([Key] Id): who did what (CreateUserLogCommand).
CREATE TABLE user_log (
    id              serial PRIMARY KEY,
    data_key        text,
    type            integer NOT NULL,                -- UserLogType
    created_by_name text,
    "desc"          text,
    remark          text,
    created_on      timestamp NOT NULL DEFAULT now(),
    created_by      text
);

-- SystemErrors ([Key] Id): failures recorded by LogSystemErrorCommand (actor failures among them).
CREATE TABLE system_errors (
    id           serial PRIMARY KEY,
    key          text,
    type         text,
    message      text,
    message_type text,
    exception    text,
    created_on   timestamp NOT NULL DEFAULT now()
);

-- EsbActionData ([ExplicitKey] BizTransactionId): a call to the enterprise service bus and its
-- answer.
CREATE TABLE esb_action_data (
    biz_transaction_id text PRIMARY KEY,
    esb_from           text,
    esb_to             text,
    request_data       text,
    request_time       timestamp,
    response_data      text,
    response_time      timestamp,
    is_success         boolean,
    created_on         timestamp NOT NULL DEFAULT now(),
    try_count          integer NOT NULL DEFAULT 0,
    remark             text
);
