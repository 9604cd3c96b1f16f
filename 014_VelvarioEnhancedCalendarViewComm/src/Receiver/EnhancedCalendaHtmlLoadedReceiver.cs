using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando el diagrama se ha cargado en la vista web
    /// </summary>
    public class EnhancedCalendaHtmlLoadedReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void EnhancedCalendarHtmlLoadedReceivedDelegate();

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "EnhancedCalendarHtmlLoaded";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        /// <param name="enhancedCalendarHtmlLoadedReceived">Delegado a ejecutar</param>
        public static void Register(WebViewManager webViewManager, EnhancedCalendarHtmlLoadedReceivedDelegate enhancedCalendarHtmlLoadedReceived)
        {
            // Both arguments are checked when registering, so a null fails now and not later when
            // the view sends its message.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (enhancedCalendarHtmlLoadedReceived == null)
            {
                throw new ArgumentNullException("enhancedCalendarHtmlLoadedReceived");
            }

            // The message body is ignored; only the command name matters, and the delegate runs
            // each time the view reports it has loaded.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                enhancedCalendarHtmlLoadedReceived();
            });
        }
    }
}
