/*
 * Replaces ASP.NET Identity's password hasher with Argon2id through libsodium's PasswordHash.
 * ConfigureUseArgon2Password registers the hasher as a singleton and returns a builder. The
 * builder's options object is registered as IOptions at once, so later builder calls still change
 * the very instance the hasher reads. HashPassword uses the explicit OpsLimit and MemLimit when
 * both are positive, and otherwise a named strength. Verification takes the parameters from the
 * stored hash string.
 */
using System;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Sodium;

namespace DrabeVex.Security
{
    /// <summary>
    /// Passwords hashed with Argon2id (libsodium), at the strength the options set.
    /// </summary>
    public class ImprovedPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        private readonly ImprovedPasswordHasherOptions _options;

        public ImprovedPasswordHasher(IOptions<ImprovedPasswordHasherOptions> options)
        {
            _options = options.Value;
        }

        public string HashPassword(TUser user, string password)
        {
            // Both limits must be positive. One alone is ignored and the named strength applies:
            // OpsLimit 3 with MemLimit 0 falls through to Strength.
            if (_options.OpsLimit > 0 && _options.MemLimit > 0)
            {
                return PasswordHash.ArgonHashString(password, _options.OpsLimit, _options.MemLimit);
            }
            // Any strength other than Moderate or Sensitive, including the enum's default value,
            // hashes at the Interactive level.
            return PasswordHash.ArgonHashString(password, _options.Strength switch
            {
                PasswordHasherStrength.Moderate => PasswordHash.StrengthArgon.Moderate,
                PasswordHasherStrength.Sensitive => PasswordHash.StrengthArgon.Sensitive,
                _ => PasswordHash.StrengthArgon.Interactive,
            });
        }

        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            // An empty stored hash or a null password fails here without reaching libsodium.
            if (string.IsNullOrEmpty(hashedPassword) || providedPassword == null)
            {
                return PasswordVerificationResult.Failed;
            }
            // The stored string carries its own parameters, so hashes made at another strength
            // still verify. SuccessRehashNeeded is never returned.
            return PasswordHash.ArgonHashStringVerify(hashedPassword, providedPassword)
                ? PasswordVerificationResult.Success
                : PasswordVerificationResult.Failed;
        }
    }

    public static class PasswordHasherServiceCollectionExtensions
    {
        /// <summary>
        /// Users' passwords are hashed with Argon2id; the builder sets its strength.
        /// </summary>
        public static IPasswordHashBuilder ConfigureUseArgon2Password<TUser>(this IServiceCollection services) where TUser : class
        {
            // Replace removes an earlier registration of IPasswordHasher<TUser>, so this hasher is
            // resolved in its place.
            services.Replace(ServiceDescriptor.Singleton<IPasswordHasher<TUser>, ImprovedPasswordHasher<TUser>>());
            return new PasswordHashBuilder(services);
        }

        private sealed class PasswordHashBuilder : IPasswordHashBuilder
        {
            public PasswordHashBuilder(IServiceCollection services)
            {
                Services = services;
                // The Options instance itself is wrapped and registered before any With call, so
                // later calls change the values the hasher reads once it is resolved.
                services.AddSingleton(Microsoft.Extensions.Options.Options.Create(Options));
            }

            public IServiceCollection Services { get; }

            public ImprovedPasswordHasherOptions Options { get; } = new();

            public IPasswordHashBuilder WithMemLimit(int memLimit) => Set(o => o.MemLimit = memLimit);

            public IPasswordHashBuilder WithOpsLimit(long opsLimit) => Set(o => o.OpsLimit = opsLimit);

            public IPasswordHashBuilder WithStrengthen(PasswordHasherStrength strength) => Set(o => o.Strength = strength);

            public IPasswordHashBuilder ChangeWorkFactor(int workFactor) => Set(o => o.WorkFactor = workFactor);

            public IPasswordHashBuilder ChangeSaltRevision(BcryptSaltRevision saltRevision) => Set(o => o.SaltRevision = saltRevision);

            /// <summary>
            /// Every With and Change method goes through here, changing the shared options and
            /// returning the builder for chaining.
            /// </summary>
            private IPasswordHashBuilder Set(Action<ImprovedPasswordHasherOptions> set)
            {
                set(Options);
                return this;
            }
        }
    }
}
