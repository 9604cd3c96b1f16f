using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se mueva el cajetín de una tarea por la fecha de finalización
    /// </summary>
    internal class MoveTaskFinishDateReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void MoveTaskFinishDateDelegate(int taskId, DateTime newFinishDate);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "MoveTaskFinishDate";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>"/>
        /// <param name="onMoveTaskFinishDate">Delegado a ejecutar</"param>
        public static void Register(WebViewManager webViewManager, MoveTaskFinishDateDelegate onMoveTaskFinishDate)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onMoveTaskFinishDate == null)
            {
                throw new ArgumentNullException("onMoveTaskFinishDate");
            }


            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                // The task id must arrive as a string, while the date must already be a DateTime;
                // a date sent as plain text would fail this cast.
                var taskId = Int32.Parse((string)((object[])commandCall.Args)[0]);
                var newFinishDate = (DateTime)((object[])commandCall.Args)[1];

                // The delegate gets the new finish date only after both values are read.
                onMoveTaskFinishDate(taskId, newFinishDate);
            });
        }
    }
}
