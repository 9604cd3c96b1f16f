/*
 * Builds the command call named ExportToImageCommand, whose single argument is the onlyVisible
 * flag, and sends it to the web view. A caller can pass an OnResultReceivedDelegate to receive the
 * reply as a string.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;

namespace Velvario.Views.Timeline.Commands.Send
{
    public sealed class ExportToImageCommand : AbstractCommand
    {
        #region Methods

        private ExportToImageCommand(CommandCall commandCall) : base(commandCall) { }

        public void Call(WebViewManager webViewManager, OnResultReceivedDelegate onResultReceived = null)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            // With no callback the call is sent without a result handler. With one, the reply is
            // read with GetResultAs<string>() and forwarded to the delegate.
            if (onResultReceived == null)
            {
                SendCommandCall(webViewManager);
            }
            else
            {
                SendCommandCall(webViewManager, commandCallResult =>
                {
                    onResultReceived?.Invoke(commandCallResult.GetResultAs<string>());
                });
            }
        }

        /// <summary>
        /// onlyVisible defaults to false and is the only entry in Args. A fresh GUID string becomes
        /// the call's Id.
        /// </summary>
        public static ExportToImageCommand SetArguments(bool onlyVisible = false)
        {
            var commandCall = new CommandCall
            {
                Name = "ExportToImageCommand",
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { onlyVisible }
            };

            var createTimelineCommand = new ExportToImageCommand(commandCall);

            return createTimelineCommand;
        }

        public delegate void OnResultReceivedDelegate(string base64ImageDataString);

        #endregion
    }
}
