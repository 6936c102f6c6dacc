/*
 * An empty page model that takes all its behavior from BasePageModel and its markup.
 */
using Flurl;
using DrabeVex.Application.Queries;
using DrabeVex.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace DrabeVex.Pages
{
    public class ProjectChangeNewModel : BasePageModel
    {
       
    }
}
