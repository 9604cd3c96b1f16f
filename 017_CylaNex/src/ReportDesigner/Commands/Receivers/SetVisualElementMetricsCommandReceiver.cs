/*
 * Forwards moves and resizes of a visual element from the web view to the host. The handler for
 * "SetVisualElementMetricsCommand" deserializes the CommandCall and converts its first argument to
 * the private Metrics type. It then calls the callback with the element Guid, its position, its
 * size and its column widths.
 */
using System;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CylaNex.ReportDesigner.Commands.Receivers
{
    static class SetVisualElementMetricsCommandReceiver
    {
        public const string CommandName = "SetVisualElementMetricsCommand";

        /// <summary>
        /// columnsWidth is passed through exactly as received, and it is null when the JSON has no
        /// ColumnsWidth key.
        /// </summary>
        public delegate void SetVisualElementMetricsDelegate(Guid visualElementGuid, int x, int y, int width, int height, int[] columnsWidth);

        public static void Register(WebViewManager webViewManager, SetVisualElementMetricsDelegate setVisualElementMetrics)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }

            if (setVisualElementMetrics == null)
            {
                throw new ArgumentNullException(nameof(setVisualElementMetrics));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(
                CommandName,
                message =>
                {
                    //Parse the message
                    CommandCall commandCall = JsonConvert.DeserializeObject<CommandCall>(message);
                    // The cast needs Args to be an object array. The first item must be a JSON
                    // object, or jRoot is null and ToObject throws.
                    JObject jRoot = ((object[])commandCall.Args)[0] as JObject;

                    Metrics metrics =
                        jRoot.ToObject<Metrics>();

                    //Invoke on metrics change with the args
                    setVisualElementMetrics.Invoke(metrics.Guid, metrics.X, metrics.Y, metrics.Width, metrics.Height, metrics.ColumnsWidth);
                });
        }

        /// <summary>
        /// Only the handler uses this type, to hold the parsed payload. Integer keys that are
        /// missing become 0.
        /// </summary>
        private sealed class Metrics
        {
            public Guid Guid { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
            public int[] ColumnsWidth { get; set; }
        }
    }
}
