/*
 * Loads the source image with ImageSharp, rotates it to its EXIF orientation, crops and resizes it
 * to a width-by-width square with companding, and writes the result as PNG.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

namespace DrabeVex.Files;

public sealed class ImageMagickThumbnailGenerator : IImageThumbnailGenerator
{
    public async Task CreateThumbnailAsync(Stream source, string mimeType, Stream destination, int width = 256)
    {
        var img = Image.Load(source);
        await img.Clone(x => x.AutoOrient().Resize(new ResizeOptions
        {
            Size = new Size(width, width),
            Mode = ResizeMode.Crop,
            Compand = true,
        })).SaveAsPngAsync(destination);
    }
}
