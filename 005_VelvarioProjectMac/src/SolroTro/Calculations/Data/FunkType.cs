namespace SolroTro.Calculations.Data
{
    /// <summary>
    /// Help pages the application opens through ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class FunkType
    {
        public const int AutoFilter = 457;
    }
}
