/*
 * Validates an uploaded Excel workbook of projects and returns the projects that pass, without
 * saving them. The file is buffered in memory, parsed into rows, converted to project models, then
 * checked by a mediator command that also decides which projects to keep; each failing stage
 * answers 412 with its own error payload.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Application.Commands;
using DrabeVex.Database;
using DrabeVex.Models;
using DrabeVex.Services;
using MediatR;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[EnableCors("AllowAll")]
[OpenApiTag("文件服务")]
[Route("api/files")]
public class ProjectImportController : ApiController
{
    private readonly IProjectImportService _readExcelService;
    private readonly ISender _sender;
    private readonly IDbContext _db;
    public ProjectImportController(IProjectImportService readExcelService
        , ISender sender, IDbContext db)
    {
        _readExcelService = readExcelService;
        _db = db;
        _sender = sender;
    }

    [HttpPost]
    [OpenApiOperation("项目批量导入", "项目批量导入")]
    [Route("import-projects")]
    public async Task<IActionResult> ImportProjectsByExcel(IFormFile file
        , [FromQuery] string auditId
        , [FromQuery] string puid
        , [FromQuery] string userId)
    {
        if (file == null)
        {
            return BadRequest();
        }

        var extension = Path.GetExtension(file.FileName);
        // The comparison is exact and case-sensitive, so names ending in ".XLSX" or ".xls" are
        // rejected.
        if (extension != ".xlsx")
        {
            return BadRequest(JsonConvert.SerializeObject(new
            {
                message = "请选择 Excel 文件", error = true
            }));
        }

        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        // 这一步非常重要
        stream.Position = 0;
        // Parsing depends on the rewind above; after CopyToAsync the position sits at the end, and
        // the reader would find nothing.
        var projects = _readExcelService.ReadProjectsFromExcel(stream);
        // A null or empty result means no usable rows were read.
        if (projects == null || projects.Any() == false)
        {
            //导入的模板非当前支持的模版
            return base.StatusCode(412, ProjectsImportResult.NewError("读取excel文件失败:文件不存在或已损坏,或第一列存在不合理的公式"));
        }

        var importResult = await _readExcelService.ConvertToProjectModel(projects);
        if (importResult.CannotImport)
        {
            return base.StatusCode(412, importResult);
        }

        // The database is queried only for a non-blank auditId; the flag is true when that audit
        // exists with the project-change type.
        var isChange = auditId.IsNotNullAndWhiteSpace() && await _db.GetConnection("Default").ExecuteScalarAsync<bool>(
            "select exists(select id from audit_info where id=@AuditId and audit_type=@ChangeType)",
            new { AuditId = auditId, ChangeType = AuditType.ProjectChange });
        var errors = await _sender.Send(new CheckImportCommand()
        {
            Projects = importResult.Projects,
            AuditId = auditId,
            CurrentUserId = base.CurrentUserId,
            Puid = puid,
            IsChange = isChange,
        });
        // The filtered list is built before the CannotImport test but is returned only when the
        // checks allow the import.
        var filteredProjects = errors.FilterAppendProjects(importResult.Projects).ToList();
        if (errors.CannotImport)
        {
            return base.StatusCode(412, errors);
        }

        return Ok(filteredProjects);
    }
}
