namespace DrabeVex.Security
{
    /// <summary>
    /// The bcrypt salt version prefix. The first member is zero, so it is the default.
    /// </summary>
    public enum BcryptSaltRevision
    {
        /// <summary>
        /// 修订版2
        /// </summary>
        Revision2,
        /// <summary>
        /// 修订版2 "a"
        /// </summary>
        Revision2A,
        /// <summary>
        /// 修订版2 "b"
        /// </summary>
        Revision2B,
        /// <summary>
        /// 修订版2 "x"
        /// </summary>
        Revision2X,
        /// <summary>
        /// 修订版2 "y"
        /// </summary>
        Revision2Y
    }
}
