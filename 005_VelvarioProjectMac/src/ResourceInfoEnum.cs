/*
 * Tabs of a resource info view: General, Costs, Notes and CustomFields.
 */
namespace Velvario.ProjectMac
{
public enum ResourceInfoEnum
{
General,
Costs,
Notes,
CustomFields
}
}
