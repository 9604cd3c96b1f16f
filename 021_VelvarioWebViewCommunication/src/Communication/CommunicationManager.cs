/*
 * Routes JSON messages from the web view to handlers registered by message id. The constructor
 * subscribes to the view's WindowMessageReceived event. Each message is parsed as an
 * InteropMessage and looked up by Id, and its raw JSON is passed to the handler on the web view
 * dispatcher, going through the current SynchronizationContext when one exists. The handler for a
 * command call result is cleared after the first reply.
 */
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ValdeTra.src.support.Tracking;
using System.Threading;

namespace Velvario.WebViewCommunication.Communication
{
    public sealed class CommunicationManager
    {
        private readonly WebViewManager _webViewManager;

        /// <summary>
        /// Maps message ids to handlers, and registering an id again replaces the earlier handler.
        /// A null value marks an id whose result has already been delivered.
        /// </summary>
        readonly IDictionary<string, InteropMessageHandlerDelegate> _InteropMessageHandlers = new Dictionary<string, InteropMessageHandlerDelegate>();
        public delegate void InteropMessageHandlerDelegate(string messageJsonStr);

        internal CommunicationManager(WebViewManager webViewManager)
        {
            _webViewManager = webViewManager;
            _webViewManager.WebView.WindowMessageReceived += WebView_WindowMessageReceived;
        }

        public void RegisterInteropMessageHandler(string messageId, InteropMessageHandlerDelegate messageHandler)
        {
            _InteropMessageHandlers[messageId] = messageHandler;
        }

        void WebView_WindowMessageReceived(object sender, WindowMessageReceivedEventArgs e)
        {
            try
            {
                OnWindowMessageReceived(sender, e);
            }
            catch (Exception)
            {
            }
        }

        void OnWindowMessageReceived(object sender, WindowMessageReceivedEventArgs e)
        {
            try {
                var interopMessage = JsonConvert.DeserializeObject<InteropMessage> (e.Message);
                // A message without a "$_" key keeps the default value of true, so only messages
                // that set it to false are dropped here.
                if (!interopMessage.IsInteropMessage) {
                    return;
                }
				OnInteropMessageReceived(sender, interopMessage, e.Message);
            } catch (Exception) {
            }
        }

        async void ExecuteWebMessageHandler(object state)
        {
            try
            {
                var executionState = state as MessageHandlerExecutionState;
                if (executionState?.MessageHandler != null)
                {
                    await _webViewManager.WebViewDispatcher.InvokeAsync(() =>
                    {
                        try
                        {
                            executionState.MessageHandler.Invoke(executionState.Message);
                        }
                        catch (Exception exception)
                        {
                            Tracking.TrackError(exception);
                        }
                    });
                }
            }
            catch (Exception exception)
            {
                Tracking.TrackError(exception);
            }
        }

        void OnInteropMessageReceived(object sender, InteropMessage interopMessage, string message)
        {
            try
            {
                InteropMessageHandlerDelegate messageHandler;
                // Messages whose id was never registered are ignored.
                if (!_InteropMessageHandlers.TryGetValue(interopMessage.Id, out messageHandler))
                {
                    return;
                }

                if (interopMessage.Type == InteropMessageTypes.CommandCallResult)
                {
                    // The entry is set to null rather than removed, so a repeated result for this
                    // id still matches above but is skipped by the null check in
                    // ExecuteWebMessageHandler. Other message types keep their handler for later
                    // messages.
                    _InteropMessageHandlers[interopMessage.Id] = null;
                }

                var executionState = MessageHandlerExecutionState.Create(message, messageHandler);
                // Without a context, the handler is started directly on this thread; otherwise it
                // is posted so that it begins on the context's thread.
                if (SynchronizationContext.Current == null)
                {
                    ExecuteWebMessageHandler(executionState);
                }
                else
                {
                    SynchronizationContext.Current.Post(ExecuteWebMessageHandler, executionState);
                }
            }
            catch (Exception exception)
            {
                Tracking.TrackError(exception);
            }
        }
    }
}
