using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando para mostrar la ruta crítica
    /// </summary>
    public class ShowCriticalPathCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private ShowCriticalPathCommand(CommandCall commandCall) : base(commandCall)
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
        /// <param name="showCriticalPath">Mostrar o no la ruta crítica</param>
        /// <returns>El comando con sus parámetros</returns>
        public static ShowCriticalPathCommand SetArguments(bool showCriticalPath)
        {
            // A single bool both shows and hides the path, so the same command name is used for
            // either state.
            var commandCall = new CommandCall
            {
                Name = "ShowCriticalPathCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { showCriticalPath }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new ShowCriticalPathCommand(commandCall);
        }
    }
}
