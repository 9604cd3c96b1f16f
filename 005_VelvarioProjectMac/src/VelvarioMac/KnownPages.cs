namespace VelvarioMac
{
    /// <summary>
    /// Help pages the application opens through ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class KnownPages
    {
        public const int TeamsComing = 455;
    }
}
