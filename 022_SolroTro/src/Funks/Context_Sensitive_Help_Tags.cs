namespace SolroTro.Funks
{
    /// <summary>
    /// Help-page ids of the report designer's context help, for ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class Context_Sensitive_Help_Tags
    {
        public const int CustomizeDashboardWidget = 459;
    }
}
