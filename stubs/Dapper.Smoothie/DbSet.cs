// Stand-in for the NuGet package Dapper.Smoothie, which is not served on this machine's NuGet.
// It holds only the members the project calls. This file: DbSet<T>, the query builder returned by
// conn.DbSet<T>() and conn.Where<T>(...), run over Dapper with parameterised PostgreSQL.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Dapper.Smoothie
{
    /// <summary>
    /// A query on the table of T. Each builder call returns a new DbSet, so a DbSet can be kept and
    /// extended in different ways. Conditions are joined in call order: Where and And add
    /// "(previous) AND (new)", Or adds "(previous) OR (new)". Lambda conditions are translated when
    /// they are added (captured values are read then); string conditions are SQL fragments whose
    /// @names come from the param object given with them.
    /// </summary>
    public class DbSet<T>
    {
        private readonly IDbConnection _connection;
        private string _table;
        private string _where;
        private List<string> _orderBy = new List<string>();
        private List<KeyValuePair<string, string>> _sets = new List<KeyValuePair<string, string>>();
        private List<KeyValuePair<string, object>> _values = new List<KeyValuePair<string, object>>();
        private List<object> _paramObjects = new List<object>();
        private int? _limit;
        private int? _offset;

        internal DbSet(IDbConnection connection)
        {
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _table = SmoothieEntityMap.For(typeof(T)).Table;
        }

        private DbSet<T> Copy()
        {
            var copy = (DbSet<T>)MemberwiseClone();
            copy._orderBy = new List<string>(_orderBy);
            copy._sets = new List<KeyValuePair<string, string>>(_sets);
            copy._values = new List<KeyValuePair<string, object>>(_values);
            copy._paramObjects = new List<object>(_paramObjects);
            return copy;
        }

        /// <summary>Adds a value as a parameter and returns its placeholder.</summary>
        private string AddValue(object value)
        {
            var name = "__p" + _values.Count;
            _values.Add(new KeyValuePair<string, object>(name, value));
            return "@" + name;
        }

        private DbSet<T> Combine(string op, Expression<Func<T, bool>> predicate)
        {
            var copy = Copy();
            var condition = SmoothieExpressionSql.Condition(predicate, copy.AddValue);
            copy._where = copy._where == null ? condition : "(" + copy._where + ") " + op + " (" + condition + ")";
            return copy;
        }

        private DbSet<T> Combine(string op, string sql, object param)
        {
            if (string.IsNullOrWhiteSpace(sql)) throw new ArgumentException("The SQL condition is empty.", nameof(sql));
            var copy = Copy();
            if (param != null) copy._paramObjects.Add(param);
            copy._where = copy._where == null ? sql : "(" + copy._where + ") " + op + " (" + sql + ")";
            return copy;
        }

        /// <summary>Adds a condition; joined with AND to any condition already there.</summary>
        public DbSet<T> Where(Expression<Func<T, bool>> predicate) => Combine("AND", predicate);

        /// <summary>Adds a SQL condition with its parameters; joined with AND.</summary>
        public DbSet<T> Where(string sql, object param = null) => Combine("AND", sql, param);

        public DbSet<T> And(Expression<Func<T, bool>> predicate) => Combine("AND", predicate);

        public DbSet<T> And(string sql, object param = null) => Combine("AND", sql, param);

        public DbSet<T> Or(Expression<Func<T, bool>> predicate) => Combine("OR", predicate);

        /// <summary>Adds an ascending sort column; a later OrderBy sorts within the earlier ones
        /// (ORDER BY a, b).</summary>
        public DbSet<T> OrderBy<TKey>(Expression<Func<T, TKey>> selector)
        {
            var copy = Copy();
            copy._orderBy.Add(SmoothieExpressionSql.ColumnOf(selector) + " ASC");
            return copy;
        }

        /// <summary>Descending sort (the callers' spelling).</summary>
        public DbSet<T> OrderByDescing<TKey>(Expression<Func<T, TKey>> selector)
        {
            var copy = Copy();
            copy._orderBy.Add(SmoothieExpressionSql.ColumnOf(selector) + " DESC");
            return copy;
        }

        /// <summary>LIMIT limit OFFSET offset.</summary>
        public DbSet<T> Limit(int limit, int offset = 0)
        {
            if (limit < 0) throw new ArgumentOutOfRangeException(nameof(limit));
            if (offset < 0) throw new ArgumentOutOfRangeException(nameof(offset));
            var copy = Copy();
            copy._limit = limit;
            copy._offset = offset;
            return copy;
        }

        /// <summary>Reads from (and writes to) this table or view instead of T's own.</summary>
        public DbSet<T> TableName(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName)) throw new ArgumentException("The table name is empty.", nameof(tableName));
            var copy = Copy();
            copy._table = SmoothieEntityMap.QuoteName(tableName);
            return copy;
        }

        /// <summary>A column assignment for UpdateAsync().</summary>
        public DbSet<T> Set<TProperty>(Expression<Func<T, TProperty>> property, TProperty value)
        {
            var copy = Copy();
            var column = SmoothieExpressionSql.ColumnOf(property);
            copy._sets.Add(new KeyValuePair<string, string>(column, copy.AddValue(SmoothieEntityMap.ToParameterValue(value))));
            return copy;
        }

        // ----- SQL text -----

        private string WhereClause => _where == null ? string.Empty : " WHERE " + _where;

        private string OrderClause => _orderBy.Count == 0 ? string.Empty : " ORDER BY " + string.Join(", ", _orderBy);

        private string LimitClause(int? limit)
        {
            var sql = string.Empty;
            if (limit.HasValue) sql += " LIMIT @__limit";
            if (_offset.HasValue && _offset.Value > 0) sql += " OFFSET @__offset";
            return sql;
        }

        private DynamicParameters Parameters(int? limit)
        {
            var parameters = new DynamicParameters();
            foreach (var obj in _paramObjects) parameters.AddDynamicParams(obj);
            foreach (var kv in _values) parameters.Add(kv.Key, kv.Value);
            if (limit.HasValue) parameters.Add("__limit", limit.Value);
            if (_offset.HasValue && _offset.Value > 0) parameters.Add("__offset", _offset.Value);
            return parameters;
        }

        internal string SelectSql(string columns, int? limit)
            => "SELECT " + columns + " FROM " + _table + WhereClause + OrderClause + LimitClause(limit);

        internal string CountSql() => "SELECT COUNT(*) FROM " + _table + WhereClause;

        internal string ExistsSql() => "SELECT EXISTS (SELECT 1 FROM " + _table + WhereClause + ")";

        internal string DeleteSql()
        {
            RequireWhereNoLimit("DeleteAsync");
            return "DELETE FROM " + _table + WhereClause;
        }

        internal string UpdateSql()
        {
            RequireWhereNoLimit("UpdateAsync");
            if (_sets.Count == 0) throw new InvalidOperationException("UpdateAsync() needs at least one Set(...).");
            return "UPDATE " + _table + " SET " + string.Join(", ", _sets.Select(s => s.Key + " = " + s.Value)) + WhereClause;
        }

        private void RequireWhereNoLimit(string what)
        {
            if (_where == null)
            {
                throw new InvalidOperationException($"{what}() on a query without a condition would touch every row of {_table}; add a Where.");
            }
            if (_limit.HasValue) throw new NotSupportedException($"{what}() does not take Limit (PostgreSQL has no LIMIT there).");
        }

        // ----- running it -----

        /// <summary>Every matching row.</summary>
        public Task<IEnumerable<T>> QueryAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.QueryAsync<T>(SelectSql("*", _limit), Parameters(_limit), transaction);
        }

        /// <summary>Every matching row, mapped onto TResult.</summary>
        public Task<IEnumerable<TResult>> QueryAsync<TResult>(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.QueryAsync<TResult>(SelectSql("*", _limit), Parameters(_limit), transaction);
        }

        /// <summary>One column of every matching row (x => x.Id).</summary>
        public Task<IEnumerable<TResult>> QueryAsync<TResult>(Expression<Func<T, TResult>> selector, IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            var column = SmoothieExpressionSql.ColumnOf(selector);
            return _connection.QueryAsync<TResult>(SelectSql(column, _limit), Parameters(_limit), transaction);
        }

        /// <summary>The first matching row (in the given order), or default.</summary>
        public Task<T> FirstOrDefaultAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.QueryFirstOrDefaultAsync<T>(SelectSql("*", 1), Parameters(1), transaction);
        }

        public T FirstOrDefault(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.QueryFirstOrDefault<T>(SelectSql("*", 1), Parameters(1), transaction);
        }

        /// <summary>Number of matching rows (order and limit are not applied).</summary>
        public async Task<int> CountAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return checked((int)await _connection.ExecuteScalarAsync<long>(CountSql(), Parameters(null), transaction));
        }

        public int Count(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return checked((int)_connection.ExecuteScalar<long>(CountSql(), Parameters(null), transaction));
        }

        /// <summary>Whether any row matches.</summary>
        public Task<bool> ExistsAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.ExecuteScalarAsync<bool>(ExistsSql(), Parameters(null), transaction);
        }

        /// <summary>Whether no row matches.</summary>
        public bool NotExists(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return !_connection.ExecuteScalar<bool>(ExistsSql(), Parameters(null), transaction);
        }

        /// <summary>Deletes the matching rows; returns how many. A condition is required.</summary>
        public Task<int> DeleteAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.ExecuteAsync(DeleteSql(), Parameters(null), transaction);
        }

        /// <summary>Applies the Set(...) assignments to the matching rows; returns how many. A
        /// condition is required.</summary>
        public Task<int> UpdateAsync(IDbTransaction transaction = null)
        {
            SmoothieEntityMap.RequirePostgres(_connection);
            return _connection.ExecuteAsync(UpdateSql(), Parameters(null), transaction);
        }
    }
}
