using Newtonsoft.Json;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands.Receiver
{
    /// <summary>
    /// Reciver que se ejecuta cuando se lanza el comando
    /// </summary>
    internal class TaskInfoReceiver
    {
        /// <summary>
        /// Delegado para llamar al recibir el comando
        /// </summary>
        public delegate void TaskInfoDelegate(int taskId);

        /// <summary>
        /// Nombre del comando
        /// </summary>
        public const string CommandName = "TaskInfo";

        /// <summary>
        /// Registrar el receiver
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>"/>
        /// <param name="onTaskInfo">Delegado a ejecutar</"param>
        public static void Register(WebViewManager webViewManager, TaskInfoDelegate onTaskInfo)
        {
            // Both arguments are checked when registering, so a null fails now and not when a
            // message arrives.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            if (onTaskInfo == null)
            {
                throw new ArgumentNullException("onTaskInfo");
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                var commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                // The id must arrive as a string; a numeric JSON value would fail the cast.
                var taskId = Int32.Parse((string)((object[])commandCall.Args)[0]);

                onTaskInfo(taskId);
            });
        }
    }
}
