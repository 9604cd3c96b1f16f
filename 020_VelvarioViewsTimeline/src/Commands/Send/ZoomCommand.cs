/*
 * Sends the web view a zoom request carrying one ZoomType value. SetArguments builds the
 * CommandCall, named after the class with a new GUID as its Id. Call sends it either with no
 * result handler or, when a callback is supplied, with a handler that reads the reply as a bool.
 */
using Velvario.Views.Timeline.src.Commands.Receive;
using Velvario.Views.Timeline.src.Data;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;

namespace Velvario.Views.Timeline.src.Commands.Send
{
    public class ZoomCommand : AbstractCommand
    {
        private ZoomCommand(CommandCall commandCall) : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager, OnResultReceivedDelegate onResultReceived = null)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (onResultReceived == null)
            {
                SendCommandCall(webViewManager);
            }
            else
            {
                // The reply goes through GetResultAs<bool> before it reaches the callback, so the
                // web side must answer with a value that converts to bool.
                SendCommandCall(webViewManager, commandCallResult =>
                {
                    onResultReceived?.Invoke(commandCallResult.GetResultAs<bool>());
                });
            }
        }

        public delegate void OnResultReceivedDelegate(bool success);

        public static ZoomCommand SetArguments(TimelineDataExtractor.ZoomType zoom)
        {
            CommandCall commandCall = new CommandCall()
            {
                Name = nameof(ZoomCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { zoom }
            };
            var command = new ZoomCommand(commandCall);
            return command;
        }
    }
}
