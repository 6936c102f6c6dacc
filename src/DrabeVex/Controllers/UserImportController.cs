/*
 * Imports users from an uploaded Excel workbook and produces the same layout as a blank template
 * or as an export of all users. Import buffers the file, has the user import service read and
 * convert the rows, answers 412 with error messages when either step fails, and saves otherwise.
 * Template and export share one generator: title, display-name and field-key rows, inline
 * dropdowns on three columns, then one row per user when users are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Dapper.Smoothie;
using DrabeVex.Database;
using DrabeVex.Domain;
using DrabeVex.Models;
using DrabeVex.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NPOI.CSS;
using NPOI.CSS.Enums;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json;
using NSwag.Annotations;

namespace DrabeVex.Controllers;

[EnableCors("AllowAll")]
[OpenApiTag("文件服务")]
[Route("api/files")]
public class UserImportController : ApiController
{
    const string TEMPLATE_HEADER_STYLE = @"text-align:center;vertical-align:center;border-type:thin;font-weight:bold;";

    [HttpPost]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("用户批量导入", "用户批量导入")]
    [Route("import-users")]
    public async Task<IActionResult> ImportUsersByExcel(IFormFile file, [FromServices] IUserImportService service, [FromQuery] bool shouldOverwrite = false)
    {
        if (file == null)
        {
            return BadRequest();
        }

        var extension = Path.GetExtension(file.FileName);
        // The check is case-sensitive: only a name ending exactly in ".xlsx" passes.
        if (extension != ".xlsx")
        {
            return BadRequest(JsonConvert.SerializeObject(new { message = "请选择 Excel 文件", error = true }));
        }

        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        // 这一步非常重要
        stream.Position = 0;

        var users = service.ReadUsersFromExcel(stream);
        if (users == null || users.Any() == false)
        {
            //导入的模板非当前支持的模版
            return base.StatusCode(412, JsonConvert.SerializeObject(new
            {
                message = "批量导入失败", 
                errors = new[] { "读取excel文件失败:文件不存在或已损坏,或第一列存在不合理的公式" },
                error = true
            }));
        }

        // shouldOverwrite, false by default, goes straight to the conversion, which reports
        // IsIllegal and Errors; nothing is saved when the result is illegal.
        var result = await service.ConvertToUserModel(users, shouldOverwrite);
        if (result.IsIllegal)
        {
            return base.StatusCode(412, JsonConvert.SerializeObject(new
            {
                message = "批量导入失败",
                errors = result.Errors,
                error = true
            }));
        }

        // The converted result is saved together with the current user's id.
        await service.Save(result, base.CurrentUserId);
        return Ok();
    }

    [HttpGet("templates/user-import")]
    public IActionResult GetUserImportTemplate()
    {
        return GenerateUserTemplate();
    }

    [HttpGet("user-export")]
    [Authorize(Roles = "admin")]
    public async Task<IActionResult> ExportUsers([FromServices] IDbContext db)
    {
        using var conn = db.GetConnection("Default");
        // Every user_info row, in user_id order, goes through the template generator with "用户数据"
        // as sheet title and file name prefix.
        var users = await conn.QueryAsync<UserInfoEntity>("select * from user_info order by user_id");
        return GenerateUserTemplate(users, "用户数据");
    }



    private IActionResult GenerateUserTemplate(IEnumerable<UserInfoEntity>? users = null, string fileName = "用户导入模版")
    {
        CssWorkbook wb = new CssWorkbook(ExcelFormat.V2007);
        // fileName serves as sheet name, merged title text and the start of the download name.
        CssRow css = wb.AddSheet(fileName).Next(1, -1, 0);
        var sheet = wb.CurrentSheet;

        // 数据列设置 settting of data column
        var header = UserImportModel.GetHeaders().ToDictionary(x => x.Field, x => x.Name);
        css.RenderWithCSS(0, new[] { fileName }, TEMPLATE_HEADER_STYLE, false);
        Utility.MergeCells(sheet, 0, 0, 0, header.Keys.Count - 1);
        css.Next(1, -1, 0); // 下一行
        css.RenderWithCSS(0, header.Values, TEMPLATE_HEADER_STYLE, false);
        css.Next(1, -1, 0); // 下一行
        css.RenderWithCSS(0, header.Keys, TEMPLATE_HEADER_STYLE, false);
        // After the three header rows the cursor sits at zero-based row 3, where both the user
        // rows and the dropdown validations begin.
        css.Next(1, -1, 0); // 下一行

        // 绑定职称下拉菜单
        // bind 职称 category to dropdown menu
        var certLevels = UserImportService.CertLevels;
        // Dropdowns go on columns M for cert levels, Q for status and L for genders.
        SetDropDownList(wb, certLevels, 3, "M");

        // 绑定状态下拉菜单
        // bind 状态 to dropdown menu
        var statusList = new string[] { "在职", "离职" };
        SetDropDownList(wb, statusList, 3, "Q");

        // 绑定性别下拉菜单
        var genders = UserImportService.Genders;
        SetDropDownList(wb, genders, 3, "L");

        if (users != null && users.Any())
        {
            var seq = 0;
            foreach (var user in users)
            {
                ++seq;
                // The property order of this anonymous object sets the column order, so it has to
                // follow the header order; seq numbers rows from 1 and status is written as its
                // description text.
                css.Render(0, new
                {
                    seq,
                    user.UserId,
                    user.Name,
                    user.EmployeeNumber,
                    user.OrgNumber,
                    user.OrgName,
                    user.ManagerUserId,
                    user.ManagerUserName,
                    user.Mobile,
                    user.Email,
                    user.IdNumber,
                    user.Gender,
                    user.CertLevel,
                    user.Position,
                    user.Tel,
                    user.UserType,
                    UserStatus = user.UserStatus.GetDescription(),
                    user.Description,
                });
                css.Next(1, -1, 0);
            }
        }

        css.EndSheet();
        var stream = new NPOIMemoryStream() { AllowClose = false };
        wb.WriteTo(stream);
        stream.Flush();
        stream.Seek(0, SeekOrigin.Begin);
        stream.AllowClose = true;
        // The download name appends a 14-digit local timestamp in yyyyMMddHHmmss form after
        // fileName.
        return new FileStreamResult(stream, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet") { FileDownloadName = $"{fileName}-{DateTime.Now:yyyyMMddHHmmss}.xlsx" };
    }

    /// <summary>
    /// 为下拉菜单添加数据源 add dropdown menu to data source 
    /// </summary>
    /// <param name="wb"></param>
    /// <param name="vals"></param>
    /// <param name="validateRow">数据验证起始行</param>
    /// <param name="validateColumn">数据验证起始列</param>
    private static void SetDropDownList(CssWorkbook wb, IEnumerable<string> vals, int validateRow, string validateColumn)
    {
        //创建区域 set 数据验证区域
        CellRangeAddressList addressList = new CellRangeAddressList(validateRow, 0xFFFF, validateColumn.GetCellIndex(), validateColumn.GetCellIndex());
        // The cast requires CurrentSheet to be an XSSFSheet and throws otherwise.
        XSSFDataValidationHelper dvHelper = new XSSFDataValidationHelper((XSSFSheet)wb.CurrentSheet);
        // Unlike the project template, the values are embedded in the validation itself rather
        // than held on a hidden sheet behind a named range.
        var dvConstraint = dvHelper.CreateExplicitListConstraint(vals.ToArray());
        var validation2 = dvHelper.CreateValidation(dvConstraint, addressList);
        validation2.CreateErrorBox("值错误", "请按右侧下拉箭头选择!");
        validation2.ShowErrorBox = true;
        //添加数据有效性 Add data validation
        wb.CurrentSheet.AddValidationData(validation2);
    }
}
