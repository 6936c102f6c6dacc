using DrabeVex.Application.Commands;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using NorvoRix.Actors;

namespace DrabeVex;

public static partial class HttpContextExtensions
{
    /// <summary>
    /// Records a sign-in of the user as a user log (UserLogType.Login), with how the user signed
    /// in as its remark. The log is handed to the actors and written in the background, so a sign-in
    /// never waits for it or fails because of it.
    /// </summary>
    public static void SaveLoginLog(this HttpRequest request, string userId, string remark)
    {
        var actor = request.HttpContext.RequestServices.GetRequiredService<INorvoRixActorService>();
        actor.Send(new CreateUserLogCommand
        {
            UserId = userId,
            Type = UserLogType.Login,
            DataKey = userId,
            Remark = remark
        });
    }
}
