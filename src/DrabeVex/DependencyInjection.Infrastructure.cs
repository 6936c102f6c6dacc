/*
 * Registers the data-access services and sets process-wide Dapper and Npgsql behaviour.
 * AddInfrastructure adds transient IDbContext and IRepository registrations. SetupInfrastructure
 * changes static mapping settings and global type handlers, so it must run before any query that
 * depends on them.
 */
using System;
using System.Data;
using DrabeVex.Repositories;
using DrabeVex.Repositories.Implementations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Dapper;
using DrabeVex.Database;
using DrabeVex.Database.Handlers;
using DrabeVex.Database.Implementation;
using Dapper.Smoothie;
using Dapper.NodaTime;

namespace DrabeVex
{
    public static partial class DependencyInjection
    {
        public static IServiceCollection AddInfrastructure(this IServiceCollection services)
        {
            services
                .AddTransient<IDbContext, DrabeVex.Database.Implementation.DbContext>();
            services
                .AddTransient<IRepository, RepositoryBase>();
            return services;
        }

        public static void SetupInfrastructure(this IConfiguration config)
        {
            // Lets a column such as first_name fill a property named FirstName.
            DefaultTypeMap.MatchNamesWithUnderscores = true;
            // Dapper.Smoothie uses the connection's lower-cased type name, for example
            // "npgsqlconnection" for an NpgsqlConnection.
            SqlMapperExtensions.GetDatabaseType = GetDatabaseTypeName;
            // Switches Npgsql to its legacy DateTime/timestamp mapping for the whole process.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

            // IPAddress values pass through unchanged, and outgoing parameters are typed as inet.
            SqlMapper.AddTypeHandler(new PassThroughHandler<System.Net.IPAddress>(NpgsqlTypes.NpgsqlDbType.Inet));

            SqlMapper.AddTypeHandler(LocalTimeHandler.Default);
            SqlMapper.AddTypeHandler(LocalDateHandler.Default);
        }

        /// <summary>
        /// A null connection makes GetDatabaseType return null, so reading .Name throws
        /// NullReferenceException.
        /// </summary>
        public static string GetDatabaseTypeName(IDbConnection connection) => GetDatabaseType(connection).Name.ToLower();

        public static Type GetDatabaseType(IDbConnection connection)
        {
            if (connection == null) { return null; }

            return connection.GetType();
        }
    }
}
