/*
 * Holds a single link id, 453, which no other class reuses.
 */
namespace SolroTro.Funks
{
    public static class ExternallyVisibleLink
    {
        public const int TaskDependency = 453;
    }
}
