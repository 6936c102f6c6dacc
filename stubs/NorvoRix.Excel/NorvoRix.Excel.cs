// Stand-in for NorvoRix.Excel, which isn't here: the namespace that ReportHelper imports. The program
// takes nothing from it: the Excel report is written with NPOI.CSS's CssWorkbook, and ExcelFormat is
// NPOI.CSS's (a second ExcelFormat here would make the name ambiguous where both are imported).
namespace NorvoRix.Excel;
