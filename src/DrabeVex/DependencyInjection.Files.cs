/*
 * Registers the file services from configuration. A non-blank FileServerUrl selects
 * RemoteFileService, otherwise LocalFileService, with the thumbnail generator registered either
 * way. The virtual disk list is bound from the VirtualDisks section and wrapped in a single shared
 * load balancer.
 */
using DrabeVex.Files;
using DrabeVex.Files.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DrabeVex
{
    public static partial class DependencyInjection
    {
        public static IServiceCollection AddFileServer(this IServiceCollection services, IConfiguration config)
        {
            var isRemoteFileServer = !string.IsNullOrWhiteSpace(config.GetValue<string>("FileServerUrl"));
            services.AddTransient<IImageThumbnailGenerator, ImageMagickThumbnailGenerator>();
            if (isRemoteFileServer)
            {
                services.AddTransient<IFileService, RemoteFileService>();
            }
            else
            {
                services.AddTransient<IFileService, LocalFileService>();
            }
            var vdList = new List<VirtualDisk>();
            config.GetSection("VirtualDisks").Bind(vdList);
            // When no disk is configured, one default disk of weight 100 is used, so the balancer
            // never receives an empty list from here.
            if (!(vdList?.Count > 0))
            {
                vdList = new List<VirtualDisk>
                {
                    new VirtualDisk { Path = "upload", Name = "docs_1", Weight = 100 }
                };
            }
            services.AddSingleton(new VirtualDiskLoadBalancer(vdList));
            return services;
        }
    }
}
