using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se lanza el comando
    /// </summary>
    internal class SelectEventReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void SelectEventDelegate(int eventId);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "SelectEvent";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        /// <param name="onSelectEvent">Delegado a ejecutar</param>
        public static void Register(WebViewManager webViewManager, SelectEventDelegate onSelectEvent)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onSelectEvent == null)
            {
                throw new ArgumentNullException("onSelectEvent");
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                // Convert.ToString accepts either a number or a string, so both forms of the id
                // work, unlike the other receivers' direct string cast.
                var eventId = int.Parse(Convert.ToString(((object[])commandCall.Args)[0]));

                onSelectEvent(eventId);
            });
        }
    }
}
