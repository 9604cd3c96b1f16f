namespace ValdeTra.src.support
{
    public static class ExternalFunkLinks
    {
        public const int ProjectOnlineDocs = 458;
    }
}
