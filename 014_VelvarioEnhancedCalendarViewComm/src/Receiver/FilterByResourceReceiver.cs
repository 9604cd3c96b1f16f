using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se filtra por un recurso
    /// </summary>
    internal class FilterByResourceReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void FilterByResourceDelegate(int resourceId);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "FilterByResource";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        /// <param name="onFilterByResource">Delegado a ejecutar</param>
        public static void Register(WebViewManager webViewManager, FilterByResourceDelegate onFilterByResource)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onFilterByResource == null)
            {
                throw new ArgumentNullException("onFilterByResource");
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                // The first argument must arrive as a string, so a numeric JSON value fails the
                // cast and text that is not a number fails Int32.Parse.
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                var resourceId = Int32.Parse((string)((object[])commandCall.Args)[0]);

                // The delegate runs only after parsing succeeds; a parse failure throws inside the
                // handler.
                onFilterByResource(resourceId);
            });
        }
    }
}
