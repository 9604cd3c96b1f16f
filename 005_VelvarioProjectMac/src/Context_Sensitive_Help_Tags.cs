namespace Velvario.ProjectMac
{
    public static class Context_Sensitive_Help_Tags
    {
        public const int CustomizeDashboardWidget = 460;
    }
}
