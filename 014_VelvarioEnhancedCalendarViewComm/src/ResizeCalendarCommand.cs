using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.EnhancedCalendarView.Commands
{
    /// <summary>
    /// Comando para cambiar la altura del diagrama de Gantt
    /// </summary>
    internal class ResizeCalendarCommand : AbstractCommand
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandCall">Llamada al comando</param>
        private ResizeCalendarCommand(CommandCall commandCall) : base(commandCall)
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
        /// Establecer las variables del comando
        /// </summary>
        /// <param name="height">Altura</param>
        /// <returns></returns>
        public static ResizeCalendarCommand SetArguments(double height)
        {
            // The height is passed through unchecked, so zero or negative values reach the view as
            // given.
            var commandCall = new CommandCall
            {
                Name = "ResizeCalendarCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { height }
            };

            // The constructor is private, so SetArguments is the only way to build this command.
            return new ResizeCalendarCommand(commandCall);
        }
    }
}
