-- The event store of the persisted actors (PostgresActorProvider, entity ActorEvent): each event
-- of an actor as JSON text with its .NET type name, read back by actor_name and event_index range.
-- id ([ExplicitKey]) is "{ActorName}-{EventIndex}-{ObjectId}", made on every insert.
CREATE TABLE actor_event (
    id          text PRIMARY KEY,
    actor_name  text NOT NULL,
    event_index bigint NOT NULL,
    event_data  text,
    event_type  text,
    created_on  timestamp NOT NULL DEFAULT now()
);
