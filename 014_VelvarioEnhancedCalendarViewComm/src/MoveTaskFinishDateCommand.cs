using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Commando para mover la fecha de una tarea
    /// </summary>
    public class MoveTaskFinishDateCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private MoveTaskFinishDateCommand(CommandCall commandCall) : base(commandCall)
        {
        }
        /// <summary>
        /// Llamar al comando
        /// </summary>
        /// <param name="webViewManager">Gestor de la ventana</param>
        public void Call(WebViewManager webViewManager)
        {
            // The null check comes first so a missing manager fails with ArgumentNullException
            // before anything is sent to the view.
            if (webViewManager == null)
            {
                throw new ArgumentNullException("webViewManager");
            }

            // Passing null sends the command without a callback, so the view's reply, if any, is
            // not handled here.
            SendCommandCall(webViewManager, null);
        }

        /// <summary>
        /// Establecer los parámetros del comando
        /// </summary>
        /// <param name="tasks">Lista de tareas movidas</param>
        /// <returns></returns>
        public static MoveTaskFinishDateCommand SetArguments(List<EnhancedCalendarTask> tasks, bool exception)
        {
            // The Name string is what the view matches on, so renaming the class must not change
            // it; a fresh Guid gives each call its own Id.
            var commandCall = new CommandCall
            {
                Name = "MoveTaskFinishDateCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { tasks, exception }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new MoveTaskFinishDateCommand(commandCall);
        }
    }
}
