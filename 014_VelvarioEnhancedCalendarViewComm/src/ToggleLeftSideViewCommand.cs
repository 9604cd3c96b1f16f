using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando de Mostrar/Ocultar el panel de recursos
    /// </summary>
    internal class ToggleLeftSideViewCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private ToggleLeftSideViewCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="showLeftSideView">Mostrar o no el panel de recursos</param>
        /// <returns></returns>
        public static ToggleLeftSideViewCommand SetArguments(bool showLeftSideView)
        {
            // The bool sets the panel's state directly, so repeating a call with the same value
            // gives the same result.
            var commandCall = new CommandCall
            {
                Name = "ToggleLeftSideViewCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { showLeftSideView }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new ToggleLeftSideViewCommand(commandCall);
        }
    }
}
