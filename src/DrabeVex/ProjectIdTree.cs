namespace DrabeVex
{
    /// <summary>
    /// The id tree of projects: five levels, as deep as projects go (the import refuses a sixth),
    /// each of the first four owning 12 bits of the id, the last one the remaining 15.
    /// </summary>
    public class ProjectIdTree : NumberTree
    {
        public ProjectIdTree() : base(12, 12, 12, 12)
        {
        }
    }
}
