namespace Microsoft.AspNetCore.Builder
{
    /// <summary>
    /// Constant values related to AuthLess authentication.
    /// </summary>
    public static class AuthLessDefaults
    {
        /// <summary>
        /// Default value for <see cref="AuthenticationScheme.Name"/>. The value is <c>Less</c>.
        /// </summary>
        public const string AuthenticationScheme = "Less";
    }
}
