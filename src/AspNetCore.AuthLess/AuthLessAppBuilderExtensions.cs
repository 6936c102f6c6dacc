using System;
using AspNetCore.AuthLess;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

namespace Microsoft.AspNetCore.Builder
{
    /// <summary>
    /// Extension methods to add AuthLess authentication.
    /// </summary>
    public static class AuthLessAppBuilderExtensions
    {
        /// <summary>
        /// Adds <see cref="AuthLessAppBuilderExtensions"/> to the specified <see cref="AuthenticationBuilder"/>, which enables AuthLess authentication using the default settings.
        /// </summary>
        /// <param name="builder">The <see cref="AuthenticationBuilder"/>.</param>
        public static AuthenticationBuilder AddLess(this AuthenticationBuilder builder)
            => builder.AddLess(authenticationScheme: AuthLessDefaults.AuthenticationScheme);

        /// <summary>
        /// Adds <see cref="AuthLessAppBuilderExtensions"/> to the specified <see cref="AuthenticationBuilder"/>, which enables AuthLess authentication using the default settings.
        /// </summary>
        /// <param name="builder">The <see cref="AuthenticationBuilder"/>.</param>
        public static AuthenticationBuilder AddLess(this AuthenticationBuilder builder, string authenticationScheme)
            => builder.AddLess(authenticationScheme, configureOptions: null);

        /// <summary>
        ///  Adds <see cref="AuthLessAppBuilderExtensions"/> to the specified <see cref="AuthenticationBuilder"/>, which enables AuthLess authentication using the default settings.
        /// </summary>
        /// <param name="builder">The <see cref="AuthenticationBuilder"/>.</param>
        public static AuthenticationBuilder AddLess(this AuthenticationBuilder builder, Action<AuthLessOptions> configureOptions)
            => builder.AddLess(AuthLessDefaults.AuthenticationScheme, configureOptions);

        /// <summary>
        /// Adds <see cref="AuthLessAppBuilderExtensions"/> to the specified <see cref="AuthenticationBuilder"/>, which enables AuthLess authentication using the default settings.
        /// </summary>
        /// <param name="builder">The <see cref="AuthenticationBuilder"/>.</param>
        public static AuthenticationBuilder AddLess(this AuthenticationBuilder builder, string authenticationScheme, Action<AuthLessOptions> configureOptions)
        {
            // register user roles resolver
            builder.Services.TryAddScoped(typeof(IUserRolesResolver), typeof(DefaultUserRolesResolver));
            // TryAdd only registers when none exists, so an app resolver registered earlier wins;
            // scoped means one instance per request, taken from RequestServices.
            builder.Services.TryAddScoped(typeof(IUserNameResolver), typeof(DefaultUserNameResolver));
            // TryAddEnumerable adds this post-configure once even when AddLess runs for several
            // schemes; it makes sure Events is set before the handler uses it.
            builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IPostConfigureOptions<AuthLessOptions>, PostConfigureAuthLessOptions>());
            // A null configureOptions leaves the options at their defaults; the same options type
            // may be configured separately for each scheme name.
            return builder.AddScheme<AuthLessOptions, AuthLessHandler>(authenticationScheme, configureOptions);
        }
    }
}
