/*
 * Declares an enum naming two platforms: Windows and Mac.
 */
namespace JalveZo
{
    public enum Platform
    {
        Windows,
        Mac
    }
}
