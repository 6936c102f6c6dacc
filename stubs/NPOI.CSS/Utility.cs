// Stand-in for the package NPOI.CSS, which isn't served here: just the members the program calls.
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace NPOI.CSS;

public static class Utility
{
    /// <summary>
    /// Merges the cells of the range (rows and columns inclusive, from 0) and gives every cell of it
    /// the style of its top-left cell, so that borders and fill cover the whole merged cell.
    /// </summary>
    public static void MergeCells(ISheet sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        sheet.AddMergedRegion(new CellRangeAddress(firstRow, lastRow, firstColumn, lastColumn));
        var style = sheet.GetRow(firstRow)?.GetCell(firstColumn)?.CellStyle;
        if (style == null) return;
        for (var r = firstRow; r <= lastRow; r++)
        {
            var row = sheet.GetRow(r) ?? sheet.CreateRow(r);
            for (var c = firstColumn; c <= lastColumn; c++)
                (row.GetCell(c) ?? row.CreateCell(c)).CellStyle = style;
        }
    }

    /// <summary>The index from 0 of a column named by its letters: "A" is 0, "M" is 12, "AA" is 26.</summary>
    public static int GetCellIndex(this string column) => CellReference.ConvertColStringToIndex(column);
}
