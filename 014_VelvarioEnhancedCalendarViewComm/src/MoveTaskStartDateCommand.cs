using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando para mover la fecha de inicio de una tarea
    /// </summary>
    public class MoveTaskStartDateCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private MoveTaskStartDateCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="tasks">Lista de tareas movidas</param>
        /// <returns></returns>
        public static MoveTaskStartDateCommand SetArguments(List<EnhancedCalendarTask> tasks, bool exception)
        {
            // The view matches on the Name string, so it must stay the same if the class is
            // renamed; the Guid makes each call's Id unique.
            var commandCall = new CommandCall
            {
                Name = "MoveTaskStartDateCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { tasks, exception }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new MoveTaskStartDateCommand(commandCall);
        }
    }
}
