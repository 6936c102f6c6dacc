/*
 * Page model with no members of its own. AllowAnonymous lets requests reach it without a signed-in
 * user, and what it shows comes only from its markup and base class.
 */
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DrabeVex.Pages
{
    [AllowAnonymous]
    public class SetupErrorModel : BasePageModel
    {
    }  
}
