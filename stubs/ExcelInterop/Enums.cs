// Stand-in for Microsoft Excel's COM interop assembly (Microsoft.Office.Interop.Excel): the
// enumerations, with only the members this project uses. The stand-in gives them no meaning
// beyond being stored, except where Application.cs / Worksheet.cs / Chart.cs say otherwise.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate { xlWBATWorksheet }
    public enum XlFileFormat { xlOpenXMLWorkbook, xlOpenXMLWorkbookMacroEnabled, xlXMLSpreadsheet, xlExcel8 }
    public enum XlSaveAsAccessMode { xlNoChange }
    public enum XlSaveConflictResolution { xlLocalSessionChanges }
    public enum XlChartType { xlXYScatterLines, xlXYScatterSmooth }
    public enum XlChartLocation { xlLocationAsObject }
    public enum XlMarkerStyle { xlMarkerStyleNone }
    public enum XlAxisType { xlValue, xlCategory }
    public enum XlAxisGroup { xlPrimary, xlSecondary }
    public enum XlRowCol { xlColumns }
    public enum XlFormControl { xlButtonControl }
    public enum XlSortOrder { xlAscending }
    public enum XlYesNoGuess { xlNo }
    public enum XlSortOrientation { xlSortColumns }
    public enum XlSortMethod { xlPinYin }
    public enum XlSortDataOption { xlSortNormal }
}
