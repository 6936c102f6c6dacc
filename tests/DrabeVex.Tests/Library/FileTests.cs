/*
 * Exercises the file service and the thumbnail generator as AddFileServer registers them from
 * configuration. The first test builds two weighted virtual disks from in-memory settings, saves
 * four one-byte files, checks how the returned relative URLs split between the disks, then reads
 * one back through its "/api/files/" path. The second test turns a 400×200 PNG into a 64-pixel
 * thumbnail and reloads it to check the size.
 */
using DrabeVex.Files;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace DrabeVex.Tests.Library;

public class FileTests
{
    [Fact]
    public async Task Files_are_saved_on_the_disks_by_weight_and_read_back()
    {
        var root = Directory.CreateTempSubdirectory("drabevex-files").FullName;
        // Weights 1 and 3 give the light disk a quarter of the saves, so of four files 1 is
        // expected on light and 3 on heavy, as the two counts below check.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["VirtualDisks:0:Name"] = "light", ["VirtualDisks:0:Path"] = Path.Combine(root, "light"), ["VirtualDisks:0:Weight"] = "1",
            ["VirtualDisks:1:Name"] = "heavy", ["VirtualDisks:1:Path"] = Path.Combine(root, "heavy"), ["VirtualDisks:1:Weight"] = "3",
        }).Build();
        var files = new ServiceCollection().AddLogging().AddFileServer(config).BuildServiceProvider().GetRequiredService<IFileService>();

        var urls = new List<string>();
        for (var i = 0; i < 4; i++)
        {
            // Each file holds one byte equal to its index, so the byte read back shows which save
            // it came from; the upper-case ".TXT" is expected back lowercased.
            urls.Add(await files.SaveAsync(new MemoryStream(new[] { (byte)i }), $"file{i}.TXT", "docs"));
        }

        Assert.Equal(1, urls.Count(u => u.StartsWith("light/docs/")));
        Assert.Equal(3, urls.Count(u => u.StartsWith("heavy/docs/")));
        Assert.All(urls, u => Assert.EndsWith(".txt", u));
        using var read = await files.GetFileAsync("/api/files/" + urls[2]);
        Assert.Equal(2, read.ReadByte());
        // A URL whose first segment names no configured disk yields null rather than a stream.
        Assert.Null(await files.GetFileAsync("/api/files/nodisk/docs/x.txt"));
    }

    [Fact]
    public async Task A_square_thumbnail_is_made_from_an_image()
    {
        var generator = new ServiceCollection().AddLogging().AddFileServer(new ConfigurationBuilder().Build())
            .BuildServiceProvider().GetRequiredService<IImageThumbnailGenerator>();
        using var image = new Image<Rgba32>(400, 200);
        var source = new MemoryStream();
        await image.SaveAsPngAsync(source);
        // Saving leaves the stream at its end, and the generator reads from the current position,
        // so it is rewound first; the same holds for the thumbnail before it is loaded.
        source.Position = 0;

        var thumbnail = new MemoryStream();
        await generator.CreateThumbnailAsync(source, "image/png", thumbnail, 64);

        thumbnail.Position = 0;
        using var result = Image.Load(thumbnail);
        // The 2:1 source still comes out square, at the requested 64 pixels on each side.
        Assert.Equal((64, 64), (result.Width, result.Height));
    }
}
