/*
 * Registers and starts FluentScheduler jobs unless the configuration disables them. AddJobs must
 * run during service registration. UseJobs runs on the built application and resolves the job
 * factory that AddJobs registered.
 */
using FluentScheduler;
using MediatR;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using DrabeVex;

namespace DrabeVex;
public static class JobsExtensions
{

	public static IServiceCollection AddJobs(this IServiceCollection services, IConfiguration config)
	{
		if (DependencyInjection.DisableJobs(config)) return services;

		var assemblyTypes = Assembly.GetExecutingAssembly().GetTypes().Concat(Assembly.GetEntryAssembly()!.GetTypes());
		// Any concrete class implementing an interface named "IJob", in any namespace, is
		// registered as transient. The job factory can then resolve the job with its dependencies.
		var jobTypes = assemblyTypes.Where(type => type.IsClass && !type.IsAbstract && type.GetInterface("IJob") != null);
		foreach (var type in jobTypes)
		{
			services.AddTransient(type);
		}

		services.AddSingleton<IJobFactory, TimeJobFactory>();
		return services;
	}

	public static void UseJobs(this IApplicationBuilder app, IConfiguration config)
	{
		if (!DependencyInjection.DisableJobs(config))
		{
			// The checker is refreshed through the mediator before the job manager is initialised
			// with the timer registry.
			TodoTimeChecker.Refresh(app.ApplicationServices.GetRequiredService<ISender>());
			JobManager.JobFactory = app.ApplicationServices.GetRequiredService<IJobFactory>();
			JobManager.Initialize(new TimerRegistry(config));
			// Job failures are only written to the console, with the exception serialised as JSON.
			JobManager.JobException += info => Console.WriteLine("An error just happened with a scheduled job: {0}", info.Exception.ToJson());
		}
	}
}
