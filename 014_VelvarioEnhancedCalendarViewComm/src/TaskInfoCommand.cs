using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando de información de la tarea
    /// </summary>
    internal class TaskInfoCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private TaskInfoCommand(CommandCall commandCall) : base(commandCall)
        {
        }
        /// <summary>
        /// Llamar al comando
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        public void Call(WebViewManager webViewManager)
        {
            // The null check comes first so a missing manager fails with ArgumentNullException
            // before anything is sent.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            // Passing null sends the command without a callback.
            SendCommandCall(webViewManager, null);
        }

        /// <summary>
        /// Establecer los parámetros del comando
        /// </summary>
        /// <param name="task">Información del tarea a mostrar/editar</param>
        /// <param name="exception">Indica si la tarea generó excepciones</param>
        /// <returns></returns>
        public static TaskInfoCommand SetArguments(EnhancedCalendarTask task, bool exception)
        {
            // The task goes first and the exception flag second; the view must read them in that
            // order.
            var commandCall = new CommandCall
            {
                Name = "TaskInfoCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { task, exception }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new TaskInfoCommand(commandCall);
        }
    }
}
