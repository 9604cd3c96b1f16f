/*
 * Positions for RTF content: Left, Center, Right, or All of them.
 */
namespace Velvario.ProjectMac
{
public enum RtfPosition
{
Left,
Center,
Right,
All
}
}
