namespace DrabeVex.Database
{
    /// <summary>
    /// Names of the connection strings that IDbContext opens.
    /// </summary>
    public static class Databases
    {
        public const string Default = "Default";
    }
}
