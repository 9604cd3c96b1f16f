/*
 * Tells whether a SharePoint location is a site or a task list.
 */
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs
{
public enum SharePointLocationType
{
Site,
TaskList
}
}
