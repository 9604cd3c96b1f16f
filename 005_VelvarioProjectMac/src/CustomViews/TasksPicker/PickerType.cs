/*
 * Selects whether a task picker lists predecessors or successors.
 */
namespace Velvario.ProjectMac.CustomViews.TasksPicker
{

public enum PickerType
{
    Predecessors,
    Successors
}
}
