using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se lanza el comando
    /// </summary>
    internal class ForwardRedoShortcutCommandReceiver
    {
        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "ForwardRedoShortcutCommand";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>"/>
        /// <param name="onRedoShortcutForwarded">Delegado a ejecutar</"param>
        public static void Register(WebViewManager webViewManager, Action onRedoShortcutForwarded)
        {
            // Both arguments are checked when registering, so a null fails now and not when the
            // shortcut arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onRedoShortcutForwarded == null)
            {
                throw new ArgumentNullException("onRedoShortcutForwarded");
            }

            // The message content is ignored; every message with this name runs the action once.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onRedoShortcutForwarded();
            });
        }
    }
}
