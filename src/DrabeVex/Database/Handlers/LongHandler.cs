/*
 * Stores long values as varchar text and reads them back from any column value through its string
 * form.
 */
using System;
using System.Data;
using Dapper;
using Npgsql;
using NpgsqlTypes;

namespace DrabeVex.Database.Handlers
{
    public class LongHandler : SqlMapper.TypeHandler<long>
    {
        public override long Parse(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                // Null or DBNull reads as 0. Otherwise the value's text is parsed, so "42" or an
                // integer 42 both give 42, and non-numeric text throws FormatException.
                return 0;
            }
            return long.Parse(value.ToString());
        }

        public override void SetValue(IDbDataParameter parameter, long value)
        {
            // Zero is written as a plain numeric 0 with no varchar type set.
            if (value == 0)
            {
                parameter.Value = 0;
            }
            else
            {
                parameter.Value = value.ToString();
                ((NpgsqlParameter)parameter).NpgsqlDbType = NpgsqlDbType.Varchar;
            }
        }

        public static readonly LongHandler Instance = new LongHandler();
    }
}
