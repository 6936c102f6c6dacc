// Stand-in for the package NPOI.CSS, which isn't served here: just the members the program calls.
using System.Reflection;
using NPOI.SS.UserModel;

namespace NPOI.CSS;

/// <summary>
/// A cursor on one row of a sheet that writes values into cells from a column on. A set of values
/// (a list, or an object's properties) starts at the cursor's column plus the offset and moves the
/// cursor to the cell after its last one; a single string is written at the cursor's column plus the
/// offset and leaves the cursor where it was. Rows are made only when a cell is written.
/// </summary>
public class CssRow
{
    readonly CssWorkbook workbook;
    readonly ISheet sheet;
    int column;
    bool ended;

    internal CssRow(CssWorkbook workbook, ISheet sheet)
    {
        this.workbook = workbook;
        this.sheet = sheet;
        RowIndex = -1;
    }

    /// <summary>The index of the row the cursor is on (0 is the sheet's first row).</summary>
    public int RowIndex { get; private set; }

    /// <summary>
    /// Moves down the given number of rows and puts the cursor at the column. A height other than -1
    /// sets the new row's height in points; -1 leaves the sheet's default.
    /// </summary>
    public CssRow Next(int rows, float heightInPoints = -1, int column = 0)
    {
        if (ended) throw new InvalidOperationException("EndSheet was called: this sheet takes no more rows.");
        RowIndex += rows;
        this.column = column;
        if (heightInPoints != -1)
            Row().HeightInPoints = heightInPoints;
        return this;
    }

    /// <summary>Writes the texts into cells side by side, each styled by the CSS text.</summary>
    public CssRow RenderWithCSS(int offset, IEnumerable<string> values, string css, bool wrapText = false) =>
        WriteAll(offset, values.Select(v => ((object)v, css)), wrapText);

    /// <summary>Writes one text into one cell, styled by the CSS text; the cursor stays.</summary>
    public CssRow RenderWithCSS(int offset, string value, string css)
    {
        CheckOpen();
        Write(column + offset, value, css, false);
        return this;
    }

    /// <summary>Writes the object's public properties, in declared order, into cells side by side.</summary>
    public CssRow RenderWithCSS(int offset, object values, string css) =>
        WriteAll(offset, Values(values).Select(v => (v, css)), false);

    /// <summary>Writes each key's properties into cells side by side, styled by the CSS text beside it.</summary>
    public CssRow RenderWithCSS(int offset, IEnumerable<KeyValuePair<object, string>> cells) =>
        WriteAll(offset, cells.SelectMany(c => Values(c.Key).Select(v => (v, c.Value))), false);

    /// <summary>Writes the object's public properties, in declared order, into unstyled cells.</summary>
    public CssRow Render(int offset, object values) =>
        WriteAll(offset, Values(values).Select(v => (v, (string)null)), false);

    /// <summary>Ends writing on this sheet: the cursor can't be used afterwards.</summary>
    public void EndSheet() => ended = true;

    CssRow WriteAll(int offset, IEnumerable<(object Value, string Css)> cells, bool wrapText)
    {
        CheckOpen();
        column += offset;
        foreach (var (value, css) in cells)
            Write(column++, value, css, wrapText);
        return this;
    }

    void Write(int index, object value, string css, bool wrapText)
    {
        var row = Row();
        var cell = row.GetCell(index) ?? row.CreateCell(index);
        switch (value)
        {
            case null: cell.SetBlank(); break;
            case string text: cell.SetCellValue(text); break;
            case DateTime date: cell.SetCellValue(date); break;
            case bool flag: cell.SetCellValue(flag); break;
            case sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal:
                cell.SetCellValue(Convert.ToDouble(value)); break;
            default: cell.SetCellValue(value.ToString()); break;
        }
        cell.CellStyle = workbook.Styles.Get(css, wrapText, value is DateTime);
    }

    IRow Row() => sheet.GetRow(RowIndex) ?? sheet.CreateRow(RowIndex);

    void CheckOpen()
    {
        if (ended) throw new InvalidOperationException("EndSheet was called: this sheet takes no more rows.");
        if (RowIndex < 0) throw new InvalidOperationException("Call Next first: the cursor is above the first row.");
    }

    // A plain value is one cell; any other object gives one cell per public property.
    static IEnumerable<object> Values(object values) =>
        values is null or string or DateTime or bool or Enum || values.GetType().IsPrimitive || values is decimal
            ? [values]
            : values.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .OrderBy(p => p.MetadataToken).Select(p => p.GetValue(values));
}
