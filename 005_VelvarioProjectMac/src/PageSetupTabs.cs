/*
 * Identifies the tabs of a page setup dialog, from View to CalendarView.
 */
namespace Velvario.ProjectMac
{
public enum PageSetupTabs
{
View,
Margins,
Header,
Footer,
Legend,
Scaling,
Timescale,
CalendarView
}
}
