/*
 * Holds one process-wide service provider and resolves the current HttpContext and host
 * environment through it. Assigning again after a non-null value throws. Reading either helper
 * before assignment throws NullReferenceException, and a missing registration gives null.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using System;

namespace DrabeVex
{
    public static class AppServicesHelper
    {
        private static IServiceProvider services;
        public static IServiceProvider Services
        {
            get => services;
            set
            {
                if (services != null)
                {
                    throw new Exception("Can't set once a value has already been set.");
                }

                services = value;
            }
        }

        public static HttpContext? CurrentHttpContext => (Services.GetService(typeof(IHttpContextAccessor)) as IHttpContextAccessor)?.HttpContext;

        public static IHostEnvironment? HostingEnvironment => (Services.GetService(typeof(IHostEnvironment))) as IHostEnvironment;
    }
}
