/*
 * Passes values of T to and from the database unchanged and only forces a chosen Npgsql column
 * type on outgoing parameters. Setup registers it for IPAddress with the inet type.
 */
using System;
using System.Data;
using Dapper;
using Npgsql;
using NpgsqlTypes;

namespace DrabeVex.Database.Handlers
{
    public class PassThroughHandler<T> : SqlMapper.TypeHandler<T>
    {
        private readonly NpgsqlTypes.NpgsqlDbType _dbType;

        public PassThroughHandler(NpgsqlDbType dbType)
        {
            _dbType = dbType;
        }

        public override void SetValue(IDbDataParameter parameter, T value)
        {
            parameter.Value = value;
            // On a parameter that is not an Npgsql parameter, only this generic DbType.Object
            // setting applies.
            parameter.DbType = DbType.Object;

            if (parameter is NpgsqlParameter npgsqlParameter)
            {
                npgsqlParameter.NpgsqlDbType = _dbType;
            }
        }

        public override T Parse(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            // No conversion is attempted: the reader must already return a T. A mismatch throws
            // ArgumentException naming both type names.
            if (!(value is T))
            {
                throw new ArgumentException($"Unable to convert {value.GetType().FullName} to {typeof(T).FullName}", nameof(value));
            }

            T result = (T)value;

            return result;
        }
    }
}
