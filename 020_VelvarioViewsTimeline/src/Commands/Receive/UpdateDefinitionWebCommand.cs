/*
 * Hands the host an updated timeline definition from the web view, together with selection and
 * scroll state. The handler deserializes the message into a CommandCall, binds the first argument
 * to a private parameter class, and calls the delegate with the definition, the last selected
 * element ID and the horizontal and vertical scroll values.
 */
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    public class UpdateDefinitionWebCommand
    {
        public const string CommandName = "UpdateDefinitionWebCommand";

        public delegate void UpdateDefinitionWebCommandDelegate(TimelineDefinition definition, int lastSelectedTaskUID, int hScroll, int vScroll);

        public static void Register(WebViewManager webViewManager, UpdateDefinitionWebCommandDelegate updateDefinitionWebCommand)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (updateDefinitionWebCommand == null)
            {
                throw new ArgumentNullException(CommandName);
            }

            // The lambda's parameter is named definition, but it holds the whole raw message; the
            // definition itself is read from the first argument further down.
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, definition =>
            {
                CommandCall cc = JsonConvert.DeserializeObject<CommandCall>(definition);
                JObject @params = cc.Args[0] as JObject;
                UpdateDefinitionWebCommandParameters parameters = @params.ToObject<UpdateDefinitionWebCommandParameters>();
                // Values go by position; LastSelectedElementId becomes lastSelectedTaskUID, so the
                // delegate's parameter order must match this call.
                updateDefinitionWebCommand(parameters.Definition, parameters.LastSelectedElementId, parameters.HorizontalScrollValue, parameters.VerticalScrollValue);
            });
        }

        /// <summary>
        /// Json.NET binds each property by JSON field name; a missing definition arrives as null,
        /// and missing integers as 0.
        /// </summary>
        private sealed class UpdateDefinitionWebCommandParameters
        {
            public TimelineDefinition Definition { get; set; }
            public int LastSelectedElementId { get; set; }
            public int HorizontalScrollValue { get; set; }
            public int VerticalScrollValue { get; set; }
        }
    }
}
