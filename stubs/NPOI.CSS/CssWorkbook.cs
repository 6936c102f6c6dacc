// Stand-in for the package NPOI.CSS, which isn't served here: just the members the program calls.
// An NPOI 2.7 .xlsx workbook whose cells are written a row at a time (CssRow) and styled from
// CSS-like text such as "text-align:center;font-weight:bold;border-type:thin" (CssStyles).
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace NPOI.CSS;

/// <summary>
/// The file format of a workbook: only the 2007 one (.xlsx), under the three names the program uses.
/// </summary>
public enum ExcelFormat
{
    XLSX,
    V2007 = XLSX,
    Excel2007 = XLSX,
}

/// <summary>
/// An .xlsx workbook filled sheet by sheet through CssRow.
/// </summary>
public class CssWorkbook
{
    readonly IWorkbook workbook = new XSSFWorkbook();

    public CssWorkbook(ExcelFormat format)
    {
        Styles = new CssStyles(workbook);
    }

    internal CssStyles Styles { get; }

    /// <summary>The sheet that the last AddSheet made, or null before the first.</summary>
    public ISheet CurrentSheet { get; private set; }

    /// <summary>
    /// Adds a sheet, makes it the current one, and gives a row cursor standing just above its first
    /// row: Next(1) goes to row 0.
    /// </summary>
    public CssRow AddSheet(string name)
    {
        CurrentSheet = workbook.CreateSheet(name);
        return new CssRow(this, CurrentSheet);
    }

    /// <summary>Sets a column's width on the current sheet, in 1/256 of a character as in NPOI.</summary>
    public CssWorkbook SetColumnWidth(int column, int width)
    {
        CurrentSheet.SetColumnWidth(column, width);
        return this;
    }

    /// <summary>Writes the workbook to the stream as .xlsx and leaves the stream open.</summary>
    public void WriteTo(Stream stream) => workbook.Write(stream, true);
}
