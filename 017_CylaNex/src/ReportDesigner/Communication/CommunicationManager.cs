/*
 * Routes JSON messages from the web view to handlers registered by message Id. Each incoming
 * message is parsed as an InteropMessage and matched in the handler table. Its handler then runs
 * on the WebViewManager's dispatcher, posted through the current SynchronizationContext when one
 * exists. Every stage catches its own exceptions and logs or tracks them instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CylaNex.ReportDesigner.WebView;
using Newtonsoft.Json;

namespace CylaNex.ReportDesigner.Communication
{
	public sealed class CommunicationManager
	{
		public delegate void InteropMessageHandlerDelegate(string messageJsonStr);

		private readonly WebViewManager _WebViewManager;

		private readonly IDictionary<string, InteropMessageHandlerDelegate> _InteropMessageHandlers = new Dictionary<string, InteropMessageHandlerDelegate>();

		internal CommunicationManager(WebViewManager webViewManager)
		{
			_WebViewManager = webViewManager;

            _WebViewManager.WebView.WindowMessageReceived += WebView_WindowMessageReceived;
		}

		public void RegisterInteropMessageHandler(string messageId, InteropMessageHandlerDelegate messageHandler)
		{
			_InteropMessageHandlers[messageId] = messageHandler;
		}

		private void WebView_WindowMessageReceived(object sender, WindowMessageReceivedEventArgs e)
		{
			try
			{
				OnWindowMessageReceived(sender, e);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
			}
		}
		
		private void OnWindowMessageReceived(object sender, WindowMessageReceivedEventArgs e)
		{
			try
			{
				var interopMessage = JsonConvert.DeserializeObject<InteropMessage>(e.Message);

				// IsInteropMessage defaults to true, so only messages that explicitly set it to
				// false are ignored; malformed JSON throws and is caught below.
				if (!interopMessage.IsInteropMessage)
				{
					return;
				}

				OnInteropMessageReceived(sender, interopMessage, e.Message);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Because this method is async void, no caller can observe its failures, so both the
		/// dispatcher call and the handler itself are wrapped and reported to Tracking.
		/// </summary>
		private async void ExecuteWebMessageHandler(object state)
		{
			try
			{
				var executionState = state as MessageHandlerExecutionState;
				if (executionState == null || executionState.MessageHandler == null)
				{
					return;
				}

				await _WebViewManager.WebViewDispatcher.InvokeAsync(() =>
				{
					try
					{
						executionState.MessageHandler(executionState.Message);
					}
					catch (Exception e)
					{
                        ValdeTra.src.support.Tracking.Tracking.TrackError(e);
					}
				});
			}
			catch (Exception ex)
			{
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
			}
		}

		private void OnInteropMessageReceived(object sender, InteropMessage interopMessage, string message)
		{
			try
			{
				InteropMessageHandlerDelegate interopMessageHandler;

				if (!_InteropMessageHandlers.TryGetValue(interopMessage.Id, out interopMessageHandler))
				{
					System.Diagnostics.Debug.WriteLine("CommunicationManager | Failed to match InteropMessage to Handler");
					return;
				}

				// Result handlers are one-shot: the entry is nulled after being read. A later
				// message with the same Id then finds a null handler, and ExecuteWebMessageHandler
				// returns early.
				if (interopMessage.Type == InteropMessageTypes.CommandCallResult)
				{
					_InteropMessageHandlers[interopMessage.Id] = null;
				}

				var messageHandlerExectionState = MessageHandlerExecutionState.Create(message, interopMessageHandler);

				// Without a SynchronizationContext the handler path starts inline; otherwise Post
				// defers it to that context. In both cases the handler itself runs through the
				// dispatcher.
				if (SynchronizationContext.Current == null)
				{
					ExecuteWebMessageHandler(messageHandlerExectionState);
				}
				else
				{
					var synchronizationContext = SynchronizationContext.Current;
					synchronizationContext.Post(ExecuteWebMessageHandler, messageHandlerExectionState);
				}
			}
			catch (Exception ex)
			{
				ValdeTra.src.support.Tracking.Tracking.TrackError(ex);

				System.Diagnostics.Debug.WriteLine(ex.ToString());
			}
		}
	}
}
