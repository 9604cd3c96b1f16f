/*
 * Sends a request to the web view that carries one boolean argument. The private constructor
 * forces callers through SetArguments, which builds the CommandCall; Call then sends it through
 * the base class with no result callback.
 */
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Send
{
    public class GetCurrentSelectedElement : AbstractCommand
    {
        private GetCurrentSelectedElement(CommandCall commandCall) : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            SendCommandCall(webViewManager);
        }

        /// <summary>
        /// forRemove is the only element of Args, so the receiver reads it at index 0. The name
        /// comes from nameof this class, and every call gets a new GUID as its Id.
        /// </summary>
        public static GetCurrentSelectedElement SetArguments(bool forRemove)
        {
            CommandCall commandCall = new CommandCall()
            {
                Name = nameof(GetCurrentSelectedElement),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { forRemove }
            };
            var command = new GetCurrentSelectedElement(commandCall);
            return command;
        }
    }
}
