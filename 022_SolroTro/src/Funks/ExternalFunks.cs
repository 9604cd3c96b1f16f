/*
 * Link ids numbered in the same range as the other id classes.
 */
namespace SolroTro.Funks
{
    public static class ExternalFunks
    {
        public const int ManageTeam = 455;
        public const int OpenSolutionOverviewPage = 456;
    }
}
