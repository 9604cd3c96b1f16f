/*
 * Holds the invisible zero-width space, U+200B, as a shared constant.
 */
namespace Velvario.ProjectMac.Dialogs.AssignResources
{
    public static class ZeroWidthSpace
    {
        public const string ZERO_WIDTH_SPACE = "\u200B";
    }
}
