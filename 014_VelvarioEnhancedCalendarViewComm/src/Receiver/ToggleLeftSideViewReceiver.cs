using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se lanza el comando
    /// </summary>
    internal class ToggleLeftSideViewReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void ToggleLeftSideViewDelegate();

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "ToggleLeftSideView";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        /// <param name="onToggleLeftSideView">Delegado a ejecutar</param>
        public static void Register(WebViewManager webViewManager, ToggleLeftSideViewDelegate onToggleLeftSideView)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onToggleLeftSideView == null)
            {
                throw new ArgumentNullException("onToggleLeftSideView");
            }

            // No state is sent with the message, so the handler decides the panel's new state
            // itself.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                onToggleLeftSideView();
            });
        }
    }
}
