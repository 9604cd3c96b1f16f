using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se lanza el comando
    /// </summary>
    internal class InsertTaskReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void InsertTaskDelegate(DateTime startDate);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "InsertTask";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>"/>
        /// <param name="onInsertTask">Delegado a ejecutar</"param>
        public static void Register(WebViewManager webViewManager, InsertTaskDelegate onInsertTask)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onInsertTask == null)
            {
                throw new ArgumentNullException("onInsertTask");
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                DateTime startDate;

                // The first argument may arrive as a string or already as a date, since
                // Newtonsoft.Json can turn ISO date text into a DateTime; parsing as a string is
                // tried first.
                try
                {
                    startDate = DateTime.Parse((string)((object[])commandCall.Args)[0]);
                }
                catch
                {
                    // If the value was neither a string nor a DateTime, this cast throws as well.
                    startDate = (DateTime)((object[])commandCall.Args)[0];
                }

                onInsertTask(startDate);
            });
        }
    }
}
