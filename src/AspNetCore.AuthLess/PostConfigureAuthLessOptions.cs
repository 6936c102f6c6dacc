/*
 * Runs after all configure actions and gives the options a new AuthLessEvents when none was set,
 * so the default claim-building callbacks apply.
 */
using AspNetCore.AuthLess.Events;
using Microsoft.Extensions.Options;

namespace AspNetCore.AuthLess
{
    public class PostConfigureAuthLessOptions : IPostConfigureOptions<AuthLessOptions>
    {
        public void PostConfigure(string name, AuthLessOptions options)
        {
            if (options.Events == null)
            {
                options.Events = new AuthLessEvents();
            }
        }
    }
}
