/*
 * Provides a base row model for spreadsheet imports and a check that rejects a sheet whose header
 * row does not match the expected titles.
 */
using DrabeVex.Application.Exceptions;
using NodaTime;
using NPOI.SS.UserModel;
using System.Collections.Generic;
using System.Linq;

namespace DrabeVex.Models;

public class ExcelImportModel
{
    public int No { get; set; }

    public string RowNumber { get; set; }

    /// <summary>
    /// Counts the dot-separated segments, so "1.2.3" gives 3 and a null RowNumber gives 0.
    /// </summary>
    public int NumberLevel => RowNumber?.Split(".")?.Length ?? 0;
}

public static class ExcelImportExtensions
{
    public static void ValidateFileHeaders(this ISheet sheet, IEnumerable<string> headers, string headerTitle)
    {
        // Headers are read from the third row (index 2). A missing row means the template is
        // wrong.
        var row = sheet.GetRow(2);
        if (row is null)
        {
            throw new PreconditionException($"{headerTitle}格式异常，请选择正确的导入模版");
        }
        // Compares each expected header with the cell at the same index. Blank cells fail, and
        // extra cells beyond the list are ignored.
        bool exists = headers.Select((item, ind) => (h: item, c: row.GetCell(ind)?.ToString()))
             .Any(h => h.c.IsNullOrWhiteSpace() || h.h != h.c);
        if (exists)
        {
            throw new PreconditionException($"{headerTitle}格式异常，请选择正确的导入模版");
        }
    }
}
