/*
 * License modes ADV, EDIT, TASKUPDATE and READONLY, numbered 0 to 3 in order.
 */
namespace Velvario.ProjectMac
{
public enum LicenseModeEnum
{
ADV,
EDIT,
TASKUPDATE,
READONLY
}
}
