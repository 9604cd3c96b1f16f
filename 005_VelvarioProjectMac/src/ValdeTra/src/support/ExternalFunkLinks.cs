namespace ValdeTra.src.support
{
    /// <summary>
    /// Help pages the application opens through ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class ExternalFunkLinks
    {
        public const int ProjectOnlineDocs = 458;
    }
}
