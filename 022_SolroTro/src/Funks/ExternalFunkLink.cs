namespace SolroTro.Funks
{
    /// <summary>
    /// Help-page ids of the dialogs' help buttons, for ExternalFunkLinkBuilder.GetLink.
    /// </summary>
    public static class ExternalFunkLink
    {
        public const int project_options = 448;
        public const int advanced_options = 449;
        public const int risk_management_settings_options = 450;
        public const int ZoomTimescale = 451;
        public const int ZoomCalendar = 452;
    }
}
