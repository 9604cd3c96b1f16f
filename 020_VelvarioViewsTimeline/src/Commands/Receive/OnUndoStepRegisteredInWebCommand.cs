using System;
using Velvario.WebViewCommunication.Commands;
using Velvario.WebViewCommunication.Communication;
using Velvario.WebViewCommunication.WebView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Velvario.Views.Timeline.Commands.Receive
{
    /// <summary>
    /// Sent from JS to C#
    /// Called when an undo step has been registered, mostly to confirm it has been registered.
    /// </summary>
    public sealed class OnUndoStepRegisteredInWebCommand
    {
        /// <summary>Name as it must be communicated to JS</summary>
        public const string CommandName = "OnUndoStepRegisteredInWebCommand";


        /// <summary>
        /// Hooks the callback to messages that the page sends under CommandName. Both arguments are
        /// checked before anything is registered.
        /// </summary>
        public static void Register(WebViewManager webViewManager, OnUndoStepRegisteredInWebDelegate onUndoStepRegisteredInWeb)
        {
            if (webViewManager == null)
            {
                throw new ArgumentNullException(nameof(webViewManager));
            }
            if (onUndoStepRegisteredInWeb == null)
            {
                throw new ArgumentNullException(nameof(OnUndoStepRegisteredInWebDelegate));
            }

            // register this specific form of JS Interop
            webViewManager.CommunicationManager.RegisterInteropMessageHandler(CommandName, (definition) =>
            {
                // Convert the parameters into a standalone object for easier future handling
                var command = JsonConvert.DeserializeObject<CommandCall>(definition);
                // Only the first argument of the call is read, and it is expected to be a JSON
                // object that carries the step.
                var parametersAsObject = command.Args[0] as JObject;
                // Json.NET matches UndoStepId without regard to case. If the property is absent,
                // the id stays at 0.
                var parameters = parametersAsObject.ToObject<OnUndoStepRegisteredInWebCommandParameters>();

                // invoke interop callback
                onUndoStepRegisteredInWeb(parameters.UndoStepId);
            });
        }

        /// <summary>
        /// Receives the undo step number exactly as the page reported it.
        /// </summary>
        public delegate void OnUndoStepRegisteredInWebDelegate(long undoStepId);


        private class OnUndoStepRegisteredInWebCommandParameters
        {
            public long UndoStepId { get; set; }
        }
    }
}
