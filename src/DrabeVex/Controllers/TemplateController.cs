/*
 * Builds the project-import Excel template and streams it as an .xlsx download. Enabled project
 * attributes of four kinds are read and split by kind; the main sheet gets a merged title row, a
 * display-name row and a field-key row with notes on some key cells. Each attribute list is
 * written to a hidden second sheet, named as a range, and bound as a dropdown on one main-sheet
 * column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NPOI.CSS;
using NPOI.CSS.Enums;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[EnableCors("AllowAll")]
[OpenApiTag("文件服务")]
[Route("api/files")]
public class TemplateController : ApiController
{
    private readonly IDbContext _db;
    const int COLUMN_WIDTH_FACTOR = 28;
    const string TEMPLATE_HEADER_STYLE = @"text-align:center;vertical-align:center;border-type:thin;font-weight:bold;";
    public TemplateController(IDbContext db)
    {
        _db = db;
    }

    [OpenApiOperation("项目导入模板下载", "项目导入模板下载")]
    [AllowAnonymous]
    [HttpGet("templates/{type:int}")]
    public async Task<ActionResult> DownloadProjectTemplateAsync([FromRoute] ProjectTemplateType type)
    {
        // Only the Default type produces a file; any other value of the int route segment gets 204
        // No Content.
        if (type == ProjectTemplateType.Default)
        {
            return await GenerateDefaultProjectTemplateAsync();                
        }
        else
        {
            return NoContent();
        }
    }

    async Task<ActionResult> GenerateDefaultProjectTemplateAsync()
    {
        var attributes = await _db.GetConnection("Default").QueryAsync<KeyValueModel>("select code as value, name as label, type, rank from project_attribute where type=ANY(@Types) and is_disabled=false order by type,rank", new { Types = new int[] { (int)ProjectAttributeType.Category, (int)ProjectAttributeType.Group, (int)ProjectAttributeType.Level, (int)ProjectAttributeType.Type }});
        var groups = attributes.Where(t => t.Type == (int)ProjectAttributeType.Group).OrderBy(t => t.Rank).ToList();
        var levels = attributes.Where(t => t.Type == (int)ProjectAttributeType.Level).OrderBy(t => t.Rank).ToList();
        var categories = attributes.Where(t => t.Type == (int)ProjectAttributeType.Category).OrderBy(t => t.Rank).ToList();
        // Where keeps the SQL order of type then rank, so types stay rank-ordered without the
        // OrderBy used for the other lists.
        var types = attributes.Where(t => t.Type == (int)ProjectAttributeType.Type).ToList();

        CssWorkbook wb = new CssWorkbook(ExcelFormat.V2007);
        CssRow css = wb.AddSheet("导入模板").Next(1, -1, 0);
        var sheet = wb.CurrentSheet;

        // 数据列设置 
        var header = ProjectImportModel.GetHeaders().ToDictionary(x => x.Field, x => x.Name);
        // Row 0 holds the title, merged across as many columns as there are headers; rows 1 and 2
        // hold display names and field keys, which line up because both come from the same
        // dictionary.
        css.RenderWithCSS(0, new[] { @ProjectImportModel.HeaderTitle }, TEMPLATE_HEADER_STYLE, false);
        Utility.MergeCells(sheet, 0, 0, 0, header.Values.Count - 1);
        css.Next(1, -1, 0); // 下一行
        css.RenderWithCSS(0, header.Values, TEMPLATE_HEADER_STYLE, false);
        css.Next(1, -1, 0); // 下一行
        css.RenderWithCSS(0, header.Keys, TEMPLATE_HEADER_STYLE, false);
        SetCellComment(sheet, 2, 0, "序号用以区分父子项目如：1  1.1  1.1.1");
        SetCellComment(sheet, 2, 1, "项目名称、完成时间、责任人、目标 / 要求4个属性完全一致系统认为是一个项目");
        SetCellComment(sheet, 2, 2, "只能一个人，请填写账号，如: peter");
        SetCellComment(sheet, 2, 8, "只能一个人，请填写账号，如: peter");
        SetCellComment(sheet, 2, 9, "只能一个人，请填写账号，如: peter");
        SetCellComment(sheet, 2, 10, "可多人, 请填写账号，如 peter,john\n多个以英文逗号分隔");
        SetCellComment(sheet, 2, 11, "统一时间格式：\n2022-12-30\n2022/12/30");
        SetCellComment(sheet, 2, 13, "只能一个人，请填写账号，如: peter");


        // 绑定类别下拉菜单
        var validateSheet = sheet.Workbook.CreateSheet("validate_sheet");
        // 从第三行开始绑定 bind validation from row 3
        SetHiddenDropDownList(validateSheet, types.Select(s => s.Label), 3, "D", "project_type");
        // Lists bind to columns D through G from zero-based row 3, the first row after the three
        // header rows.
        SetHiddenDropDownList(validateSheet, groups.Select(s => s.Label), 3, "E", "project_group");
        SetHiddenDropDownList(validateSheet, levels.Select(s => s.Label), 3, "F", "project_level");
        SetHiddenDropDownList(validateSheet, categories.Select(s => s.Label), 3, "G", "project_category");
        
        // Index 1 is validate_sheet because it was created after the template sheet; the named
        // ranges still resolve while it is hidden.
        sheet.Workbook.SetSheetHidden(1, SheetState.Hidden);
        // The widths chained below are in 1/256 of a character, so 2380 is about nine characters.
        css.EndSheet();
        // 设置列宽
        wb.SetColumnWidth(0, 1400)
        .SetColumnWidth(1, 5180)
        .SetColumnWidth(2, 2380)
        .SetColumnWidth(3, 2380)
        .SetColumnWidth(4, 2380)
        .SetColumnWidth(5, 2380)
        .SetColumnWidth(6, 2380)
        .SetColumnWidth(7, 4340)
        .SetColumnWidth(8, 2380)
        .SetColumnWidth(9, 2380)
        .SetColumnWidth(10, 4340)
        .SetColumnWidth(11, 4340)
        .SetColumnWidth(12, 4340)
        .SetColumnWidth(13, 2380)
        .SetColumnWidth(14, 4340)
        .SetColumnWidth(15, 4340);

        // AllowClose stays false while the workbook writes so the stream can still be flushed and
        // rewound, then is re-enabled before the result takes it over.
        var stream = new NPOIMemoryStream() { AllowClose = false };
        wb.WriteTo(stream);
        stream.Flush();
        stream.Seek(0, SeekOrigin.Begin);
        stream.AllowClose = true;
        return new FileStreamResult(stream, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet") { FileDownloadName = "项目导入模板.xlsx" };
    }

    /// <summary>
    /// 为下拉菜单添加数据源
    /// </summary>
    /// <param name="sheet">sheet</param>
    /// <param name="vals">下拉信息</param>
    /// <param name="validateRow">数据验证起始行</param>
    /// <param name="validateColumn">数据验证起始列</param>
    /// <param name="category">数据验证列表分类</param>
    private static void SetHiddenDropDownList(ISheet sheet, IEnumerable<string> vals, int validateRow, string validateColumn, string category)
    {
        // The row in validate_sheet is chosen by the column index, so each dropdown column keeps
        // its values in its own row.
        var colIndex = validateColumn.GetCellIndex();
        var firstrow = sheet.CreateRow(colIndex);
        int i = 0;
        foreach (var val in vals)
            firstrow.CreateCell(i++).SetCellValue(val);
        var listName = sheet.Workbook.CreateName();
        listName.NameName = category;
        // With three values i is 3 and GetColumnName gives "C", so the range is $A:$C on the
        // one-based row colIndex + 1.
        listName.RefersToFormula = "validate_sheet!$A$" + (colIndex + 1) + ":$" + GetColumnName(i) + "$" + (colIndex + 1);
        var resultDataValidationHelper = sheet.GetDataValidationHelper();
        // 设置数据验证使用名称定义 set validation as named formula
        var dvConstraint = resultDataValidationHelper.CreateFormulaListConstraint(listName.NameName);
        var addressList2 = new CellRangeAddressList(validateRow, 65535, colIndex, colIndex);
        var validation2 = resultDataValidationHelper.CreateValidation(dvConstraint, addressList2);
        validation2.CreateErrorBox("值错误", "请按右侧下拉箭头选择!");
        // The validation goes on sheet index 0, the template sheet, while its values live on the
        // sheet passed in.
        validation2.ShowErrorBox = true;
        //添加数据有效性
        sheet.Workbook.GetSheetAt(0).AddValidationData(validation2);
    }

    /// <summary>
    /// Converts a one-based column number to letters by base-26 steps without a zero digit: 3 gives
    /// "C", 26 gives "Z", 27 gives "AA"; zero or less gives an empty string.
    /// </summary>
    private static string? GetColumnName(int colIndex)
    {
        var columnName = string.Empty;
        while (colIndex > 0)
        {
            var num = (colIndex - 1) % 26;
            var chars = Convert.ToChar(65 + num);
            columnName = chars + columnName;
            colIndex = (colIndex - num) / 26;
        }
        return columnName;
    }

    /// <summary>
    /// 为指定单元格绑定批注
    /// </summary>
    /// <param name="sheet">sheet</param>
    /// <param name="rowNum">行号</param>
    /// <param name="colNum">列号</param>
    /// <param name="message">批注</param>
    private static void SetCellComment(ISheet sheet, int rowNum, int colNum, string message)
    {
        IRow? row = sheet.GetRow(rowNum);
        // A missing row or cell adds no note and raises no error.
        if (row == null) return;

        ICell? cell = row.GetCell(colNum);
        if (cell == null) return;

        var creationHelper = sheet.Workbook.GetCreationHelper();
        var drawing = sheet.DrawingPatriarch ?? sheet.CreateDrawingPatriarch();
        // Every note uses the same fixed anchor box, columns 2 to 4 and rows 1 to 4, rather than a
        // box beside its own cell.
        var anchor = drawing.CreateAnchor(0, 0, 0, 0, 2, 1, 4, 4);
        var comment = drawing.CreateCellComment(anchor);
        comment.String = creationHelper.CreateRichTextString(message);
        comment.Author = "DrabeVex Admin";
        comment.Visible = false;

        cell.CellComment = comment;
    }
}
