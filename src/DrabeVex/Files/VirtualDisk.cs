/*
 * Storage location: Name begins stored paths, Path is its folder, and Weight sets its share.
 */
namespace DrabeVex.Files;

public class VirtualDisk : IWeight
{
    public string Name { get; set; }
    public string Path { get; set; }
    public int Weight { get; set; }
}
