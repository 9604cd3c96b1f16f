using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando para refrescar la vista del recursos
    /// </summary>
    internal class RefreshResourcesCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private RefreshResourcesCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="resources">Recursos a mostrar</param>
        /// <param name="taskIds">Ids de las tareas</param>
        /// <returns></returns>
        public static RefreshResourcesCommand SetArguments(List<SelectableEnhancedCalendarResource> resources, List<int> taskIds)
        {
            // The view matches on the Name; the two lists travel in this order as separate
            // arguments, so the view must read them in the same order.
            var commandCall = new CommandCall
            {
                Name = "RefreshResourcesCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { resources, taskIds }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new RefreshResourcesCommand(commandCall);
        }
    }
}
