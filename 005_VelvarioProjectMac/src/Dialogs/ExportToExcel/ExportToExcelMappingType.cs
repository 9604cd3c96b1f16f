namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
/// <summary>
/// Which entity set an Excel export mapping covers.
/// </summary>
public enum ExportToExcelMappingType
{
    Tasks,
    Resources,
    Assignments
}
}
