namespace Nevron.Nov.Mac
{
    /// <summary>
    /// Lets hosting code react to application shutdown.
    /// </summary>
    public interface INNovApplicationDelegate
    {
        /// <summary>
        /// Called by the NSApplication when the application is about to terminate
        /// </summary>
        event Function<Foundation.NSNotification> Terminating;
    }
}
