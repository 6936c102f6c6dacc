/*
 * Imports an organisation tree from an Excel sheet in three steps. ReadOrgsFromExcel parses rows
 * into OrgImportModel, ConvertToOrgModel validates them and links each row to its parent through
 * dotted row numbers, and Save sends one UpsertOrgCommand per org to the actor service. Validation
 * messages collect in the err_info field through CheckEmpty and CheckField, and any message leaves
 * the result with no orgs.
 */
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Models;
using Microsoft.Extensions.Logging;
using NPOI.XSSF.UserModel;
using NorvoRix.Actors;
using Mapster;
using NPOI.SS.UserModel;

namespace DrabeVex.Services;

public class OrgImportService : IOrgImportService
{
    private readonly INorvoRixActorService _actor;
    private readonly ILogger<OrgImportService> _logger;
    private readonly List<string> err_info = [];

    public OrgImportService(ILogger<OrgImportService> logger, INorvoRixActorService actor)
    {
        _logger = logger;
        _actor = actor;
    }

    public IEnumerable<OrgImportModel> ReadOrgsFromExcel(Stream? stream)
    {
        var excelInfos = new List<OrgImportModel>();
        IWorkbook workBook;
        try
        {
            // An unreadable or non-xlsx stream yields an empty list instead of an exception.
            workBook = new XSSFWorkbook(stream);
        }
        catch
        {
            return excelInfos;
        }

        // The sheet named 导入模板 is preferred; otherwise the first sheet is read.
        var sheet = workBook.GetSheet("导入模板") ?? workBook.GetSheetAt(0);
        if (sheet == null)
        {
            throw new PreconditionException("文档读取异常");
        }
        
        sheet.ValidateFileHeaders(OrgImportModel.GetHeaders().Select(h=>h.Name), OrgImportModel.HeaderTitle);
        
        _logger.LogInformation("sheet name: {name}", sheet.SheetName);
        
        // Rows 0 to 2 are headers and data starts at index 3. No = i + 1 is the row number a user
        // sees, so index 3 is row 4.
        for (var i = 0 + 3; i <= sheet.LastRowNum; i++)
        {
            var excelInfo = new OrgImportModel();

            if (sheet.GetRow(i) != null)
            {
                excelInfo.No = i + 1;

                var indexCell = sheet.GetRow(i).GetCell(0);
                // A formula in the first column ends the read and returns only the rows gathered
                // before it.
                if (indexCell != null && indexCell.CellType == CellType.Formula)
                {
                    return excelInfos;
                }

                excelInfo.RowNumber = indexCell?.ToString()?.Trim() ?? string.Empty;
                excelInfo.OrgNumber = sheet.GetRow(i).GetCell(1)?.ToString();
                excelInfo.OrgName = sheet.GetRow(i).GetCell(2)?.ToString();
                excelInfo.OrgShortName = sheet.GetRow(i).GetCell(3)?.ToString();
                // Any text other than 禁用, including an empty cell, gives Normal.
                if (sheet.GetRow(i).GetCell(4)?.ToString() != "禁用")
                    excelInfo.OrgStatus = OrgStatus.Normal;
                else
                    excelInfo.OrgStatus = OrgStatus.Disabled;
                excelInfo.Description = sheet.GetRow(i).GetCell(5)?.ToString();
                excelInfo.OrgFullPath = sheet.GetRow(i).GetCell(6)?.ToString();
                // A row is dropped when its index, code and name are all blank.
                if (!excelInfo.RowNumber.IsNullOrWhiteSpace() || !excelInfo.OrgNumber.IsNullOrWhiteSpace() ||
                    !excelInfo.OrgName.IsNullOrWhiteSpace())
                {
                    excelInfos.Add(excelInfo);
                }
            }
        }

        return excelInfos;
    }


    public Task<OrgsImportResult> ConvertToOrgModel(IEnumerable<OrgImportModel> excelModels)
    {
        foreach (OrgImportModel excel_model in excelModels)
        {
            CheckEmpty(excel_model.RowNumber, $"第{excel_model.No}行---错误信息:序号不能为空;");
            CheckEmpty(excel_model.OrgName, $"第{excel_model.No}行---错误信息:部门名称不能为空;");
            CheckEmpty(excel_model.OrgNumber, $"第{excel_model.No}行---错误信息:部门编码不能为空;");
            // The format is checked only when a code exists, so a blank code gets just the
            // empty-code message.
            if (excel_model.OrgNumber.IsNotNullAndWhiteSpace())
            {
                CheckField(()=>excel_model.OrgNumber.IsValidNo(), $"第{excel_model.No}行---错误信息:部门编码格式不正确，只能包含小写字母、数字、中划线(-)、下划线(_);");
            }
        }

        excelModels.CheckDuplicatedRows(x => x.RowNumber, "序号", err_info);
        excelModels.CheckDuplicatedRows(x => x.OrgNumber, "部门编码", err_info);

        foreach (var numberedScreem in excelModels)
        {
            if (numberedScreem.RowNumber.IsNotNullAndWhiteSpace())
            {
                // Each dot-separated part must parse as an int. "1.2" passes, while "1..2" or
                // "1.a" adds one message for each bad part.
                foreach (var rowN in numberedScreem.RowNumber.Split("."))
                {
                    if (!int.TryParse(rowN, out _))
                    {
                        err_info.Add($"第{numberedScreem.No}行---错误信息:部门序号包含非数字,或者“.”前后的数字不完整;");
                    }
                }
            }
        }

        //获取最低级
        var maxLevel = excelModels.Select(x => x.NumberLevel).DefaultIfEmpty().Max();
        // A row at level lev + 1 takes as its parent the first level-lev row whose RowNumber plus
        // "." prefixes its own, so "2.3" goes under "2". The appended dot keeps "12.1" from
        // matching "1". Level-1 rows need no parent, and with no rows at all DefaultIfEmpty makes
        // maxLevel 0.
        for (var lev = 1; lev <= maxLevel + 1; lev++)
        {
            var preNumberSchemes = excelModels.Where(n => n.NumberLevel == lev);
            var numberSchemes = excelModels.Where(n => n.NumberLevel == lev + 1);
            foreach (OrgImportModel item in numberSchemes)
            {
                if (!preNumberSchemes.Any(n => item.RowNumber.StartsWith(n.RowNumber + ".")))
                    err_info.Add($"第{item.No}行---错误信息:部门序号没有父级序号;");
                else
                {
                    var parentScheme = preNumberSchemes.First(n => item.RowNumber.StartsWith(n.RowNumber + "."));
                    item.ParentOrgNumber = parentScheme.OrgNumber;
                }
            }
        }

        var rows = new List<OrgImportModel>();
        foreach (OrgImportModel excelModel in excelModels)
        {
            // Mapster copies each row, so the returned list holds new objects carrying the
            // ParentOrgNumber values set above.
            OrgImportModel row = excelModel.Adapt<OrgImportModel>();

            rows.Add(row);
        }


        // Any collected message replaces the rows with an empty list; the messages are returned
        // either way.
        if (err_info.Count > 0)
            return Task.FromResult<OrgsImportResult>(new(new List<OrgImportModel>(), err_info));

        return Task.FromResult<OrgsImportResult>(new OrgsImportResult(rows, err_info));
    }

    private void CheckEmpty(string? sth, string message)
    {
        if (sth.IsNullOrWhiteSpace())
        {
            err_info.Add(message);
        }
    }

    private void CheckField(Func<bool> isValid, string message)
    {
        if (isValid.Invoke() == false)
        {
            err_info.Add(message);
        }
    }

    public Task Save(OrgsImportResult orgImportResult, string currentUserId)
    {
        // Nothing is sent for an illegal, null or empty result.
        if (orgImportResult is not { IsIllegal: false, Orgs: not null } || !orgImportResult.Orgs.Any())
        {
            return Task.CompletedTask;
        }

        // Ordering by level sends each parent's command before the commands of its children.
        var imports = orgImportResult.Orgs.OrderBy(o => o.NumberLevel);

        foreach (var import in imports)
        {
            var cmd = import.MapTo<UpsertOrgCommand>();
            cmd.CurrentUserId = currentUserId;
            // The return value of Send is not used. The method returns a completed task once every
            // command has been handed over.
            _actor.Send(cmd);
        }

        return Task.CompletedTask;
    }
}
