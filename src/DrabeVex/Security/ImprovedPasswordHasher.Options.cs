/*
 * Fluent builder for the password hasher options: each With or Change call returns the builder so
 * the settings chain, and Services lets registration continue. The memory limit, ops limit and
 * strength tune the hashing, while the work factor and salt revision apply to Bcrypt.
 */
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex.Security
{
    public interface IPasswordHashBuilder
    {
        IServiceCollection Services { get; }

        ImprovedPasswordHasherOptions Options { get; }

        IPasswordHashBuilder WithMemLimit(int memLimit);

        IPasswordHashBuilder WithOpsLimit(long opsLimit);

        IPasswordHashBuilder WithStrengthen(PasswordHasherStrength strength);

        /// <summary>
        /// Bcrypt 适用自定义配置
        /// </summary>
        IPasswordHashBuilder ChangeWorkFactor(int workFactor);

        /// <summary>
        /// Bcrypt 适用自定义配置
        /// </summary>
        IPasswordHashBuilder ChangeSaltRevision(BcryptSaltRevision saltRevision);
    }
}
