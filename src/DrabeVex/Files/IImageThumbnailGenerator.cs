/*
 * Contract for writing a thumbnail of a source image into a destination stream.
 */
namespace DrabeVex.Files;

public interface IImageThumbnailGenerator
{
    Task CreateThumbnailAsync(Stream source, string mimeType, Stream destination, int width = 256);
}
