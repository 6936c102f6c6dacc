using static DrabeVex.Extensions;
using MediatR;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeVex.Application.Behaviors
{
	/// <summary>
	/// 跟踪处理
	/// </summary>
	/// <typeparam name="TRequest"></typeparam>
	/// <typeparam name="TResponse"></typeparam>
	public class TracingBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse> where TRequest : IRequest<TResponse>
	{
		private static readonly ActivitySource _activitySource = new ActivitySource("MediatR");

		public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
		{
			// One shared ActivitySource is used for every call. StartActivity returns null when nothing
			// is listening, which is why the calls below use ?.
			var activitySource = _activitySource;
			// Start a new Activity for this specific MediatR request
			using (var requestActivity =
				activitySource.StartActivity(request?.GetGenericTypeName() ?? "MediatR"))
			{
				// The whole request is serialized into the span tag.
				requestActivity?.AddTag("request.data", JsonConvert.SerializeObject(request));
				return await next();
			}
		}
	}
}
