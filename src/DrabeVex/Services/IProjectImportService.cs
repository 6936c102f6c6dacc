/*
 * Declares project import: read rows from an Excel stream synchronously, then convert them
 * asynchronously into a ProjectsImportResult.
 */
using DrabeVex.Models;

namespace DrabeVex.Services;

public interface IProjectImportService
{
    IEnumerable<ProjectImportModel> ReadProjectsFromExcel(Stream stream);

    Task<ProjectsImportResult> ConvertToProjectModel(IEnumerable<ProjectImportModel> excelModels);
}
