using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se mueva el cajetín de una tarea por la fecha de comienzo
    /// </summary>
    internal class MoveTaskStartDateReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void MoveTaskStartDateDelegate(int taskId, DateTime newStartDate);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "MoveTaskStartDate";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>"/>
        /// <param name="onMoveTaskStartDate">Delegado a ejecutar</"param>
        public static void Register(WebViewManager webViewManager, MoveTaskStartDateDelegate onMoveTaskStartDate)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onMoveTaskStartDate == null)
            {
                throw new ArgumentNullException("onMoveTaskStartDate");
            }


            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                // The task id must arrive as a string, while the start date must already be a
                // DateTime; plain text there would fail the cast.
                var taskId = Int32.Parse((string)((object[])commandCall.Args)[0]);
                var newStartDate = (DateTime)((object[])commandCall.Args)[1];

                // The delegate gets the new start date only after both values are read.
                onMoveTaskStartDate(taskId, newStartDate);
            });
        }
    }
}
