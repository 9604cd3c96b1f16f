/*
 * Install stages in increasing order; Initial is zero and the default.
 */
namespace QuasaZo
{
    public enum NevronInstallStage
    {
        Initial = 0,
        AfterCreatingFontsFolders,
        AfterDisablingSystemFonts
    }
}
