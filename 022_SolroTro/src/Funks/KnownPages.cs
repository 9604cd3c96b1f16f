namespace SolroTro.Funks
{
    public static class KnownPages
    {
        public const int TeamsComing = 454;
    }
}
