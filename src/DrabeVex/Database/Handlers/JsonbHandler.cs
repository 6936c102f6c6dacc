/*
 * Maps a reference type to a PostgreSQL jsonb column for Dapper, using Newtonsoft.Json. Writing
 * serializes the object to a JSON string and marks the Npgsql parameter as jsonb. Reading
 * deserializes the column's string with the same settings, so property names round-trip
 * consistently.
 */
using System;
using System.Data;
using Dapper;
using Npgsql;
using Newtonsoft.Json;
using NpgsqlTypes;
using Newtonsoft.Json.Serialization;

namespace DrabeVex.Database.Handlers
{
    public class JsonbHandler<T> : SqlMapper.TypeHandler<T>
        where T : class
    {
        private readonly JsonSerializerSettings settings;

        public JsonbHandler(JsonSerializerSettings settings = null)
        {
            // By default, output is compact and uses snake_case names, so a property FirstName is
            // written as "first_name".
            this.settings = settings
                ?? new JsonSerializerSettings
                {
                    Formatting = Formatting.None,
                    ContractResolver = new DefaultContractResolver
                    {
                        NamingStrategy = new SnakeCaseNamingStrategy()
                    }
                };
        }

        public override T Parse(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            // The value must arrive as a string; any other runtime type throws
            // InvalidCastException at this cast.
            return JsonConvert.DeserializeObject<T>((string)value, settings);
        }

        public override void SetValue(IDbDataParameter parameter, T value)
        {
            if (value == null)
            {
                parameter.Value = DBNull.Value;
            }
            else
            {
                // This cast assumes an Npgsql parameter; a parameter from another provider throws
                // InvalidCastException.
                parameter.Value = JsonConvert.SerializeObject(value, settings);
                ((NpgsqlParameter)parameter).NpgsqlDbType = NpgsqlDbType.Jsonb;
            }
        }

        /// <summary>
        /// A single shared handler that uses the default snake_case settings.
        /// </summary>
        public static readonly JsonbHandler<T> Instance = new JsonbHandler<T>();
    }
}
