/*
 * Turns the web view's request for a context menu into a host callback. The handler parses the
 * message as a CommandCall, binds the first argument to a private parameter class, and spreads its
 * six values into the delegate: four float coordinates, a task unique ID and the kind of element
 * the menu is for.
 */
using Velvario.Views.Timeline.src.Data;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.WebView;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velvario.Views.Timeline.src.Commands.Receive
{
    internal class ShowContextMenuForElemet
    {
        /// <summary>
        /// The handler is keyed by this string, not by the class name, so the two need not match.
        /// </summary>
        public const string CommandName = "ShowContextMenuForElement";

        public delegate void ShowContextMenuForElementDelegate(float x, float y, float px, float py, int tuid, TimelineDataExtractor.ContextMenuFor forElement);

        public static void Register(WebViewManager webViewManager, ShowContextMenuForElementDelegate onShowContextMenuForElement)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (onShowContextMenuForElement == null)
            {
                throw new ArgumentNullException(nameof(onShowContextMenuForElement));
            }

            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, message =>
            {
                CommandCall cc = JsonConvert.DeserializeObject<CommandCall>(message);
                JObject @params = cc.Args[0] as JObject;
                ShowContextMenuForElement parameters = @params.ToObject<ShowContextMenuForElement>();
                // Values are passed by position: XPos, YPos, PageX, PageY, TaskUniqueID,
                // ForElement map onto x, y, px, py, tuid, forElement, so reordering either side
                // silently swaps coordinates.
                onShowContextMenuForElement(parameters.XPos, parameters.YPos, parameters.PageX, parameters.PageY, parameters.TaskUniqueID, parameters.ForElement);
            });
        }

        /// <summary>
        /// Property names set the JSON fields read from the first argument; Json.NET leaves any
        /// missing one at 0 or the enum's zero value.
        /// </summary>
        private sealed class ShowContextMenuForElement
        {
            public float XPos { get; set; }
            public float YPos { get; set; }
            public float PageX { get; set; }
            public float PageY { get; set; }
            public int TaskUniqueID { get; set; }
            public TimelineDataExtractor.ContextMenuFor ForElement { get; set; }
        }
    }
}
