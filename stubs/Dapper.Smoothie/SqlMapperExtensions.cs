// Stand-in for the NuGet package Dapper.Smoothie, which is not served on this machine's NuGet.
// It holds only the members the project calls. This file: the extension methods on IDbConnection
// (Get, Insert, Update, Delete of an entity by its key; DbSet/Where/IfNotExists to start a query)
// and the GetDatabaseType hook. All SQL is PostgreSQL, run through Dapper, values as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace Dapper.Smoothie
{
    public static class SqlMapperExtensions
    {
        /// <summary>
        /// Gives the database name of a connection, in lower case. The program sets it
        /// (NpgsqlConnection gives "npgsqlconnection"); when unset the connection's type name is
        /// used. Only "npgsqlconnection" is supported.
        /// </summary>
        public static Func<IDbConnection, string> GetDatabaseType { get; set; }

        // ----- queries -----

        /// <summary>A query on T's table with no condition yet.</summary>
        public static DbSet<T> DbSet<T>(this IDbConnection connection)
        {
            return new DbSet<T>(connection);
        }

        /// <summary>A query on T's table with this condition.</summary>
        public static DbSet<T> Where<T>(this IDbConnection connection, Expression<Func<T, bool>> predicate)
        {
            return new DbSet<T>(connection).Where(predicate);
        }

        /// <summary>A query on T's table with a SQL condition; @names in it come from param.</summary>
        public static DbSet<T> Where<T>(this IDbConnection connection, string sql, object param = null)
        {
            return new DbSet<T>(connection).Where(sql, param);
        }

        /// <summary>Starts an insert that only happens when no row of T's table matches the
        /// condition: conn.IfNotExists&lt;T&gt;(x =&gt; x.Id == id).InsertAsync(entity).</summary>
        public static IfNotExistsInsert<T> IfNotExists<T>(this IDbConnection connection, Expression<Func<T, bool>> predicate)
        {
            return new IfNotExistsInsert<T>(connection, predicate);
        }

        // ----- Get -----

        /// <summary>The row whose key equals id, or default. T must have exactly one key.</summary>
        public static T Get<T>(this IDbConnection connection, object id, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            var map = SmoothieEntityMap.For(typeof(T));
            return connection.QueryFirstOrDefault<T>(GetSql(map), GetParameters(id), transaction);
        }

        public static Task<T> GetAsync<T>(this IDbConnection connection, object id, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            var map = SmoothieEntityMap.For(typeof(T));
            return connection.QueryFirstOrDefaultAsync<T>(GetSql(map), GetParameters(id), transaction);
        }

        internal static string GetSql(SmoothieEntityMap map)
        {
            if (map.Keys.Count != 1)
            {
                throw new InvalidOperationException(map.Keys.Count == 0
                    ? $"Get<{map.Type.Name}>: the type has no [Key] or [ExplicitKey] property."
                    : $"Get<{map.Type.Name}>: the type has a composite key; Get takes a single key value.");
            }
            return "SELECT * FROM " + map.Table + " WHERE " + SmoothieEntityMap.Column(map.Keys[0].Name) + " = @id";
        }

        private static DynamicParameters GetParameters(object id)
        {
            var parameters = new DynamicParameters();
            parameters.Add("id", SmoothieEntityMap.ToParameterValue(id));
            return parameters;
        }

        // ----- Insert -----

        /// <summary>
        /// Inserts the entity (or, when T is a collection, each of its items). With a [Key] the
        /// database's new value is read back (RETURNING) and set on the entity, and returned;
        /// otherwise the number of rows inserted is returned.
        /// </summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            var result = new InsertResult();
            foreach (var item in Items(entityToInsert, typeof(T)))
            {
                var command = BuildInsert(item.Map, item.Entity, false, null);
                if (command.Map.GeneratedKey == null)
                    result.Rows += connection.Execute(command.Sql, command.Parameters, transaction);
                else
                    result.Add(command, connection.ExecuteScalar<object>(command.Sql, command.Parameters, transaction));
                result.IsCollection = item.InCollection;
            }
            return result.Value;
        }

        public static Task<long> InsertAsync<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null)
        {
            return InsertCoreAsync(connection, entityToInsert, typeof(T), false, transaction);
        }

        /// <summary>As InsertAsync(entity); with ignoreNullValues true, properties whose value is
        /// null are left out of the column list, so the column gets its database default.</summary>
        public static Task<long> InsertAsync<T>(this IDbConnection connection, T entityToInsert, bool ignoreNullValues, IDbTransaction transaction = null)
        {
            return InsertCoreAsync(connection, entityToInsert, typeof(T), ignoreNullValues, transaction);
        }

        private static async Task<long> InsertCoreAsync(IDbConnection connection, object entities, Type declaredType, bool ignoreNulls, IDbTransaction transaction)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            var result = new InsertResult();
            foreach (var item in Items(entities, declaredType))
            {
                var command = BuildInsert(item.Map, item.Entity, ignoreNulls, null);
                if (command.Map.GeneratedKey == null)
                    result.Rows += await connection.ExecuteAsync(command.Sql, command.Parameters, transaction);
                else
                    result.Add(command, await connection.ExecuteScalarAsync<object>(command.Sql, command.Parameters, transaction));
                result.IsCollection = item.InCollection;
            }
            return result.Value;
        }

        /// <summary>What Insert returns: for one entity with a [Key], the new id; otherwise the
        /// number of rows inserted.</summary>
        private sealed class InsertResult
        {
            public long Rows;
            public bool IsCollection;
            private object _lastId;

            /// <summary>Sets the value RETURNING gave on the entity's [Key].</summary>
            public void Add(SmoothieCommand command, object returned)
            {
                if (returned == null || returned is DBNull) return;
                Rows++;
                _lastId = SetKey(command.Map.GeneratedKey, command.Entity, returned);
            }

            public long Value
            {
                get
                {
                    if (!IsCollection && _lastId != null && IsInteger(_lastId.GetType())) return Convert.ToInt64(_lastId);
                    return Rows;
                }
            }
        }

        /// <summary>Converts the returned key to the property's type and sets it (also through a
        /// non-public setter); returns the converted value.</summary>
        internal static object SetKey(PropertyInfo key, object entity, object returned)
        {
            var keyType = Nullable.GetUnderlyingType(key.PropertyType) ?? key.PropertyType;
            var value = keyType.IsInstanceOfType(returned) ? returned : Convert.ChangeType(returned, keyType);
            var setter = key.GetSetMethod(true);
            if (setter != null) setter.Invoke(entity, new[] { value });
            return value;
        }

        private static bool IsInteger(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte)
                || t == typeof(decimal);
        }

        /// <summary>INSERT INTO t (cols) VALUES (@Props) [RETURNING key]; or, given a
        /// notExistsCondition, INSERT INTO t (cols) SELECT @Props WHERE NOT EXISTS (SELECT 1 FROM t
        /// WHERE condition) [RETURNING key].</summary>
        internal static SmoothieCommand BuildInsert(SmoothieEntityMap map, object entity, bool ignoreNulls, string notExistsCondition)
        {
            var parameters = new DynamicParameters();
            var columns = new List<string>();
            var values = new List<string>();
            foreach (var p in map.Insertable)
            {
                var value = p.GetValue(entity);
                if (ignoreNulls && value == null) continue;
                columns.Add(SmoothieEntityMap.Column(p.Name));
                values.Add("@" + p.Name);
                parameters.Add(p.Name, SmoothieEntityMap.ToParameterValue(value));
            }

            string sql;
            if (notExistsCondition == null)
            {
                sql = columns.Count == 0
                    ? "INSERT INTO " + map.Table + " DEFAULT VALUES"
                    : "INSERT INTO " + map.Table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", values) + ")";
            }
            else
            {
                if (columns.Count == 0) throw new InvalidOperationException($"{map.Type.Name} has no column to insert.");
                sql = "INSERT INTO " + map.Table + " (" + string.Join(", ", columns) + ") SELECT " + string.Join(", ", values)
                    + " WHERE NOT EXISTS (SELECT 1 FROM " + map.Table + " WHERE " + notExistsCondition + ")";
            }
            if (map.GeneratedKey != null) sql += " RETURNING " + SmoothieEntityMap.Column(map.GeneratedKey.Name);
            return new SmoothieCommand(map, entity, sql, parameters);
        }

        // ----- Update -----

        /// <summary>Writes the entity's columns to the row with its key; true when a row was
        /// updated. Keys, [Key], [Write(false)] and [Computed] properties are not written.</summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            int rows = 0;
            foreach (var item in Items(entityToUpdate, typeof(T)))
            {
                var command = BuildUpdate(item.Map, item.Entity, false);
                if (command != null) rows += connection.Execute(command.Sql, command.Parameters, transaction);
            }
            return rows > 0;
        }

        public static Task<bool> UpdateAsync<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null)
        {
            return UpdateCoreAsync(connection, entityToUpdate, typeof(T), false, transaction);
        }

        /// <summary>As UpdateAsync(entity); with ignoreNullValues true, properties whose value is
        /// null are not written, so those columns keep what they hold.</summary>
        public static Task<bool> UpdateAsync<T>(this IDbConnection connection, T entityToUpdate, bool ignoreNullValues, IDbTransaction transaction = null)
        {
            return UpdateCoreAsync(connection, entityToUpdate, typeof(T), ignoreNullValues, transaction);
        }

        private static async Task<bool> UpdateCoreAsync(IDbConnection connection, object entities, Type declaredType, bool ignoreNulls, IDbTransaction transaction)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            int rows = 0;
            foreach (var item in Items(entities, declaredType))
            {
                var command = BuildUpdate(item.Map, item.Entity, ignoreNulls);
                if (command != null) rows += await connection.ExecuteAsync(command.Sql, command.Parameters, transaction);
            }
            return rows > 0;
        }

        /// <summary>UPDATE t SET col = @Prop, ... WHERE key = @Key [AND ...]; null when there is
        /// nothing to write.</summary>
        internal static SmoothieCommand BuildUpdate(SmoothieEntityMap map, object entity, bool ignoreNulls)
        {
            var parameters = new DynamicParameters();
            var sets = new List<string>();
            foreach (var p in map.Updatable)
            {
                var value = p.GetValue(entity);
                if (ignoreNulls && value == null) continue;
                sets.Add(SmoothieEntityMap.Column(p.Name) + " = @" + p.Name);
                parameters.Add(p.Name, SmoothieEntityMap.ToParameterValue(value));
            }
            if (sets.Count == 0) return null;
            var where = KeyCondition(map, entity, parameters, "Update");
            return new SmoothieCommand(map, entity, "UPDATE " + map.Table + " SET " + string.Join(", ", sets) + " WHERE " + where, parameters);
        }

        // ----- Delete -----

        /// <summary>Deletes the row with the entity's key; true when a row was deleted.</summary>
        public static async Task<bool> DeleteAsync<T>(this IDbConnection connection, T entityToDelete, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(connection);
            int rows = 0;
            foreach (var item in Items(entityToDelete, typeof(T)))
            {
                var command = BuildDelete(item.Map, item.Entity);
                rows += await connection.ExecuteAsync(command.Sql, command.Parameters, transaction);
            }
            return rows > 0;
        }

        internal static SmoothieCommand BuildDelete(SmoothieEntityMap map, object entity)
        {
            var parameters = new DynamicParameters();
            var where = KeyCondition(map, entity, parameters, "Delete");
            return new SmoothieCommand(map, entity, "DELETE FROM " + map.Table + " WHERE " + where, parameters);
        }

        private static string KeyCondition(SmoothieEntityMap map, object entity, DynamicParameters parameters, string what)
        {
            if (map.Keys.Count == 0)
            {
                throw new InvalidOperationException($"{what}: {map.Type.FullName} has no [Key] or [ExplicitKey] property, so its row cannot be found.");
            }
            var parts = new List<string>();
            foreach (var key in map.Keys)
            {
                parts.Add(SmoothieEntityMap.Column(key.Name) + " = @" + key.Name);
                parameters.Add(key.Name, SmoothieEntityMap.ToParameterValue(key.GetValue(entity)));
            }
            return string.Join(" AND ", parts);
        }

        // ----- entity or collection of entities -----

        private struct SmoothieItem
        {
            public SmoothieEntityMap Map;
            public object Entity;
            public bool InCollection;
        }

        /// <summary>
        /// The entities behind an argument: the argument itself, or the items of a collection (a
        /// List&lt;X&gt; passed where T is inferred as the list type lands here too). The mapping
        /// comes from the declared type, or from the runtime type when that is object or an
        /// interface.
        /// </summary>
        private static IEnumerable<SmoothieItem> Items(object argument, Type declaredType)
        {
            if (argument == null) throw new ArgumentNullException("entity");
            if (argument is IEnumerable collection && !(argument is string))
            {
                var elementType = SmoothieEntityMap.ElementTypeOf(declaredType) ?? SmoothieEntityMap.ElementTypeOf(argument.GetType());
                foreach (var entity in collection)
                {
                    if (entity == null) continue;
                    yield return new SmoothieItem { Map = SmoothieEntityMap.For(MappedType(elementType, entity)), Entity = entity, InCollection = true };
                }
                yield break;
            }
            yield return new SmoothieItem { Map = SmoothieEntityMap.For(MappedType(declaredType, argument)), Entity = argument };
        }

        private static Type MappedType(Type declared, object entity)
        {
            if (declared == null || declared == typeof(object) || declared.IsInterface) return entity.GetType();
            return declared;
        }
    }

    /// <summary>The insert started by conn.IfNotExists&lt;T&gt;(condition).</summary>
    public sealed class IfNotExistsInsert<T>
    {
        private readonly IDbConnection _connection;
        private readonly Expression<Func<T, bool>> _predicate;

        internal IfNotExistsInsert(IDbConnection connection, Expression<Func<T, bool>> predicate)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));
        }

        /// <summary>Inserts the entity unless a row matches the condition, in one statement
        /// (INSERT ... SELECT ... WHERE NOT EXISTS); true when it was inserted.</summary>
        public async Task<bool> InsertAsync(T entity, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            var command = Build(entity);
            if (command.Map.GeneratedKey == null)
            {
                return await _connection.ExecuteAsync(command.Sql, command.Parameters, transaction) > 0;
            }
            var id = await _connection.ExecuteScalarAsync<object>(command.Sql, command.Parameters, transaction);
            if (id == null || id is DBNull) return false;
            SqlMapperExtensions.SetKey(command.Map.GeneratedKey, entity, id);
            return true;
        }

        internal SmoothieCommand Build(T entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var map = SmoothieEntityMap.For(typeof(T));
            var whereValues = new List<KeyValuePair<string, object>>();
            var condition = SmoothieExpressionSql.Condition(_predicate, value =>
            {
                var name = "__p" + whereValues.Count;
                whereValues.Add(new KeyValuePair<string, object>(name, value));
                return "@" + name;
            });
            var command = SqlMapperExtensions.BuildInsert(map, entity, false, condition);
            foreach (var kv in whereValues) command.Parameters.Add(kv.Key, kv.Value);
            return command;
        }
    }

    /// <summary>SQL text with its parameters, for one entity.</summary>
    internal sealed class SmoothieCommand
    {
        public SmoothieCommand(SmoothieEntityMap map, object entity, string sql, DynamicParameters parameters)
        {
            Map = map;
            Entity = entity;
            Sql = sql;
            Parameters = parameters;
        }

        public SmoothieEntityMap Map { get; }
        public object Entity { get; }
        public string Sql { get; }
        public DynamicParameters Parameters { get; }
    }
}
