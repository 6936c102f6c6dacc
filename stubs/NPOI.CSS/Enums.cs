// Stand-in for the package NPOI.CSS, which isn't served here: the namespace NPOI.CSS.Enums, which the
// program imports but takes nothing from (ExcelFormat, the one enum it uses, is in NPOI.CSS).
namespace NPOI.CSS.Enums;
