/*
 * Holds a single link id, 457, unique among all ids shown.
 */
namespace SolroTro.Funks
{
    public static class External_Link_Type
    {
        public const int Help_Using_MS_Project = 457;
    }
}
