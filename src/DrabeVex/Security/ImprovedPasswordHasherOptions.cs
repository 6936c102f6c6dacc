namespace DrabeVex.Security
{
    /// <summary>
    /// The settings that an IPasswordHashBuilder collects.
    /// </summary>
    public class ImprovedPasswordHasherOptions
    {
        public int MemLimit { get; set; }

        public long OpsLimit { get; set; }

        public PasswordHasherStrength Strength { get; set; }

        public int WorkFactor { get; set; }

        public BcryptSaltRevision SaltRevision { get; set; }
    }
}
