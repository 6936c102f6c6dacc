// Stand-in for the package NPOI.CSS, which isn't served here: the CSS-like style text the program
// writes, turned into NPOI cell styles.
using NPOI.SS.UserModel;

namespace NPOI.CSS;

/// <summary>
/// Makes one NPOI cell style per distinct style text (and one font per distinct font) and reuses
/// them, since a workbook holds a limited number of styles. The text is "name:value" pairs separated
/// by ';' (a later pair wins over an earlier one with the same name):
///   text-align: left | center | right | justify ...   vertical-align: top | center | bottom ...
///   border-type: thin | medium | thick | dashed | dotted | double ... (all four sides)
///   font-weight: bold | normal      color, font-color: the font's colour
///   underline: single | double ...  bgc: the background colour (a solid fill)
///   data-format: an Excel number format such as 0.00, 0% or yyyy-mm-dd
/// Colours and other values are NPOI's names (IndexedColors, BorderStyle ...), in any case, with
/// '_' or '-' between words allowed: light_green. Any other name or value throws.
/// </summary>
internal class CssStyles
{
    // A date with no data-format would show as a bare number.
    const string DefaultDateFormat = "yyyy-mm-dd hh:mm:ss";

    readonly IWorkbook workbook;
    readonly Dictionary<string, ICellStyle> styles = new();
    readonly Dictionary<string, IFont> fonts = new();

    internal CssStyles(IWorkbook workbook)
    {
        this.workbook = workbook;
    }

    internal ICellStyle Get(string css, bool wrapText, bool isDate)
    {
        var rules = Parse(css);
        if (isDate && !rules.ContainsKey("data-format"))
            rules["data-format"] = DefaultDateFormat;
        var key = string.Join(";", rules.OrderBy(r => r.Key, StringComparer.Ordinal).Select(r => $"{r.Key}:{r.Value}")) +
                  (wrapText ? ";wrap" : "");
        if (!styles.TryGetValue(key, out var style))
            styles[key] = style = Make(rules, wrapText);
        return style;
    }

    static Dictionary<string, string> Parse(string css)
    {
        var rules = new Dictionary<string, string>();
        foreach (var pair in (css ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var colon = pair.IndexOf(':');
            if (colon < 0) throw new FormatException($"The style '{pair}' is not a name:value pair.");
            rules[pair[..colon].Trim().ToLowerInvariant()] = pair[(colon + 1)..].Trim();
        }
        return rules;
    }

    ICellStyle Make(Dictionary<string, string> rules, bool wrapText)
    {
        var style = workbook.CreateCellStyle();
        style.WrapText = wrapText;
        foreach (var (name, value) in rules)
        {
            switch (name)
            {
                case "text-align":
                    style.Alignment = Named<HorizontalAlignment>(name, value);
                    break;
                case "vertical-align":
                    style.VerticalAlignment = Named<VerticalAlignment>(name, value);
                    break;
                case "border-type":
                    style.BorderTop = style.BorderRight = style.BorderBottom = style.BorderLeft = Named<BorderStyle>(name, value);
                    break;
                case "bgc":
                    style.FillForegroundColor = Color(value);
                    style.FillPattern = FillPattern.SolidForeground;
                    break;
                case "data-format":
                    style.DataFormat = workbook.CreateDataFormat().GetFormat(value);
                    break;
                case "font-weight" or "color" or "font-color" or "underline":
                    break;
                default:
                    throw new NotSupportedException($"The style name '{name}' is not supported.");
            }
        }
        var font = Font(rules);
        if (font != null) style.SetFont(font);
        return style;
    }

    // The font the rules ask for, or null to keep the workbook's default font.
    IFont Font(Dictionary<string, string> rules)
    {
        var bold = rules.TryGetValue("font-weight", out var weight) && weight.ToLowerInvariant() switch
        {
            "bold" => true,
            "normal" => false,
            _ => throw new NotSupportedException($"The style 'font-weight:{weight}' is not supported."),
        };
        short? color = rules.TryGetValue("font-color", out var c) || rules.TryGetValue("color", out c) ? Color(c) : null;
        FontUnderlineType? underline = rules.TryGetValue("underline", out var u) ? Named<FontUnderlineType>("underline", u) : null;
        if (!bold && color == null && underline == null) return null;

        var key = $"{bold}|{color}|{underline}";
        if (!fonts.TryGetValue(key, out var font))
        {
            fonts[key] = font = workbook.CreateFont();
            font.IsBold = bold;
            if (color != null) font.Color = color.Value;
            if (underline != null) font.Underline = underline.Value;
        }
        return font;
    }

    static short Color(string value) =>
        IndexedColors.ValueOf(Word(value))?.Index ?? throw new NotSupportedException($"The colour '{value}' is not supported.");

    static T Named<T>(string name, string value) where T : struct, Enum =>
        Enum.TryParse<T>(Word(value), true, out var result) && Enum.IsDefined(result) && !int.TryParse(value, out _)
            ? result
            : throw new NotSupportedException($"The style '{name}:{value}' is not supported.");

    static string Word(string value) => value.Replace("_", "").Replace("-", "");
}
