namespace ProjectPlus_PCL
{
    /// <summary>
    /// Help-page ids by editing phase, for SolroTro.Funks.ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class HelpPhase
    {
        public const int Task = 460;
    }
}
