/*
 * Imports and exports organisation data as xlsx workbooks. An import checks the extension, buffers
 * the upload, lets the import service read, convert and validate the rows, and saves them under
 * the current user. Errors go back as 412 with a JSON error list. The blank template and the full
 * export share GenerateOrgTemplate. It writes a title row, a row of display headers and a row of
 * property names, then for exports the organisations in tree order from GetOrderedOrgs and
 * GetSubOrgs, numbered like 1, 1.2, 1.2.1.
 */
using DrabeVex.Database;
using DrabeVex.Models;
using DrabeVex.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NPOI.CSS;
using NPOI.SS.UserModel;
using NSwag.Annotations;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Application.Mappings;
using Newtonsoft.Json;
using DrabeVex;
// ReSharper disable ArrangeAttributes


namespace DrabeVex.Controllers;

[Route("api/files")]
[OpenApiTag("文件服务")]
[EnableCors("AllowAll")]
public class OrgImportController : ApiController
{
    /// <summary>
    /// 从 excel 文件中读取组织数据
    /// </summary>
    /// <param name="file"></param>
    /// <param name="service"></param>
    /// <returns></returns>
    [HttpPost]
    [OpenApiOperation("组织批量导入", "组织批量导入")]
    [Route("import-orgs")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> ImportProjectsByExcel(IFormFile file, [FromServices] IOrgImportService service)
    {
        if (file == null)
        {
            return BadRequest();
        }
        var ext = Path.GetExtension(file.FileName);
        // The comparison is exact and case-sensitive, so a file named "orgs.XLSX" is turned away.
        if (ext != ".xlsx")
        {
            return BadRequest(JsonConvert.SerializeObject(new { msg = "",isSucc = true }));
        }
        // The upload is copied into memory and rewound so the Excel reader starts at byte 0.
        using var st = new MemoryStream();
        await file.CopyToAsync(st);
        st.Position = 0;
        var orgs = service.ReadOrgsFromExcel(st);
        if (orgs == null || !orgs.Any())
        {
            return StatusCode(StatusCodes.Status412PreconditionFailed, JsonConvert.SerializeObject(new { msg= "批量导入失败",errors=new []{ "读取excel文件失败:文件不存在或已损坏,或第一列存在不合理的公式"} ,isSucc = true }));
        }

        // If validation marks the result illegal, its error list is returned and nothing is saved.
        var importResult = await service.ConvertToOrgModel(orgs);
        if (importResult.IsIllegal)
        {
            return StatusCode(StatusCodes.Status412PreconditionFailed, JsonConvert.SerializeObject(new { msg= "批量导入失败",errors=importResult.Errors ,isSucc = true }));
        }

        await service.Save(importResult,CurrentUserId);
        return Ok();
    }
    
    /// <summary>
    /// 下载组织导入模版
    /// </summary>
    /// <returns></returns>
    [HttpGet("templates/org-import")]
    public IActionResult GetOrgImportTemplate()
    {
        return GenerateOrgTemplate();
    }
    
    /// <summary>
    /// excel 导出
    /// </summary>
    /// <returns></returns>
    [HttpGet("org-export")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> ExportOrgs([FromServices] IDbContext db)
    {
        using var conn = db.GetConnection();
        // Reads every organisation, ordered by org_number; GetOrderedOrgs then rebuilds the
        // hierarchy from these rows.
        var orgs = await conn.QueryAsync<DrabeVex.Domain.OrganizationInfo>("select * from organization_info order by org_number");
        return GenerateOrgTemplate(orgs, "组织数据");
    }

    public static IEnumerable<OrgImportModel> GetOrderedOrgs(IEnumerable<DrabeVex.Domain.OrganizationInfo> orgs)
    {
        if (!orgs.Any())
        {
            return [];
        }
        // Roots are the organisations with a blank ParentOrgNumber, sorted by OrgNumber.
        // ToDictionary throws if two roots share an OrgNumber.
        var ancestorDict = orgs.Where(o => o.ParentOrgNumber.IsNullOrWhiteSpace()).Select(o => o.MapTo<OrgImportModel>()).OrderBy(o => o.OrgNumber).ToDictionary(o => o.OrgNumber, o => o);
        // AsOrdered keeps the roots' subtrees in root order despite the parallel query. Each
        // root's outline number is its position plus one, so the third root becomes "3".
        return ancestorDict.Keys.AsParallel().AsOrdered().SelectMany((orgId, ind) =>
        {
            var org = ancestorDict[orgId];
            org.RowNumber = $"{ind + 1}";
            // An organisation whose full path is not yet refreshed (synced, refreshed afterwards) is
            // left out until it has one.
            return GetSubOrgs(orgs.Where(o => o.OrgFullPath?.StartsWith(org.OrgFullPath) == true), org).Prepend(org);
        });
    }

    private static IEnumerable<OrgImportModel> GetSubOrgs(IEnumerable<DrabeVex.Domain.OrganizationInfo> orgs,
        OrgImportModel parent)
    {
        // Children are matched on ParentOrgNumber and sorted by OrgNumber. Each child is numbered
        // parent.RowNumber plus its own position, so the second child of "1" is "1.2" and its
        // first child is "1.2.1".
        var subOrgs = orgs.Where(o => o.ParentOrgNumber == parent.OrgNumber).Select(o => o.MapTo<OrgImportModel>())
            .OrderBy(o => o.OrgNumber);
        if (!subOrgs.Any())
        {
            return subOrgs;
        }

        return subOrgs.SelectMany((model, ind) =>
        {
            model.RowNumber = $"{parent.RowNumber}.{ind + 1}";
            // Depth-first: every node is placed before its own subtree, so the sheet reads as an
            // outline.
            return GetSubOrgs(orgs, model).Prepend(model);
        });
    }

    private IActionResult GenerateOrgTemplate(IEnumerable<DrabeVex.Domain.OrganizationInfo> orgs = null,
        string fileName = "组织导入模版")
    {
        var workbook = new CssWorkbook(ExcelFormat.XLSX);
        var row = workbook.AddSheet(fileName).Next(1, -1);
        var sheet = workbook.CurrentSheet;
        var headers = OrgImportModel.GetHeaders().ToDictionary(x => x.Name, x => x.Header);
        
        row.RenderWithCSS(0,[fileName],
            $"text-align:center;vertical-align:center;border-type:thin;font-weight:bold;");
        // The title in row 0 is merged across every header column, from column 0 to the header
        // count minus one.
        Utility.MergeCells(sheet, 0, 0, 0, headers.Keys.Count - 1);
        row.Next(1, -1);
        row.RenderWithCSS(0, headers.Values,
            $"text-align:center;vertical-align:center;border-type:thin;font-weight:bold;");
        row.Next(1, -1);
        // The property-name row sits under the display headers, so the template and the export
        // share one header layout.
        row.RenderWithCSS(0, headers.Keys,
            $"text-align:center;vertical-align:center;border-type:thin;font-weight:bold;");
        row.Next(1, -1);
        if (orgs != null && orgs.Any())
        {
            var orderedOrgs = GetOrderedOrgs(orgs);
            var index = 0;
            foreach (var org in orderedOrgs)
            {
                index++;
                row.Render(0, new
                {
                    org.RowNumber,
                    org.OrgNumber,
                    org.OrgName,
                    org.OrgShortName,
                    OrgStatus=org.OrgStatus.GetDescription(),
                    org.Description,
                    org.OrgFullPath
                });
                row.Next(1, -1);
            }
        }
        row.EndSheet();
        var ms = new NPOIMemoryStream();
        // Closing is blocked while the workbook writes. It is then re-enabled and the stream
        // rewound, so the result streams from the start and can be disposed after the response.
        ms.AllowClose = false;
        workbook.WriteTo(ms);
        ms.Flush();
        ms.Seek(0, SeekOrigin.Begin);
        ms.AllowClose = true;
        return new FileStreamResult(ms, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
        {
            FileDownloadName = $"{fileName}-{DateTime.Now:yyyyMMddHHmmss}.xlsx"
        };
    }
}
