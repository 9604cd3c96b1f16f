/*
 * Requests the viewport's center and size, then turns the reply into four integers for an optional
 * callback. SetArguments creates the call with a fresh Id and an empty Args array. Call sends it
 * and, when a callback is given, wraps it in a handler that reads the result as a JObject, maps it
 * onto the private ViewportCenter class and invokes the delegate.
 */
using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands
{
    public class GetViewportCenterCommand : AbstractCommand
    {
        private GetViewportCenterCommand(CommandCall commandCall)
                   : base(commandCall)
        {
        }

        public void Call(WebViewManager webViewManager, OnViewportCenterReceived onResultReceived = null)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            // Without a callback the command is still sent, but no handler is attached and this
            // code never reads the reply.
            if (onResultReceived == null)
            {
                SendCommandCall(webViewManager, null);
            }
            else
            {
                SendCommandCall(webViewManager, commandCallResult =>
                {
                    var result = commandCallResult.GetResultAs<JObject>();
                    // The JObject's properties are mapped by name onto ViewportCenter, whose X, Y,
                    // ViewportWidth and ViewportHeight become the delegate's x, y, width and
                    // height in that order.
                    var viewport = result.ToObject<ViewportCenter>();

                    onResultReceived?.Invoke(viewport.X, viewport.Y, viewport.ViewportWidth, viewport.ViewportHeight);
                });
            }
        }

        public static GetViewportCenterCommand SetArguments()
        {
            var commandCall = new CommandCall()
            {
                Name = nameof(GetViewportCenterCommand),
                Id = Guid.NewGuid().ToString(),
                Args = new object[] { }
            };

            var command = new GetViewportCenterCommand(commandCall);

            return command;
        }
        
        public delegate void OnViewportCenterReceived(int x, int y, int width, int height);

        /// <summary>
        /// Private shape of the reply, used only to deserialize the result inside Call.
        /// </summary>
        private sealed class ViewportCenter
        {
            public int X { get; set; }
            public int Y { get; set; }
            public int ViewportWidth { get; set; }
            public int ViewportHeight { get; set; }
        }
    }
}
