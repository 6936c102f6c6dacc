/*
 * Pairs a permission area with an int Value that can hold that area's power-of-two flags combined
 * by OR.
 */
namespace DrabeVex.Security
{
    public interface IPermissionEntry
    {
        PermissionKind Kind { get; set; }
        int Value { get; set; }
    }
}
