/*
 * Declares no members or handlers beyond what BasePageModel supplies.
 */
using Microsoft.AspNetCore.Mvc;
using DrabeVex.Domain;
using DrabeVex.Models;
using MediatR;

namespace DrabeVex.Pages;

public class ProjectIssueNewModel : BasePageModel
{
}
