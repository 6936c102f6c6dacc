-- In-app messages: a message, one row per recipient, and the recipients' view.

-- MessageInfo ([ExplicitKey] Id).
CREATE TABLE message_info (
    id              text PRIMARY KEY,
    type            integer NOT NULL,                -- MessageType
    title           text,
    content         text,
    content_type    integer NOT NULL,                -- MessageContentType
    url             text,
    remark          text,
    created_on      timestamp NOT NULL DEFAULT now(),
    created_by      text,
    created_by_name text,
    modified_on     timestamp,
    modified_by     text,
    data            text,
    is_deleted      boolean NOT NULL DEFAULT false,
    is_published    boolean NOT NULL DEFAULT false
);

-- UserMessage ([ExplicitKey] Id): a recipient's copy; status 0 unread, 1 read, -1 removed.
CREATE TABLE user_message (
    id          text PRIMARY KEY,
    user_id     text NOT NULL,
    message_id  text NOT NULL,
    created_on  timestamp NOT NULL DEFAULT now(),
    modified_on timestamp,
    status      integer NOT NULL DEFAULT 0
);

-- UserMessageModel ([Table("vw_user_messages")]): a recipient's messages with the message's
-- content, for the messages that are not deleted and are published. id is the user_message id
-- (GetUserMessageDetailQuery looks a row up by it, ChangeUserMessageStatus updates it).
CREATE VIEW vw_user_messages AS
SELECT
    um.id,
    um.message_id,
    um.user_id,
    mi.title,
    mi.content,
    mi.content_type,
    mi.url,
    mi.type,
    mi.created_by,
    mi.created_by_name,
    um.created_on,
    um.modified_on,
    um.status
FROM user_message um
JOIN message_info mi ON mi.id = um.message_id
WHERE mi.is_deleted = false
  AND mi.is_published = true;
