using Velvario.EnhancedCalendar.SharedModels;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando para establecer los estilos del texto de las tareas
    /// </summary>
    public class SetTasksStylesCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private SetTasksStylesCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="styles">Estilos</param>
        /// <param name="tasks">Tareas afectadas</param>
        /// <returns></returns>
        public static SetTasksStylesCommand SetArguments(List<EnhancedCalendarTaskTextStyle> styles, List<EnhancedCalendarTask> tasks)
        {
            // The styles go first and the tasks second, so the view must read them in that order;
            // the Name must match what the view expects.
            var commandCall = new CommandCall
            {
                Name = "SetTasksStylesCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { styles, tasks }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new SetTasksStylesCommand(commandCall);
        }
    }
}
