/*
 * Checkbox-style node states, with explicit values: None is -1, UnChecked 0, Checked 1 and Mixed
 * 2.
 */
namespace Velvario.ProjectMac
{
public enum NodeState
{
None = -1,
UnChecked = 0,
Checked = 1,
Mixed = 2
}
}
